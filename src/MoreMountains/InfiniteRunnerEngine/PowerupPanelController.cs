/*
 * Shows active powerups as a row of panel icons with timers. Two lists run in parallel:
 * powerupObjects holds each entry's data, and powerupsList holds its spawned panel object at the
 * same index, so every add or removal must change both lists at that index. Update counts timed
 * entries down each frame, removes expired ones and redraws each icon and fill.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class PowerupPanelController : Singleton<PowerupPanelController>
    {
        /// <summary>
        /// Data for one panel entry; dur keeps the starting time so the fill can be shown as a
        /// fraction.
        /// </summary>
        public class PowerupPanelObject
        {
            public string name;
            public PowerupType type;
            public Sprite sprite;
            public float remainingTime;
            public bool isInf;
            public float dur;
        }

        public enum PowerupType
        {
            CoinMultiplier, Shield, PointsMultiplier, Weapon, Magnet
        }
        public GameObject powerupPrefab;
        List<GameObject> powerupsList = new List<GameObject>();
        List<PowerupPanelObject> powerupObjects = new List<PowerupPanelObject>();

        void Update()
        {
            ReloadPanel();
        }

        void ReloadPanel()
        {
            for (int i = 0; i < powerupObjects.Count; i++)
            {
                // Infinite entries skip the countdown entirely.
                if (!powerupObjects[i].isInf)
                {
                    powerupObjects[i].remainingTime -= Time.deltaTime;
                    if (powerupObjects[i].remainingTime < 0)
                    {
                        powerupObjects.RemoveAt(i);
                        Destroy(powerupsList[i]);
                        powerupsList.RemoveAt(i);
                        // Stepping back stops the entry that shifted into index i from being
                        // skipped.
                        i--;
                    }
                }
            }

            for (int i = 0; i < powerupsList.Count; i++)
            {
                // Image index 2 takes the icon and index 1 the fill, so the prefab's child Image
                // order must keep those positions; for example, 2 s left of a 5 s duration gives a
                // fill of 0.4.
                powerupsList[i].GetComponentsInChildren<Image>()[2].sprite = powerupObjects[i].sprite;
                if (!powerupObjects[i].isInf)
                {
                    powerupsList[i].GetComponentsInChildren<Image>()[1].fillAmount = powerupObjects[i].remainingTime / powerupObjects[i].dur;
                }
                else
                {
                    powerupsList[i].GetComponentsInChildren<Image>()[1].fillAmount = 1;
                }
            }
        }

        public void AddPowerup(Sprite spr, PowerupType pType, float time, bool inf, string name)
        {
            PowerupPanelObject panelObj = new PowerupPanelObject();
            panelObj.sprite = spr;
            panelObj.remainingTime = time;
            panelObj.isInf = inf;
            panelObj.name = name;
            panelObj.dur = time;
            panelObj.type = pType;

            // A new powerup of a type already shown replaces that entry's data and restarts its
            // timer, reusing its panel object instead of spawning another.
            for (int i = 0; i < powerupObjects.Count; i++)
            {
                if (powerupObjects[i].type == pType)
                {
                    powerupObjects[i] = panelObj;
                    return;
                }
            }

            powerupObjects.Add(panelObj);

            GameObject recentPowerup = Instantiate(powerupPrefab);
            // Reparenting can change the scale, so it is set back to one.
            recentPowerup.transform.SetParent(transform);
            recentPowerup.transform.localScale = new Vector3(1, 1, 1);
            powerupsList.Add(recentPowerup);
        }

        public void RemoveByName(string name)
        {
            for (int i = 0; i < powerupObjects.Count; i++)
            {
                if (powerupObjects[i].name == name)
                {
                    powerupObjects.RemoveAt(i);
                    Destroy(powerupsList[i]);
                    powerupsList.RemoveAt(i);
                }
            }
        }

        public void ClearPowerups()
        {
            // Walking backwards lets RemoveAt run without shifting entries that are still to be
            // visited.
            for (int i = powerupObjects.Count - 1; i >= 0; i--)
            {
                powerupObjects.RemoveAt(i);
                Destroy(powerupsList[i]);
                powerupsList.RemoveAt(i);
            }
        }
    }
}
