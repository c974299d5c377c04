/*
 * Builds a runtime PowerupObject for each powerup the server returns, pairs it with a prefab, and
 * looks those objects up by ID or by name.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;

public class PowerupsController : Singleton<PowerupsController>
{
    public List<GameObject> powerupPrefabs;
    public List<PowerupObject> powerupObjects;

    void Start()
    {
        StartCoroutine(Server.Instance.GetAllPowerups(SetupPowerups));
    }

    public void SetupPowerups(List<Powerup> dbPowerups)
    {

        // New entries are appended to any already in the list; the list is not cleared first.
        foreach (Powerup p in dbPowerups)
        {
            PowerupObject obj = ScriptableObject.CreateInstance<PowerupObject>();
            obj.powerup = p;
            obj.powerupPrefab = GetPrefabByName(obj.powerup.Name);
            powerupObjects.Add(obj);
        }
    }

    /// <summary>
    /// Matches by case-sensitive substring in list order, so a powerup named "Shield" takes the
    /// first prefab whose name contains it, such as "ShieldPowerup"; returns null if none matches.
    /// </summary>
    public GameObject GetPrefabByName(string prefabName)
    {
        foreach (GameObject prefab in powerupPrefabs)
        {
            if (prefab.name.Contains(prefabName))
            {
                return prefab;
            }
        }
        return null;
    }

    public PowerupObject GetPowerupObjectByID(int id)
    {
        foreach (PowerupObject obj in powerupObjects)
        {
            if (obj.powerup.PowerupID == id)
            {
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// The name lookup also matches by substring and returns the first object in list order.
    /// </summary>
    public PowerupObject GetPowerupObjectByName(string name)
    {
        foreach (PowerupObject obj in powerupObjects)
        {
            if (obj.powerup.Name.Contains(name))
            {
                return obj;
            }
        }
        return null;
    }
}
