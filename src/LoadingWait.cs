/*
 * Delays showing a loading image until waitTime seconds after each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

public class LoadingWait : MonoBehaviour
{
    Image img;
    public float waitTime = 3f;

    void OnEnable()
    {
        img = GetComponent<Image>();
        img.enabled = false;
        // Cancelling first stops a timer from an earlier enable from firing early.
        CancelInvoke("StartLoadingIcon");
        Invoke("StartLoadingIcon", waitTime);
    }

    void StartLoadingIcon()
    {
        img.enabled = true;
    }
}
