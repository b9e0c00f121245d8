/*
 * Serializable description of one level for level select: targets required, number, name prefix
 * and scene folder path. It also holds progress values, targets completed and satisfaction, that
 * are hidden from the inspector. ToString lists all six fields on one line.
 */
using System;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.LevelSelect
{
    [Serializable]
    public class Level
    {
        [HideInInspector]
        public int TargetsCompleted;

        [HideInInspector]
        public float Satisfaction;

        public int TargetsRequired;
        public int LevelNumber;
        public string LevelNameText = "Level ";
        public string LevelPath = "Scenes/Level/Final_levels/";

        public override string ToString()
        {
            return string.Format(
                "TargetsCompleted: {0}, Satisfaction: {1}, LevelNameText: {2}, TargetsRequired: {3},LevelPath: {4}, LevelNumber: {5}",
                TargetsCompleted, Satisfaction, LevelNameText, TargetsRequired, LevelPath, LevelNumber);
        }
    }
}
