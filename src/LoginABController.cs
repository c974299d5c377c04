/*
 * Builds the login flow by instantiating UI prefabs from Resources under this object. Each prefab
 * is stretched to fill this object and inserted just below the transition object in sibling order.
 * Start shows the landing screen and keeps a reference to it. SpawnNameSelectScreen later hides
 * that screen, so SpawnLandingScreen must have run first. The loading and name select spawners
 * return their instance so the caller can manage it, and SpawnCharacterSelect passes the chosen
 * username on to the character select prefab.
 */
using UnityEngine;

public class LoginABController : MonoBehaviour
{

    public GameObject transition;

    /// <summary>
    /// Set by SpawnLandingScreen and null until then. SpawnNameSelectScreen dereferences it without
    /// checking.
    /// </summary>
    GameObject landingScreen;

    private void Start()
    {
        SpawnLandingScreen();
    }

    /// <summary>
    /// Returns the new instance rather than storing it, so the caller must keep it in order to hide
    /// or remove the loading screen later.
    /// </summary>
    public GameObject SpawnLoadingScreen()
    {
        var menu = Resources.Load<GameObject>("LoadingScreen");
        var instance = Instantiate(menu);
        instance.transform.SetParent(this.gameObject.transform);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

        //If ordered last in hierarchy, loses input focus for some reason
        instance.transform.SetSiblingIndex(transition.transform.GetSiblingIndex());

        return instance;
    }

    public void SpawnLandingScreen()
    {
        var menu = Resources.Load<GameObject>("LandingScreen");
        var instance = Instantiate(menu);
        instance.transform.SetParent(this.gameObject.transform);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

        //If ordered last in hierarchy, loses input focus for some reason
        instance.transform.SetSiblingIndex(transition.transform.GetSiblingIndex());

        landingScreen = instance;
    }

    public void SpawnLoginScreen()
    {
        var menu = Resources.Load<GameObject>("LoginMenu");
        var instance = Instantiate(menu);
        instance.transform.SetParent(this.gameObject.transform);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

        //If ordered last in hierarchy, loses input focus for some reason
        instance.transform.SetSiblingIndex(transition.transform.GetSiblingIndex());
    }

    public GameObject SpawnNameSelectScreen()
    {
        // The landing screen is only hidden, not destroyed.
        landingScreen.SetActive(false);
        var menu = Resources.Load<GameObject>("ChooseUsername");
        var instance = Instantiate(menu);
        instance.transform.SetParent(this.gameObject.transform);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

        //If ordered last in hierarchy, loses input focus for some reason
        instance.transform.SetSiblingIndex(transition.transform.GetSiblingIndex());

        return instance;
    }

    /// <summary>
    /// This spawner also calls SetupCharacterSelect on the new instance after placing it, passing
    /// the username through unchanged. The prefab needs a CharacterRegisterSelectControllerAB on
    /// its root, or GetComponent returns null and the call throws.
    /// </summary>
    public void SpawnCharacterSelect(string username)
    {
        var menu = Resources.Load<GameObject>("CharacterSelect");
        var instance = Instantiate(menu);
        instance.transform.SetParent(this.gameObject.transform);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

        instance.transform.SetSiblingIndex(transition.transform.GetSiblingIndex());
        instance.GetComponent<CharacterRegisterSelectControllerAB>().SetupCharacterSelect(username);
    }
}
