using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    /// <summary>
    /// Base of the managers: one instance of <typeparamref name="T"/>, found in the scene or created on first use, kept over scene loads
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        /// <summary>
        /// The live instance; created with its own GameObject when there is none (or the last one was destroyed)
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    T instance = FindObjectOfType<T>();

                    if (instance == null)
                    {
                        // AddComponent constructs the component itself, so the managers' private constructors are no obstacle
                        GameObject singletonObject = new GameObject(typeof(T).Name);
                        instance = singletonObject.AddComponent<T>();
                    }

                    _instance = instance;
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        /// <summary>
        /// Is there no live instance? Never creates one, so it is safe while objects are being torn down
        /// </summary>
        public static bool SingletonIsNull()
        {
            return _instance == null;
        }

        /// <summary>
        /// Called when the instance is destroyed, to unsubscribe from other managers
        /// </summary>
        protected virtual void OnSingletonDestroy()
        {
        }

        protected void OnDestroy()
        {
            if (!ReferenceEquals(_instance, this))
                return;

            OnSingletonDestroy();
            _instance = null;
        }
    }
}
