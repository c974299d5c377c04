/*
 * Builds the bullet catalogue from server records and answers lookups on it. On start, all player
 * bullets are fetched. Each record becomes a PlayerBulletObject holding every gameplay and preview
 * prefab whose name contains its BulletString. A bullet joins availableBullets when its ID is in
 * availableBulletIDs. Sprite lookups return the first sprite whose name contains the text, or
 * null. Ownership checks compare bullet IDs with the player's owned bullets in PlayerInformation.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerBulletsController : Singleton<PlayerBulletsController>
{
    public List<GameObject> bulletPrefabs;
    public List<GameObject> bulletPreviewPrefabs;
    public List<Sprite> shopSprites;
    public List<Sprite> selectSprites;
    public List<Sprite> selectedSprites;
    public List<Sprite> equippedSprites;

    public List<PlayerBulletObject> playerBullets;
    public List<PlayerBulletObject> availableBullets;
    /// <summary>
    /// Must be filled before the fetch completes, since it decides which built bullets enter
    /// availableBullets.
    /// </summary>
    public List<int> availableBulletIDs;

    void Start()
    {
        StartCoroutine(Server.Instance.GetAllPlayerBullets(BuildBulletList));
    }

    /// <summary>
    /// Adds to playerBullets and availableBullets without clearing them, so each call appends to
    /// earlier results.
    /// </summary>
    public void BuildBulletList(List<PlayerBullet> dbBullets)
    {
        foreach (PlayerBullet dbBullet in dbBullets)
        {
            PlayerBulletObject pObj = ScriptableObject.CreateInstance<PlayerBulletObject>();
            pObj.bullet = dbBullet;
            // Bullets keep every matching prefab rather than the first one, so prefabs named
            // "Fire_1" and "Fire_2" both join for the BulletString "Fire".
            pObj.bulletPrefabs = GetBulletObjectsByName(pObj.bullet.BulletString);
            pObj.previewBulletPrefabs = GetBulletPreviewObjectsByName(pObj.bullet.BulletString);
            playerBullets.Add(pObj);
            // The bullet is listed as available only when its PlayerBulletID appears in
            // availableBulletIDs.
            if (availableBulletIDs.Any(a => a == pObj.bullet.PlayerBulletID))
            {
                availableBullets.Add(pObj);
            }
        }
    }

    /// <summary>
    /// Searches every built bullet, available or not, and returns null when nothing matches,
    /// including before the fetch returns.
    /// </summary>
    public PlayerBulletObject GetBulletObjectByID(int id)
    {
        foreach(PlayerBulletObject pObj in playerBullets)
        {
            if (pObj.bullet.PlayerBulletID == id) { return pObj; }
        }
        return null;
    }

    /// <summary>
    /// Collects every prefab whose name contains prefabName; the list may be empty.
    /// </summary>
    public List<GameObject> GetBulletObjectsByName(string prefabName)
    {
        List<GameObject> matchingPrefabs = new List<GameObject>();
        foreach (GameObject prefab in bulletPrefabs)
        {
            if (prefab.name.Contains(prefabName))
            {
                matchingPrefabs.Add(prefab);
            }
        }
        return matchingPrefabs;
    }

    /// <summary>
    /// Works like GetBulletObjectsByName but over the preview pool, returning a new list that may
    /// be empty.
    /// </summary>
    public List<GameObject> GetBulletPreviewObjectsByName(string prefabName)
    {
        List<GameObject> matchingPrefabs = new List<GameObject>();
        foreach (GameObject prefab in bulletPreviewPrefabs)
        {
            if (prefab.name.Contains(prefabName))
            {
                matchingPrefabs.Add(prefab);
            }
        }
        return matchingPrefabs;
    }

    /// <summary>
    /// Each sprite lookup here returns the first sprite in its own list whose name contains
    /// sprName, so list order decides between overlapping names.
    /// </summary>
    public Sprite GetShopSpriteByName(string sprName)
    {
        foreach (Sprite spr in shopSprites)
        {
            if (spr.name.Contains(sprName))
            {
                return spr;
            }
        }
        return null;
    }

    public Sprite GetSelectSpriteByName(string sprName)
    {
        foreach (Sprite spr in selectSprites)
        {
            if (spr.name.Contains(sprName))
            {
                return spr;
            }
        }
        return null;
    }

    public Sprite GetSelectedSpriteByName(string sprName)
    {
        foreach (Sprite spr in selectedSprites)
        {
            if (spr.name.Contains(sprName))
            {
                return spr;
            }
        }
        return null;
    }

    public Sprite GetEquippedSpriteByName(string sprName)
    {
        foreach (Sprite spr in equippedSprites)
        {
            if (spr.name.Contains(sprName))
            {
                return spr;
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the owned bullets and returns true at the first PlayerBulletID match, which is the
    /// same test DoesPlayerOwnBulletByID makes with Any.
    /// </summary>
    public bool DoesPlayerOwnBullet(PlayerBulletObject pObj)
    {
        PlayerInformation pInfo = Singleton<PlayerInformation>.Instance;
        foreach (PlayersBullet pBullet in pInfo.bullets.PBullets)
        {
            if (pObj.bullet.PlayerBulletID == pBullet.Bullet.PlayerBulletID) { return true; }
        }
        return false;
    }

    public bool DoesPlayerOwnBulletByID(int id)
    {
        return Singleton<PlayerInformation>.Instance.bullets.PBullets.Any(a => a.Bullet.PlayerBulletID == id);
    }
}
