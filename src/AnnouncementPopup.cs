/*
 * Shows a popup only once per PlayerPrefs key: the first start stores 1 under the key, and every
 * later start destroys the popup at once.
 */
using UnityEngine;

public class AnnouncementPopup : MonoBehaviour
{
    public string announcementName;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt(announcementName, 0) == 1)
        {
            Destroy(gameObject);
        }
        else
        {
            PlayerPrefs.SetInt(announcementName, 1);
        }
    }

    public void DestroyThisPopup()
    {
        Destroy(gameObject);
    }
}
