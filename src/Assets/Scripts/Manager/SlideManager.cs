/*
 * Keeps a list of every Slide in the current scene. The list is built in Start and rebuilt each
 * time SceneManager reports a loaded level.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class SlideManager : MonoSingleton<SlideManager>
    {
        /// <summary>
        /// Stays null until Start runs.
        /// </summary>
        public List<Slide> Slides { get; private set; }

        private SlideManager()
        {
        }

        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
            Slides = new List<Slide>();
            SceneManager.Instance.OnLevelLoadedEvent += FindAllSlidesInLevel;
            FindAllSlidesInLevel();
        }

        private void FindAllSlidesInLevel()
        {
            // Cleared before the new search, so slides from the previous scene do not stay in the
            // list.
            Slides.Clear();
            var slides = FindObjectsOfType<Slide>();

            if (slides != null && slides.Length > 0)
            {
                Slides.AddRange(slides);
            }
        }

        public void StartManager()
        {
        }

        /// <summary>
        /// Unsubscribes only while SceneManager still exists.
        /// </summary>
        protected override void OnSingletonDestroy()
        {
            if (!SceneManager.SingletonIsNull())
            {
                SceneManager.Instance.OnLevelLoadedEvent -= FindAllSlidesInLevel;
            }
        }
    }
}
