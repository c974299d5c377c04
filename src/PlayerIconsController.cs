/*
 * Fetches player icons from the server on start and wraps each in a PlayerIconObject. Each
 * object's sprite is the first in iconSprite whose name contains its IconString. ID lookups scan
 * the built list and return null when nothing matches.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;

public class PlayerIconsController : Singleton<PlayerIconsController>
{
    public List<Sprite> iconSprite;

    public List<PlayerIconObject> playerIcons;

    void Start()
    {
        StartCoroutine(Server.Instance.GetAllPlayerIcons(BuildIconList));
    }

    public void BuildIconList(List<PlayerIcon> dbIcons)
    {
        foreach (PlayerIcon dbIcon in dbIcons)
        {
            PlayerIconObject iObj = ScriptableObject.CreateInstance<PlayerIconObject>();
            iObj.icon = dbIcon;
            // Only the normal sprite is set here, and it stays null when no sprite name contains
            // the IconString.
            iObj.playerIconSprite = GetSpriteByName(iObj.icon.IconString);

            // Entries are appended without clearing, so each build adds to earlier ones.
            playerIcons.Add(iObj);
        }
    }

    public PlayerIconObject GetIconObjectByID(int id)
    {
        foreach (PlayerIconObject icon in playerIcons)
        {
            if (icon.icon.PlayerIconID == id)
            {
                return icon;
            }
        }
        return null;
    }

    public Sprite GetSpriteByName(string sprName)
    {
        foreach (Sprite spr in iconSprite)
        {
            if (spr.name.Contains(sprName))
            {
                return spr;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the stored sprite, so an icon whose sprite lookup found nothing also gives null.
    /// </summary>
    public Sprite GetSpriteByID(int id)
    {
        foreach (PlayerIconObject icon in playerIcons)
        {
            if (icon.icon.PlayerIconID == id) { return icon.playerIconSprite; }
        }
        return null;
    }
}
