/*
 * Tests how the game works with outside platforms: buying gears and the gears multiplier through
 * the vault popup and the gear shop, revives that depend on ads, the ad game id on each platform,
 * Facebook start-up and the SDK's example menus, and two post-processing helpers. Each test builds
 * only the objects it needs with Make and Prefab, advances the player loop, and then checks
 * on-screen texts, the in-memory player and the backend's stored copy. OpenShop and AtReviveScreen
 * build the shared starting states, and ThankYou and Stored read the results back. A store
 * purchase goes through only after UnityPurchasing.ApproveNextPurchase has been called for that
 * product id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Facebook.Unity.Example;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.PostProcessing;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlatformTests : GameTest
{
    // The hub with a signed-in player, its GameUI, the gears vault's store and popups as their prefabs wire them.
    static GameObject OpenShop()
    {
        // Registration runs as a coroutine on the Server that Services returns, so
        // PlayerInformation gets its player only when the callback runs.
        Server server = Services();
        server.StartCoroutine(server.RegisterPlayerNew(new Dictionary<string, object> { ["Username"] = NewName() },
            d => PlayerInformation.Instance.player = JsonConvert.DeserializeObject<Player>(d["player"].ToString())));
        Make("GameUI");
        // The lambda wires the Buy, Text and Cost children into the popup controller, which
        // CreatePopup then fills in.
        Prefab("BankVaultPurchasePopup", p =>
        {
            BankVaultPopupController c = p.AddComponent<BankVaultPopupController>();
            c.purchaseButton = Make<Button>("Buy", p.transform);
            c.purchaseText = Make<TextMeshProUGUI>("Text", p.transform);
            c.purchaseCost = Make<TextMeshProUGUI>("Cost", p.transform);
        });
        Prefab("ThankYouPopup", p => p.AddComponent<ThankYouPopupController>().thankYouText = Make<TextMeshProUGUI>("Text", p.transform));
        // This GearShopScript object is what PurchaseHelper is pointed at in the coin-deal test.
        GameObject shop = Make<GearShopScript>("Shop").gameObject;
        // Waits for the registration callback so callers can read PlayerID and Gears at once;
        // Stored() would fail on a null player without it.
        PlayerLoop.RunUntil(() => PlayerInformation.Instance.player != null);
        return shop;
    }

    static string ThankYou()
    {
        // Waits at most 5f for the popup and returns null if none appears, so the caller's
        // Assert.Equal reports the missing text instead of throwing here.
        PlayerLoop.RunUntil(() => Find<ThankYouPopupController>() != null, 5f);
        return Find<ThankYouPopupController>()?.thankYouText.text;
    }

    /// <summary>
    /// Reads the backend's copy of the player, found under the player key, so assertions check what
    /// was saved rather than what is held in memory.
    /// </summary>
    static JToken Stored() => JObject.Parse(Backend.GetPlayer(PlayerInformation.Instance.player.PlayerID))["player"];

    [Fact]
    public void B16_vault_sells_gears_only_when_the_store_approves()
    {
        OpenShop();
        Make<BankVaultController>().CreatePopup("gears500");
        BankVaultPopupController popup = Find<BankVaultPopupController>();
        // The product id gears500 maps to 500 gears at $0.99; EndsWith allows text before the
        // price.
        Assert.Equal("WOULD YOU LIKE TO PURCHASE 500 GEARS?", popup.purchaseText.text);
        Assert.EndsWith("$0.99", popup.purchaseCost.text);

        // No purchase has been approved yet, so the store refuses it: exactly one error message,
        // and the stored gears stay 0.
        popup.purchaseButton.Click();
        PlayerLoop.Step(2);
        Assert.Equal(new[] { "Failed to purchase 500 Gears" }, Errors());
        Assert.Equal(0, (long)Stored()["Gears"]);

        // The approval covers the next purchase of this id, and the click reuses the popup that is
        // still open.
        UnityPurchasing.ApproveNextPurchase("gears500");
        popup.purchaseButton.Click();
        Assert.Equal("THANK YOU FOR PURCHASING 500 GEARS!", ThankYou());
        // After a success the vault popup is closed and the player holds 500 gears both in memory
        // and on the backend.
        Assert.Null(Find<BankVaultPopupController>());
        Assert.Equal(500, PlayerInformation.Instance.player.Gears);
        Assert.Equal(500, (long)Stored()["Gears"]);
    }

    [Fact]
    public void B16_coin_deal_buys_through_the_gear_shop_and_an_owned_multiplier_shows_purchased()
    {
        GameObject shop = OpenShop();
        CoinPurchaseItem item = ScriptableObject.CreateInstance<CoinPurchaseItem>();
        (item.coinImage, item.price, item.storeName) = (new Sprite { name = "x2" }, "$4.99", "gears2x");
        GameObject deal = Make("Deal");
        SetupCoinPurchase setup = deal.AddComponent<SetupCoinPurchase>();
        (setup.coinItem, setup.coinSprite, setup.coinText) = (item, Make<Image>("Icon", deal.transform), Make<TextMeshProUGUI>("Price", deal.transform));
        // PurchaseDeal goes through this shop object, so the deal is bought by GearShopScript and
        // not by the vault popup.
        deal.AddComponent<PurchaseHelper>().purchaser = shop;
        // One step lets SetupCoinPurchase copy the item's price and sprite into the Price text and
        // the Icon image.
        PlayerLoop.Step();
        Assert.Equal("$4.99", setup.coinText.text);
        Assert.Same(item.coinImage, setup.coinSprite.sprite);

        UnityPurchasing.ApproveNextPurchase("gears2x");
        deal.GetComponent<PurchaseHelper>().PurchaseDeal();
        Assert.Equal("THANK YOU FOR PURCHASING 2X GEARS FOR LIFE!", ThankYou());
        // The lifetime upgrade is saved as the boolean GearsMultiplier flag.
        Assert.True((bool)Stored()["GearsMultiplier"]);

        // Once the upgrade is owned, the vault popup for gears2x shows PURCHASED and the thank-you
        // wording, and its button is disabled.
        Make<BankVaultController>().CreatePopup("gears2x");
        BankVaultPopupController popup = Find<BankVaultPopupController>();
        Assert.Equal(("PURCHASED", "THANK YOU FOR PURCHASING 2X GEARS FOR LIFE!"), (popup.purchaseCost.text, popup.purchaseText.text));
        Assert.False(popup.purchaseButton.interactable);

        // The store approves a second purchase of the owned upgrade, but the game turns it down:
        // the backend's error log gains a line that has the player id, and the player sees one
        // message.
        UnityPurchasing.ApproveNextPurchase("gears2x");
        deal.GetComponent<PurchaseHelper>().PurchaseDeal();
        // The log fragment is "id: ", then the PlayerID, then a double quote.
        string logged = "id: " + PlayerInformation.Instance.player.PlayerID + "\"";
        Assert.True(PlayerLoop.RunUntil(() => Backend.GetErrorLog().Contains(logged), 5f));
        Assert.Equal(new[] { "You already own this upgrade." }, Errors());
    }

    /// <summary>
    /// Counts runs of the _LEVEL loader: AtReviveScreen's own load makes it 1, and each later load
    /// of _LEVEL adds one.
    /// </summary>
    int loads;

    // The run at its revive screen after the first death, in _LEVEL on a phone whose ads the hub started.
    ReviveScreenController AtReviveScreen()
    {
        SceneManager.RegisterScene("_LEVEL", () => loads++);
        SceneManager.LoadScene("_LEVEL");
        // The platform is Android only for the step in which AdsManager starts, so ads get
        // started; it is then set back to LinuxPlayer.
        Application.platform = RuntimePlatform.Android;
        Make<AdsManager>();
        PlayerLoop.Step();
        Application.platform = RuntimePlatform.LinuxPlayer;
        Services();
        // Character id 1 matches buddy below, so the level spawns the Buddy prefab.
        PlayerInformation.Instance.characters = new PlayersCharacters { CurrentCharacterID = 1 };
        CharacterObject buddy = ScriptableObject.CreateInstance<CharacterObject>();
        (buddy.character, buddy.charPrefab) = (new Character { CharacterID = 1 }, Prefab("Buddy", p => p.AddComponent<PlayableCharacter>()));
        Make<CharactersController>().characters.Add(buddy);
        Make<LevelManager>().StartingPosition = Make("Start").transform;
        GameObject over = Make("GameOver");
        Make<GUIManager>().GameOverScreen = over;
        // The revive screen and the end controller are children of GameOver, the object GUIManager
        // uses as its game over screen.
        ReviveScreenController revive = Make<ReviveScreenController>("Revive", over.transform);
        revive.endGameController = Make<GameEndController>("End", over.transform);
        PlayerLoop.Step();
        return revive;
    }

    /// <summary>
    /// A revive counts only when all four hold: the Revived flag, a game in progress, exactly one
    /// playable character, and the game over screen hidden.
    /// </summary>
    static bool Revived() => GameManager.Instance.Revived && GameManager.Instance.Status == GameManager.GameStatus.GameInProgress
        && LevelManager.Instance.CurrentPlayableCharacters.Count == 1 && !GUIManager.Instance.GameOverScreen.activeSelf;

    [Fact]
    public void C9_watch_video_with_no_ad_revives_after_three_tries()
    {
        ReviveScreenController revive = AtReviveScreen();
        // No ad is readied, so the revive does not happen at 2 seconds and has happened by 2.2
        // seconds, which matches three tries.
        revive.WatchVideo();
        PlayerLoop.Run(2f);
        Assert.False(GameManager.Instance.Revived);
        Assert.Equal("YOUR_GAME_ID", Advertisement.gameId);
        PlayerLoop.Run(0.2f);
        Assert.True(Revived());
    }

    [Theory]
    [InlineData(ShowResult.Finished, null)]
    [InlineData(ShowResult.Skipped, "Video was skipped.")]
    [InlineData(ShowResult.Failed, "Video failed to show.")]
    public void C9_watched_video_revives_or_goes_back_to_the_menu(ShowResult result, string error)
    {
        ReviveScreenController revive = AtReviveScreen();
        // ReadyAd makes the rewardedVideo placement report the given ShowResult.
        Advertisement.ReadyAd("rewardedVideo", result);
        revive.WatchVideo();
        // Only Finished revives; Skipped and Failed each produce one message.
        Assert.Equal(error == null, Revived());
        Assert.Equal(error == null ? new string[0] : new[] { error }, Errors());
        PlayerLoop.Step();
        // A failed or skipped video loads _LEVEL again, so loads goes from 1 to 2; a finished
        // video stays in the run, so loads stays at 1.
        Assert.Equal(error == null ? 1 : 2, loads);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, "YOUR_ANDROID_GAME_ID")]
    [InlineData(RuntimePlatform.IPhonePlayer, "YOUR_IOS_GAME_ID")]
    [InlineData(RuntimePlatform.LinuxPlayer, null)]
    public void D2_ads_start_with_the_game_id_of_the_platform(RuntimePlatform platform, string gameId)
    {
        // The platform only has to be set for the first step, in which AdsManager starts;
        // LinuxPlayer gets no game id, and ads stay uninitialized.
        Application.platform = platform;
        Make<AdsManager>();
        PlayerLoop.Step();
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Equal(gameId, Advertisement.gameId);
        Assert.Equal(gameId != null, Advertisement.isInitialized);
    }

    [Fact]
    public void D1_facebook_starts_with_the_game_and_pauses_under_its_overlay()
    {
        // A second FacebookAwake, as in a later scene, logs ActivatedApp a second time;
        // ShowOverlay(false) sets timeScale to 0, and ShowOverlay(true) sets it back to 1.
        Make<FacebookAwake>();
        PlayerLoop.Step();
        Assert.True(FB.IsInitialized);
        Make<FacebookAwake>("NextScene");
        PlayerLoop.Step();
        Assert.Equal(2, FB.LoggedEvents.Count(e => e.name == AppEventName.ActivatedApp));
        FB.ShowOverlay(false);
        Assert.Equal(0f, Time.timeScale);
        FB.ShowOverlay(true);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void D1_sdk_example_menus_show_their_results()
    {
        MenuBase token = Make<AccessTokenMenu>();
        // Refreshing the access token fails while no one is logged in; after LogInForTest with
        // token1, the same click succeeds.
        token.Click("Refresh Access Token");
        Assert.Equal("Error - Check log for details", token.Status);
        FB.LogInForTest("token1");
        token.Click("Refresh Access Token");
        Assert.Equal("Success - Check log for details", token.Status);

        // The app id set here is the one the menu's last log line ends with.
        FB.AppId = "1234";
        MenuBase events = Make<AppEvents>();
        events.Click("Log FB App Event");
        Assert.Equal("Logged FB.AppEvent", events.Status);
        Assert.Equal("You may see results showing up at https://www.facebook.com/analytics/1234", LogView.lines.Last());
        var logged = FB.LoggedEvents.Last();
        // The event is logged as UnlockedAchievement, with the button text as its description.
        Assert.Equal((AppEventName.UnlockedAchievement, (object)"Clicked 'Log AppEvent' button"), (logged.name, logged.parameters[AppEventParameterName.Description]));

        MenuBase links = Make<AppLinks>();
        links.Click("Fetch Deferred App Link");
        Assert.Equal("Ready", links.Status);
        links.Click("Get App Link");
        Assert.Equal("Success - Check log for details", links.Status);
    }

    [Fact]
    public void D3_material_factory_keeps_one_material_per_shader_until_disposed()
    {
        // Shader.Register makes the name findable; the factory keeps one material per shader name,
        // named PostFX - Bloom and flagged DontSave.
        Shader.Register("Hidden/Post FX/Bloom");
        MaterialFactory factory = new MaterialFactory();
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal(("PostFX - Bloom", HideFlags.DontSave), (bloom.name, bloom.hideFlags));
        // An unknown shader name throws ArgumentException, and its message holds the name.
        Assert.Equal("Shader not found (Hidden/Post FX/Missing)", Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing")).Message);

        // Dispose destroys the cached material; after one step Unity's == null reports it
        // destroyed, and the next Get builds a new one.
        factory.Dispose();
        PlayerLoop.Step();
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void D3_wheel_spins_with_the_arrow_keys_and_sets_its_motion_amount()
    {
        ExampleWheelController wheel = Make("Wheel").AddComponent<ExampleWheelController>();
        Rigidbody body = wheel.gameObject.AddComponent<Rigidbody>();
        wheel.acceleration = 30f;
        wheel.motionVectorRenderer = Make<Renderer>("Blur");
        Material material = wheel.motionVectorRenderer.material = new Material(Shader.Register("MotionVectors"));
        int motion = Shader.PropertyToID("_MotionAmount");

        // Sixty steps make one second here, so holding Up for them at acceleration 30 gives an
        // angular velocity of -30 around x.
        Input.PressKey(KeyCode.UpArrow);
        PlayerLoop.Step(60);
        Input.ReleaseKey(KeyCode.UpArrow);
        Assert.Equal(-30f, body.angularVelocity.x, 3);
        Assert.Equal(0.25f, material.GetFloat(motion));

        // Holding Down for 50 steps slows the wheel, and the motion amount falls to 0.05.
        Input.PressKey(KeyCode.DownArrow);
        PlayerLoop.Step(50);
        Input.ReleaseKey(KeyCode.DownArrow);
        Assert.Equal(0.05f, material.GetFloat(motion), 3);
    }
}
