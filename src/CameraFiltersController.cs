/*
 * At Start, turns the camera's noise-and-scratches and blur effects on or off together from the
 * stored filters setting, and its grayscale effect from the black-and-white setting; later setting
 * changes do not reach this camera through this code.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraFiltersController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerInformation.Instance.settings.FiltersEnabled)
        {
            GetComponent<NoiseAndScratches>().enabled = true;
            GetComponent<BlurOptimized>().enabled = true;
        }
        else
        {
            GetComponent<NoiseAndScratches>().enabled = false;
            GetComponent<BlurOptimized>().enabled = false;
        }

        
        if(PlayerInformation.Instance.settings.BWEnabled)
        {
            GetComponent<Grayscale>().enabled = true;
        }
        else
        {
            GetComponent<Grayscale>().enabled = false;
        }
    }
}
