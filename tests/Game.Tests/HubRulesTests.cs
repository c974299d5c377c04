/*
 * Runs hub features end to end against the backend: Hub registers a fresh player through Server
 * and loads the reply into PlayerInformation, and each test then wires a menu the way its prefab
 * would and drives it through clicks and taps. Server calls are coroutines that Ask starts on
 * Server.Instance and runs until the callback delivers a non-null reply. Results are checked both
 * on screen and in the record the backend keeps, read through Stored, so each test sees what the
 * client saved as well as what it shows. Ranked relies on the static boards counter to place each
 * new set of players above every earlier one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

// B6 settings, B7 leaderboards, B14 powerup slots, B15 powerup upgrades.
public class HubRulesTests : GameTest
{
    /// <summary>
    /// Static, so it keeps growing across tests in the run and gives each Ranked call a higher
    /// score band than any earlier call.
    /// </summary>
    static long boards;

    // Runs one Server request to its answer.
    static T Ask<T>(Func<Action<T>, IEnumerator> request) where T : class
    {
        // Stays null until the callback fires, which is why T must be a class.
        T reply = null;
        Server.Instance.StartCoroutine(request(r => reply = r));
        // A request that never answers, or answers null, makes RunUntil return false within its
        // limit of 5, and the test fails here.
        Assert.True(PlayerLoop.RunUntil(() => reply != null, 5));
        return reply;
    }

    /// <summary>
    /// Turns the reply value into JSON text and parses it again as T, so whatever object the reply
    /// holds becomes the typed model.
    /// </summary>
    static T Read<T>(object json) => JsonConvert.DeserializeObject<T>(json.ToString());

    /// <summary>
    /// NewName combines the process id, a counter and the clock, so each registration gets a
    /// username not used before.
    /// </summary>
    static Dictionary<string, object> Register() => Ask<Dictionary<string, object>>(r => Server.Instance.RegisterPlayerNew(new Dictionary<string, object> { ["Username"] = NewName() }, r));

    // A finished run: the server adds the score and the gears.
    static Player Play(object player, long score, long gears) => Read<Player>(Ask<Dictionary<string, object>>(r => Server.Instance.GameEnd(new Dictionary<string, object> { ["player"] = player, ["score"] = score, ["gears"] = gears }, r))["player"]);

    // The _LEVEL hub's services, map, music and sounds, with a new player loaded as the login leaves it.
    static Player Hub()
    {
        // Services makes the Server that Register reaches through Server.Instance, so it has to
        // come first.
        Services();
        Make<MapClickAndDrag>();
        Dictionary<string, object> reply = Register();
        PlayerInformation info = PlayerInformation.Instance;
        (info.player, info.settings, info.powerups) = (Read<Player>(reply["player"]), Read<PlayerSettings>(reply["settings"]), Read<PlayerPowerups>(reply["powerups"]));
        // The settings test reads these players' volumes through MusicController.Instance and
        // SoundsController.Instance.
        Make<AudioSource>("Music").gameObject.AddComponent<MusicController>().mainMenuSongs = new List<AudioClip> { new AudioClip { length = 600 } };
        Make<AudioSource>("Sounds").gameObject.AddComponent<SoundsController>();
        return info.player;
    }

    /// <summary>
    /// Reads the record the backend holds for the player and returns one part, so asserts check
    /// what was saved rather than the client's copy.
    /// </summary>
    static JToken Stored(Player p, string part) => JObject.Parse(Backend.GetPlayer(p.PlayerID))[part];

    static GameObject Camera(string name)
    {
        // Adds the three filters in the order Filters reads them: noise, blur, grayscale.
        GameObject cam = Make(name);
        cam.AddComponent<NoiseAndScratches>();
        cam.AddComponent<BlurOptimized>();
        cam.AddComponent<Grayscale>();
        return cam;
    }

    static bool[] Filters(GameObject cam) => new[] { cam.GetComponent<NoiseAndScratches>().enabled, cam.GetComponent<BlurOptimized>().enabled, cam.GetComponent<Grayscale>().enabled };

    // The settings menu as its prefab wires it, and the UI camera.
    static SettingsMenuController SettingsMenu(Transform parent)
    {
        Camera("UICamera");
        SettingsMenuController menu = Make<SettingsMenuController>("SettingsMenu", parent);
        (menu.toggleOn, menu.toggleOff, menu.toggleClick) = (new Sprite { name = "on" }, new Sprite { name = "off" }, new AudioClip());
        (menu.musicSlider, menu.soundsSlider) = (Make<Slider>("Music", menu.transform), Make<Slider>("Sounds", menu.transform));
        // Persistent listeners make slider and button changes call the menu's own check methods.
        menu.musicSlider.onValueChanged.AddPersistentListener(menu.CheckMusicToggle);
        menu.soundsSlider.onValueChanged.AddPersistentListener(menu.CheckSoundsToggle);
        menu.filtersButton = Make<Image>("Filters", menu.transform).gameObject.AddComponent<Button>();
        menu.filtersButton.onClick.AddPersistentListener(menu.CheckFiltersToggle);
        menu.bwButton = Make<Image>("BW", menu.transform).gameObject.AddComponent<Button>();
        menu.bwButton.onClick.AddPersistentListener(menu.CheckBWToggle);
        return menu;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void B6_settings_apply_at_once_and_are_saved_on_exit(bool prefabExit)
    {
        Player me = Hub();
        LoadUI load = Make<LoadUI>();
        SettingsMenuController menu = SettingsMenu(load.transform);
        // The menu starts hidden; SettingsClick is expected to show it and load the player's
        // settings into it.
        menu.gameObject.SetActive(false);
        SettingsClickController click = Make<SettingsClickController>();
        (click.settingsMenu, click.playerUI) = (menu.gameObject, Make("PlayerUI"));
        ExitPrefabPopup exit = Make<ExitPrefabPopup>("Exit", menu.transform);
        (exit.playerUI, exit.parentObject) = (click.playerUI, menu.gameObject);
        PlayerLoop.Step();

        click.SettingsClick();
        // A new player's settings are expected to open with filters on, black and white off and
        // both volumes at 1.
        Assert.Equal(new[] { "on", "off" }, new[] { menu.filtersButton.image.sprite.name, menu.bwButton.image.sprite.name });
        Assert.Equal(new[] { 1f, 1f }, new[] { menu.musicSlider.value, menu.soundsSlider.value });
        // Setting a value fires onValueChanged, so the volumes apply at once: music 0.25 and
        // sounds 0.5 reach the audio players, and the music level also reaches the Volume pref.
        menu.musicSlider.value = 0.25f;
        menu.soundsSlider.value = 0.5f;
        // Each click flips its toggle, filters off and black and white on, and plays toggleClick
        // as a one-shot on the sounds player.
        menu.filtersButton.Click();
        menu.bwButton.Click();
        Assert.Equal(new[] { 0.25f, 0.5f, 0.25f }, new[] { MusicController.Instance.audioPlayer.volume, SoundsController.Instance.audioPlayer.volume, PlayerPrefs.GetFloat("Volume") });
        Assert.Same(menu.toggleClick, SoundsController.Instance.audioPlayer.lastOneShot);
        Assert.Equal(new[] { "off", "on" }, new[] { menu.filtersButton.image.sprite.name, menu.bwButton.image.sprite.name });
        // On UICamera, noise and blur follow the filters toggle (now off) and grayscale follows
        // black and white (now on).
        Assert.Equal(new[] { false, false, true }, Filters(GameObject.Find("UICamera")));

        // Both exit paths are tested: the prefab's CloseSettings destroys the menu, while
        // SettingsExit leaves it in place but inactive.
        if (prefabExit)
        {
            exit.CloseSettings();
        }
        else
        {
            click.SettingsExit();
        }
        PlayerLoop.Step();
        // Find sees only active objects, so it returns null in both cases; both paths are expected
        // to bring back playerUI and map dragging.
        Assert.True(Find<SettingsMenuController>() == null && (menu == null) == prefabExit && click.playerUI.activeSelf && MapClickAndDrag.Instance.isDragAvail);
        // The exact string checks that all four values were saved, along with their key order.
        Assert.Equal("{\"AudioLevel\":0.25,\"SFXLevel\":0.5,\"FiltersEnabled\":false,\"BWEnabled\":true}", Stored(me, "settings").ToString(Formatting.None));
        GameObject gameCamera = Camera("GameCamera");
        gameCamera.AddComponent<CameraFiltersController>();
        // A camera made later is expected to pick up the saved filters from
        // CameraFiltersController after one frame.
        PlayerLoop.Step();
        Assert.Equal(new[] { false, false, true }, Filters(gameCamera));
    }

    // 25 players ranked above everyone else on the backend, best first; the one at myRank is logged in.
    static List<Player> Ranked(int myRank)
    {
        // For example, the first call gives top 1,000,000,000,000 and the second
        // 2,000,000,000,000, so each new set outranks every player from earlier calls.
        long top = ++boards * 1_000_000_000_000;
        // Scores are top, top - 10 and so on down to top - 240, giving 25 players in a fixed order
        // with no ties.
        List<Player> players = Enumerable.Range(0, 25).Select(i => Play(Register()["player"], top - i * 10, 0)).ToList();
        // myRank counts from 1, so rank 15 logs in players[14].
        PlayerInformation.Instance.player = players[myRank - 1];
        return players;
    }

    // The leaderboards menu as its prefab wires it: each board is the content of a scroll view; the single board's tab is closed.
    static FindMeButton Leaderboards()
    {
        PlayerIconsController icons = Make<PlayerIconsController>();
        icons.iconSprite.Add(new Sprite { name = "DefaultIcon" });
        // Waits until the icons controller holds at least one icon, so the entries can show
        // DefaultIcon.
        Assert.True(PlayerLoop.RunUntil(() => icons.playerIcons.Count > 0, 5));
        GameObject entry = Prefab("LeaderboardEntry", p =>
        {
            LeaderboardEntry e = p.AddComponent<LeaderboardEntry>();
            e.playerIcon = Make<Image>("Icon", p.transform);
            (e.playerRank, e.playerLevel) = (Make<TextMeshProUGUI>("Rank", p.transform), Make<TextMeshProUGUI>("Level", p.transform));
            (e.playerName, e.playerScore) = (Make<TextMeshProUGUI>("Name", p.transform), Make<TextMeshProUGUI>("Score", p.transform));
        });
        FindMeButton findMe = Make<FindMeButton>("FindMe", Make("LeaderboardsMenu").transform);
        ScrollRect View(string name)
        {
            // Each scroll view sits beside the FindMe button under the menu object.
            ScrollRect view = Make<ScrollRect>(name, findMe.transform.parent);
            view.viewport = (RectTransform)Make("Viewport", view.transform).transform;
            return view;
        }
        ScrollRect overallView = View("Overall"), singleView = View("Single");
        // The chained assignment gives the button and the test the same controller; its own
        // transform serves as the content panel that Find me scrolls.
        OverallLeaderboardController overall = findMe.overallController = Make<OverallLeaderboardController>("Content", overallView.viewport);
        (overall.entryPrefab, overall.scrollRect, overall.contentPanel) = (entry, overallView, (RectTransform)overall.transform);
        SingleLeaderboardController single = findMe.singleController = Make<SingleLeaderboardController>("Content", singleView.viewport);
        (single.entryPrefab, single.scrollRect, single.contentPanel) = (entry, singleView, (RectTransform)single.transform);
        singleView.gameObject.SetActive(false);
        return findMe;
    }

    /// <summary>
    /// Reads one text column across a board's entries in hierarchy order.
    /// </summary>
    static string[] Column(Component board, Func<LeaderboardEntry, TextMeshProUGUI> column) => board.GetComponentsInChildren<LeaderboardEntry>().Select(e => column(e).text).ToArray();

    /// <summary>
    /// For example, Ranks(5, 3) gives "5.", "6.", "7.".
    /// </summary>
    static IEnumerable<string> Ranks(int first, int count) => Enumerable.Range(first, count).Select(i => i + ".");

    [Theory]
    [InlineData(true, 15, 5)]
    [InlineData(false, 2, 1)]
    public void B7_top_20_with_podium_colours_and_find_me_ranks_outward_from_the_player(bool overall, int myRank, int firstRank)
    {
        Hub();
        List<Player> ranked = Ranked(myRank);
        FindMeButton findMe = Leaderboards();
        // Only the board under test is active; the other one's view is switched off.
        findMe.overallController.scrollRect.gameObject.SetActive(overall);
        findMe.singleController.scrollRect.gameObject.SetActive(!overall);
        Component board = overall ? findMe.overallController : findMe.singleController;
        // The active board is expected to hold its top 20 after two frames.
        PlayerLoop.Step(2);

        LeaderboardEntry[] rows = board.GetComponentsInChildren<LeaderboardEntry>();
        Assert.Equal(Ranks(1, 20), rows.Select(r => r.playerRank.text));
        Assert.Equal(ranked.Take(20).Select(p => p.UserName), rows.Select(r => r.playerName.text));
        // Ranks 1 to 3 take the three podium colours and rank 4 is plain white.
        Assert.Equal(new Color[] { new Color32(255, 235, 38, 255), new Color32(240, 240, 240, 255), new Color32(226, 161, 92, 255), Color.white }, rows.Take(4).Select(r => r.playerRank.color));
        // The score uses N0 formatting, with group separators, and the level text is prefixed with
        // "Level ".
        Assert.Equal(new[] { ranked[0].TotalScore.ToString("N0"), "Level " + ranked[0].Level, "DefaultIcon" }, new[] { rows[0].playerScore.text, rows[0].playerLevel.text, rows[0].playerIcon.sprite.name });

        findMe.FindMeClick();
        PlayerLoop.Step();
        Assert.Equal(Ranks(firstRank, 21), Column(board, e => e.playerRank));
        Assert.Equal(ranked.Skip(firstRank - 1).Take(21).Select(p => p.UserName), Column(board, e => e.playerName));
        RectTransform content = overall ? findMe.overallController.contentPanel : findMe.singleController.contentPanel;
        // The content is expected to move off y = 0 only when myRank is above 2: rank 15 scrolls
        // it and rank 2 leaves it at the top.
        Assert.Equal(myRank > 2, content.anchoredPosition.y != 0);
    }

    // The hub's PowerupsController, loading the powerups catalogue at its Start, and the run's powerup spawner.
    static MultipleObjectPooler Catalogue()
    {
        PowerupsController controller = Make<PowerupsController>();
        // Four empty prefabs named after the powerups, which Pooled later reports by name, such as
        // "MagnetPowerup".
        controller.powerupPrefabs = new[] { "Shield", "Magnet", "Dash", "Boost" }.Select(n => Prefab(n + "Powerup", p => { })).ToList();
        // Waits until the controller has loaded all four catalogue entries.
        Assert.True(PlayerLoop.RunUntil(() => controller.powerupObjects.Count == 4, 5));
        return Make<MultipleObjectPooler>("Powerup_Spawner");
    }

    // The equip screen's powerup page as its prefab wires it: a token per powerup, three equipped slots and four free ones.
    static PowerupSlotsController Slots(Transform parent)
    {
        PowerupSlotsController slots = Make<PowerupSlotsController>("Slots", parent);
        EquippedSlots equipped = slots.equippedController = Make<EquippedSlots>("Equipped", slots.transform);
        NotEquippedSlots free = slots.notEquippedController = Make<NotEquippedSlots>("Free", slots.transform);
        GameObject effect = Prefab("ClickEffect", p => { });
        // i runs from 1 to 4: slots 1 to 3 become equipped slots, every i adds a free slot, and
        // token i gets powerupNum i and the name of Powerups value i.
        for (int i = 1; i <= 4; i++)
        {
            if (i < 4)
            {
                EquippedSlot slot = Make<EquippedSlot>("Slot" + i, equipped.transform);
                slot.slotNum = i;
                equipped.equippedSlots.Add(slot);
            }
            free.notEquippedSlots.Add(Make<NotEquippedSlot>("Free" + i, free.transform));
            PowerupToken token = Make<PowerupToken>(((Powerups)i).ToString(), slots.transform);
            (token.powerupNum, token.equippedSlotsController, token.notEquippedSlotsController, token.clickEffect) = (i, equipped, free, effect);
            // Token i ends up at index i - 1, which is the index Tap uses.
            slots.powerupObjects.Add(token.gameObject);
        }
        return slots;
    }

    static PowerupToken Tap(PowerupSlotsController slots, Powerups p)
    {
        PowerupToken token = slots.powerupObjects[(int)p - 1].GetComponent<PowerupToken>();
        token.MoveTokenOnClick();
        return token;
    }

    /// <summary>
    /// "-" marks an empty equipped slot.
    /// </summary>
    static string[] Equipped(PowerupSlotsController slots) => slots.equippedController.equippedSlots.Select(s => s.slottedPowerup == null ? "-" : s.slottedPowerup.name).ToArray();

    /// <summary>
    /// Reads the three saved slot numbers, Powerup1 to Powerup3, from the backend record.
    /// </summary>
    static int[] StoredSlots(Player p) => new[] { "Powerup1", "Powerup2", "Powerup3" }.Select(k => (int)Stored(p, "powerups")[k]).ToArray();

    /// <summary>
    /// Distinct collapses the pooled copies into one name per prefab, in the order they first
    /// appear.
    /// </summary>
    static string[] Pooled(MultipleObjectPooler pool) => pool.PooledGameObjects.Select(g => g.name).Distinct().ToArray();

    [Fact]
    public void B14_profile_swaps_a_powerup_and_leaving_saves_the_slots_and_refills_the_pool()
    {
        Player me = Hub();
        MultipleObjectPooler pool = Catalogue();
        InformationClickController info = Make<InformationClickController>();
        (info.playerProfile, info.playerUI, info.pool) = (Make("PlayerProfile"), Make("PlayerUI"), pool);
        info.playerProfile.SetActive(false);
        PowerupSlotsController slots = info.slotsController = Slots(info.playerProfile.transform);
        PlayerLoop.Step();

        info.InfoClick();
        // A new player's slots are expected to hold powerups 1, 2 and 3.
        Assert.Equal(new[] { "Shield", "Magnet", "Dash" }, Equipped(slots));
        // Boost is tapped into Free1 and Shield is tapped out of slot 1 into Free2; tapping Boost
        // again then fills the empty first slot.
        Assert.Equal("Free1", Tap(slots, Powerups.Boost).transform.parent.gameObject.name);
        Assert.Equal("Free2", Tap(slots, Powerups.Shield).transform.parent.gameObject.name);
        Tap(slots, Powerups.Boost);
        Assert.Equal(new[] { "Boost", "Magnet", "Dash" }, Equipped(slots));

        info.InfoExit();
        PlayerLoop.Step();
        Assert.True(!info.playerProfile.activeSelf && info.playerUI.activeSelf && MapClickAndDrag.Instance.isDragAvail);
        // Leaving saves the slots as 4, 2, 3, updates the local powerups and refills the pool with
        // the equipped prefabs in slot order.
        Assert.Equal(new[] { 4, 2, 3 }, StoredSlots(me));
        Assert.Equal(4, PlayerInformation.Instance.powerups.Powerup1);
        Assert.Equal(new[] { "BoostPowerup", "MagnetPowerup", "DashPowerup" }, Pooled(pool));
    }

    [Fact]
    public void B14_equip_screens_are_not_left_while_a_slot_is_empty()
    {
        Player me = Hub();
        MultipleObjectPooler pool = Catalogue();
        Make<LoadUI>();
        GameObject menu = Make("EquipMenu");
        PaperStackController paper = Make<PaperStackController>("Paper", menu.transform);
        (paper.characters, paper.weapons, paper.powerups) = (Make("Characters", menu.transform), Make("Weapons", menu.transform), Make("Powerups", menu.transform));
        PowerupSlotsController slots = paper.slotsController = Slots(paper.powerups.transform);
        ExitPrefabPopup exit = Make<ExitPrefabPopup>("Exit", menu.transform);
        (exit.playerUI, exit.parentObject, exit.slotsController) = (Make("PlayerUI"), menu, slots);
        exit.playerUI.SetActive(false);
        InformationClickController info = Make<InformationClickController>();
        (info.playerProfile, info.playerUI, info.slotsController, info.pool) = (menu, exit.playerUI, slots, pool);
        PlayerLoop.Step();
        // The equip menu is expected to start on the characters page.
        Assert.True(paper.characters.activeSelf && !paper.powerups.activeSelf);

        // Tapping Magnet empties slot 2, and the three leave attempts that follow (changing page,
        // InfoExit and CloseEquipMenu) are each refused with the same error, giving three popups.
        paper.ChangeToPowerups();
        Tap(slots, Powerups.Magnet);
        paper.ChangeToWeapons(true);
        info.InfoExit();
        exit.CloseEquipMenu();
        PlayerLoop.Step();
        Assert.Equal(Enumerable.Repeat("PLEASE EQUIP ALL 3 SLOTS WITH POWERUPS", 3), Errors());
        // While refused, the screen stays on the powerups page, the menu stays open, nothing is
        // saved and the pool stays empty.
        Assert.True(paper.powerups.activeSelf && menu.activeSelf && !exit.playerUI.activeSelf);
        Assert.Equal(new[] { 1, 2, 3 }, StoredSlots(me));
        Assert.Empty(pool.PooledGameObjects);

        // Boost fills the empty slot 2, so closing now destroys the menu and its exit button and
        // saves 1, 4, 3.
        Tap(slots, Powerups.Boost);
        exit.CloseEquipMenu();
        PlayerLoop.Step();
        Assert.True(menu == null && exit == null);
        Assert.Equal(new[] { 1, 4, 3 }, StoredSlots(me));
        Assert.Equal(new[] { "ShieldPowerup", "BoostPowerup", "DashPowerup" }, Pooled(pool));
    }

    /// <summary>
    /// Each text holds a literal backslash followed by n; the asserts expect a real line break in
    /// its place, for example "Magnet 2", then a new line, then "up".
    /// </summary>
    static List<string> LevelTexts(string name) => Enumerable.Range(1, 5).Select(l => name + " " + l + "\\nup").ToList();

    // The powerups menu as its prefab wires it: the upgrades timeline, the upgrade popup and its purchase popup.
    static PowerupPopupController PowerupsMenu()
    {
        GameObject menu = Make("PowerupsMenu");
        // A 2 s timeline, which the magnet test expects to be playing after the first frame.
        menu.AddComponent<PlayableDirector>().playableAsset = new PlayableAsset { duration = 2 };
        PowerupPopupController popup = Make<PowerupPopupController>("PowerupPopup", menu.transform);
        menu.AddComponent<PowerupUpgradesTimelineController>().powerupPopup = popup.gameObject;
        TextMeshProUGUI Text(string name, Component parent) => Make<TextMeshProUGUI>(name, parent.transform);
        (popup.upgradeCostText, popup.currentLevelText, popup.nextLevelText) = (Text("Cost", popup), Text("Current", popup), Text("Next", popup));
        (popup.currentLevelNumText, popup.nextLevelNumText) = (Text("CurrentNum", popup), Text("NextNum", popup));
        (popup.shieldLevelTexts, popup.magnetLevelTexts, popup.gunLevelTexts, popup.boostLevelTexts) = (LevelTexts("Shield"), LevelTexts("Magnet"), LevelTexts("Gun"), LevelTexts("Boost"));
        popup.namePlateSprites = new[] { "Shield", "Magnet", "Gun", "Boost" }.Select(n => new Sprite { name = n }).ToList();
        (popup.namePlate, popup.upgradeButton) = (Make<Image>("NamePlate", popup.transform), Make<Button>("Upgrade", popup.transform));
        PowerupPurchasePopupController buy = popup.purchasePopup = Make<PowerupPurchasePopupController>("PurchasePopup", menu.transform);
        (buy.popupController, buy.popupText, buy.okayButton, buy.shopButton) = (popup, Text("Text", buy), Make<Button>("Okay", buy.transform), Make<Button>("Shop", buy.transform));
        // The purchase popup starts hidden and opens when the upgrade button is clicked.
        buy.gameObject.SetActive(false);
        return popup;
    }

    static string[] Texts(PowerupPopupController p) => new[] { p.upgradeCostText, p.currentLevelText, p.nextLevelText, p.currentLevelNumText, p.nextLevelNumText }.Select(t => t.text).ToArray();

    [Fact]
    public void B15_upgrading_the_magnet_pays_on_the_server_and_shows_the_next_level()
    {
        Player me = Hub();
        // Adds 600 gears on the server; the level 1 to 2 upgrade costs 500, which leaves 100 in
        // the stored record.
        PlayerInformation.Instance.player = Play(me, 0, 600);
        Catalogue();
        PowerupPopupController popup = PowerupsMenu();
        Button magnet = Make<Button>("MagnetButton", popup.transform.parent);
        magnet.onClick.AddPersistentListener(() => popup.SetupPopup((int)Powerups.Magnet));
        PlayerLoop.Step();
        // The popup is expected to stay inactive until a powerup button sets it up.
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(PlayState.Playing, popup.GetComponentInParent<PlayableDirector>().state);

        magnet.Click();
        popup.upgradeButton.Click();
        PowerupPurchasePopupController buy = popup.purchasePopup;
        Assert.Equal("ARE YOU SURE YOU WANT TO UPGRADE YOUR MAGNET?", buy.popupText.text);
        buy.okayButton.Click();
        PlayerLoop.Step();
        Assert.False(buy.gameObject.activeSelf);
        // After one frame the popup is expected to show the next cost of 1,500 and to move both
        // level texts up by one.
        Assert.Equal(new[] { "1,500", "Magnet 2\nup", "Magnet 3\nup", "Level 2", "Level 3" }, Texts(popup));
        Assert.Equal(100, (long)Stored(me, "player")["Gears"]);
        // Magnet is the second entry, so only its level has risen, to 2.
        Assert.Equal(new[] { 1, 2, 1, 1 }, Stored(me, "powerups")["Powerups"].Select(p => (int)p["Level"]));

        popup.upgradeButton.Click();
        // 100 gears against 1,500 leaves 1,400 short, so the purchase popup offers the shop button
        // instead of Okay.
        Assert.Equal("YOU ARE 1,400 GEARS SHORT. VISIT THE GEARS SHOP TO BUY MORE!", buy.popupText.text);
        Assert.True(buy.shopButton.gameObject.activeSelf && !buy.okayButton.gameObject.activeSelf);
    }

    [Fact]
    public void B15_upgrade_refused_by_the_server_shows_its_reason_and_logs_it()
    {
        Player me = Hub();
        // Only the local copy gets 500 gears, so the client offers the 500-gear shield upgrade;
        // the server then refuses it because the stored record, per its message, is 500 gears
        // short.
        PlayerInformation.Instance.player.Gears = 500;
        Catalogue();
        PowerupPopupController popup = PowerupsMenu();
        PlayerLoop.Step();

        popup.SetupPopup((int)Powerups.Shield);
        popup.upgradeButton.Click();
        popup.purchasePopup.okayButton.Click();
        // Two frames let the server reply arrive and the error popup appear.
        PlayerLoop.Step(2);
        Assert.Equal(new[] { "You are 500 gears short." }, Errors());
        // The refusal is expected in the backend's error log, under the player's ID and the
        // UpgradePowerups type.
        Assert.Contains("{\"PlayerID\":" + me.PlayerID + ",\"Type\":\"UpgradePowerups\"", Backend.GetErrorLog());
    }

    [Fact]
    public void B15_popup_shows_each_level_and_the_next_cost_up_to_maxed()
    {
        Hub();
        Catalogue();
        PowerupPopupController popup = PowerupsMenu();
        PlayerLoop.Step();
        // costs[level - 1] is the price of the next upgrade; level 5 shows MAXED.
        string[] costs = { "500", "1,500", "3,000", "6,000", "MAXED" };
        foreach (Powerups kind in Enum.GetValues<Powerups>())
        {
            // Dash is shown under the Gun texts and name plate.
            string name = kind == Powerups.Dash ? "Gun" : kind.ToString();
            for (int level = 1; level <= 5; level++)
            {
                // Setting every powerup to the same level means the kind being shown is at that
                // level.
                PlayerInformation.Instance.powerups.Powerups.ForEach(p => p.Level = level);
                popup.SetupPopup((int)kind);
                Assert.Equal(new[] { costs[level - 1], name + " " + level + "\nup", level < 5 ? name + " " + (level + 1) + "\nup" : "YOU HAVE MAXED OUT THIS POWERUP",
                    level < 5 ? "Level " + level : "Level MAX", level < 4 ? "Level " + (level + 1) : level == 4 ? "Level MAX" : "" }, Texts(popup));
                Assert.Equal(name, popup.namePlate.sprite.name);
                Assert.Equal(level < 5, popup.upgradeButton.interactable);
                popup.upgradeButton.Click();
                // The shortfall equals the full cost, so the new player holds no gears; at level 5
                // the button is not interactable, the click does nothing and the level 4 text
                // (6,000 short) remains, hence Math.Min.
                Assert.Equal("YOU ARE " + costs[Math.Min(level, 4) - 1] + " GEARS SHORT. VISIT THE GEARS SHOP TO BUY MORE!", popup.purchasePopup.popupText.text);
            }
        }
    }
}
