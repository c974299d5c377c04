/*
 * Opens full-screen UI prefabs, loaded by name from Resources, as children of this object. Each
 * one is placed just beneath the transition controller in sibling order, so the transition still
 * draws over it. Most spawn methods ignore calls made while MapClickAndDrag reports a drag, hide
 * playerUI, turn off map dragging and clear canQuit. Menus with an ExitPrefabPopup child get
 * playerUI, newMap and transitionController wired in. Some menus stay inactive and go to the
 * transition controller, while others are activated at once. Update opens QuitMenu on Escape only
 * while canQuit is true, and EnableQuit and DisableQuit let other scripts change that flag, as
 * InGameTutorialController does.
 */
using UnityEngine;

public class LoadUI : MonoBehaviour
{
    public GameObject playerUI;
    public TransitionController transitionController;
    public GameObject newMap;
    public GameObject loadingUI;
    /// <summary>
    /// When false, Escape is ignored in Update. Every spawn method here sets it to false, so it
    /// stays off until EnableQuit is called.
    /// </summary>
    public bool canQuit = true;

    public void SpawnPowerupMenu()
    {
        // While the map is being dragged the call does nothing, so a press that arrives during a
        // drag opens no menu.
        if (!MapClickAndDrag.Instance.isDragging)
        {
            // Resources.Load returns null when no prefab has this path, and Instantiate then
            // throws, so the prefab name must match an asset under a Resources folder.
            var menu = Resources.Load<GameObject>("PowerupsMenu");
            var instance = Instantiate(menu);
            // The exit popup inside the menu gets the same player UI, map and transition
            // controller references this class uses to hide the UI and run the transition.
            instance.GetComponentInChildren<ExitPrefabPopup>().playerUI = playerUI;
            instance.GetComponentInChildren<ExitPrefabPopup>().newMap = newMap;
            instance.GetComponentInChildren<ExitPrefabPopup>().transitionController = transitionController;
            // SetParent keeps the world position by default, so local position and scale are reset
            // afterwards to put the menu at the parent's origin at unit scale.
            instance.transform.SetParent(this.gameObject.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            // Zero offsets make the rect's edges sit exactly on its anchors, so a prefab anchored
            // to stretch fills this object.
            instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            // The menu stays inactive here, and the transition call below receives it together
            // with newMap.
            instance.SetActive(false);
            // Later siblings draw on top, so the menu sits directly below the transition
            // controller. For example, if the controller is at index 5, the menu goes to 5 and
            // the controller to 6.
            instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
            playerUI.SetActive(false);

            transitionController.TransitionToNewMenu(newMap, instance);
            // Map dragging stays off while the menu is open. Nothing in this class turns it back
            // on; InGameTutorialController.CloseTutorial is one place that does.
            MapClickAndDrag.Instance.isDragAvail = false;
            canQuit = false;
        }
    }

    /// <summary>
    /// Same steps and order as SpawnPowerupMenu, using the ShopMenu prefab.
    /// </summary>
    public void SpawnShopMenu()
    {
        if (!MapClickAndDrag.Instance.isDragging)
        {
            var menu = Resources.Load<GameObject>("ShopMenu");
            var instance = Instantiate(menu);
            instance.GetComponentInChildren<ExitPrefabPopup>().playerUI = playerUI;
            instance.GetComponentInChildren<ExitPrefabPopup>().newMap = newMap;
            instance.GetComponentInChildren<ExitPrefabPopup>().transitionController = transitionController;
            instance.transform.SetParent(this.gameObject.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            instance.SetActive(false);
            instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
            playerUI.SetActive(false);
            transitionController.TransitionToNewMenu(newMap, instance);
            MapClickAndDrag.Instance.isDragAvail = false;
            canQuit = false;
        }
    }

    /// <summary>
    /// The register menu gets no ExitPrefabPopup wiring, leaves playerUI visible and map dragging
    /// unchanged, and only turns off Escape. SetActive is never called, so its active state is
    /// whatever the prefab has.
    /// </summary>
    public void SpawnRegisterMenu()
    {
        if (!MapClickAndDrag.Instance.isDragging)
        {
            var menu = Resources.Load<GameObject>("RegisterMenu");
            var instance = Instantiate(menu);
            instance.transform.SetParent(this.gameObject.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

            //If ordered last in hierarchy, loses input focus for some reason
            instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
            canQuit = false;
        }
    }

    public void SpawnGearsVaultMenu(GameObject fromMenu = null, GameObject fromPopup = null)
    {
        if (!MapClickAndDrag.Instance.isDragging)
        {
            // The popup that led here, if given, is destroyed before the vault is loaded.
            if (fromPopup != null)
                Destroy(fromPopup);
            var menu = Resources.Load<GameObject>("BankVault");
            var instance = Instantiate(menu);
            instance.GetComponentInChildren<ExitPrefabPopup>().playerUI = playerUI;
            instance.GetComponentInChildren<ExitPrefabPopup>().newMap = newMap;
            instance.GetComponentInChildren<ExitPrefabPopup>().transitionController = transitionController;
            instance.transform.SetParent(this.gameObject.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            instance.SetActive(false);
            instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
            playerUI.SetActive(false);
            // With a fromMenu, TransitionToNewMenuDelete runs from that menu instead of newMap.
            // Without one, the usual TransitionToNewMenu from newMap runs, as for the shop.
            if (fromMenu != null)
            {
                transitionController.TransitionToNewMenuDelete(fromMenu, instance);
            }
            else {
                transitionController.TransitionToNewMenu(newMap, instance);
            }

            MapClickAndDrag.Instance.isDragAvail = false;
            canQuit = false;
        }
    }

    /// <summary>
    /// Same steps as SpawnShopMenu, using the LeaderboardsMenu prefab.
    /// </summary>
    public void SpawnLeaderboardsMenu()
    {
        if (!MapClickAndDrag.Instance.isDragging)
        {
            var menu = Resources.Load<GameObject>("LeaderboardsMenu");
            var instance = Instantiate(menu);
            instance.GetComponentInChildren<ExitPrefabPopup>().playerUI = playerUI;
            instance.GetComponentInChildren<ExitPrefabPopup>().newMap = newMap;
            instance.GetComponentInChildren<ExitPrefabPopup>().transitionController = transitionController;
            instance.transform.SetParent(this.gameObject.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            instance.SetActive(false);
            instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
            playerUI.SetActive(false);
            transitionController.TransitionToNewMenu(newMap, instance);
            MapClickAndDrag.Instance.isDragAvail = false;
            canQuit = false;
        }
    }

    public void SpawnSettingsMenu()
    {
        if (!MapClickAndDrag.Instance.isDragging)
        {
            var menu = Resources.Load<GameObject>("SettingsMenu");
            var instance = Instantiate(menu);
            instance.GetComponentInChildren<ExitPrefabPopup>().playerUI = playerUI;
            instance.GetComponentInChildren<ExitPrefabPopup>().newMap = newMap;
            instance.GetComponentInChildren<ExitPrefabPopup>().transitionController = transitionController;
            instance.transform.SetParent(this.gameObject.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            // Settings, equip and profile menus skip the transition controller. Each is activated
            // at once and is only placed beneath the transition controller in sibling order.
            instance.SetActive(true);
            instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
            playerUI.SetActive(false);
            MapClickAndDrag.Instance.isDragAvail = false;
            canQuit = false;
        }
    }

    public void SpawnEquipMenu()
    {
        if (!MapClickAndDrag.Instance.isDragging)
        {
            var menu = Resources.Load<GameObject>("EquipMenu");
            var instance = Instantiate(menu);
            instance.GetComponentInChildren<ExitPrefabPopup>().playerUI = playerUI;
            instance.GetComponentInChildren<ExitPrefabPopup>().newMap = newMap;
            instance.GetComponentInChildren<ExitPrefabPopup>().transitionController = transitionController;
            instance.transform.SetParent(this.gameObject.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            instance.SetActive(true);
            instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
            playerUI.SetActive(false);
            MapClickAndDrag.Instance.isDragAvail = false;
            canQuit = false;
        }
    }

    public void SpawnPlayerProfile()
    {
        if (!MapClickAndDrag.Instance.isDragging)
        {
            var menu = Resources.Load<GameObject>("PlayerProfile");
            var instance = Instantiate(menu);
            instance.GetComponentInChildren<ExitPrefabPopup>().playerUI = playerUI;
            instance.GetComponentInChildren<ExitPrefabPopup>().newMap = newMap;
            instance.GetComponentInChildren<ExitPrefabPopup>().transitionController = transitionController;
            instance.transform.SetParent(this.gameObject.transform);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localScale = Vector3.one;
            instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            instance.SetActive(true);
            instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
            playerUI.SetActive(false);
            MapClickAndDrag.Instance.isDragAvail = false;
            canQuit = false;
        }
    }

    /// <summary>
    /// There is no isDragging check, so the tutorial opens even during a map drag. Dragging is
    /// switched off before the prefab loads, and playerUI is left visible.
    /// </summary>
    public void SpawnTutorial()
    {
        MapClickAndDrag.Instance.isDragAvail = false;
        var menu = Resources.Load<GameObject>("Tutorial");
        var instance = Instantiate(menu);
        instance.transform.SetParent(this.gameObject.transform);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        instance.SetActive(true);
        instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
        canQuit = false;
    }

    /// <summary>
    /// InGameTutorialController calls DisableQuit when its tutorial is enabled and EnableQuit when
    /// it closes, so Escape is blocked while the tutorial shows.
    /// </summary>
    public void EnableQuit()
    {
        canQuit = true;
    }

    public void DisableQuit()
    {
        canQuit = false;
    }

    /// <summary>
    /// Polled every frame. Clearing canQuit right after the spawn means further Escape presses open
    /// no second QuitMenu until EnableQuit is called.
    /// </summary>
    public void Update()
    {
        if (canQuit)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The quit menu is handled like the other overlays: map dragging is turned off,
                // and the menu is parented here, stretched and placed beneath the transition
                // controller.
                MapClickAndDrag.Instance.isDragAvail = false;
                var menu = Resources.Load<GameObject>("QuitMenu");
                var instance = Instantiate(menu);
                instance.transform.SetParent(this.gameObject.transform);
                instance.transform.localPosition = Vector3.zero;
                instance.transform.localScale = Vector3.one;
                instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                instance.SetActive(true);
                instance.transform.SetSiblingIndex(transitionController.gameObject.transform.GetSiblingIndex());
                canQuit = false;
            }
        }
    }
}
