using System;
using System.IO;
using System.Linq;
using GameServer;
using MoreMountains.InfiniteRunnerEngine;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a fresh engine stand-in, own PlayerPrefs, and one backend stand-in for the whole run.
public abstract class GameTest : IDisposable
{
    static Backend backend;
    static int names;
    readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    protected static Backend Backend => backend ??= Backend.Start();

    protected GameTest()
    {
        PlayerLoop.Reset();
        PlayerPrefs.path = prefsPath;
        Debug.logs.Clear();
        Facebook.Unity.FB.Reset();
        UnityEngine.Advertisements.Advertisement.Reset();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        File.Delete(prefsPath);
    }

    protected static string NewName() => "p" + Environment.ProcessId % 1000 + "x" + ++names + DateTime.Now.Ticks % 100000;

    protected static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    protected static T Make<T>(string name = null, Transform parent = null) where T : Component => Make(name ?? typeof(T).Name, parent).AddComponent<T>();

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    // A prefab as Unity keeps it under Resources: cloned only, never in the scene.
    protected static GameObject Prefab(string name, Action<GameObject> build)
    {
        GameObject go = Make(name);
        build(go);
        Resources.Register(name, go);
        return go;
    }

    // The services every scene holds: the Server pointed at the backend stand-in, the player's data and the popups.
    protected static Server Services()
    {
        Server server = Make<Server>();
        server.db = Backend.BaseUrl;
        Make<PlayerInformation>();
        Make<LoadingController>();
        GameObject popup = Prefab("ErrorPopup", p => p.AddComponent<ErrorPopup>().errorText = Make<TextMeshProUGUI>("Text", p.transform));
        Make<ErrorPopupController>().errorPopup = popup;
        GameObject mismatch = Make("Mismatch");
        mismatch.SetActive(false);
        Make<VersionController>().mismatchObj = mismatch;
        return server;
    }

    // The texts of the error popups on screen.
    protected static string[] Errors() => UnityEngine.Object.FindObjectsOfType<ErrorPopup>().Select(p => p.errorText.text).ToArray();
}
