using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script makes transparent parts of an image not clickable.
/// Attach it to any Image that should have per-pixel alpha hit test.
/// 
/// Requires that images have "Read/Write Enabled" = true in import settings.
/// </summary>
public class AlphaButton : MonoBehaviour
{
    /// <summary>
    /// Pixels with alpha below this value ignore clicks; the image texture must be readable for the
    /// hit test to work.
    /// </summary>
    public float AlphaThreshold = 0.1f;

    // Use this for initialization
    void Start()
    {
        Image image = null;
        // Errors are logged with the object name rather than thrown, so a missing or misconfigured
        // image leaves the button fully clickable.
        try
        {
            image = GetComponent<Image>();
            image.alphaHitTestMinimumThreshold = AlphaThreshold;
        }
        catch (UnityException ex)
        {
            print("Gameobject: " + gameObject.name + "- " + ex.Message);
        }
    }
}
