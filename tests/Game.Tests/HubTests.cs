using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HubTests : GameTest
{
    // The `_LEVEL` canvas: LoadUI over the player bar and the iris transition, beside the draggable map.
    static LoadUI Hub()
    {
        // Each menu spawned by the tests is looked up as a child of this object, so the UI root
        // must be the parent the spawn methods use.
        LoadUI ui = Make<LoadUI>("GameUI");
        ui.newMap = Make<MapClickAndDrag>("NewMap").gameObject;
        ui.playerUI = Make("PlayerUI", ui.transform);
        // Built last, so the transition sits after the player bar among the UI's children; the
        // menu test checks that spawned menus land before it.
        ui.transitionController = Transition(ui.transform);
        return ui;
    }

    // The iris: a menu swap waits half of clip 3 (0.5 s).
    static TransitionController Transition(Transform parent)
    {
        // The iris transition uses four identical one-second clips. So "half of clip 3" is 1 × 0.5
        // = 0.5 s, and every timed wait below of 1 s or more covers it.
        TransitionController t = Make<TransitionController>("Transition", parent);
        t.gameObject.AddComponent<LevelSelector>();
        AnimationClip clip = new AnimationClip { length = 1f };
        t.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip, clip, clip, clip } };
        return t;
    }

    /// <summary>
    /// The close button's `parentObject` points at the prefab root, so `ExitPrefabPopup` knows
    /// which object to remove.
    /// </summary>
    static GameObject Menu(string name) => Prefab(name, p => Make<ExitPrefabPopup>("Close", p.transform).parentObject = p);

    static TextMeshProUGUI Text(Transform parent) => Make<TextMeshProUGUI>("Text", parent);

    /// <summary>
    /// Inactive objects stand in for screens that a click must switch on.
    /// </summary>
    static GameObject Hidden(string name, Transform parent = null)
    {
        GameObject go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The playable asset lasts 3 s, and both tutorial pages start inactive, so the test can see
    /// the first page switched on.
    /// </summary>
    static void TutorialPrefab() => Prefab("Tutorial", p =>
    {
        InGameTutorialController tutorial = p.AddComponent<InGameTutorialController>();
        (tutorial.movementTutorial, tutorial.powerupTutorial) = (Hidden("Movement", p.transform), Hidden("Powerups", p.transform));
        tutorial.playableDirector = p.AddComponent<PlayableDirector>();
        tutorial.playableDirector.playableAsset = new PlayableAsset { duration = 3 };
    });

    // The logged-in player with icon 7 ("fox"), and level-ups of 100 exp per level, as login and the catalogue fill them.
    static Sprite SetPlayer(Player player)
    {
        // Only the first of these assignments uses the passed player; icons, icon list and
        // level-ups are the same for every test.
        PlayerInformation.Instance.player = player;
        PlayerInformation.Instance.icons = new PlayersIcons { CurrentIconID = 7 };
        PlayerIconsController icons = PlayerIconsController.Instance;
        (icons.iconSprite, icons.playerIcons) = (new List<Sprite> { new Sprite { name = "icon_fox" } }, new List<PlayerIconObject>());
        icons.BuildIconList(new List<PlayerIcon> { new PlayerIcon { PlayerIconID = 7, IconString = "fox" } });
        // Level l needs l × 100 exp, for levels 1 to 30, so the profile of a level-12 player shows
        // a target of 1,200.
        LevelUpController.Instance.levelUpsList = Enumerable.Range(1, 30).Select(l => new LevelUp { Level = l, RequiredExp = l * 100 }).ToList();
        return icons.iconSprite[0];
    }

    static PlayerProfileController Profile(GameObject playerUI)
    {
        // The profile starts inactive; its fields are filled when it is switched on, as the
        // level-frame test does directly.
        PlayerProfileController p = Make<PlayerProfileController>("PlayerProfile");
        (p.iconImage, p.expBarFilling, p.levelFrame) = (Make<Image>("Icon", p.transform), Make<Image>("Bar", p.transform), Make<Image>("Frame", p.transform));
        (p.nameText, p.enemiesText, p.gearsText, p.expText, p.levelText) = (Text(p.transform), Text(p.transform), Text(p.transform), Text(p.transform), Text(p.transform));
        // Three frame sprites, one per band of ten levels: 1–9 bronze, 10–19 silver, 20–29 gold.
        p.levelupBarFrames = new[] { "bronze", "silver", "gold" }.Select(n => new Sprite { name = n }).ToList();
        p.playerUI = playerUI;
        p.gameObject.SetActive(false);
        return p;
    }

    static void Touch(float dx, float dy, TouchPhase phase = TouchPhase.Moved)
    {
        // Sets a single touch with the given delta and advances one frame, so the map's per-frame
        // drag code sees it once.
        Input.SetTouches(new Touch { phase = phase, deltaPosition = new Vector2(dx, dy) });
        PlayerLoop.Step();
    }

    static MusicController Music(int count = 2, float length = 60f)
    {
        MusicController music = Make<MusicController>("Music");
        music.gameObject.AddComponent<AudioSource>();
        // Each list holds `count` clips named by kind and index (menu0, run1 …), all with the same
        // length. A length of 0 makes every frame move on to another song.
        List<AudioClip> Songs(string kind) => Enumerable.Range(0, count).Select(i => new AudioClip { name = kind + i, length = length }).ToList();
        (music.mainMenuSongs, music.inGameSongs, music.songs) = (Songs("menu"), Songs("run"), Songs("any"));
        return music;
    }

    [Fact]
    public void B2_B5_player_bar_shows_name_level_and_icon_and_spawns_the_in_game_tutorial_once()
    {
        LoadUI ui = Hub();
        TutorialPrefab();
        Sprite fox = SetPlayer(new Player { UserName = "Rex", Level = 12 });
        PlayerUIController bar = ui.playerUI.AddComponent<PlayerUIController>();
        (bar.nameText, bar.levelText, bar.playerIcon, bar.spawnController) = (Text(bar.transform), Text(bar.transform), Make<Image>("Icon", bar.transform), ui);
        // One frame runs the bar's start-up, which fills the texts and spawns the tutorial prefab.
        PlayerLoop.Step();
        Assert.Equal(("Rex", "Level 12", fox), (bar.nameText.text, bar.levelText.text, bar.playerIcon.sprite));
        InGameTutorialController tutorial = Assert.Single(Object.FindObjectsOfType<InGameTutorialController>());
        Assert.True(tutorial.movementTutorial.activeSelf && tutorial.playableDirector.state == PlayState.Playing);
        // Quitting stays blocked while the tutorial is showing.
        Assert.False(ui.canQuit);

        tutorial.ToPowerupsTutorial();
        Assert.True(!tutorial.movementTutorial.activeSelf && tutorial.powerupTutorial.activeSelf);
        tutorial.CloseTutorial();
        // Destroyed objects only compare equal to null after the frame that destroys them, hence
        // the step before the check.
        PlayerLoop.Step();
        Assert.True(tutorial == null && ui.canQuit && MapClickAndDrag.Instance.isDragAvail);
        // Switching the bar off and on again must not spawn a second tutorial.
        ui.playerUI.SetActive(false);
        ui.playerUI.SetActive(true);
        Assert.Empty(Object.FindObjectsOfType<InGameTutorialController>());
    }

    [Fact]
    public void B2_profile_opens_from_the_map_with_kills_gears_and_experience_and_offers_register()
    {
        LoadUI ui = Hub();
        Prefab("RegisterMenu", p => { });
        // Exp 900 of the 1,200 needed at level 12 gives "900/1,200" and a bar fill of 900 / 1200 =
        // 0.75. Kills and gears are shown with thousands separators.
        Sprite fox = SetPlayer(new Player { UserName = "Rex", Level = 12, Experience = 900, TotalKills = 3400, Gears = 98765 });
        PlayerProfileController profile = Profile(ui.playerUI);
        PlayerLoop.Step();

        profile.PlayerProfileClick();
        Assert.True(profile.gameObject.activeSelf && !ui.playerUI.activeSelf);
        Assert.Equal(new[] { "Rex", "3,400", "98,765", "900/1,200", "12" }, new[] { profile.nameText, profile.enemiesText, profile.gearsText, profile.expText, profile.levelText }.Select(t => t.text));
        Assert.Equal((0.75f, fox), (profile.expBarFilling.fillAmount, profile.iconImage.sprite));

        // The register menu is spawned under the UI root, which is why the empty `RegisterMenu`
        // prefab is registered first.
        profile.RegisterButton();
        Assert.True(ui.transform.Find("RegisterMenu(Clone)").gameObject.activeSelf);
        profile.PlayerProfileExit();
        Assert.True(!profile.gameObject.activeSelf && ui.playerUI.activeSelf && MapClickAndDrag.Instance.isDragAvail);
    }

    [Theory]
    [InlineData(1, "bronze", 135, 86, 61)]
    [InlineData(9, "bronze", 135, 86, 61)]
    [InlineData(10, "silver", 74, 88, 96)]
    [InlineData(19, "silver", 74, 88, 96)]
    [InlineData(20, "gold", 144, 106, 48)]
    [InlineData(29, "gold", 144, 106, 48)]
    public void B2_level_frame_and_colour_follow_the_band_of_ten_levels(int level, string frame, byte r, byte g, byte b)
    {
        // No `Step` is needed: switching the profile on fills its frame and level colour at once.
        // Level 10 is the first silver and level 20 the first gold.
        SetPlayer(new Player { Level = level });
        PlayerProfileController profile = Profile(Make("PlayerUI"));
        profile.gameObject.SetActive(true);
        Assert.Equal(frame, profile.levelFrame.sprite.name);
        Assert.Equal((Color)new Color32(r, g, b, 255), profile.levelText.color);
    }

    [Fact]
    public void B2_gear_counters_best_score_link_button_and_vault_button_follow_the_player()
    {
        LoadUI ui = Hub();
        Menu("BankVault");
        Player player = new Player { UserName = "Rex", Gears = 1500, HighestScore = 4321 };
        SetPlayer(player);
        PlayerInfoSetup stats = Make<PlayerInfoSetup>("InGameStats");
        (stats.playerName, stats.playerCoins) = (Text(stats.transform).gameObject, Text(stats.transform).gameObject);
        TextMeshProUGUI best = Text(null);
        best.gameObject.AddComponent<PlayersBestAmt>();
        GameObject board = Make("LeaderboardsMenu", ui.transform);
        GearDisplayController display = Make<Button>("Gears", board.transform).gameObject.AddComponent<GearDisplayController>();
        display.gearsText = Text(display.transform);
        playerUIController bar = Make<playerUIController>("GearsBar");
        bar.gearsPicture = Make("Picture", bar.transform);
        bar.amountObj = Text(bar.gearsPicture.transform).gameObject;
        bar.buyMoreObj = Make("BuyMore", bar.amountObj.transform);
        // The amount text is 60 wide. The expected left edges below are 100 − 6 + 20 = 114 for the
        // amount and 60 + 20 = 80 for the buy-more mark.
        bar.amountObj.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 30);
        LinkAccountController link = Make<LinkAccountController>("LinkAccount");
        PlayerLoop.Step();

        string Shown(GameObject o) => o.GetComponent<TextMeshProUGUI>().text;
        // The in-game stats show the raw number ("1500"), while the vault display and the gears
        // bar format it with separators ("1,500").
        Assert.Equal(new[] { "Rex", "1500", "Best: 4321", "1,500", "1,500" }, new[] { stats.playerName, stats.playerCoins, best.gameObject, display.gearsText.gameObject, bar.amountObj }.Select(Shown));
        RectTransform amount = bar.amountObj.GetComponent<RectTransform>(), buyMore = bar.buyMoreObj.GetComponent<RectTransform>();
        Assert.Equal((100 - 6 + 20f, 60 + 20f), (amount.anchoredPosition.x + amount.rect.x, buyMore.anchoredPosition.x + buyMore.rect.x));
        // The link-account button stays visible while the player has no email.
        Assert.True(link.gameObject.activeSelf);

        PlayerInformation.Instance.AddCoins(500);
        player.Email = "rex@example.com";
        // `SetButton` is called by hand after the email is set, so the button re-reads the player;
        // the next frame updates the coin texts to 1500 + 500.
        link.SetButton();
        PlayerLoop.Step();
        Assert.Equal(("2000", "2,000"), (Shown(stats.playerCoins), Shown(bar.amountObj)));
        Assert.False(link.gameObject.activeSelf);

        display.GetComponent<Button>().Click();
        // One second lets the transition finish: the leaderboard screen holding the gears button
        // is destroyed and the bank vault opens.
        PlayerLoop.Run(1f);
        Assert.True(board == null && GameObject.Find("BankVault(Clone)").activeSelf);
    }

    [Fact]
    public void B3_buildings_open_their_screen_unless_the_map_was_dragged_and_exits_give_the_map_back()
    {
        MapClickAndDrag map = Make<MapClickAndDrag>("NewMap");
        map.speed = 0.1f;
        map.transform.position = new Vector3(-50, 0, 0);
        MapMenuItem item = Make<MapMenuItem>("Shop", map.transform);
        // Map at x −50 plus local 50 puts the shop item at world x 0, and its label shows after
        // the first frame.
        item.transform.localPosition = new Vector3(50, 0, 0);
        (item.centerOfWorld, item.showingItem) = (Make("CenterOfScreen"), Make("ShopLabel"));
        GameObject ui = Make("PlayerUI");
        ElmenexClickController elmenex = Make<ElmenexClickController>();
        LeaderboardsClickController boards = Make<LeaderboardsClickController>();
        SettingsClickController settings = Make<SettingsClickController>();
        TankClickController tank = Make<TankClickController>();
        InformationClickController info = Make<InformationClickController>();
        (elmenex.shopMenu, boards.leaderboardsMenu, settings.settingsMenu, tank.achievementsMenu, info.playerProfile) = (Hidden("Shop"), Hidden("Boards"), Hidden("Settings"), Hidden("Tank"), Hidden("Info"));
        elmenex.playerUI = boards.playerUI = settings.playerUI = tank.playerUI = ui;
        PlaneClickController plane = Make<PlaneClickController>();
        plane.newMap = map.gameObject;
        PlayerProfileController profile = Profile(ui);
        SetPlayer(new Player { Level = 1 });
        PlayerLoop.Step();
        Assert.True(item.showingItem.activeSelf);

        // A −200 drag at speed 0.1 moves the map by −20, so the item leaves x 0 and its label
        // hides on the next frame.
        Touch(-200, 0);
        Assert.True(map.isDragging);
        // While the map is being dragged, neither the info building nor the plane reacts, and the
        // map stays active.
        info.InfoClick();
        plane.PlaneClick();
        Assert.True(!info.playerProfile.activeSelf && map.gameObject.activeSelf);
        PlayerLoop.Step();
        Assert.False(item.showingItem.activeSelf);

        var buildings = new (GameObject screen, Action click, Action exit)[]
        {
            (elmenex.shopMenu, elmenex.ElmenexClick, elmenex.ElmenexExit), (boards.leaderboardsMenu, boards.LeaderboardClick, boards.LeaderboardExit),
            (settings.settingsMenu, settings.SettingsClick, settings.SettingsExit), (tank.achievementsMenu, tank.TankClick, tank.TankExit),
            (profile.gameObject, profile.PlayerProfileClick, profile.PlayerProfileExit),
        };
        foreach (var (screen, click, exit) in buildings)
        {
            // A click in the same frame as a touch movement is ignored. After one plain frame the
            // same click opens the screen and hides the player bar.
            Touch(5, 5);
            click();
            Assert.False(screen.activeSelf);
            PlayerLoop.Step();
            click();
            Assert.True(screen.activeSelf && !ui.activeSelf);

            Vector3 at = map.transform.position;
            // With the screen open, this touch must not move the map; closing the screen then
            // gives dragging back.
            Touch(-5, -5);
            exit();
            Assert.Equal(at, map.transform.position);
            Assert.True(!screen.activeSelf && ui.activeSelf && map.isDragAvail);
        }
    }

    [Theory]
    [InlineData(20, -10, -48, -1, true)]
    [InlineData(1, -1, -50, 0, false)]
    [InlineData(-1000, 1000, -79, 12.8f, true)]
    [InlineData(1000, -1000, -28, -16.5f, true)]
    public void B3_drag_moves_by_speed_within_the_bounds_and_ignores_jitter(float dx, float dy, float x, float y, bool dragging)
    {
        // z = 3 is set so the test can check that a drag only changes x and y.
        MapClickAndDrag map = Make<MapClickAndDrag>("NewMap");
        map.speed = 0.1f;
        map.transform.position = new Vector3(-50, 0, 3);
        PlayerLoop.Step();

        // Movement is delta × speed: (20, −10) gives (−48, −1) from (−50, 0). A (1, −1) delta is
        // treated as jitter and neither moves the map nor starts a drag. Large deltas are clamped
        // to x in [−79, −28] and y in [−16.5, 12.8].
        Touch(dx, dy);
        Vector3 at = map.transform.position;
        Assert.Equal((x, y, 3f, dragging), (MathF.Round(at.x, 3), MathF.Round(at.y, 3), at.z, map.isDragging));
        // A stationary touch ends the drag.
        Touch(50, 50, TouchPhase.Stationary);
        Assert.False(map.isDragging);
    }

    /// <summary>
    /// Maps each menu prefab name to the `LoadUI` method that spawns it, so one theory covers all
    /// seven menus.
    /// </summary>
    static readonly Dictionary<string, Action<LoadUI>> spawners = new Dictionary<string, Action<LoadUI>>
    {
        ["PowerupsMenu"] = ui => ui.SpawnPowerupMenu(), ["ShopMenu"] = ui => ui.SpawnShopMenu(), ["BankVault"] = ui => ui.SpawnGearsVaultMenu(),
        ["LeaderboardsMenu"] = ui => ui.SpawnLeaderboardsMenu(), ["SettingsMenu"] = ui => ui.SpawnSettingsMenu(),
        ["EquipMenu"] = ui => ui.SpawnEquipMenu(), ["PlayerProfile"] = ui => ui.SpawnPlayerProfile(),
    };

    [Theory]
    [InlineData("PowerupsMenu", true)]
    [InlineData("ShopMenu", true)]
    [InlineData("BankVault", true)]
    [InlineData("LeaderboardsMenu", true)]
    [InlineData("SettingsMenu", false)]
    [InlineData("EquipMenu", false)]
    [InlineData("PlayerProfile", false)]
    public void B4_menu_opens_under_the_iris_and_its_close_gives_the_map_back(string name, bool transition)
    {
        LoadUI ui = Hub();
        Menu(name);
        PlayerLoop.Step();

        spawners[name](ui);
        GameObject menu = ui.transform.Find(name + "(Clone)").gameObject;
        // A lower sibling index draws first, so the iris transition covers the new menu.
        Assert.True(menu.transform.GetSiblingIndex() < ui.transitionController.transform.GetSiblingIndex());
        // Menus opened through the transition stay hidden until the iris closes (0.5 s); the
        // others appear at once.
        Assert.Equal(!transition, menu.activeSelf);
        Assert.False(ui.playerUI.activeSelf || ui.canQuit || MapClickAndDrag.Instance.isDragAvail);
        PlayerLoop.Run(1f);
        // After the transition the map is hidden behind the menu; without a transition it stays
        // active.
        Assert.Equal((true, !transition), (menu.activeSelf, ui.newMap.activeSelf));

        ExitPrefabPopup close = menu.GetComponentInChildren<ExitPrefabPopup>();
        // Each menu is closed the same way it was opened, with or without the transition; after 1
        // s the menu is gone and the hub is restored.
        if (transition) close.CloseThisPopupGeneric(); else close.CloseWithoutTransition();
        PlayerLoop.Run(1f);
        Assert.True(menu == null && ui.newMap.activeSelf && ui.playerUI.activeSelf && ui.canQuit && MapClickAndDrag.Instance.isDragAvail);
    }

    [Fact]
    public void B4_escape_opens_one_quit_menu_until_it_is_closed()
    {
        LoadUI ui = Hub();
        Prefab("QuitMenu", p => p.AddComponent<QuitMenu>());
        Application.quitRequested = false;
        PlayerLoop.Step();

        // Escape is held for two frames; only one quit menu may appear while one is open.
        for (int i = 0; i < 2; i++)
        {
            Input.PressKey(KeyCode.Escape);
            PlayerLoop.Step();
        }
        Input.ReleaseKey(KeyCode.Escape);
        QuitMenu quit = Assert.Single(Object.FindObjectsOfType<QuitMenu>());
        Assert.True(quit.transform.parent == ui.transform && !MapClickAndDrag.Instance.isDragAvail);
        quit.QuitButton();
        Assert.True(Application.quitRequested);

        // Closing the quit menu takes effect after a frame, which restores quitting and dragging.
        quit.DestroyThis();
        PlayerLoop.Step();
        Assert.Empty(Object.FindObjectsOfType<QuitMenu>());
        Assert.True(ui.canQuit && MapClickAndDrag.Instance.isDragAvail);
    }

    // The `_TUTORIAL` scene: each description holds its next button; each highlighted part has its own place.
    static TutorialController Tutorial()
    {
        TutorialController t = Make<TutorialController>("Tutorial");
        t.overlay = Make("Overlay");
        t.skipTutorialButton = Make<Button>("SkipTutorial", t.overlay.transform).gameObject;
        // Each description gets a Next button that the test clicks to advance.
        GameObject Step(string name) { GameObject d = Make(name, t.transform); Make<Button>("Next", d.transform); return d; }
        // Each highlighted part starts under its own "<name>Place" parent, which the tutorial
        // checks it is moved back to.
        GameObject Part(string name) => Make(name, Make(name + "Place").transform);
        (t.startDescription, t.playerDescription, t.playerTag, t.gearsDescription, t.gearsTag) = (Step("Start"), Step("Player"), Part("PlayerTag"), Step("Gears"), Part("GearsTag"));
        (t.infoDescription, t.infoBuilding, t.dandyDescription, t.dandyBuilding) = (Step("Info"), Part("Info"), Step("Dandy"), Part("Dandy"));
        (t.leaderboardDescription, t.leaderboardBuilding, t.settingsDescription, t.settingsBuilding) = (Step("Board"), Part("Board"), Step("Settings"), Part("Settings"));
        (t.missionDescription, t.missionBuilding, t.planeDescription, t.planePic) = (Step("Mission"), Part("Mission"), Step("Plane"), Part("Plane"));
        // Has no parent, so the transition lives outside the tutorial's children and is not
        // counted as a visible step.
        t.transitionController = Transition(null);
        return t;
    }

    [Fact]
    public void B5_tutorial_walks_through_every_part_then_loads_the_hub_with_menu_music()
    {
        MusicController music = Music();
        TutorialController t = Tutorial();
        SceneManager.RegisterScene("_LEVEL", () => Make("Hub"));
        PlayerLoop.Step();
        Assert.False(t.overlay.activeSelf);

        GameObject[] steps = { t.startDescription, t.playerDescription, t.gearsDescription, t.infoDescription, t.dandyDescription, t.leaderboardDescription, t.settingsDescription, t.missionDescription, t.planeDescription };
        GameObject[] parts = { t.playerTag, t.gearsTag, t.infoBuilding, t.dandyBuilding, t.leaderboardBuilding, t.settingsBuilding, t.missionBuilding, t.planePic };
        // Nine descriptions and eight parts: clicking step i shows only step i + 1 and moves part
        // i under the overlay. The previous part goes back to its Place parent.
        for (int i = 0; i < parts.Length; i++)
        {
            steps[i].GetComponentInChildren<Button>().Click();
            Assert.Equal(new[] { steps[i + 1] }, t.transform.Cast<Transform>().Select(c => c.gameObject).Where(d => d.activeSelf));
            Assert.True(t.overlay.activeSelf && parts[i].transform.parent == t.overlay.transform);
            Assert.True(i == 0 || parts[i - 1].transform.parent.name == parts[i - 1].name + "Place");
        }
        Assert.True(t.skipTutorialButton.transform.parent == t.overlay.transform);

        t.planeDescription.GetComponentInChildren<Button>().Click();
        // Clicking the last Next starts the transition; 1.5 s covers it and the load of `_LEVEL`,
        // after which menu music plays.
        PlayerLoop.Run(1.5f);
        Assert.Equal("_LEVEL", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Hub"));
        Assert.Equal(MusicController.MusicType.Menu, music.currentSongType);
        Assert.Contains(music.audioPlayer.clip, music.mainMenuSongs);
    }

    [Fact]
    public void B5_skipping_the_tutorial_loads_the_hub()
    {
        Music();
        TutorialController t = Tutorial();
        PlayerLoop.Step();
        t.startDescription.GetComponentInChildren<Button>().Click();

        t.skipTutorialButton.GetComponent<Button>().Click();
        // Skipping must reach `_LEVEL` within 1.1 s, shortly after the 0.5 s half-clip wait.
        Assert.True(PlayerLoop.RunUntil(() => SceneManager.GetActiveScene().name == "_LEVEL", 1.1f));
    }

    [Fact]
    public void B17_music_plays_at_the_saved_volume_fades_to_the_run_and_sounds_play_only_when_audible()
    {
        // The music volume is read from the saved "Volume" preference on start-up.
        PlayerPrefs.SetFloat("Volume", 0.8f);
        MusicController music = Music();
        PlayerLoop.Step();
        Assert.Equal(0.8f, music.audioPlayer.volume);
        Assert.True(music.mainMenuSongs.Contains(music.audioPlayer.clip) && music.audioPlayer.isPlaying);

        music.FadeToInGameSong();
        // Fading lowers the volume first; after 2 s in total it is back at 0.8 with an in-game
        // song.
        PlayerLoop.Run(0.4f);
        Assert.True(music.audioPlayer.volume < 0.8f);
        PlayerLoop.Run(1.6f);
        Assert.Equal((0.8f, MusicController.MusicType.InGame), (music.audioPlayer.volume, music.currentSongType));
        Assert.Contains(music.audioPlayer.clip, music.inGameSongs);

        // Audio level 0 mutes the music, saves 0 under "Volume" and stops playback. The sound
        // effects take the separate SFX level of 0.4.
        PlayerInformation.Instance.settings = new PlayerSettings { AudioLevel = 0f, SFXLevel = 0.4f };
        SoundsController sounds = Make<SoundsController>("Sounds");
        sounds.gameObject.AddComponent<AudioSource>();
        BubbleSoundEffectController bubble = Make<BubbleSoundEffectController>("Bubble");
        (bubble.smallSound, bubble.longSound) = (new AudioClip(), new AudioClip());
        music.StopPlaying();
        PlayerLoop.Step();
        Assert.Equal((0f, 0.4f, 0f), (music.audioPlayer.volume, sounds.audioPlayer.volume, PlayerPrefs.GetFloat("Volume")));
        Assert.False(music.audioPlayer.isPlaying);

        bubble.PlayLongSound();
        Assert.Same(bubble.longSound, sounds.audioPlayer.lastOneShot);
        // With the effects volume at 0, the small sound is not played, so the last one-shot is
        // still the long sound.
        sounds.audioPlayer.volume = 0f;
        bubble.PlaySmallSound();
        Assert.Same(bubble.longSound, sounds.audioPlayer.lastOneShot);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void B17_no_song_repeats_while_another_exists(int count)
    {
        // Zero-length songs make each frame, or each `PlayNextSong` call, choose another song. So
        // 30 picks must use all `count` songs and never play the same one twice in a row unless
        // there is only one.
        MusicController music = Music(count, 0f);
        List<AudioClip> Played(Action next) => Enumerable.Range(0, 30).Select(i => { next(); return music.audioPlayer.clip; }).ToList();
        List<AudioClip> menu = Played(() => PlayerLoop.Step());
        music.currentSongType = MusicController.MusicType.InGame;
        List<AudioClip> run = Played(() => PlayerLoop.Step());

        foreach (List<AudioClip> played in new[] { menu, run, Played(music.PlayNextSong) })
        {
            Assert.Equal(count, played.Distinct().Count());
            Assert.All(played.Zip(played.Skip(1)), pair => Assert.True(count == 1 || pair.First != pair.Second));
        }
    }
}
