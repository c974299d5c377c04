/*
 * Drives engine and UI components through the scripted player loop, scene manager and input, and
 * checks each one's visible effect after a set number of frames or seconds of loop time. Scene
 * registers a builder that bumps the shared loads counter and then enters the scene, so tests can
 * count reloads by comparing loads with the number they expect. Tests usually build objects with
 * Make, step or run the loop, act, then step again before asserting, because destroys, loads and
 * activation changes appear only on a later frame.
 */
using System.Linq;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EngineJobsTests : GameTest
{
    /// <summary>
    /// Counts how often a registered scene's builder has run. xUnit makes a new class instance per
    /// test, so it starts at zero in each test.
    /// </summary>
    int loads;

    // A scene that the host builds on each load, entered once.
    void Scene(string name, System.Action build = null)
    {
        // The builder runs on every load of this name, so loads and the objects made by build
        // reflect each reload, not only the first.
        SceneManager.RegisterScene(name, () => { loads++; build?.Invoke(); });
        SceneManager.LoadScene(name);
        // Two frames let the load finish and the built objects run their first frame before the
        // caller inspects them.
        PlayerLoop.Step(2);
    }

    [Fact]
    public void B18_announcement_shows_once_per_name_across_loads()
    {
        // The builder lambda captures this variable, so assigning it later changes the name that
        // each later load gives the popup.
        string announcement = "Season1";
        Scene("_LEVEL", () => Make<AnnouncementPopup>().announcementName = announcement);
        Assert.NotNull(Find<AnnouncementPopup>());
        // Reloading with the same name is expected to leave no popup, so a name that was already
        // shown is not shown again.
        SceneManager.LoadScene("_LEVEL");
        PlayerLoop.Step(2);
        Assert.Null(Find<AnnouncementPopup>());
        // With a new name the popup is expected again; if it were missing, Find would return null
        // and the call below would throw.
        announcement = "Season2";
        SceneManager.LoadScene("_LEVEL");
        PlayerLoop.Step(2);
        Find<AnnouncementPopup>().DestroyThisPopup();
        // The destroy takes effect only after a frame, so the null check comes after this step.
        PlayerLoop.Step();
        Assert.Null(Find<AnnouncementPopup>());
    }

    [Fact]
    public void B18_manager_keeps_one_instance_across_a_scene_load()
    {
        Scene("_LEVEL", () => Make<ManagerScript>("Managers"));
        ManagerScript first = Find<ManagerScript>();
        SceneManager.LoadScene("_LEVEL");
        PlayerLoop.Step(2);
        // Assert.Single fails if the reload left a second ManagerScript, and Assert.Same checks
        // that the survivor is the one from the first load.
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<ManagerScript>()));
    }

    [Fact]
    public void B18_loading_wait_shows_its_image_only_after_waitTime()
    {
        LoadingWait wait = Make<Image>("Spinner").gameObject.AddComponent<LoadingWait>();
        wait.waitTime = 2f;
        // 1.9 s is under the 2 s waitTime, so the image stays disabled; the next 0.2 s brings the
        // total to 2.1 s, past the threshold.
        PlayerLoop.Run(1.9f);
        Assert.False(wait.GetComponent<Image>().enabled);
        PlayerLoop.Run(0.2f);
        Assert.True(wait.GetComponent<Image>().enabled);

        LoadingController loading = Make<LoadingController>();
        loading.sr = Make<SpriteRenderer>("Sprite", loading.transform);
        // Hide and Show are expected to switch the renderer at once, without a frame step in
        // between.
        loading.Hide();
        Assert.False(loading.sr.enabled);
        loading.Show();
        Assert.True(loading.sr.enabled);
    }

    [Fact]
    public void B18_error_popups_clone_the_prefab_with_their_text_and_close()
    {
        Services();
        ErrorPopupController.Instance.SpawnErrorPopup("First");
        ErrorPopupController.Instance.SpawnErrorPopup("Second");
        // Errors reads the text of every ErrorPopup present, so each clone is expected to carry
        // its own message, in spawn order.
        Assert.Equal(new[] { "First", "Second" }, Errors());
        // The assert after the step expects only Second to remain, so the popup that Find returns
        // here is the first one spawned.
        Find<ErrorPopup>().ClosePopup();
        PlayerLoop.Step();
        Assert.Equal(new[] { "Second" }, Errors());
    }

    [Fact]
    public void B18_back_button_clicks_its_button_while_armed()
    {
        AndroidBackButtonScript back = Make<Button>("Back").gameObject.AddComponent<AndroidBackButtonScript>();
        int clicks = 0;
        back.GetComponent<Button>().onClick.AddListener(() => clicks++);
        // This first frame lets the script start up before Escape is pressed.
        PlayerLoop.Step();
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step();
        // After Deactivate, a further Escape press must not click, so the count is expected to
        // stay at one.
        back.Deactivate();
        Input.PressKey(KeyCode.Escape);
        PlayerLoop.Step();
        Input.ReleaseKey(KeyCode.Escape);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void B18_small_parts_set_up_their_objects()
    {
        EnableChildren parent = Make<EnableChildren>();
        Transform child = Make("Child", parent.transform).transform;
        child.position = new Vector3(1, 2, 0);
        DeviceController device = Make<DeviceController>();
        AlphaButton alpha = Make<Image>("Alpha").gameObject.AddComponent<AlphaButton>();
        // One frame runs startup, where DeviceController is expected to deactivate its own object
        // and AlphaButton to set a 0.1 alpha hit-test threshold on its image.
        PlayerLoop.Step();
        Assert.False(device.gameObject.activeSelf);
        Assert.Equal(0.1f, alpha.GetComponent<Image>().alphaHitTestMinimumThreshold);

        // Moving and hiding the child, then turning the parent off and on, checks that re-enabling
        // EnableChildren puts the child back at (1, 2, 0) and active.
        child.position = Vector3.zero;
        child.gameObject.SetActive(false);
        parent.gameObject.SetActive(false);
        parent.gameObject.SetActive(true);
        Assert.Equal(new Vector3(1, 2, 0), child.position);
        Assert.True(child.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(150, false, "150 / 100", 1f)]
    [InlineData(40, false, "40 / 100", 0.4f)]
    [InlineData(100, true, "", 1f)]
    public void B18_achievement_box_shows_progress_or_completion(long progress, bool complete, string text, float fill)
    {
        AchievementBoxController box = Make<AchievementBoxController>();
        (box.achievementImage, box.progressFill, box.progressOutline) = (Make<Image>("A", box.transform), Make<Image>("F", box.transform), Make<Image>("O", box.transform));
        box.amountTextBox = Make<TextMeshProUGUI>("T", box.transform);
        // progress / 100.0 passes the fraction, for example 1.5 for 150, which the box is expected
        // to cap at 1.
        box.SetupAchievementBox(new Sprite(), progress, 100, progress / 100.0, complete);
        // ?? "" lets a null text match the empty expected text of the completed row.
        Assert.Equal((text, fill, !complete), (box.amountTextBox.text ?? "", box.progressFill.fillAmount, box.progressFill.gameObject.activeSelf));
    }

    [Fact]
    public void B19_menu_transition_swaps_the_menus_halfway_through_clip_3()
    {
        TransitionController transition = Make<Animator>("Transition").gameObject.AddComponent<TransitionController>();
        // The clip at index 3 is 2 s long and half of it is 1 s, so the swap is expected after
        // 0.95 s but before 1.05 s.
        transition.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            animationClips = new[] { 0.5f, 1f, 0.5f, 2f }.Select(l => new AnimationClip { length = l }).ToArray()
        };
        GameObject oldMenu = Make("Old"), newMenu = Make("New");
        newMenu.SetActive(false);
        // This frame lets the controller start up with its Animator before the transition is
        // called.
        PlayerLoop.Step();
        transition.TransitionToNewMenu(oldMenu, newMenu);
        PlayerLoop.Run(0.95f);
        Assert.True(oldMenu.activeSelf && !newMenu.activeSelf);
        PlayerLoop.Run(0.1f);
        Assert.True(!oldMenu.activeSelf && newMenu.activeSelf);

        // The deleting variant swaps back and destroys the menu it leaves, so after 1.05 s newMenu
        // compares equal to null and oldMenu is active again.
        transition.TransitionToNewMenuDelete(newMenu, oldMenu);
        PlayerLoop.Run(1.05f);
        Assert.True(newMenu == null && oldMenu.activeSelf);
    }

    [Theory]
    [InlineData(2f)]
    [InlineData(1f)]
    public void B19_splash_screen_loads_the_first_level_after_its_delay_and_fade(float autoSkip)
    {
        GUIManager gui = Make<GUIManager>();
        gui.Fader = Make<Image>("Fader", gui.transform);
        SplashScreen splash = Make<SplashScreen>();
        (splash.FirstLevel, splash.AutoSkipDelay) = ("_LOGINAB", autoSkip);
        SceneManager.RegisterScene("_LOGINAB", () => loads++);
        PlayerLoop.Run(2.9f);
        Assert.Equal(0, loads);
        PlayerLoop.Run(0.2f);
        // By 3.1 s, a 2 s AutoSkipDelay is expected to have loaded the level and left the fader
        // opaque, while a 1 s delay leaves no load and a clear fader in the same time.
        Assert.Equal((autoSkip > 1 ? 1 : 0, autoSkip > 1 ? 1f : 0f), (loads, gui.Fader.color.a));
    }

    [Fact]
    public void B19_map_button_moves_the_emitter_then_loads_the_level()
    {
        Map map = Make<Map>();
        (map.ActiveLevelParticleEmitter, map.LevelNameText) = (Make("Emitter"), Make<TextMeshProUGUI>("LevelName"));
        MapButton button = Make<MapButton>("Level2");
        (button.LevelName, button.transform.position) = ("Level2", new Vector3(3, 1, 0));
        SceneManager.RegisterScene("Level2", () => loads++);
        // The first press only moves the emitter to the button's position (3, 1, 0) and shows its
        // level name, so loads stays 0.
        button.PressMapButton();
        PlayerLoop.Step();
        Assert.Equal((new Vector3(3, 1, 0), "Level2", 0), (map.ActiveLevelParticleEmitter.transform.position, map.LevelNameText.text, loads));
        // A second press on the same button loads its level.
        button.PressMapButton();
        PlayerLoop.Step();
        Assert.Equal(1, loads);
    }

    [Fact]
    public void B19_restart_level_sets_restartNoMenu_and_reloads()
    {
        Scene("_LEVEL");
        Make<ManagerScript>("Managers").gameObject.AddComponent<PlayerInformation>();
        PlayerLoop.Step();
        Make<LevelSelector>().RestartLevel();
        PlayerLoop.Step();
        // Scene already counted the first load, so 2 means RestartLevel reloaded exactly once.
        Assert.Equal(2, loads);
        // PlayerInformation is expected to survive the reload with restartNoMenu set.
        Assert.True(PlayerInformation.Instance.restartNoMenu);
    }

    [Fact]
    public void B19_start_screen_goes_on_with_the_main_action()
    {
        Make<StartScreen>().NextLevelName = "_LOGINAB";
        SceneManager.RegisterScene("_LOGINAB", () => loads++);
        // Without input a frame passes with no load; the MainAction press then loads
        // NextLevelName.
        PlayerLoop.Step();
        Assert.Equal(0, loads);
        Input.PressButton("MainAction");
        PlayerLoop.Step();
        Assert.Equal(1, loads);
    }
}
