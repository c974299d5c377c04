/*
 * Drives a run of the cave-flying game through the player loop and checks what the player sees:
 * starting from the map plane or a start button, lane swipes, the coin and points multipliers, the
 * magnet and the shield. RunScene builds the hub state a run reads, and StartRun adds the plane
 * click that spawns the racer. Place then drops pickups and obstacles on the racer so the next
 * step collides them. Tests read results through the gui, plane and sfx fields, the level's first
 * playable character and the GameManager instance, so RunScene or StartRun must come before Place
 * or Player.
 */
using System.Collections.Generic;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>
    /// Set by RunScene and null until it runs; each test builds its own scene.
    /// </summary>
    PlaneClickController plane;
    GUIManager gui;
    AudioSource sfx;

    /// <summary>
    /// Reads the level's first playable character, so it only works once a run has spawned a racer,
    /// and the cast fails if that character is not a CaveRacer.
    /// </summary>
    static CaveRacer Player => (CaveRacer)LevelManager.Instance.CurrentPlayableCharacters[0];
    static GameManager Game => GameManager.Instance;

    // A character's prefab: tagged Player, on three lanes, with its shield bubble and its magnet (off until picked).
    static GameObject RacerPrefab(string name) => Prefab(name, p =>
    {
        p.tag = "Player";
        p.AddComponent<BoxCollider2D>();
        CaveRacer racer = p.AddComponent<CaveRacer>();
        (racer.laneHeight, racer.topLane, racer.bottomLane) = (1.5f, 1, -1);
        BubbleController bubble = p.AddComponent<BubbleController>();
        bubble.bubble = Make("Bubble", p.transform);
        // One 0.5 s clip named bubble_start, which the shield test expects as the animator's state
        // after a pickup and outlasts with a 0.6 s run after the pop.
        bubble.bubble.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "bubble_start", length = 0.5f } } };
        // Inactive until a shield is picked; the tests read activeSelf to tell whether the shield
        // is up.
        bubble.bubble.SetActive(false);
        bubble.bubbleHit = new AudioClip { name = "hit" };
        bubble.bubblePop = new AudioClip { name = "pop" };
        MagnetPowerup magnet = p.AddComponent<MagnetPowerup>();
        magnet.magnetPos = p;
        magnet.magnetObject = Make("Magnet", p.transform);
        magnet.magnetObject.AddComponent<CircleCollider2D>().radius = 2f;
        magnet.magnetObject.AddComponent<MagnetColliderController>();
        // Off until a magnet is picked; the magnet tests wait for it to turn off again to time the
        // magnet.
        magnet.magnetObject.SetActive(false);
    });

    // The run scene as the hub holds it: the player's data (shield and magnet at one level, skin 12 of
    // character 1 equipped), the characters, the managers, the powerup panel and the plane on the map.
    void RunScene(int level = 1, float pointsPerSecond = 0)
    {
        PlayerInformation info = Make<PlayerInformation>();
        // Skin 12 is the red skin registered below, so a started run is expected to spawn
        // Racer_red rather than the default prefab.
        info.characters = new PlayersCharacters { CurrentCharacterID = 1, CurrentCharacterSkinID = 12 };
        info.powerups = new PlayerPowerups { Powerups = new List<PlayerPowerup>() };
        // Powerup IDs 1 and 2 both get the same level, so one level argument sets the shield and
        // the magnet together.
        for (int id = 1; id <= 2; id++)
        {
            info.powerups.Powerups.Add(new PlayerPowerup { Powerup = new Powerup { PowerupID = id }, Level = level });
        }
        info.settings = new PlayerSettings { SFXLevel = 1 };
        MusicController music = Make<AudioSource>("Music").gameObject.AddComponent<MusicController>();
        (music.mainMenuSongs, music.inGameSongs) = (new List<AudioClip> { new AudioClip() }, new List<AudioClip> { new AudioClip() });
        // The tests read this source's last one-shot clip to tell the shield's hit sound from its
        // pop.
        sfx = Make<AudioSource>("Sounds");
        sfx.gameObject.AddComponent<SoundsController>();

        CharacterObject racer = ScriptableObject.CreateInstance<CharacterObject>();
        racer.character = new Character { CharacterID = 1 };
        racer.charPrefab = RacerPrefab("Racer_default");
        CharacterSkinObject red = ScriptableObject.CreateInstance<CharacterSkinObject>();
        red.character = new CharacterSkin { CharacterSkinID = 12, CharacterID = 1 };
        red.charPrefab = RacerPrefab("Racer_red");
        CharactersController characters = Make<CharactersController>();
        characters.characters = new List<CharacterObject> { racer };
        characters.characterSkins = new List<CharacterSkinObject> { red };

        Make<GameManager>();
        gui = Make<GUIManager>();
        gui.PointsText = Make<TextMeshProUGUI>("Points");
        gui.CoinsText = Make<TextMeshProUGUI>("Gears");
        LevelManager levelManager = Make<LevelManager>();
        levelManager.StartingPosition = Make("Start").transform;
        // Both start tests expect the racer at (-5, 1, 0), and the swipe lanes are counted from y
        // 1.
        levelManager.StartingPosition.position = new Vector3(-5, 1, 0);
        // Zero by default, so the points text only moves when a pickup adds points, e.g. "500" for
        // a magnet or a refilled shield.
        levelManager.PointsPerSecond = pointsPerSecond;
        // The slot's own Image comes first in GetComponentsInChildren, then Fill, then Icon, so
        // index 1 is the timer fill and index 2 the powerup's sprite.
        Make<PowerupPanelController>().powerupPrefab = Prefab("PowerupSlot", p =>
        {
            p.AddComponent<Image>();
            Make<Image>("Fill", p.transform);
            Make<Image>("Icon", p.transform);
        });
        // A touch that moves before the plane click counts as a drag, which the drag test expects
        // to stop the click from starting a run.
        Make<MapClickAndDrag>();
        plane = Make<PlaneClickController>();
        plane.newMap = Make("Map");
        plane.playerUI = Make("PlayerUI");
        plane.inGameStats = Make("InGameStats");
        // The map starts shown and the stats hidden; a plane click is expected to swap both, while
        // StartTheGame leaves them as they are.
        plane.inGameStats.SetActive(false);
        // One step so the new components start before the test acts on them.
        PlayerLoop.Step();
    }

    void StartRun(int level = 1, float pointsPerSecond = 0)
    {
        RunScene(level, pointsPerSecond);
        plane.PlaneClick();
        // The step after the click lets the racer spawn, so Player and Place work right after
        // StartRun.
        PlayerLoop.Step();
    }

    // A pickup or an obstacle where the racer flies, dx units ahead of it.
    static GameObject Place(string name, string tag = "Untagged", float dx = 0)
    {
        GameObject thing = Make(name);
        thing.tag = tag;
        thing.AddComponent<BoxCollider2D>().isTrigger = true;
        // Uses the racer's position at call time, so a gear placed 6 units ahead stays where it
        // was put while the racer stays in its lane.
        thing.transform.position = Player.transform.position + new Vector3(dx, 0, 0);
        return thing;
    }

    /// <summary>
    /// Each active timed powerup is one child here, so the count drops to 0 once a multiplier runs
    /// out.
    /// </summary>
    static Transform PanelSlots => PowerupPanelController.Instance.transform;

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void C1_plane_click_or_start_runs_the_equipped_skin_to_the_in_game_music_and_the_world_scrolls(bool byPlane)
    {
        RunScene(pointsPerSecond: 20);
        // The same 1000 by 500 sprite is both the scrolling source and the starting image.
        Sprite cave = new Sprite { rect = new Rect(0, 0, 1000, 500) };
        NewParallax parallax = Make<NewParallax>();
        parallax.speed = 30;
        parallax.parallaxSprites = new List<Sprite> { cave };
        parallax.startImage = Make<SpriteRenderer>("Cave").gameObject;
        parallax.startImage.GetComponent<SpriteRenderer>().sprite = cave;
        PlayerLoop.Step();

        if (byPlane)
        {
            plane.PlaneClick();
        }
        else
        {
            Make<StartGame>().StartTheGame();
        }
        PlayerLoop.Run(2f);

        Assert.Equal("Racer_red(Clone)", Player.gameObject.name);
        Assert.Equal(new Vector3(-5, 1, 0), Player.transform.position);
        Assert.Equal((GameManager.GameStatus.GameInProgress, MusicController.MusicType.InGame), (Game.Status, MusicController.Instance.currentSongType));
        Assert.Equal(!byPlane, plane.newMap.activeSelf);
        Assert.Equal(byPlane, plane.inGameStats.activeSelf);
        Assert.InRange(Game.Points, 20f, 30f);
        // N0 formats with thousands separators and no decimals, matching how the GUI shows points.
        Assert.Equal(Game.Points.ToString("N0"), gui.PointsText.text);
        Assert.InRange(LevelManager.Instance.DistanceTraveled, 21f, 23f);
        // 30/300 of the level's speed (10 to 12) for 2 s
        Assert.InRange(parallax.startImage.transform.localPosition.x, -2.3f, -2.1f);
    }

    [Fact]
    public void C1_a_tap_that_ends_a_map_drag_starts_no_run()
    {
        RunScene();
        // A 30-pixel Moved touch one step before the click, so the click lands at the end of a
        // drag.
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(30, 0) });
        PlayerLoop.Step();
        plane.PlaneClick();
        PlayerLoop.Step();

        Assert.Null(Find<CaveRacer>());
        Assert.True(plane.newMap.activeSelf);
        Assert.Equal(GameManager.GameStatus.BeforeGameStart, Game.Status);
    }

    // Two swipes: up and down stop at the top and bottom lanes; left, right and a press leave the lane.
    [Theory]
    [InlineData(0, 200, 2.5f)]
    [InlineData(0, -200, -0.5f)]
    [InlineData(-200, 0, 1f)]
    [InlineData(200, 0, 1f)]
    [InlineData(10, 20, 1f)]
    public void C2_swipes_up_and_down_move_the_racer_a_lane_within_the_top_and_bottom(float dx, float dy, float y)
    {
        StartRun();
        Make<SwipeZone>();
        PlayerLoop.Step();
        // Two swipes in one direction: up from y 1 reaches 2.5 and a second swipe stays there;
        // down stops at -0.5; the (10, 20) case is treated as a press and keeps y 1.
        for (int swipe = 0; swipe < 2; swipe++)
        {
            Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(300, 300) });
            PlayerLoop.Step();
            Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(300 + dx, 300 + dy) });
            PlayerLoop.Step();
        }

        Assert.Equal(new Vector3(-5, y, 0), Player.transform.position);
    }

    // A gear worth 3 counts 3 times the multiplier, truncated, until the multiplier's 5 s run out.
    [Theory]
    [InlineData(2f, "6")]
    [InlineData(1.5f, "4")]
    public void C3_gears_count_times_the_coin_multiplier_until_it_runs_out(float multiplier, string shown)
    {
        StartRun();
        // Placed on the racer, so it is picked on the next step and its sprite shows in the panel
        // slot's icon.
        CoinMultiplier pickup = Place("CoinMultiplier").AddComponent<CoinMultiplier>();
        pickup.coinMultiplier = multiplier;
        pickup.sprite = new Sprite();
        PlayerLoop.Step();
        // Worth 3: with multiplier 2 that is 6, with 1.5 it is 4.5 truncated to 4.
        Place("Gear", "gear").AddComponent<Coin>().GearsToAdd = 3;
        PlayerLoop.Step();

        Assert.Equal(shown, gui.CoinsText.text);
        Assert.Equal(1, PanelSlots.childCount);
        Assert.Same(pickup.sprite, PanelSlots.GetChild(0).GetComponentsInChildren<Image>()[2].sprite);

        // 5.1 s outlasts the 5 s multiplier, so the next gear adds a plain 3, giving 9 or 7.
        PlayerLoop.Run(5.1f);
        Place("Gear", "gear").AddComponent<Coin>().GearsToAdd = 3;
        PlayerLoop.Step();

        Assert.Equal((int.Parse(shown) + 3).ToString(), gui.CoinsText.text);
        Assert.Equal(0, PanelSlots.childCount);
    }

    [Fact]
    public void C3_a_second_coin_multiplier_replaces_the_first_and_restarts_the_time()
    {
        StartRun();
        Place("CoinMultiplier").AddComponent<CoinMultiplier>();
        PlayerLoop.Step();
        PlayerLoop.Run(3f);
        // Picked 3 s after the first; a Coin left at its default is worth 1 plain, as the final
        // "4" shows, so 3 here means the new multiplier replaced the first.
        Place("CoinMultiplier").AddComponent<CoinMultiplier>().coinMultiplier = 3;
        PlayerLoop.Step();
        PlayerLoop.Run(4f);
        Place("Gear", "gear").AddComponent<Coin>();
        PlayerLoop.Step();

        Assert.Equal("3", gui.CoinsText.text);
        Assert.Equal(1, PanelSlots.childCount);
        // 4 s into the restarted 5 s leaves 1/5 = 0.2 of the fill; the lower bound allows for
        // frame timing. Had the first timer kept running, it would already have ended.
        Assert.InRange(PanelSlots.GetChild(0).GetComponentsInChildren<Image>()[1].fillAmount, 0.15f, 0.2f);

        // 5.1 s after the second pickup, so the multiplier has ended and the gear adds 1.
        PlayerLoop.Run(1.1f);
        Place("Gear", "gear").AddComponent<Coin>();
        PlayerLoop.Step();

        Assert.Equal("4", gui.CoinsText.text);
        Assert.Equal(0, PanelSlots.childCount);
    }

    [Fact]
    public void C3_points_multiplier_doubles_the_score_for_its_duration()
    {
        // 60 points a second: a 1 s window inside the multiplier is compared with a 1 s window
        // after 5.5 s, when it has ended, within 1.5 points.
        StartRun(pointsPerSecond: 60);
        Place("PointsMultiplier").AddComponent<PointsMultiplier>();
        PlayerLoop.Step();
        float before = Game.Points;
        PlayerLoop.Run(1f);
        float doubled = Game.Points - before;
        PlayerLoop.Run(4.5f);
        before = Game.Points;
        PlayerLoop.Run(1f);

        Assert.Equal(2 * (Game.Points - before), doubled, 1.5f);
    }

    [Fact]
    public void C4_magnet_gives_500_and_pulls_gears_in_until_it_runs_out()
    {
        // At level 2 the magnet lasts 10 s and reaches 8 units, per the level table below.
        StartRun(level: 2);
        Place("Magnet").AddComponent<Magnet>();
        PlayerLoop.Step();
        GameObject magnet = Player.GetComponent<MagnetPowerup>().magnetObject;

        Assert.True(magnet.activeSelf);
        Assert.Equal("500", gui.PointsText.text);

        // 6 units ahead is inside level 2's reach of 8, so within 1 s the gear is pulled in and
        // counted.
        GameObject gear = Place("Gear", "gear", 6f);
        gear.AddComponent<Coin>();
        PlayerLoop.Run(1f);

        Assert.False(gear.activeSelf);
        Assert.Equal("1", gui.CoinsText.text);

        // A second magnet only restarts the time: no 500, and it lasts 10 s from the second pickup.
        Place("Magnet").AddComponent<Magnet>();
        PlayerLoop.Step();
        float picked = Time.time;
        // Polls until the magnet object turns off, giving up after 20 s.
        PlayerLoop.RunUntil(() => !magnet.activeSelf, 20f);

        Assert.Equal("500", gui.PointsText.text);
        Assert.InRange(Time.time - picked, 10f, 10.05f);
    }

    [Theory]
    [InlineData(1, 6f, 6f)]
    [InlineData(2, 10f, 8f)]
    [InlineData(3, 15f, 12f)]
    [InlineData(4, 22f, 15f)]
    [InlineData(5, 30f, 20f)]
    public void C4_the_magnet_level_sets_its_time_and_reach(int level, float seconds, float reach)
    {
        StartRun(level);
        Place("Magnet").AddComponent<Magnet>();
        PlayerLoop.Step();
        float picked = Time.time;
        // Half a unit inside the reach, so it must be collected before the magnet ends.
        GameObject near = Place("Gear", "gear", reach - 0.5f);
        near.AddComponent<Coin>();
        // Out of reach on the diagonal, though inside the square around the reach.
        GameObject far = Place("Gear", "gear", (reach + 1f) * 0.7f);
        // Both offsets are (reach + 1) * 0.7; for level 1 that is 4.9 on each axis, under 6, but
        // about 6.93 away, past the reach of 6.
        far.transform.position += new Vector3(0, (reach + 1f) * 0.7f);
        far.AddComponent<Coin>();
        // The 40 s limit exceeds the longest time in the table, 30 s at level 5.
        PlayerLoop.RunUntil(() => !Player.GetComponent<MagnetPowerup>().magnetObject.activeSelf, 40f);

        Assert.InRange(Time.time - picked, seconds, seconds + 0.05f);
        Assert.False(near.activeSelf);
        Assert.True(far.activeSelf);
        Assert.False(Game.HasMagnet);
    }

    // A run scene whose game over screen holds the revive screen, as the first death opens it.
    GameObject ReviveScreen()
    {
        GameEndController end = Make<GameEndController>("GameOver");
        end.gameEndController = Make<TheEndController>("TheEnd", end.transform);
        end.reviveScreenController = Make<ReviveScreenController>("Revive", end.transform);
        end.reviveScreenController.iconImage = Make<Image>("Icon");
        end.reviveScreenController.timerImage = Make<Image>("Timer");
        end.reviveScreenController.reviveButton = Make<Button>("Revive");
        // Both screens start hidden; the racer's first death is expected to open the revive screen
        // inside the game over screen.
        end.reviveScreenController.gameObject.SetActive(false);
        end.gameObject.SetActive(false);
        gui.GameOverScreen = end.gameObject;
        Make<PlayerIconsController>().playerIcons = new List<PlayerIconObject>();
        PlayerInformation.Instance.icons = new PlayersIcons();
        PlayerInformation.Instance.player = new Player();
        return end.reviveScreenController.gameObject;
    }

    [Fact]
    public void C5_the_shield_takes_hits_while_its_uses_last_then_the_racer_dies()
    {
        // Level 2 gives two shield uses: the enemy takes the first and the shot the second.
        StartRun(level: 2);
        GameObject revive = ReviveScreen();
        Place("Shield").AddComponent<Shield>();
        PlayerLoop.Step();
        GameObject bubble = Player.GetComponent<BubbleController>().bubble;

        Assert.True(bubble.activeSelf);
        Assert.Equal("bubble_start", bubble.GetComponent<Animator>().currentState);

        Place("Enemy", "Enemy");
        PlayerLoop.Step();

        Assert.Equal("hit", sfx.lastOneShot.name);
        Assert.True(bubble.activeSelf);

        Place("Shot").AddComponent<EnemyProjectileController>();
        PlayerLoop.Step();
        Assert.Equal("pop", sfx.lastOneShot.name);
        // 0.6 s outlasts the 0.5 s bubble clip, so the bubble has gone by the next check.
        PlayerLoop.Run(0.6f);

        Assert.False(bubble.activeSelf);
        // The shield took both hits, so no death yet; the next enemy is the one that kills.
        Assert.False(revive.activeSelf);

        Place("Enemy", "Enemy");
        PlayerLoop.Step();

        Assert.Null(Find<CaveRacer>());
        Assert.Equal(GameManager.GameStatus.GameOver, Game.Status);
        // activeInHierarchy, because the revive screen is only visible once its parent game over
        // screen is active too.
        Assert.True(revive.activeInHierarchy);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    [InlineData(5)]
    public void C5_the_shield_level_sets_its_uses_and_a_shield_picked_while_shielded_gives_500_and_refills(int level)
    {
        // One hit, then a second shield: at level 1 the hit used up the only use, so the second is
        // a fresh pickup without the 500; at higher levels the racer is still shielded, gets 500
        // and refills to all uses.
        StartRun(level);
        Place("Shield").AddComponent<Shield>();
        PlayerLoop.Step();
        Place("Enemy", "Enemy");
        PlayerLoop.Step();
        Place("Shield").AddComponent<Shield>();
        PlayerLoop.Step();

        Assert.Equal(level == 1 ? "0" : "500", gui.PointsText.text);

        // A full shield absorbs exactly level hits, so the racer survives them all and ends with
        // no shield.
        for (int hit = 0; hit < level; hit++)
        {
            Place("Enemy", "Enemy");
            PlayerLoop.Step();
        }

        Assert.NotNull(Find<CaveRacer>());
        Assert.False(Player.hasShield);
    }
}
