/*
 * Fetches the level-up table from the server at start, replacing levelUpsList when the reply
 * arrives, and looks up the required experience for a level.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;

public class LevelUpController : Singleton<LevelUpController>
{
    public List<LevelUp> levelUpsList;

    void Start()
    {
        StartCoroutine(Server.Instance.GetAllLevelUps(levelUps => levelUpsList = levelUps));
    }

    /// <summary>
    /// A linear scan where the first entry with a matching Level wins; 0 means no entry matched.
    /// </summary>
    public int GetNextLevelUpExpByLevel(int level)
    {
        foreach (LevelUp levelUp in levelUpsList)
        {
            if (levelUp.Level == level)
            {
                return levelUp.RequiredExp;
            }
        }
        return 0;
    }
}
