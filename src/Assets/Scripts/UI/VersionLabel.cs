/*
 * Sets this object's Text to "Version " followed by GameManager.VersionName when the object
 * starts.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI
{
    [RequireComponent(typeof(Text))]
    public class VersionLabel : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Text>().text = "Version " + GameManager.VersionName;
        }
    }
}
