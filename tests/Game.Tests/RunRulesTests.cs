/*
 * Tests the rules of a run in the level: boosts, weapon pickups and named weapons, bullet damage
 * by weapon level, enemy shots and movement, the death, revive and end screens, restarting or
 * going back to the map, and GameManager's multiplier, pause and reset. Player builds the managers
 * kept across loads along with the equipped character, and Level builds the level scene. StartRun
 * chains the two and clicks the plane to start a run, and Screens adds the game over screens.
 * Tests then put pickups and enemies on the racer's lane and advance time. Registered creates a
 * backend player over HTTP, and Stored reads back what the run saved.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RunRulesTests : GameTest
{
    /// <summary>
    /// Set by Player and read by Level for the character prefab, so Player has to run first.
    /// </summary>
    CharacterObject buddy;
    /// <summary>
    /// Level and Screens set these fields; the revive, theEnd and ad fields exist only after
    /// Screens.
    /// </summary>
    LevelManager level;
    GUIManager gui;
    PlaneClickController plane;
    ReviveScreenController revive;
    TheEndController theEnd;
    GameObject ad;

    /// <summary>
    /// Each call makes a new child named Text, so several texts on one parent are separate objects.
    /// </summary>
    static TextMeshProUGUI Text(Component parent) => Make<TextMeshProUGUI>("Text", parent.transform);

    static Image Img(Component parent) => Make<Image>("Image", parent.transform);

    // A player the backend holds, with the gears of an earlier run.
    static Player Registered(long gears)
    {
        // Calls the backend's HTTP API directly, so the player exists before any scene or Server
        // object is built.
        HttpClient http = new HttpClient();
        JObject Post(string path, object body) => JObject.Parse(http.PostAsync(Backend.BaseUrl + path,
            new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
        // addnew creates the player, and endGame then saves a finished run with the given gears
        // and score 0; its returned player is the one the test plays as.
        int id = (int)Post("api/player/addnew", new { Username = NewName() })["player"]["PlayerID"];
        return Post("api/player/endGame", new { playerID = id, gears, score = 0 })["player"].ToObject<Player>();
    }

    /// <summary>
    /// Reads an int field from the backend's copy of the current player, so the player has to be
    /// set first.
    /// </summary>
    static int Stored(string key) => (int)JObject.Parse(Backend.GetPlayer(PlayerInformation.Instance.player.PlayerID))["player"][key];

    // The managers kept across loads with the player's data, and the equipped character's prefab with its weapons.
    void Player(Player player, int powerupLevel = 1)
    {
        // DontDestroyOnLoad keeps PlayerInformation and the other managers alive across the _LEVEL
        // load in the restart test.
        Object.DontDestroyOnLoad(Services());
        PlayerInformation info = PlayerInformation.Instance;
        info.gameObject.AddComponent<ManagerScript>();
        (info.player, info.settings, info.icons) = (player, new PlayerSettings { SFXLevel = 1 }, new PlayersIcons { CurrentIconID = 1 });
        (info.characters, info.bullets) = (new PlayersCharacters { CurrentCharacterID = 1 }, new PlayersBullets { CurrentBulletID = 1 });
        // Powerups 3 and 4 share one level, and the tests vary it through powerupLevel.
        info.powerups = new PlayerPowerups { Powerups = new[] { 3, 4 }.Select(id => new PlayerPowerup { Powerup = new Powerup { PowerupID = id }, Level = powerupLevel }).ToList() };
        MusicController music = Make<AudioSource>("Music").gameObject.AddComponent<MusicController>();
        (music.mainMenuSongs, music.inGameSongs) = (new List<AudioClip> { new AudioClip() }, new List<AudioClip> { new AudioClip() });
        Bullets pellets = ScriptableObject.CreateInstance<Bullets>();
        (pellets.fireRate, pellets.speed, pellets.distance, pellets.damageMin, pellets.damageMax) = (0.5f, 6f, 3f, 2, 3);
        GameObject pellet = Prefab("Pellet", p =>
        {
            p.AddComponent<AmmoHolder>().bullet = pellets;
            p.AddComponent<BulletMoveStraight>();
            BoxCollider2D box = p.AddComponent<BoxCollider2D>();
            (box.isTrigger, box.size) = (true, new Vector2(0.2f, 0.2f));
        });
        // Character id 1 matches CurrentCharacterID, so this prefab is the one the level spawns.
        buddy = ScriptableObject.CreateInstance<CharacterObject>();
        buddy.character = new Character { CharacterID = 1 };
        buddy.charPrefab = Prefab("BuddyBoy_default", p =>
        {
            p.tag = "Player";
            p.AddComponent<BoxCollider2D>();
            p.AddComponent<CaveRacer>();
            WeaponScript gun = Make<WeaponScript>("Gun", p.transform);
            (gun.sprayTransform, gun.sprayPrefab, gun.bulletSoundFX) = (Make("Spray", gun.transform).transform, Prefab("SprayFx", s => { }), new AudioClip());
            p.AddComponent<WeaponController>().weapons = new List<WeaponScript> { gun };
            OnCharacterWeaponsController weapons = Make<OnCharacterWeaponsController>("Weapons", p.transform);
            // Index 0 is the basic gun and index 1 the triple gun; the named-weapon test checks
            // activeSelf in that order.
            BasicWeaponScript[] guns = { Make<BasicWeaponScript>("BasicGun", weapons.transform), Make<TripleWeaponScript>("TripleGun", weapons.transform) };
            weapons.inGameWeapons = guns.Select(w => w.gameObject).ToArray();
            foreach (BasicWeaponScript weapon in guns)
            {
                (weapon.bullet, weapon.bulletPosition) = (pellet, weapon.gameObject);
            }
            // Every weapon starts inactive, one unit ahead of the character; this is why fired
            // shots show x 1 in the pickup test.
            foreach (GameObject weapon in weapons.inGameWeapons.Append(gun.gameObject))
            {
                weapon.transform.localPosition = new Vector3(1, 0);
                weapon.SetActive(false);
            }
        });
    }

    // The level scene: its managers, the characters' prefabs, the run's counters and the hub's plane that starts the run.
    void Level()
    {
        Make<GameManager>();
        Make<CharactersController>().characterPrefabs = new List<GameObject> { buddy.charPrefab };
        level = Make<LevelManager>();
        (level.StartingPosition, level.SpeedAcceleration, level.PointsPerSecond) = (Make("Start").transform, 0f, 0f);
        gui = Make<GUIManager>();
        (gui.PointsText, gui.CoinsText, gui.LivesText) = (Text(gui), Text(gui), Text(gui));
        Make<AudioSource>("Sounds").gameObject.AddComponent<SoundsController>();
        // Bullet id 1 matches CurrentBulletID, so the Shot prefab is the equipped bullet.
        PlayerBulletObject bullet = ScriptableObject.CreateInstance<PlayerBulletObject>();
        (bullet.bullet, bullet.bulletPrefabs) = (new PlayerBullet { PlayerBulletID = 1 }, new List<GameObject> { Prefab("Shot", p => p.AddComponent<Bullet1_Script>().distanceInTime = 100f) });
        Make<PlayerBulletsController>().playerBullets = new List<PlayerBulletObject> { bullet };
        plane = Make<PlaneClickController>("Plane");
        (plane.newMap, plane.playerUI, plane.inGameStats) = (Make("Map"), Make("PlayerUI"), Make("InGameStats"));
    }

    CaveRacer StartRun(int powerupLevel = 1, Player player = null)
    {
        // A null player becomes an empty Player.
        Player(player ?? new Player(), powerupLevel);
        Level();
        // One step lets the scene start before the plane is clicked; the click spawns the racer at
        // index 0.
        PlayerLoop.Step();
        plane.PlaneClick();
        return (CaveRacer)level.CurrentPlayableCharacters[0];
    }

    // The game over screen as its prefab wires it: the texts, the revive screen with its ad button, and the end screen.
    void Screens()
    {
        // GUIManager shows this object on game over, and everything beneath it starts inactive.
        GameObject over = gui.GameOverScreen = Make("GameOver");
        GameOverController texts = over.AddComponent<GameOverController>();
        (texts.scoreText, texts.gearsText, texts.killedText, texts.totalText) = (Text(texts), Text(texts), Text(texts), Text(texts));
        GameEndController end = Make<GameEndController>("End", over.transform);
        revive = end.reviveScreenController = Make<ReviveScreenController>("Revive", over.transform);
        theEnd = end.gameEndController = revive.endGameScreen = Make<TheEndController>("TheEnd", over.transform);
        (revive.endGameController, revive.GearsCost, revive.iconImage, revive.timerImage) = (end, 100, Img(revive), Img(revive));
        revive.reviveButton = Make<Button>("Revive", revive.transform);
        // The button calls BuyRevive at a cost of 100 gears: in the bought-revive case 300 gears
        // drop to 200, and with 0 gears the button stays disabled.
        revive.reviveButton.onClick.AddPersistentListener(revive.BuyRevive);
        ad = Make<AdButtonManager>("Ad", revive.transform).gameObject;
        (theEnd.allStuff, theEnd.tickUpSeconds, theEnd.expBar, theEnd.levelFrame) = (Make("All", theEnd.transform), 1, Img(theEnd), Img(theEnd));
        (theEnd.pointsText, theEnd.gearsText, theEnd.enemiesKilledText, theEnd.currLevelText, theEnd.toNextLevelText) = (Text(theEnd), Text(theEnd), Text(theEnd), Text(theEnd), Text(theEnd));
        theEnd.levelupBarFrames = new List<Sprite> { new Sprite(), new Sprite(), new Sprite() };
        // Level 1 needs 100 experience and level 2 needs 250, which is where the end screen's
        // 23/250 comes from.
        Make<LevelUpController>().levelUpsList = new List<LevelUp> { new LevelUp { Level = 1, RequiredExp = 100 }, new LevelUp { Level = 2, RequiredExp = 250 } };
        PlayerIconObject icon = ScriptableObject.CreateInstance<PlayerIconObject>();
        (icon.icon, icon.playerIconSprite) = (new PlayerIcon { PlayerIconID = 1 }, new Sprite());
        Make<PlayerIconsController>().playerIcons = new List<PlayerIconObject> { icon };
        over.SetActive(false);
    }

    // A pickup, bullet or enemy part with its trigger collider, on the character's lane.
    static T Trigger<T>(float x = 0f) where T : Component
    {
        // Parts sit at y 0, the racer's lane; x defaults to 0, where the racer starts.
        T part = Make<T>();
        (part.gameObject.AddComponent<BoxCollider2D>().isTrigger, part.transform.position) = (true, new Vector3(x, 0));
        return part;
    }

    /// <summary>
    /// A weapon pickup on the lane with speed 0.5 and waitTime 0.25.
    /// </summary>
    static void PickWeapon() => (Trigger<WeaponPickup>().speed, Find<WeaponPickup>().waitTime) = (0.5f, 0.25f);

    static EnemyController Enemy(float x, float health, int points = 100, Transform parent = null)
    {
        // An optional parent lets the damage test check that a kill disables the whole group.
        GameObject go = Make("Enemy", parent);
        (go.tag, go.transform.position) = ("Enemy", new Vector3(x, 0));
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        EnemyController enemy = go.AddComponent<EnemyController>();
        (enemy.health, enemy.pointWorth, enemy.explosionPrefab) = (health, points, Prefab("Explosion", p => { }));
        return enemy;
    }

    [Theory]
    [InlineData(1, 4f, 5f)]
    [InlineData(5, 9f, 8f)]
    [InlineData(0, 2f, 3f)]
    public void C6_boost_multiplies_the_speed_for_its_level_time(int powerupLevel, float multiplier, float seconds)
    {
        // With speedMultiplier 2 and duration 3, the level scales both values: level 1 gives 4×
        // for 5 s, level 5 gives 9× for 8 s, and level 0 gives 2× for 3 s, checked 0.1 s on each
        // side of the end.
        StartRun(powerupLevel);
        (Trigger<BoostPowerupController>().speedMultiplier, Find<BoostPowerupController>().duration) = (2f, 3f);
        PlayerLoop.Step();
        Assert.Null(Find<BoostPowerupController>());
        // The base speed is 10, so at level 1 the speed is 40.
        Assert.Equal(10f * multiplier, level.Speed);
        PlayerLoop.Run(seconds - 0.1f);
        Assert.Equal(10f * multiplier, level.Speed);
        PlayerLoop.Run(0.2f);
        Assert.Equal(10f, level.Speed);
    }

    [Fact]
    public void C7_weapon_pickup_fires_the_equipped_bullet_in_two_lanes_and_another_refreshes_it()
    {
        WeaponScript gun = StartRun().GetComponent<WeaponController>().weapons[0];
        PickWeapon();
        // The pickup turns the gun on with one spray effect, and within 0.8 s two shots sit at x
        // 1, y +0.3 and -0.3.
        PlayerLoop.Step();
        Assert.Equal((true, 1), (gun.gameObject.activeSelf, gun.sprayTransform.childCount));
        PlayerLoop.Run(0.8f);
        Assert.Equal(new[] { (1f, 0.3f), (1f, -0.3f) }, Object.FindObjectsOfType<Bullet1_Script>().Select(b => (b.transform.position.x, b.transform.position.y)));

        PlayerLoop.Run(1.2f);
        // The second pickup arrives at 2 s while the gun is on: it adds 500 points but no second
        // spray.
        PickWeapon();
        PlayerLoop.Step(2);
        Assert.Equal((500f, 1), (GameManager.Instance.Points, gun.sprayTransform.childCount));
        // The gun is still on 8.1 s after the second pickup and off 0.2 s later, so that pickup
        // restarted its time; turning off also clears the spray.
        PlayerLoop.Run(8.1f);
        Assert.True(gun.gameObject.activeSelf);
        PlayerLoop.Run(0.2f);
        Assert.Equal((false, 0), (gun.gameObject.activeSelf, gun.sprayTransform.childCount));
        int fired = Object.FindObjectsOfType<Bullet1_Script>().Length;
        // Two pickups 0.15 s apart while the gun is off add no points, give only one spray, and
        // fire one more shot within half a second.
        PickWeapon();
        PlayerLoop.Run(0.15f);
        PickWeapon();
        PlayerLoop.Run(0.5f);
        Assert.Equal((500f, fired + 1, 1), (GameManager.Instance.Points, Object.FindObjectsOfType<Bullet1_Script>().Length, gun.sprayTransform.childCount));
        PlayerLoop.Run(7.7f);
        Assert.True(gun.gameObject.activeSelf);
    }

    [Fact]
    public void C7_named_weapon_pickup_switches_the_character_weapon_on_for_its_duration_each_time()
    {
        GameObject[] weapons = StartRun().GetComponentInChildren<OnCharacterWeaponsController>().inGameWeapons;
        // The enemy at x 3 with 100 health is hit once by a pellet with damage between 2 and 3,
        // leaving it between 97 and 98.
        EnemyController enemy = Enemy(3f, 100f);
        (Trigger<ActivateWeapon>().weaponName, Find<ActivateWeapon>().duration) = ("Basic", 2);
        PlayerLoop.Step();
        Assert.Equal(new[] { true, false }, weapons.Select(w => w.activeSelf));
        PlayerLoop.Run(0.8f);
        Assert.InRange(enemy.health, 97f, 98f);
        // The enemy is hidden so later pellets fly unhindered; 2.1 s in, past the duration of 2,
        // the basic gun is off, and a second later its pellets are gone.
        enemy.gameObject.SetActive(false);
        PlayerLoop.Run(1.3f);
        Assert.False(weapons[0].activeSelf);
        PlayerLoop.Run(1f);
        Assert.Empty(Object.FindObjectsOfType<BulletMoveStraight>());
        (Trigger<ActivateWeapon>().weaponName, Find<ActivateWeapon>().duration) = ("Basic", 2);
        // A second pickup with the same name switches the gun on again.
        PlayerLoop.Run(0.8f);
        Assert.True(weapons[0].activeSelf);
        Assert.NotEmpty(Object.FindObjectsOfType<BulletMoveStraight>());
    }

    [Theory]
    [InlineData(1, 1f)]
    [InlineData(3, 4f)]
    [InlineData(5, 10f)]
    [InlineData(0, 1f)]
    public void C8_bullet_damage_follows_the_weapon_level_and_a_kill_scores(int powerupLevel, float damage)
    {
        // Damage depends on the level: 1 gives 1, 3 gives 4, 5 gives 10, and 0 acts like 1. The
        // bullet at x 3 moving at 6 reaches the enemy at x 5 within 0.5 s and leaves an Impact.
        StartRun(powerupLevel);
        EnemyController enemy = Enemy(5f, 10f, 100, Make("Group").transform);
        // With isChild set, a kill disables the parent Group, which the assertion reads through
        // enemy.transform.parent.
        enemy.isChild = true;
        Bullet1_Script bullet = Trigger<Bullet1_Script>(3f);
        (bullet.moveSpeed, bullet.distanceInTime, bullet.bulletImpact) = (6f, 2f, Prefab("Impact", p => { }));
        PlayerLoop.Run(0.5f);
        Assert.True(bullet == null && GameObject.Find("Impact(Clone)") != null);
        Assert.Equal(10f - damage, enemy.health);
        // Only level 5's 10 damage kills the 10-health enemy, scoring its 100 points and one kill,
        // and spawning an Explosion.
        bool killed = damage >= 10f;
        Assert.Equal((!killed, killed ? 100f : 0f, killed ? 1 : 0), (enemy.transform.parent.gameObject.activeSelf, GameManager.Instance.Points, GameManager.Instance.KilledEnemies));
        Assert.Equal(killed, GameObject.Find("Explosion(Clone)") != null);
    }

    [Fact]
    public void C8_enemies_shoot_at_the_player_and_move_at_the_level_speed()
    {
        CaveRacer racer = StartRun();
        GameObject blast = Prefab("Blast", b => { });
        // Spawned at x 10, ahead of the racer, its aimed shot points at 180 degrees, back toward
        // lower x.
        GameObject boi = Object.Instantiate(Prefab("ShootBoi", b =>
        {
            b.AddComponent<Animator>();
            (b.AddComponent<ShootBoi>().amountOfAnimations, b.GetComponent<ShootBoi>().movementSpeed) = (3, 5f);
            ShootBoiController shooter = b.AddComponent<ShootBoiController>();
            (shooter.shootPos, shooter.projectileSpeed) = (b.transform, 20f);
            shooter.projectile = Prefab("Aimed", p =>
            {
                p.AddComponent<ShootBoiBulletController>();
                p.AddComponent<EnemyProjectileController>().explosionPrefab = blast;
            });
        }), new Vector3(10f, 0.515f), Quaternion.identity);
        (Make<TriBoiController>().projectile, Find<TriBoiController>().projectileSpeed) = (Prefab("Tri", p => p.AddComponent<TriBoiBulletController>()), -30f);
        GameObject group = Make("Group");
        GameObject flyer = Make("Flyer", group.transform);
        flyer.AddComponent<Animator>();
        flyer.AddComponent<PlayableDirector>();
        PlayableAsset path = ScriptableObject.CreateInstance<PlayableAsset>();
        path.duration = 3;
        EnemyAnimations animations = flyer.AddComponent<EnemyAnimations>();
        (animations.playableAnimations, animations.useDirectors, animations.useTriggers) = (new List<PlayableAsset> { path }, true, true);
        (animations.amountOfAnimations, animations.movementSpeed, animations.isChild) = (2, 10f, true);
        MovingObject bat = Make<MovingObject>("Bat");
        BackgroundEnemyController background = bat.gameObject.AddComponent<BackgroundEnemyController>();
        (background.minSpeed, background.maxSpeed, background.minScale, background.maxScale) = (5f, 10f, 1f, 2f);
        Trigger<BomberManController>();
        PlayerLoop.Step();
        Assert.Equal((1.5f, 2f, 2.0), (boi.GetComponent<Animator>().speed, flyer.GetComponent<Animator>().speed, flyer.GetComponent<PlayableDirector>().playableGraph.GetRootPlayable(0).GetSpeed()));
        Assert.True(boi.GetComponent<Animator>().GetInteger("AnimChoice") < 3 && flyer.GetComponent<Animator>().GetInteger("AnimChoice") < 2);
        Assert.True(bat.Speed >= 5f && bat.Speed <= 10f && bat.transform.localScale.x >= 1f && bat.transform.localScale.x <= 2f);
        Assert.Equal(bat.transform.localScale.x, bat.transform.localScale.y);
        Transform aimed = Find<ShootBoiBulletController>().transform;
        Assert.Equal(180f, aimed.eulerAngles.z);
        // TriBoi fires three shots, at 0 and ±13.5 degrees; -13.5 reads as 346.5.
        Assert.Equal(new[] { 0f, 13.5f, 346.5f }, Object.FindObjectsOfType<TriBoiBulletController>().Select(b => b.transform.eulerAngles.z).OrderBy(z => z));
        (float shotX, float batX) = (aimed.position.x, bat.transform.position.x);
        // Sixty steps make one second: the bat moves left by exactly its Speed, and the aimed shot
        // moves 15 to the left.
        PlayerLoop.Step(60);
        Assert.Equal(15f, shotX - aimed.position.x, 3);
        Assert.Equal(-bat.Speed, bat.transform.position.x - batX, 0.001f);
        Assert.True(racer != null && group.activeSelf);
        PlayerLoop.Run(0.5f);
        Assert.False(group.activeSelf);
        PlayerLoop.Run(4f);
        // Within four more seconds the aimed shot is gone and a Blast is left behind.
        Assert.True(Find<ShootBoiBulletController>() == null && GameObject.Find("Blast(Clone)") != null);
    }

    // What the run leaves: an enemy shot down for 1234 points and a coin of 57 gears, then a second on the clock.
    void Play()
    {
        // The bullet at x 2 kills the 1-health enemy there for 1234 points, and the coin at x 0,
        // where the racer is, gives 57 gears.
        Enemy(2f, 1f, 1234);
        Trigger<Bullet1_Script>(2f).bulletImpact = Prefab("Impact", p => { });
        Trigger<Coin>().GearsToAdd = 57;
        PlayerLoop.Run(1f);
    }

    [Fact]
    public void C9_first_death_revive_timer_leads_to_the_end_screen_with_the_server_results()
    {
        // A backend player with 0 gears, so the 100-gear revive button stays disabled at the first
        // death.
        CaveRacer racer = StartRun(1, Registered(0));
        Screens();
        Play();
        // An enemy at the racer's x 0 kills it, and the first death opens the revive screen and
        // the ad button.
        Enemy(0f, 1f);
        PlayerLoop.Step();
        Assert.True(racer == null);
        Assert.True(gui.GameOverScreen.activeSelf && revive.gameObject.activeSelf && ad.activeSelf);
        Assert.False(theEnd.gameObject.activeSelf || revive.reviveButton.interactable);
        Assert.Same(PlayerIconsController.Instance.playerIcons[0].playerIconSprite, revive.iconImage.sprite);
        // After 5 s the timer is about half full; the game over texts now show the run and its
        // distance.
        PlayerLoop.Run(5f);
        GameOverController texts = gui.GameOverScreen.GetComponent<GameOverController>();
        // N0 formats with the current culture's group separators, so the expected texts are built
        // the same way.
        string[] results = { 1234.ToString("N0"), "57", "1", ((long)level.DistanceTraveled).ToString("N0") };
        Assert.Equal(results, new[] { texts.scoreText, texts.gearsText, texts.killedText, texts.totalText }.Select(t => t.text));
        Assert.InRange(revive.timerImage.fillAmount, 0.45f, 0.55f);

        // When the countdown ends, the revive screen closes and the end screen appears.
        Assert.True(PlayerLoop.RunUntil(() => theEnd.allStuff.activeInHierarchy, 6f));
        Assert.False(revive.gameObject.activeSelf);
        Assert.Equal(results.Take(3), new[] { theEnd.pointsText, theEnd.gearsText, theEnd.enemiesKilledText }.Select(t => t.text));
        // The backend now holds the run's score, gears and kill, plus 23 experience at level 2.
        Assert.Equal((1234, 57, 1, 2, 23), (Stored("TotalScore"), Stored("Gears"), Stored("TotalKills"), Stored("Level"), Stored("Experience")));
        Assert.True(PlayerLoop.RunUntil(() => theEnd.toNextLevelText.text != "", 3f));
        // The bar fill is 23 of the 250 experience that level 2 needs, and the first frame sprite
        // is shown.
        Assert.Equal(("23/250", "2", 23f / 250f), (theEnd.toNextLevelText.text, theEnd.currLevelText.text, theEnd.expBar.fillAmount));
        Assert.Same(theEnd.levelupBarFrames[0], theEnd.levelFrame.sprite);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void C9_bought_or_video_revive_resumes_the_run_where_the_enemy_hit_and_the_next_death_goes_straight_to_the_end(bool video)
    {
        // 300 gears cover the 100-gear revive: a bought revive leaves 200, and a video leaves all
        // 300.
        StartRun(1, Registered(300));
        Screens();
        Enemy(0f, 1f);
        PlayerLoop.Step();
        // Bought or watched in the last frame before the countdown runs out.
        Assert.True(PlayerLoop.RunUntil(() => revive.timerImage.fillAmount < 0.015f, 11f));
        // The loop stops one frame before 0.1 s would pass, because it checks Time.time plus the
        // next deltaTime.
        for (float due = Time.time + 0.1f; Time.time + Time.deltaTime < due;) PlayerLoop.Step();
        (video ? (System.Action)revive.WatchVideo : revive.reviveButton.Click)();
        Assert.True(PlayerLoop.RunUntil(() => GameManager.Instance.Revived, 3f));
        PlayerLoop.Run(1f);
        long gears = video ? 300 : 200;
        Assert.Equal((gears, (int)gears, false), (PlayerInformation.Instance.player.Gears, Stored("Gears"), gui.GameOverScreen.activeSelf));
        // After the revive the run goes on at base speed 10 with one character.
        Assert.Equal((GameManager.GameStatus.GameInProgress, 10f, 1), (GameManager.Instance.Status, level.Speed, level.CurrentPlayableCharacters.Count));

        // The second death skips the revive screen and ad, and reaches the end screen within 2 s.
        Enemy(0f, 1f);
        PlayerLoop.Step();
        Assert.False(revive.gameObject.activeSelf || ad.activeSelf);
        Assert.True(PlayerLoop.RunUntil(() => theEnd.allStuff.activeInHierarchy, 2f));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void C9_end_screen_restarts_the_run_once_the_characters_load_or_goes_back_to_the_map_and_the_music_follows(bool restart)
    {
        Player(new Player());
        // Level is the _LEVEL loader, so every load, restarts included, rebuilds the scene and
        // reassigns level and plane.
        SceneManager.RegisterScene("_LEVEL", Level);
        SceneManager.LoadScene("_LEVEL");
        PlayerLoop.Step(2);
        plane.PlaneClick();
        PlayerLoop.Run(0.5f);
        Assert.Equal(MusicController.MusicType.InGame, MusicController.Instance.currentSongType);
        GameEndController end = Make<GameEndController>();
        (restart ? (System.Action)end.RestartLevel : end.BackToMenu)();
        PlayerLoop.Run(0.5f);
        // A restart goes straight into a run with one character and the map hidden, while back to
        // menu waits before the start with the map shown; restartNoMenu ends up false either way.
        Assert.Equal(restart ? GameManager.GameStatus.GameInProgress : GameManager.GameStatus.BeforeGameStart, GameManager.Instance.Status);
        Assert.Equal((restart ? 1 : 0, !restart, false), (level.CurrentPlayableCharacters.Count, plane.newMap.activeSelf, PlayerInformation.Instance.restartNoMenu));
        Assert.Equal(restart ? MusicController.MusicType.InGame : MusicController.MusicType.Menu, MusicController.Instance.currentSongType);
    }

    // Gears truncated after the coin multiplier: RunTests C3.
    [Fact]
    public void C10_kill_points_count_times_the_multiplier_until_its_timer_that_a_new_one_restarts()
    {
        StartRun();
        GameManager game = GameManager.Instance;
        // With the default 100 points per kill: the first kill at ×2 gives 200, the ×3 set at 2 s
        // restarts the timer so the kill at 4 s gives 300, and by 5.1 s the timer has run out so
        // the last kill gives 100, for 600 in total.
        game.SetPointsMultiplier(2f, 3f);
        Enemy(5f, 1f).TakeDamage(1f);
        PlayerLoop.Run(2f);
        game.SetPointsMultiplier(3f, 3f);
        PlayerLoop.Run(2f);
        Enemy(5f, 1f).TakeDamage(1f);
        PlayerLoop.Run(1.1f);
        Enemy(5f, 1f).TakeDamage(1f);
        Assert.Equal((600f, 3, 600.ToString("N0")), (game.Points, game.KilledEnemies, gui.PointsText.text));
    }

    [Fact]
    public void C10_pause_stops_distance_and_timers_and_resume_restores_the_time_scale()
    {
        StartRun();
        GameManager game = GameManager.Instance;
        game.SetTimeScale(1.5f);
        game.SetPointsMultiplier(2f, 1.5f);
        // While paused, timeScale is 0, so 120 steps move no distance and do not run down the
        // multiplier; a second Pause brings back 1.5.
        game.Pause();
        float distance = level.DistanceTraveled;
        PlayerLoop.Step(120);
        Assert.Equal((0f, distance, 2f), (Time.timeScale, level.DistanceTraveled, game.PointMultiplier));
        game.Pause();
        Assert.Equal(1.5f, Time.timeScale);
        game.Pause();
        // LevelSelector.Resume also ends the pause and restores the earlier scale of 1.5.
        Make<LevelSelector>().Resume();
        Assert.Equal(1.5f, Time.timeScale);
        // 58 steps of 1/60 s at scale 1.5 and speed 10 cover 14.5; the scaled 1.45 s is still
        // under the 1.5 s timer, and three more steps pass it.
        PlayerLoop.Step(58);
        Assert.Equal((2f, 14.5f), (game.PointMultiplier, (float)System.Math.Round(level.DistanceTraveled - distance, 3)));
        PlayerLoop.Step(3);
        Assert.Equal(1f, game.PointMultiplier);
    }

    [Fact]
    public void C10_lives_start_full_and_reset_clears_the_run_counters()
    {
        StartRun();
        GameManager game = GameManager.Instance;
        Assert.Equal("3", gui.LivesText.text);
        // Lives start at 3, and LoseLives(1) shows 2.
        game.LoseLives(1);
        Assert.Equal("2", gui.LivesText.text);
        Enemy(5f, 1f).TakeDamage(1f);
        Trigger<Coin>().GearsToAdd = 5;
        game.SetPointsMultiplier(2f, 10f);
        PlayerLoop.Step(60);
        // Reset clears points, gears, kills and the multiplier, puts speed back to 10 and distance
        // to 0, and sets both texts to 0.
        game.Reset();
        Assert.Equal((0f, 0L, 0, 1f), (game.Points, game.Gears, game.KilledEnemies, game.PointMultiplier));
        Assert.Equal((10f, 0f, "0", "0"), (level.Speed, level.DistanceTraveled, gui.PointsText.text, gui.CoinsText.text));
    }
}
