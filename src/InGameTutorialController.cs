/*
 * Runs a tutorial overlay: enabling it blocks Escape, shows the movement panel, plays the timeline
 * and marks TutorialComplete; CloseTutorial restores Escape and map dragging, then destroys the
 * overlay.
 */
using UnityEngine;
using UnityEngine.Playables;

public class InGameTutorialController : MonoBehaviour
{
    public GameObject movementTutorial;
    public GameObject powerupTutorial;
    public PlayableDirector playableDirector;

    private void OnEnable()
    {
        FindObjectOfType<LoadUI>().DisableQuit();
        gameObject.SetActive(true);
        movementTutorial.SetActive(true);
        playableDirector.Play();
        // The flag is saved as soon as the tutorial is enabled, before the player ever reaches
        // CloseTutorial.
        PlayerPrefs.SetInt("TutorialComplete", 1);
    }

    public void ToPowerupsTutorial()
    {
        movementTutorial.SetActive(false);
        powerupTutorial.SetActive(true);
    }

    public void CloseTutorial()
    {
        FindObjectOfType<LoadUI>().EnableQuit();
        MapClickAndDrag.Instance.isDragAvail = true;
        Destroy(gameObject);
    }
}
