/*
 * Drives the game's account flows end to end against a running backend: picking a name and
 * character, logging in from saved credentials or the login menu, the older popup registration,
 * the version notice, logout and error reporting. Helpers build each scene by hand the way its
 * prefabs wire it, assigning fields and binding button and input events with
 * AddPersistentListener. A test then steps PlayerLoop, or runs it until a condition holds, so the
 * components' frame work and web answers happen, and asserts on the scene name, PlayerPrefs,
 * PlayerInformation and the errors shown. Players that must already exist are posted straight to
 * the backend's addnew endpoint. FailingServer and ClosedPort give Server.db a base URL that
 * answers every request with one status or refuses to connect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Facebook.Unity;
using GameServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AccountTests : GameTest
{
    static string Scene => SceneManager.GetActiveScene().name;

    // The ChooseUsername screen as its prefab wires it: typing in the name field runs the name check, OK registers the name.
    static ChooseNameControllerAB ChooseUsername(Transform parent = null)
    {
        ChooseNameControllerAB screen = Make<ChooseNameControllerAB>("ChooseUsername", parent);
        screen.displayTick = Make<Image>("Tick", screen.transform);
        screen.errorMessage = Make<Image>("Error", screen.transform);
        screen.OkButton = Make<Button>("OK", screen.transform);
        screen.OkButton.onClick.AddPersistentListener(screen.RegisterDisplayName);
        screen.displayNameInput = Make<TMP_InputField>("Name", screen.transform);
        screen.displayNameInput.onValueChanged.AddPersistentListener(screen.CheckDisplayInput);
        // The two sprites are named so that tests can tell from displayTick.sprite.name which tick
        // the name check chose.
        screen.tickValid = new Sprite { name = "valid" };
        screen.tickInvalid = new Sprite { name = "invalid" };
        return screen;
    }

    // The scene's transition: its animator's clips time the menu swaps, its LevelSelector loads the next scene.
    static TransitionController Transition(Transform parent = null)
    {
        TransitionController transition = Make<TransitionController>("Transition", parent);
        transition.gameObject.AddComponent<LevelSelector>();
        AnimationClip clip = new AnimationClip { length = 0.5f };
        // All four clips last 0.5 s. The tests' 0.6 s limits for a scene load after a step are
        // therefore longer than one clip but shorter than two.
        transition.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip, clip, clip, clip } };
        return transition;
    }

    // The quick flow's login scene and the Resources prefabs its LoginABController spawns.
    static void LoginScene()
    {
        Services();
        LoginABController login = Make<LoginABController>("Canvas");
        login.transition = Transition(login.transform).gameObject;
        Prefab("LandingScreen", p => p.AddComponent<TapToStartAB>());
        Prefab("LoadingScreen", p => { });
        Resources.Register("ChooseUsername", ChooseUsername().gameObject);
        Make<LoginController>();
        Prefab("LoginMenu", p =>
        {
            LoginMenuControllerAB menu = p.AddComponent<LoginMenuControllerAB>();
            (menu.emailInput, menu.passwordInput) = (Make<TMP_InputField>("Email", p.transform), Make<TMP_InputField>("Password", p.transform));
            menu.emailInput.onValueChanged.AddPersistentListener(menu.CheckEmailInput);
            menu.loginButton = Make<Button>("Login", p.transform);
            // The button starts disabled. A4 relies on this: its first Click, before any email is
            // typed, must not show the loading screen.
            menu.loginButton.interactable = false;
            menu.loginButton.onClick.AddPersistentListener(menu.Login);
        });
        Prefab("CharacterSelect", p =>
        {
            CharacterRegisterSelectControllerAB select = p.AddComponent<CharacterRegisterSelectControllerAB>();
            select.buddyBoyButtonImage = Make<Image>("Buddy", p.transform);
            select.bonnieBooButtonImage = Make<Image>("Bonnie", p.transform);
            select.buddyBoySelectButton = Make<Button>("BuddyOK", p.transform);
            select.buddyBoySelectButton.onClick.AddPersistentListener(select.BuddyBoySelectButtonPress);
            select.bonnieBooSelectButton = Make<Button>("BonnieOK", p.transform);
            select.bonnieBooSelectButton.onClick.AddPersistentListener(select.BonnieBooSelectButtonPress);
        });
    }

    // The older login scene: the landing's TapToStart and the login popup with its steps.
    static TapToStart OldLoginScene()
    {
        Services();
        TapToStart landing = Make<TapToStart>("Landing");
        landing.transitionController = Transition();
        landing.loadingObj = Make("Loading");
        // The loading object starts hidden, so A3 can see ClickToStart show it at once when a
        // login is saved.
        landing.loadingObj.SetActive(false);
        LoginPopupNew popup = Make<LoginPopupNew>("LoginPopup");
        landing.loginPopup = popup.gameObject;
        popup.selectButtons = Make("SelectButtons", popup.transform);
        popup.loginMenu = Make("LoginMenu", popup.transform);
        RegisterControllerNew register = Make<RegisterControllerNew>("Register", popup.transform);
        register.loginPopup = popup;
        register.errorMessage = Make<Image>("Error", register.transform);
        register.emailInput = Make<TMP_InputField>("Email", register.transform);
        register.passwordInput = Make<TMP_InputField>("Password", register.transform);
        ChooseNameController names = Make<ChooseNameController>("ChooseUsername", popup.transform);
        names.displayNameInput = Make<TMP_InputField>("Name", names.transform);
        names.registerController = register;
        CharacterRegisterSelectController select = Make<CharacterRegisterSelectController>("CharacterSelect", popup.transform);
        select.buddyBoyButtonImage = Make<Image>("Buddy", select.transform);
        select.bonnieBooButtonImage = Make<Image>("Bonnie", select.transform);
        select.buddyBoySelectButton = Make<Button>("BuddyOK", select.transform);
        select.buddyBoySelectButton.onClick.AddPersistentListener(select.BuddyBoySelectButtonPress);
        select.bonnieBooSelectButton = Make<Button>("BonnieOK", select.transform);
        select.registerController = register;
        // The character screen shares the landing's loading object and transition rather than
        // having its own.
        select.loadingObject = landing.loadingObj;
        select.transitionController = landing.transitionController;
        popup.registerScreen = register.gameObject;
        popup.chooseUsername = names.gameObject;
        // One object serves as the popup's character step and as the name screen's next step.
        popup.characterSelect = names.characterSelect = select.gameObject;
        // The popup starts hidden. A3 waits for ClickToStart to show it.
        popup.gameObject.SetActive(false);
        return landing;
    }

    // A player the backend already holds, registered as the game registers one.
    static Player NewPlayer(string email = null, string fbID = null)
    {
        // Json.NET writes null email and fbID as JSON nulls. Every player gets password "pw" and
        // Character 1, which are what A2 to A4 save or expect back (A2 checks CurrentCharacterID
        // 1).
        string body = JsonConvert.SerializeObject(new { Username = NewName(), Character = 1, email, password = "pw", fbID });
        // This posts to Backend.BaseUrl, not to Server.db. Players can therefore still be created
        // while a test points the game at a failing server, as in the last A7 test.
        HttpResponseMessage answer = new HttpClient().PostAsync(Backend.BaseUrl + "api/player/addnew", new StringContent(body, Encoding.UTF8, "application/json")).Result;
        // Only the "player" object of the JSON answer becomes the returned Player.
        return JObject.Parse(answer.Content.ReadAsStringAsync().Result)["player"].ToObject<Player>();
    }

    /// <summary>
    /// The error log comes back as a JSON list. A7 reads its last entry right after each failing
    /// call to see what that call logged.
    /// </summary>
    static ErrorLogEntry LastLogged() => JsonConvert.DeserializeObject<List<ErrorLogEntry>>(Backend.GetErrorLog()).Last();

    // A backend that fails every request with this status.
    static string FailingServer(int status = 500)
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        // Port 0 lets the OS pick a free port. app.Urls reports the bound address once StartAsync
        // has finished.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        WebApplication app = builder.Build();
        app.Run(context => { context.Response.StatusCode = status; return Task.CompletedTask; });
        app.StartAsync().Wait();
        // The trailing slash matches Backend.BaseUrl, which callers append paths such as
        // "api/player/addnew" to.
        return app.Urls.First() + "/";
    }

    // A local port nothing listens on.
    static string ClosedPort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        // Binding to port 0 reserves a free port only long enough to learn its number. After Stop
        // nothing listens there, so a request to it fails to connect instead of getting an HTTP
        // status.
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return "http://127.0.0.1:" + port + "/";
    }

    [Fact]
    public void A1_name_step_disables_ok_for_an_empty_name_and_enables_it_for_a_name()
    {
        ChooseNameControllerAB screen = ChooseUsername();
        // The step lets the screen set itself up. Before anything is typed, the tick is hidden.
        PlayerLoop.Step();
        Assert.False(screen.displayTick.gameObject.activeSelf);

        // The input raises onValueChanged only when the text changes, so each assignment here runs
        // CheckDisplayInput exactly once.
        screen.displayNameInput.text = "Rex";
        Assert.True(screen.OkButton.interactable);
        Assert.Equal("valid", screen.displayTick.sprite.name);

        // Clearing the name does not hide the tick; it shows the invalid sprite and disables OK.
        screen.displayNameInput.text = "";
        Assert.False(screen.OkButton.interactable);
        Assert.True(screen.displayTick.gameObject.activeSelf);
        Assert.Equal("invalid", screen.displayTick.sprite.name);
    }

    [Fact]
    public void A1_new_player_picks_a_free_name_and_a_character_and_goes_to_the_tutorial()
    {
        LoginScene();
        PlayerInformation info = Find<PlayerInformation>();
        PlayerLoop.Step();
        Find<TapToStartAB>().ClickToStart();
        Assert.Null(Find<TapToStartAB>());
        ChooseNameControllerAB names = Find<ChooseNameControllerAB>();
        // The name screen must be the sibling right before the transition. Unity UI draws later
        // siblings on top, so the transition stays above the screen.
        Assert.Equal(names.transform.GetSiblingIndex() + 1, Find<LoginABController>().transition.transform.GetSiblingIndex());

        // A name that already belongs to a backend player must be refused after the server
        // answers. The screen stays, shows the error and the invalid tick, and no character screen
        // is spawned.
        names.displayNameInput.text = NewPlayer().UserName;
        names.OkButton.Click();
        PlayerLoop.Step();
        Assert.True(names.errorMessage.gameObject.activeSelf);
        Assert.Equal("invalid", names.displayTick.sprite.name);
        Assert.Null(Find<CharacterRegisterSelectControllerAB>());

        string name = NewName();
        names.displayNameInput.text = name;
        names.OkButton.Click();
        PlayerLoop.Step();
        Assert.Null(Find<ChooseNameControllerAB>());
        CharacterRegisterSelectControllerAB select = Find<CharacterRegisterSelectControllerAB>();
        // Bonnie is selected before her OK is pressed. The stored character id 2 checked below
        // comes from that choice.
        select.SetBonnieBooSelected();
        select.bonnieBooSelectButton.Click();
        PlayerLoop.Step();
        Assert.Equal(name, info.player.UserName);
        Assert.Equal(2, info.characters.CurrentCharacterID);
        Assert.Equal(info.player.PlayerID, PlayerPrefs.GetInt("playerID"));
        // One step after the choice the scene has not changed yet. The load to _TUTORIAL follows
        // within 0.6 s.
        Assert.Equal("", Scene);
        Assert.True(PlayerLoop.RunUntil(() => Scene == "_TUTORIAL", 0.6f));
        Assert.Contains(name, Backend.GetPlayer(info.player.PlayerID));
    }

    [Theory]
    [InlineData("playerID")]
    [InlineData("email")]
    [InlineData("fbID")]
    public void A2_returning_player_logs_in_from_the_landing_screen(string saved)
    {
        Player player = NewPlayer(NewName() + "@mail.test", "fb" + NewName());
        // With playerID only the id is saved. The other cases save an email or a Facebook id
        // together with "pw", the password NewPlayer registered.
        if (saved == "playerID")
        {
            PlayerPrefs.SetInt("playerID", player.PlayerID);
        }
        else
        {
            PlayerPrefs.SetString(saved, saved == "email" ? player.Email : player.FBID);
            PlayerPrefs.SetString("password", "pw");
        }
        LoginScene();
        PlayerInformation info = Find<PlayerInformation>();
        PlayerLoop.Step();
        Find<TapToStartAB>().ClickToStart();
        // The loading screen is spawned on the click itself, before the backend has answered. The
        // next step brings the answer.
        Assert.NotNull(GameObject.Find("LoadingScreen(Clone)"));
        PlayerLoop.Step();
        Assert.Equal(player.UserName, info.player.UserName);
        Assert.Equal(1, info.characters.CurrentCharacterID);
        Assert.True(PlayerLoop.RunUntil(() => Scene == "_LEVEL", 0.6f));
    }

    [Theory]
    [InlineData(400, "Player not found. Check your login details.")]
    [InlineData(500, "SERVER ERROR! CONTACT SUPPORT IF THIS CONTINUES.")]
    [InlineData(0, "Trouble connecting...")]
    public void A2_failed_login_shows_the_error_and_forgets_the_saved_login(int status, string error)
    {
        // An email the backend does not hold, so the real backend answers the 400 case. Status 0
        // stands for a refused connection with no HTTP status at all.
        PlayerPrefs.SetString("email", NewName() + "@mail.test");
        PlayerPrefs.SetString("password", "pw");
        // A Facebook id and a Facebook session are saved too, so the test can check that a failed
        // login clears every saved way of logging in.
        PlayerPrefs.SetString("fbID", "fb1");
        FB.LogInForTest("token");
        LoginScene();
        // Server.db is swapped after LoginScene has built Server but before the first step, so the
        // login uses the chosen URL.
        Find<Server>().db = status == 500 ? FailingServer() : status == 0 ? ClosedPort() : Backend.BaseUrl;
        PlayerLoop.Step();
        Find<TapToStartAB>().ClickToStart();
        PlayerLoop.Step(2);
        Assert.Contains(error, Errors());
        Assert.False(PlayerPrefs.HasKey("email") || PlayerPrefs.HasKey("password") || PlayerPrefs.HasKey("fbID"));
        Assert.False(FB.IsLoggedIn);
        Assert.Null(GameObject.Find("LoadingScreen(Clone)"));
        Assert.Equal("", Scene);
    }

    [Fact]
    public void A3_older_flow_registers_with_email_name_and_character()
    {
        TapToStart landing = OldLoginScene();
        LoginPopupNew popup = landing.loginPopup.GetComponent<LoginPopupNew>();
        RegisterControllerNew register = popup.registerScreen.GetComponent<RegisterControllerNew>();
        PlayerLoop.Step();
        landing.ClickToStart();
        // After ClickToStart the popup must appear within a second, with only its select buttons
        // showing.
        Assert.True(PlayerLoop.RunUntil(() => popup.gameObject.activeSelf, 1));
        Assert.False(landing.gameObject.activeSelf);
        Assert.True(popup.selectButtons.activeSelf);
        Assert.False(popup.registerScreen.activeSelf || popup.chooseUsername.activeSelf || popup.characterSelect.activeSelf || popup.loginMenu.activeSelf);

        // The register screen is opened by hand, because the select buttons have no listeners in
        // OldLoginScene.
        popup.registerScreen.SetActive(true);
        // The email of an existing player must be refused: the error shows and the name step stays
        // hidden.
        register.emailInput.text = NewPlayer(NewName() + "@mail.test").Email;
        register.passwordInput.text = "secret";
        register.Register();
        PlayerLoop.Step();
        Assert.True(register.errorMessage.gameObject.activeSelf);
        Assert.False(popup.chooseUsername.activeSelf);

        // Only the email changes for the second try; the "secret" password typed before is kept
        // and saved below.
        string email = NewName() + "@mail.test", name = NewName();
        register.emailInput.text = email;
        register.Register();
        PlayerLoop.Step();
        Assert.False(popup.registerScreen.activeSelf);
        ChooseNameController names = popup.chooseUsername.GetComponent<ChooseNameController>();
        names.displayNameInput.text = name;
        names.RegisterDisplayName();
        PlayerLoop.Step();
        Assert.False(popup.chooseUsername.activeSelf);
        popup.characterSelect.GetComponent<CharacterRegisterSelectController>().buddyBoySelectButton.Click();
        PlayerLoop.Step();
        Assert.Equal(email, PlayerPrefs.GetString("email"));
        Assert.Equal("secret", PlayerPrefs.GetString("password"));
        Assert.True(PlayerLoop.RunUntil(() => Scene == "_TUTORIAL", 0.6f));
        // The backend looks the player up by the chosen name, and the record must hold the
        // registered email.
        Assert.Contains(email, Backend.GetPlayer(name));
    }

    [Fact]
    public void A3_saved_email_logs_in_after_a_second()
    {
        string email = NewName() + "@mail.test";
        Player player = NewPlayer(email);
        PlayerPrefs.SetString("email", email);
        PlayerPrefs.SetString("password", "pw");
        TapToStart landing = OldLoginScene();
        PlayerInformation info = Find<PlayerInformation>();
        PlayerLoop.Step();
        landing.ClickToStart();
        // The loading object shows at once, but the login waits. At 0.9 s no player is loaded yet,
        // and by 1.6 s in total the player is loaded and _LEVEL is the active scene.
        Assert.True(landing.loadingObj.activeSelf);
        PlayerLoop.Run(0.9f);
        Assert.Null(info.player);
        Assert.True(PlayerLoop.RunUntil(() => Scene == "_LEVEL", 0.7f));
        Assert.Equal(player.PlayerID, info.player.PlayerID);
    }

    [Theory]
    [InlineData("pw")]
    [InlineData("wrong")]
    public void A4_login_menu_logs_in_a_player_of_the_older_flow_and_saves_the_credentials(string password)
    {
        string email = NewName() + "@mail.test";
        Player player = NewPlayer(email);
        LoginScene();
        PlayerInformation info = Find<PlayerInformation>();
        PlayerLoop.Step();
        Find<TapToStartAB>().ClickToStart();
        // The login menu is reached from the name screen's GoToLogin, as a player of the older
        // flow would reach it.
        Find<ChooseNameControllerAB>().GoToLogin();
        PlayerLoop.Step();
        LoginMenuControllerAB menu = Find<LoginMenuControllerAB>();
        menu.loginButton.Click();
        Assert.Null(GameObject.Find("LoadingScreen(Clone)"));
        menu.emailInput.text = email;
        menu.passwordInput.text = password;
        menu.loginButton.Click();
        Assert.True(GameObject.Find("LoadingScreen(Clone)").activeSelf);
        PlayerLoop.Step();
        // After the answer the loading screen is either inactive or gone; a destroyed one makes
        // Find return null, which counts as hidden.
        Assert.False(GameObject.Find("LoadingScreen(Clone)")?.activeSelf ?? false);
        if (password == "pw")
        {
            Assert.Equal((player.PlayerID, email, "pw", "_LEVEL"), (info.player.PlayerID, PlayerPrefs.GetString("email"), PlayerPrefs.GetString("password"), Scene));
        }
        else
        {
            Assert.Equal(new[] { "Player not found. Check your login details." }, Errors());
            // With a wrong password the menu stays, no player is set, no scene loads and the email
            // is not saved.
            Assert.True(Find<LoginMenuControllerAB>() != null && info.player == null && Scene == "" && !PlayerPrefs.HasKey("email"));
        }
    }

    [Fact]
    public void A4_login_from_start_with_a_facebook_id_logs_in_and_saves_it()
    {
        Services();
        string fbID = "fb" + NewName();
        Player player = NewPlayer(NewName() + "@mail.test", fbID);
        PlayerInformation info = Find<PlayerInformation>();
        // Logging in needs no scene objects beyond Services and a loading object; the email is
        // null, so only the Facebook id identifies the player.
        Make<LoginController>().LoginFromStart(null, "pw", fbID, Make("Loading"));
        PlayerLoop.Step();
        // PlayerPrefs.GetString gives "" for a missing key, so the empty email here passes whether
        // the email was never saved or saved empty.
        Assert.Equal((player.PlayerID, "", fbID, "_LEVEL"), (info.player.PlayerID, PlayerPrefs.GetString("email"), PlayerPrefs.GetString("fbID"), Scene));
    }

    [Fact]
    public void A5_an_out_of_date_version_shows_the_mismatch_notice()
    {
        Services();
        // A backend that requires a minimum version of 2 answers within the one step before it is
        // disposed.
        using (Backend strict = Backend.Start(minimumVersion: 2))
        {
            Find<Server>().db = strict.BaseUrl;
            Make<LoginController>().LoginFromStart("a@mail.test", "pw", null, Make("Loading"));
            PlayerLoop.Step();
        }
        Assert.True(Find<VersionController>().mismatchObj.activeSelf);
        // A version mismatch shows its own notice instead of an error message.
        Assert.Empty(Errors());
    }

    [Fact]
    public void A6_logout_forgets_the_player_and_loads_the_login_scene()
    {
        string[] keys = { "email", "fbID", "username", "password", "playerID" };
        foreach (string key in keys)
        {
            // All five keys are saved as strings, playerID included; HasKey ignores a key's type,
            // so the check below covers them all.
            PlayerPrefs.SetString(key, "1");
        }
        FB.LogInForTest("token");
        Make<LevelManager>();
        Logout logout = Make<Logout>();
        PlayerLoop.Step();
        logout.LogoutPlayer();
        PlayerLoop.Step();
        // Every key must be gone after logout, along with the Facebook session.
        Assert.DoesNotContain(keys, PlayerPrefs.HasKey);
        Assert.False(FB.IsLoggedIn);
        Assert.Equal("_LOGINAB", Scene);
    }

    [Fact]
    public void A7_failing_calls_show_the_servers_text_and_log_the_id_only_for_a_real_player()
    {
        LoginScene();
        PlayerLoop.Step();
        Player player = NewPlayer();
        // Spawning the character step with a taken name skips the name check. The registration
        // therefore fails on the server, which sends its own text.
        Find<LoginABController>().SpawnCharacterSelect(player.UserName);
        Find<CharacterRegisterSelectControllerAB>().buddyBoySelectButton.Click();
        PlayerLoop.Step(2);
        Assert.Equal(new[] { "That username is already taken." }, Errors());
        Assert.NotEqual("_TUTORIAL", Scene);
        ErrorLogEntry entry = LastLogged();
        // No player exists yet, so the logged entry carries PlayerID 0 and its error text has no
        // id suffix.
        Assert.Equal(("RegisterPlayer", 0), (entry.Type, entry.PlayerID));
        Assert.DoesNotContain("id:", entry.Error);

        PlayerInformation.Instance.player = player;
        // With a player set, the purchase of an unknown product logs that player's id, both in the
        // entry and as " id: N" at the end of the error.
        PlayerInformation.Instance.Purchase("t1", "receipt", "no.such.product", "Gears", null);
        PlayerLoop.Step(2);
        Assert.Contains("Unknown product.", Errors());
        entry = LastLogged();
        Assert.Equal(("Purchase", player.PlayerID), (entry.Type, entry.PlayerID));
        Assert.EndsWith(" id: " + player.PlayerID, entry.Error);
    }

    [Fact]
    public void A7_any_other_http_error_shows_trouble_connecting_and_keeps_the_player()
    {
        TapToStart landing = OldLoginScene();
        LoginPopupNew popup = landing.loginPopup.GetComponent<LoginPopupNew>();
        // A 503 is not one of the statuses with their own message, so every call must fall back to
        // "Trouble connecting...".
        Find<Server>().db = FailingServer(503);
        popup.gameObject.SetActive(true);
        popup.chooseUsername.SetActive(true);
        popup.characterSelect.SetActive(true);
        PlayerLoop.Step();
        ChooseNameController names = popup.chooseUsername.GetComponent<ChooseNameController>();
        names.displayNameInput.text = NewName();
        names.RegisterDisplayName();
        // Three calls fail in turn: the name registration, the character choice and the purchase.
        // Each must show exactly one message.
        popup.characterSelect.GetComponent<CharacterRegisterSelectController>().buddyBoySelectButton.Click();
        Player player = PlayerInformation.Instance.player = NewPlayer();
        PlayerInformation.Instance.Purchase("t1", "receipt", "gears2x", "Gears", null);
        PlayerLoop.Step(2);
        Assert.Equal(new[] { "Trouble connecting...", "Trouble connecting...", "Trouble connecting..." }, Errors());
        // A failed purchase must leave the very same Player object in PlayerInformation.
        Assert.Same(player, PlayerInformation.Instance.player);
    }
}
