/*
 * Walks the player through a fixed chain of menu tutorial steps, each showing one description box
 * and lifting one highlighted object onto an overlay. Each handler is named for the step whose
 * button calls it and opens the next step: start, player tag, gears tag, info, dandy, leaderboard,
 * settings, mission, plane, after which the "_LEVEL" scene loads. The skip button jumps straight
 * to that load. Steps share previousParent, which remembers where the last lifted object came from
 * so the next step can put it back.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;
using System.Linq;

public class TutorialController : MonoBehaviour
{
    public GameObject overlay;
    public GameObject startDescription;
    public GameObject dandyDescription;
    public GameObject dandyBuilding;
    public GameObject settingsDescription;
    public GameObject settingsBuilding;
    public GameObject leaderboardDescription;
    public GameObject leaderboardBuilding;
    public GameObject infoDescription;
    public GameObject infoBuilding;
    public GameObject missionDescription;
    public GameObject missionBuilding;
    public GameObject playerDescription;
    public GameObject playerTag;
    public GameObject gearsDescription;
    public GameObject gearsTag;
    public GameObject planeDescription;
    public GameObject planePic;
    public GameObject skipTutorialButton;
    public TransitionController transitionController;
    private GameObject previousParent;
    
    // Start is called before the first frame update
    void Start()
    {
        SetupButtons();
        overlay.SetActive(false);
        startDescription.SetActive(true);
        // The menu song is faded in only when a different song type is playing; an already playing
        // menu song is left alone.
        if (PersistentSingleton<MusicController>.Instance.currentSongType != MusicController.MusicType.Menu) {
                PersistentSingleton<MusicController>.Instance.FadeToMenuSong();
        }
    }

    public void StartButton() {
        // StartButton skips ResetOverlay because nothing has been lifted onto the overlay yet and
        // previousParent is still unset.
        ResetBox();
        startDescription.SetActive(false);
        overlay.SetActive(true);
        playerDescription.SetActive(true);
        MoveOntoOverlay(playerTag);
    }

    public void PlayerTileButton() {
        ResetBox();
        ResetOverlay();
        gearsDescription.SetActive(true);
        MoveOntoOverlay(gearsTag);
    }

    public void GearsTagButton() {
        ResetBox();
        ResetOverlay();
        infoDescription.SetActive(true);
        MoveOntoOverlay(infoBuilding);
    }

    public void InfoButton() {
        ResetBox();
        ResetOverlay();
        dandyDescription.SetActive(true);
        MoveOntoOverlay(dandyBuilding);
    }

    public void DandyButton() {
        ResetBox();
        ResetOverlay();
        leaderboardDescription.SetActive(true);
        MoveOntoOverlay(leaderboardBuilding);
    }

    public void LeaderboardButton() {
        ResetBox();
        ResetOverlay();
        settingsDescription.SetActive(true);
        MoveOntoOverlay(settingsBuilding);
    }

    public void SettingsButton() {
        ResetBox();
        ResetOverlay();
        missionDescription.SetActive(true);
        MoveOntoOverlay(missionBuilding);
    }

    public void MissionButton() {
        ResetBox();
        ResetOverlay();
        planeDescription.SetActive(true);
        MoveOntoOverlay(planePic);
    }

    public void PlaneButton() {
            transitionController.TransitionToScene("_LEVEL");
    }

    private void ResetOverlay() {
        foreach(Transform child in overlay.transform) {
            // Children whose names contain "Tutorial" stay on the overlay. Every other child goes
            // back to the parent of the most recently lifted object, so only one object should be
            // lifted at a time.
            if (!child.name.Contains("Tutorial")) {
                child.SetParent(previousParent.transform);
            }
        }
    }

    private void ResetBox() {
        // Hides every direct child of this object before the caller turns on the next description.
        foreach(Transform child in transform) {
            child.gameObject.SetActive(false);
        }
    }

    private void MoveOntoOverlay(GameObject obj) {
        // The parent must be recorded before reparenting, since ResetOverlay uses it to put the
        // object back.
        previousParent = obj.transform.parent.gameObject;
        obj.transform.SetParent(overlay.transform);
    }

    private void SetupButtons() {
        // Each description's first child Button advances the tutorial; listeners are added once,
        // at Start.
        startDescription.GetComponentInChildren<Button>().onClick.AddListener(StartButton);
        playerDescription.GetComponentInChildren<Button>().onClick.AddListener(PlayerTileButton);
        gearsDescription.GetComponentInChildren<Button>().onClick.AddListener(GearsTagButton);
        infoDescription.GetComponentInChildren<Button>().onClick.AddListener(InfoButton);
        dandyDescription.GetComponentInChildren<Button>().onClick.AddListener(DandyButton);
        leaderboardDescription.GetComponentInChildren<Button>().onClick.AddListener(LeaderboardButton);
        settingsDescription.GetComponentInChildren<Button>().onClick.AddListener(SettingsButton);
        missionDescription.GetComponentInChildren<Button>().onClick.AddListener(MissionButton);
        planeDescription.GetComponentInChildren<Button>().onClick.AddListener(PlaneButton);


        skipTutorialButton.GetComponent<Button>().onClick.AddListener(PlaneButton);
    }
}
