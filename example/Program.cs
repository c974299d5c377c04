// The start: plays the Unity player's part for the first scene (_LOGINAB) and reads the player's taps as typed lines.
using System;
using System.IO;
using System.Linq;
using GameServer;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static GameObject errorPopup;
    static GameObject mismatch;

    // Settings: GAME_SERVER (a backend URL ending in '/'; without it the backend stand-in starts here),
    // GAME_DATA (that stand-in's players file) and GAME_PREFS (the PlayerPrefs file).
    public static void Main()
    {
        // PlayerPrefs and the players file default into this temp folder; CreateDirectory does
        // nothing when the folder already exists.
        string saves = Path.Combine(Path.GetTempPath(), "game-example");
        Directory.CreateDirectory(saves);
        PlayerPrefs.path = Environment.GetEnvironmentVariable("GAME_PREFS") ?? Path.Combine(saves, "playerprefs.json");
        string url = Environment.GetEnvironmentVariable("GAME_SERVER");
        // The backend is started here only when GAME_SERVER is unset, so backend stays null when
        // an outside URL is given and nothing is disposed at the end.
        Backend backend = url == null ? Backend.Start(dataFile: Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(saves, "players.json")) : null;
        url ??= backend.BaseUrl;
        Console.WriteLine("Server " + url + ", PlayerPrefs " + PlayerPrefs.path);

        // This must run before the scene load because it fills errorPopup, which BuildLoginScene
        // hands to ErrorPopupController; loading first would pass null.
        RegisterPrefabs();
        // Each scene name maps to a builder that runs when that scene loads; the two later scenes
        // only print PlayerInformation's player as JSON.
        SceneManager.RegisterScene("_LOGINAB", () => BuildLoginScene(url));
        SceneManager.RegisterScene("_TUTORIAL", () => ShowPlayer("_TUTORIAL"));
        SceneManager.RegisterScene("_LEVEL", () => ShowPlayer("_LEVEL"));
        SceneManager.LoadScene("_LOGINAB");
        // Play blocks until input ends, the login scene is left or the version mismatch shows, and
        // only then is the backend disposed.
        Play();
        backend?.Dispose();
    }

    /// <summary>
    /// With worldPositionStays false the new object keeps its local transform as set, and a null
    /// parent leaves it at the scene root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Creates a named child and returns the component added to it rather than the GameObject.
    /// </summary>
    static T Make<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

    // The scene's objects: the managers kept across scene loads, and GameUI with the screens' spawner and the transition.
    static void BuildLoginScene(string url)
    {
        GameObject managers = Make("Managers");
        managers.AddComponent<ManagerScript>();
        // Server is pointed at the chosen backend URL through its db field.
        managers.AddComponent<Server>().db = url;
        managers.AddComponent<PlayerInformation>();
        managers.AddComponent<LoadingController>();
        managers.AddComponent<ErrorPopupController>().errorPopup = errorPopup;
        GameObject ui = Make("GameUI");
        // It starts hidden, and Play ends the session as soon as it becomes active.
        mismatch = Make("VersionMismatch", ui.transform);
        mismatch.SetActive(false);
        managers.AddComponent<VersionController>().mismatchObj = mismatch;
        GameObject transition = Make("Transition", ui.transform);
        transition.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            animationClips = Enumerable.Range(0, 4).Select(i => new AnimationClip { length = 0.5f }).ToArray()
        };
        transition.AddComponent<TransitionController>();
        transition.AddComponent<LevelSelector>();
        ui.AddComponent<LoginABController>().transition = transition;
        ui.AddComponent<LoginController>();
    }

    // The prefabs, wired as their inspectors wire them.
    static void RegisterPrefabs()
    {
        errorPopup = Make("ErrorPopup");
        ErrorPopup popup = errorPopup.AddComponent<ErrorPopup>();
        popup.errorText = Make<TextMeshProUGUI>("Text", errorPopup.transform);
        // Close is the popup's only Button, and Play relies on that when it uses
        // GetComponentInChildren<Button> to dismiss each popup.
        Make<Button>("Close", errorPopup.transform).onClick.AddPersistentListener(popup.ClosePopup);
        Resources.Register("ErrorPopup", errorPopup);

        GameObject landing = Make("LandingScreen");
        // TapToStart is likewise the landing screen's only Button, and Play clicks it the same
        // way.
        Make<Button>("TapToStart", landing.transform).onClick.AddPersistentListener(landing.AddComponent<TapToStartAB>().ClickToStart);
        Resources.Register("LandingScreen", landing);
        Resources.Register("LoadingScreen", Make("LoadingScreen"));

        GameObject choose = Make("ChooseUsername");
        ChooseNameControllerAB name = choose.AddComponent<ChooseNameControllerAB>();
        name.displayTick = Make<Image>("Tick", choose.transform);
        name.errorMessage = Make<Image>("Error", choose.transform);
        name.displayNameInput = Make<TMP_InputField>("Name", choose.transform);
        // Edits to the name field run CheckDisplayInput, whose results on the tick, the error
        // image and OK are what NameCheck prints.
        name.displayNameInput.onValueChanged.AddPersistentListener(name.CheckDisplayInput);
        name.OkButton = Make<Button>("OK", choose.transform);
        // OK starts disabled, as the login button below does; Play reports these states and does
        // not force them.
        name.OkButton.interactable = false;
        name.OkButton.onClick.AddPersistentListener(name.RegisterDisplayName);
        // These sprite names are what NameCheck prints for the tick.
        name.tickValid = new Sprite { name = "valid" };
        name.tickInvalid = new Sprite { name = "invalid" };
        // Play finds this button by the name GoToLogin, so the name must stay as it is.
        Make<Button>("GoToLogin", choose.transform).onClick.AddPersistentListener(name.GoToLogin);
        Resources.Register("ChooseUsername", choose);

        GameObject loginMenu = Make("LoginMenu");
        LoginMenuControllerAB login = loginMenu.AddComponent<LoginMenuControllerAB>();
        login.emailInput = Make<TMP_InputField>("Email", loginMenu.transform);
        login.emailInput.onValueChanged.AddPersistentListener(login.CheckEmailInput);
        login.passwordInput = Make<TMP_InputField>("Password", loginMenu.transform);
        login.loginButton = Make<Button>("Login", loginMenu.transform);
        login.loginButton.interactable = false;
        login.loginButton.onClick.AddPersistentListener(login.Login);
        Resources.Register("LoginMenu", loginMenu);

        GameObject select = Make("CharacterSelect");
        CharacterRegisterSelectControllerAB chars = select.AddComponent<CharacterRegisterSelectControllerAB>();
        chars.buddyBoyButtonImage = Make<Image>("BuddyBoy", select.transform);
        chars.bonnieBooButtonImage = Make<Image>("BonnieBoo", select.transform);
        // Each portrait gets a Button of its own; Play clicks a portrait first, then its select
        // button.
        chars.buddyBoyButtonImage.gameObject.AddComponent<Button>().onClick.AddPersistentListener(chars.SetBuddyBoySelected);
        chars.bonnieBooButtonImage.gameObject.AddComponent<Button>().onClick.AddPersistentListener(chars.SetBonnieBooSelected);
        chars.buddyBoySelectButton = Make<Button>("BuddyBoySelect", select.transform);
        chars.bonnieBooSelectButton = Make<Button>("BonnieBooSelect", select.transform);
        chars.buddyBoySelectButton.onClick.AddPersistentListener(chars.BuddyBoySelectButtonPress);
        chars.bonnieBooSelectButton.onClick.AddPersistentListener(chars.BonnieBooSelectButtonPress);
        // The character prompt prints each portrait's current sprite name, so these names are how
        // the prompt tells which one is selected.
        chars.buddyBoyDefaultSprite = new Sprite { name = "Buddy Boy" };
        chars.buddyBoySelectedSprite = new Sprite { name = "Buddy Boy (selected)" };
        chars.bonnieBooDefaultSprite = new Sprite { name = "Bonnie Boo" };
        chars.bonnieBooSelectedSprite = new Sprite { name = "Bonnie Boo (selected)" };
        Resources.Register("CharacterSelect", select);
    }

    static void ShowPlayer(string scene)
    {
        // Json.NET writes every public field of the player record, so the line shows the whole
        // player.
        Console.WriteLine("[" + scene + "] loaded; the server's player: " + JsonConvert.SerializeObject(PlayerInformation.Instance.player));
    }

    static string Ask(string prompt)
    {
        Console.Write(prompt + " > ");
        string line = Console.ReadLine();
        // With redirected input the typed line never appears on screen, so it is echoed; at end of
        // input WriteLine(null) just ends the prompt line.
        if (line == null || Console.IsInputRedirected)
        {
            Console.WriteLine(line);
        }
        // A null return means input has ended, and every caller in Play then returns.
        return line;
    }

    // Runs the player loop a second at a time, prints the screen on top and turns the next typed line into the player's tap.
    static void Play()
    {
        while (true)
        {
            // One second of game time runs first, so server answers and screen changes can land
            // before the screen is read.
            PlayerLoop.Run(1f);
            // Every open error popup is printed and closed before any prompt, so a popup never
            // sits in front of the next question.
            foreach (ErrorPopup popup in UnityEngine.Object.FindObjectsOfType<ErrorPopup>())
            {
                Console.WriteLine("[ErrorPopup] " + popup.errorText.text);
                popup.GetComponentInChildren<Button>().Click();
            }
            // Leaving _LOGINAB ends the loop; the new scene's registered builder has already
            // printed its line.
            if (SceneManager.GetActiveScene().name != "_LOGINAB")
            {
                return;
            }
            if (mismatch.activeSelf)
            {
                Console.WriteLine("[VersionMismatch] shown");
                return;
            }
            // All four screens are looked up on each pass; when several exist, the login menu
            // wins, then character select, name choice and finally landing.
            CharacterRegisterSelectControllerAB chars = UnityEngine.Object.FindObjectOfType<CharacterRegisterSelectControllerAB>();
            ChooseNameControllerAB name = UnityEngine.Object.FindObjectOfType<ChooseNameControllerAB>();
            TapToStartAB landing = UnityEngine.Object.FindObjectOfType<TapToStartAB>();
            LoginMenuControllerAB login = UnityEngine.Object.FindObjectOfType<LoginMenuControllerAB>();
            string line;
            if (login != null)
            {
                string email = Ask("[LoginMenu] Login " + (login.loginButton.interactable ? "on" : "off") + "; type the email");
                // The password is asked only when an email was given, and either one being null
                // ends the loop.
                string password = email == null ? null : Ask("[LoginMenu] type the password, Enter presses Login");
                if (password == null)
                {
                    return;
                }
                // Only the email is trimmed; the password is used exactly as typed.
                login.emailInput.text = email.Trim();
                login.passwordInput.text = password;
                login.loginButton.Click();
            }
            else if (chars != null)
            {
                line = Ask("[CharacterSelect] " + chars.buddyBoyButtonImage.sprite.name + " | " + chars.bonnieBooButtonImage.sprite.name + ": choose 1 or 2");
                if (line == null)
                {
                    return;
                }
                // Any answer but 2 picks Buddy Boy: " 2 " gives Bonnie Boo, while "1", "" or "x"
                // all give Buddy Boy.
                Image portrait = line.Trim() == "2" ? chars.bonnieBooButtonImage : chars.buddyBoyButtonImage;
                portrait.GetComponent<Button>().Click();
                (portrait == chars.bonnieBooButtonImage ? chars.bonnieBooSelectButton : chars.buddyBoySelectButton).Click();
            }
            else if (name != null)
            {
                line = Ask("[ChooseUsername] " + NameCheck(name) + "; type a name, Enter presses OK (or login to log in with an email)");
                if (line == null)
                {
                    return;
                }
                // The word login switches to the login menu, and continue keeps it from being
                // taken as a name.
                if (line.Trim() == "login")
                {
                    name.transform.Find("GoToLogin").GetComponent<Button>().Click();
                    continue;
                }
                name.displayNameInput.text = line.Trim();
                // This is printed between typing and OK, so the check's verdict on this name is
                // visible before the tap.
                Console.WriteLine("  name check: " + NameCheck(name));
                name.OkButton.Click();
            }
            else if (landing != null)
            {
                if (Ask("[LandingScreen] press Enter to tap to start") == null)
                {
                    return;
                }
                landing.GetComponentInChildren<Button>().Click();
                // Unity names instantiated copies with a (Clone) suffix, so this finds a spawned
                // loading screen.
                if (GameObject.Find("LoadingScreen(Clone)") != null)
                {
                    Console.WriteLine("[LoadingScreen] logging in the saved player");
                }
            }
            else
            {
                // No known screen is up, so there is nothing to answer and the loop stops.
                return;
            }
        }
    }

    static string NameCheck(ChooseNameControllerAB name)
    {
        // Produces a summary such as "tick valid, error hidden, OK on".
        return "tick " + (name.displayTick.gameObject.activeSelf ? name.displayTick.sprite.name : "hidden")
            + ", error " + (name.errorMessage.gameObject.activeSelf ? "shown" : "hidden") + ", OK " + (name.OkButton.interactable ? "on" : "off");
    }
}
