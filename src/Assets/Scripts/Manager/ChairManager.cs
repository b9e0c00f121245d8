/*
 * Gathers Sunbed objects into one shared list, which other code reads through List.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class ChairManager : MonoSingleton<ChairManager>
    {
        private ChairManager(){}
        
        public List<Sunbed> List { get; private set; }

        /// <summary>
        /// List starts null and is created on the first add. Duplicates are not checked.
        /// </summary>
        public void AddToList(Sunbed bed)
        {
            if (List == null)
            {
                List = new List<Sunbed>();
            }
            
            List.Add(bed);
        }

        public void EmptyList()
        {
            // Replaces the list rather than clearing it, so references taken earlier keep the old
            // contents.
            List = new List<Sunbed>();
        }
        
        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
        }
    }
}
