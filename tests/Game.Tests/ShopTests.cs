/*
 * Exercises the hub's shop, catalogue, icon and loadout screens against a backend reached over
 * HTTP. Hub gives the catalogue controllers sprites and prefabs named after their role, waits for
 * their Start to load the catalogue, then creates a fresh server player, credits gears, makes
 * listed purchases and copies the login reply into PlayerInformation. Screen builders wire
 * components with child objects named after their fields, under the shared ui parent that Hub
 * sets, so Hub must run first. Tests click through the screens and check both the UI, by sprite
 * names, labels and popups, and what the server stored, through Stored.
 */
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using MoreMountains.InfiniteRunnerEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// One client for all tests; Post blocks on Result, so each request has finished before the
    /// test's next step.
    /// </summary>
    static readonly HttpClient http = new HttpClient();
    /// <summary>
    /// The first three looks are each character's default skin and the fourth the gold skin;
    /// sprites and prefabs take these names, so an asserted name such as "Shop Fire" shows which
    /// catalogue entry an element holds.
    /// </summary>
    static readonly string[] Looks = { "BuddyBoy_default", "BonnieBoo_default", "Gizmo_default", "BuddyBoy_gold" }, Shots = { "Basic", "Fire", "Ice" };
    Transform ui;

    /// <summary>
    /// Serializes the body to JSON, posts it to the backend's base URL plus the path, waits for the
    /// reply and parses it; a reply that is not JSON throws here.
    /// </summary>
    static JToken Post(string path, object body) => JToken.Parse(http.PostAsync(Backend.BaseUrl + path,
        new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);

    // What the server stored for the player, by JSON path.
    static int[] Stored(int id, string path) => JToken.Parse(Backend.GetPlayer(id)).SelectTokens(path).Select(t => (int)t).ToArray();

    /// <summary>
    /// A prefab with no components, only a name that the catalogue entry built from it can report.
    /// </summary>
    static GameObject Blank(string name) => Prefab(name, _ => { });

    /// <summary>
    /// A list entry prefab: the image the tests read through Looked, the button they click, and the
    /// entry's controller.
    /// </summary>
    static GameObject Tile<T>(string name) where T : Component => Prefab(name, p => { p.AddComponent<Image>(); p.AddComponent<Button>(); p.AddComponent<T>(); });

    /// <summary>
    /// Children are in display order, so the index is the entry's position as the player sees it.
    /// </summary>
    static Button Tile(Component list, int index) => list.transform.GetChild(index).GetComponent<Button>();

    /// <summary>
    /// Each child's sprite name in order; every child must have an Image with a sprite or this
    /// throws.
    /// </summary>
    static string[] Looked(Component list) => list.transform.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite.name).ToArray();

    /// <summary>
    /// The last child is the newest instance, e.g. "Preview Gizmo_default(Clone)" after a tile
    /// click.
    /// </summary>
    static string Last(Component c) => c.transform.GetChild(c.transform.childCount - 1).gameObject.name;

    /// <summary>
    /// The first text in the component's children, such as the buy button's Price text.
    /// </summary>
    static string Label(Component c) => c.GetComponentInChildren<TextMeshProUGUI>().text;

    // The _LEVEL scene's catalogue holders, whose Start loads them, and a new Buddy Boy player given gears by a game's end,
    // who bought these items, loaded into PlayerInformation as the login does.
    int Hub(long gears, params (string path, string key, int id)[] bought)
    {
        Services();
        var c = Make<CharactersController>();
        var b = Make<PlayerBulletsController>();
        var i = Make<PlayerIconsController>();
        // Each list gets sprites named "<kind> <name>"; only the skin purchase list is limited to
        // the first three looks.
        foreach (var (list, kind, names) in new[] { (c.characterPurchaseBaseSprites, "Shop", Looks), (c.characterPurchaseSkinSprites, "Skin", Looks[..3]),
            (c.characterSelectSprites, "Select", Looks), (c.characterSelectedSprites, "Selected", Looks), (c.characterEquippedSprites, "Equipped", Looks),
            (b.shopSprites, "Shop", Shots), (b.selectSprites, "Select", Shots), (b.selectedSprites, "Selected", Shots), (b.equippedSprites, "Equipped", Shots),
            (i.iconSprite, "Icon", new[] { "DefaultIcon", "BuddyBoyIcon", "BonnieBooIcon" }) })
        {
            list.AddRange(names.Select(n => new Sprite { name = kind + " " + n }));
        }
        // Each prefab list gets blank prefabs named kind plus name, so B1 can find powerup 4 as
        // "Boost".
        foreach (var (list, kind, names) in new[] { (c.characterPrefabs, "", Looks), (c.characterPreviewPrefabs, "Preview ", Looks), (b.bulletPrefabs, "", Shots),
            (b.bulletPreviewPrefabs, "Preview ", Shots), (Make<PowerupsController>().powerupPrefabs, "", new[] { "Shield", "Magnet", "Dash", "Boost" }) })
        {
            list.AddRange(names.Select(n => Blank(kind + n)));
        }
        (c.availableCharactersIDs, c.availableCharacterSkinsIDs, b.availableBulletIDs) = (new() { 1, 2, 3 }, new() { 1, 2, 3, 4 }, new() { 1, 2, 3 });
        var levels = Make<LevelUpController>();
        // Runs the loop for at most 1 s until both the skins and the level-ups are loaded; the
        // test fails if they are not.
        Assert.True(PlayerLoop.RunUntil(() => c.characterSkins.Count > 0 && levels.levelUpsList.Count > 0, 1));
        ui = Make("GameUI").transform;

        // A new name each time, so every test gets its own server player; its ID comes from the
        // reply.
        int id = (int)Post("api/player/addnew", new { Username = NewName() })["player"]["PlayerID"];
        Post("api/player/endGame", new { playerID = id, gears });
        foreach (var (path, key, item) in bought)
        {
            // Each purchase is posted as playerID plus the given key, e.g.
            // ("api/characters/purchase/skin", "skinID", 4) buys the gold skin before login.
            Post(path, new JObject { ["playerID"] = id, [key] = item });
        }
        // Logging in after the purchases makes the copied characters, icons and bullets already
        // include them.
        JToken p = Post("api/player/login", new { player = new { PlayerID = id } });
        PlayerInformation info = PlayerInformation.Instance;
        (info.player, info.characters) = (p["player"].ToObject<Player>(), p["characters"].ToObject<PlayersCharacters>());
        (info.icons, info.bullets) = (p["icons"].ToObject<PlayersIcons>(), p["bullets"].ToObject<PlayersBullets>());
        return id;
    }

    // A component as its prefab wires it: each empty text, button, image or slot field gets a child of that name.
    static T Wired<T>(GameObject g) where T : Component
    {
        T c = g.AddComponent<T>();
        // GetFields gives public fields; only those still null after AddComponent are filled, and
        // a field of any other type stays null.
        foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.GetValue(c) == null))
        {
            // A child named after the field, e.g. purchaseText, so the wiring can be followed by
            // name.
            if (f.FieldType == typeof(Transform)) f.SetValue(c, Make(f.Name, g.transform).transform);
            // The child gets a new component of the field's own type, assigned straight back to
            // the field.
            if (new[] { typeof(TextMeshProUGUI), typeof(Button), typeof(Image) }.Contains(f.FieldType)) f.SetValue(c, Make(f.Name, g.transform).AddComponent(f.FieldType));
        }
        return c;
    }

    // A ShopMenu tab: the shared buy button (its popup from the prefab), the preview, then the list.
    (Transform, CharacterBuyButtonController, T) ShopTab<T>() where T : Component
    {
        // Named like a prefab clone; the weapon test expects this object to be gone after the
        // player is sent to the vault.
        Transform menu = Make("ShopMenu(Clone)", ui).transform;
        var button = Make<Button>("Buy", Make("Panel", menu).transform);
        Make<TextMeshProUGUI>("Price", button.transform);
        var buy = button.gameObject.AddComponent<CharacterBuyButtonController>();
        // Built with Wired, so after a buy click Find reaches the popup's purchaseText,
        // purchaseButton and cancelButton.
        buy.buyPopup = Prefab("BuyPopup", p => Wired<CharacterBuyMenuPopup>(p));
        return (menu, buy, Make<T>("Preview", menu));
    }

    CharacterShopController CharacterShop()
    {
        var (menu, buy, preview) = ShopTab<CharacterPreviewController>();
        var shop = Make<CharacterShopController>("List", menu);
        (shop.buyButton, shop.previewController, shop.characterPrefab, shop.selectedCharacterFrame, shop.ownedLabel) = (buy, preview, Tile<CharacterPurchaseButton>("CharacterTile"), Blank("Frame"), Blank("Owned"));
        return shop;
    }

    // The catalog book of the ShopMenu: back button, character and weapon pages; its popups come from Resources.
    CatalogController Catalog()
    {
        var catalog = Make<CatalogController>("Catalog", Make("ShopMenu(Clone)", ui).transform);
        Make<AndroidBackButtonScript>("Back", catalog.transform);
        // The assignment returns the new object, so each pages field is set and wired in one line.
        var chars = Wired<CharacterPageController>(catalog.charactersPages = Make("Characters", catalog.transform));
        var weapons = Wired<WeaponPageController>(catalog.weaponsPages = Make("Weapons", catalog.transform));
        // Each single page gets wired fields plus a skin tile prefab, whose tiles the catalogue
        // test clicks to pick a skin.
        chars.singlePagePrefab = Prefab("CharacterPage", p => Wired<CharacterSinglePageController>(p).skinButtonPrefab = Tile<SkinButtonController>("SkinTile"));
        weapons.singlePagePrefab = Prefab("WeaponPage", p => Wired<WeaponSinglePageController>(p).preview = Make<BulletPreviewController>("Preview", p.transform));
        Prefab("CharacterPurchasePopup", p => Wired<CharacterPurchasePopupController>(p));
        Prefab("BulletPurchasePopup", p =>
        {
            var popup = Wired<BulletPurchasePopupController>(p);
            popup.shopButton.gameObject.SetActive(false);
            // Hidden at first, with its click wired to ShopButtonOnClick; the weapon test clicks
            // it on the shortfall popup to reach the gears vault.
            popup.shopButton.onClick.AddPersistentListener(popup.ShopButtonOnClick);
        });
        // The close button calls ClosePopup, and the catalogue test closes the thank-you popup
        // through it.
        Prefab("ThankYouPopup", p => Make<Button>("Close", p.transform).onClick.AddPersistentListener(Wired<ThankYouPopupController>(p).ClosePopup));
        return catalog;
    }

    [Fact]
    public void B1_hub_start_loads_the_catalogue_into_its_controllers()
    {
        Hub(0);
        CharactersController chars = CharactersController.Instance;
        // Three characters for IDs 1 to 3, their prefabs matched to the first three looks.
        Assert.Equal(new[] { "BuddyBoy_default", "BonnieBoo_default", "Gizmo_default" }, chars.availableCharacters.Select(c => c.charPrefab.name));
        Assert.Equal(new[] { "Skin BuddyBoy_default", "Skin BonnieBoo_default", "Skin Gizmo_default", "Select BuddyBoy_default" }, chars.availableCharacterSkins.Select(s => s.storeSprite.name));
        Assert.Equal("Preview BuddyBoy_gold", chars.GetCharacterSkinByID(4).charPreviewPrefab.name);
        Assert.Equal("Icon BonnieBooIcon", PlayerIconsController.Instance.GetSpriteByID(3).name);
        Assert.Equal("Preview Fire", PlayerBulletsController.Instance.availableBullets[1].previewBulletPrefabs.Single().name);
        Assert.Equal("Boost", PowerupsController.Instance.GetPowerupObjectByID(4).powerupPrefab.name);
        Assert.Equal(250, LevelUpController.Instance.GetNextLevelUpExpByLevel(2));
    }

    [Fact]
    public void B8_icon_list_leads_with_the_current_icon_and_a_click_sets_it_on_the_server()
    {
        int id = Hub(0);
        var list = Make<PlayerIconsListController>("Icons");
        (list.notSelectedBorder, list.selectedBorder) = (new Sprite { name = "plain" }, new Sprite { name = "chosen" });
        list.playerIconPrefab = Prefab("IconTile", p => Wired<PlayerIconButtonController>(p));
        list.profileController = Make<PlayerProfileController>("PlayerProfile");
        list.profileController.enabled = false;
        list.profileController.iconImage = Make<Image>("ProfileIcon");
        PlayerLoop.Step();
        PlayerIconButtonController[] buttons = list.GetComponentsInChildren<PlayerIconButtonController>();
        Assert.Equal(new[] { "Icon DefaultIcon", "Icon BuddyBoyIcon", "Icon BonnieBooIcon" }, buttons.Select(b => b.iconImage.sprite.name));
        // The current icon, the default, comes first and is the only one with the chosen border.
        Assert.Equal(new[] { "chosen", "plain", "plain" }, buttons.Select(b => b.borderImage.sprite.name));

        // The profile image and the borders change on the click; the server only has the new icon
        // after the next step.
        buttons[2].iconButton.Click();
        Assert.Equal("Icon BonnieBooIcon", list.profileController.iconImage.sprite.name);
        Assert.Equal(new[] { "plain", "plain", "chosen" }, buttons.Select(b => b.borderImage.sprite.name));
        PlayerLoop.Step();
        Assert.Equal(new[] { 3 }, Stored(id, "icons.CurrentIconID"));
        list.gameObject.SetActive(false);
        // Reopening the list rebuilds it with the new current icon first, so the order becomes 3,
        // 1, 2.
        list.gameObject.SetActive(true);
        PlayerLoop.Step();
        buttons = list.GetComponentsInChildren<PlayerIconButtonController>();
        Assert.Equal(new[] { "Icon BonnieBooIcon", "Icon DefaultIcon", "Icon BuddyBoyIcon" }, buttons.Select(b => b.iconImage.sprite.name));
        Assert.Equal(new[] { "chosen", "plain", "plain" }, buttons.Select(b => b.borderImage.sprite.name));

        // An icon the server does not know the player owns is refused.
        buttons[1].icon = new PlayerIcon { PlayerIconID = 99 };
        buttons[1].iconButton.Click();
        PlayerLoop.Step();
        Assert.Equal(new[] { "You don't own this item." }, Errors());
        Assert.Equal(new[] { 3 }, Stored(id, "icons.CurrentIconID"));
    }

    [Fact]
    public void B9_character_shop_buys_the_selected_character()
    {
        // 5,000 gears is exactly Gizmo's price, so the player ends with 0.
        int id = Hub(5000);
        CharacterShopController shop = CharacterShop();
        PlayerLoop.Step();
        // Characters not owned come first and the owned Buddy Boy last; after the purchase Gizmo
        // moves after Buddy Boy.
        Assert.Equal(new[] { "Shop BonnieBoo_default", "Shop Gizmo_default", "Shop BuddyBoy_default" }, Looked(shop));
        // Bonnie Boo, first in the list, is shown with a price of 0.
        Assert.Equal("0", Label(shop.buyButton));

        Tile(shop, 1).Click();
        // Tile 1 is Gizmo; the button shows 5,000 with a separator while the popup text uses 5000.
        Assert.Equal(("Preview Gizmo_default(Clone)", "5,000"), (Last(shop.previewController), Label(shop.buyButton)));
        shop.buyButton.GetComponent<Button>().Click();
        var popup = Find<CharacterBuyMenuPopup>();
        Assert.Equal("Would you like to purchase Gizmo for 5000 gears?", popup.purchaseText.text);
        popup.purchaseButton.Click();
        PlayerLoop.Step();
        Assert.Null(Find<CharacterBuyMenuPopup>());
        Assert.Equal(new[] { "Shop BonnieBoo_default", "Shop BuddyBoy_default", "Shop Gizmo_default" }, Looked(shop));
        Assert.Equal(new[] { 0 }, Stored(id, "player.Gears"));
        // Buddy Boy (1) from the start plus the bought Gizmo (3).
        Assert.Equal(new[] { 1, 3 }, Stored(id, "characters.PCharacters[*].Character.CharacterID"));
    }

    [Fact]
    public void B9_shop_locks_owned_characters_shows_a_shortfall_and_the_servers_refusal()
    {
        int id = Hub(0);
        CharacterShopController shop = CharacterShop();
        PlayerLoop.Step();
        var buy = shop.buyButton.GetComponent<Button>();
        // Tile 2 is Buddy Boy, already owned, so the button reads OWNED and cannot be pressed.
        Tile(shop, 2).Click();
        Assert.Equal(("OWNED", false), (Label(buy), buy.interactable));

        Tile(shop, 1).Click();
        buy.Click();
        var popup = Find<CharacterBuyMenuPopup>();
        // The shortfall is the price less the gears held: 5,000 - 0.
        Assert.Equal("You are 5,000 gears short from being able to purchase Gizmo", popup.purchaseText.text);
        Assert.False(popup.purchaseButton.enabled);
        popup.cancelButton.Click();
        Assert.Null(Find<CharacterBuyMenuPopup>());

        // Gears counted here but not on the server: the server refuses and the popup stays locked.
        PlayerInformation.Instance.player.Gears = 5000;
        buy.Click();
        popup = Find<CharacterBuyMenuPopup>();
        popup.purchaseButton.Click();
        PlayerLoop.Step();
        // The server's own gear count decides: it refuses, the popup stays locked, nothing is
        // stored and the failure appears in the backend's error log.
        Assert.Equal(new[] { "You are 5000 gears short." }, Errors());
        Assert.False(popup.cancelButton.enabled);
        Assert.Equal(new[] { 1 }, Stored(id, "characters.PCharacters[*].Character.CharacterID"));
        Assert.Contains("PurchaseCharacter", Backend.GetErrorLog());
    }

    [Fact]
    public void B10_bullet_shop_buys_the_selected_bullet()
    {
        // 3,000 gears is Ice Shard's price; the first tile, Fire, shows 1,500.
        int id = Hub(3000);
        var (menu, buy, preview) = ShopTab<BulletPreviewController>();
        var shop = Make<BulletsShopController>("List", menu);
        (shop.buyButton, shop.previewController, shop.bulletPrefab, shop.selectedBulletFrame, shop.ownedLabel) = (buy, preview, Tile<BulletPurchaseButton>("BulletTile"), Blank("Frame"), Blank("Owned"));
        PlayerLoop.Step();
        Assert.Equal(new[] { "Shop Fire", "Shop Ice", "Shop Basic" }, Looked(shop));
        Assert.Equal("1,500", Label(buy));

        Tile(shop, 1).Click();
        // Selecting a tile moves the selected frame under that tile and shows its price.
        Assert.Equal((shop.transform.GetChild(1), "3,000"), (shop.currentBulletFrame.transform.parent, Label(buy)));
        buy.GetComponent<Button>().Click();
        var popup = Find<CharacterBuyMenuPopup>();
        Assert.Equal("Would you like to purchase Ice Shard for 3000 gears?", popup.purchaseText.text);
        popup.purchaseButton.Click();
        PlayerLoop.Step();
        Assert.Null(Find<CharacterBuyMenuPopup>());
        Assert.Equal(new[] { "Shop Fire", "Shop Basic", "Shop Ice" }, Looked(shop));
        Assert.Equal(new[] { 0 }, Stored(id, "player.Gears"));
        // Bullet 1 from the start plus the bought Ice Shard (3).
        Assert.Equal(new[] { 1, 3 }, Stored(id, "bullets.PBullets[*].Bullet.PlayerBulletID"));
    }

    [Fact]
    public void B11_catalog_turns_an_odd_count_of_character_pages_and_buys_a_character_then_a_skin()
    {
        // 7,500 covers Gizmo at 5,000 plus the gold skin at 2,500, leaving 0.
        int id = Hub(7500);
        CatalogController catalog = Catalog();
        PlayerLoop.Step();
        Assert.False(catalog.weaponsPages.activeSelf);
        var book = catalog.charactersPages.GetComponent<CharacterPageController>();
        var left = book.leftPageLocation.GetComponentInChildren<CharacterSinglePageController>();
        var right = book.rightPageLocation.GetComponentInChildren<CharacterSinglePageController>();
        // Two characters per spread: Buddy Boy and Bonnie Boo first, so the three characters need
        // a second spread with Gizmo alone.
        Assert.Equal(("Buddy Boy", "Owned", "Bonnie Boo", "0"), (left.characterName.text, left.costText.text, right.characterName.text, right.costText.text));

        book.rightPageButton.Click();
        PlayerLoop.Step();
        Assert.Equal(("Gizmo", "5,000", "\"Classic\""), (left.characterName.text, left.costText.text, left.skinName.text));
        // With no fourth character, the right page and its turn button are hidden.
        Assert.Equal((false, false), (book.rightPageLocation.gameObject.activeSelf, book.rightPageButton.gameObject.activeSelf));
        left.buyButton.Click();
        var popup = Find<CharacterPurchasePopupController>();
        Assert.Equal(("WOULD YOU LIKE TO PURCHASE GIZMO?", "5,000"), (popup.purchaseText.text, popup.amountText.text));
        popup.yesButton.Click();
        PlayerLoop.Step();
        Assert.Null(Find<CharacterPurchasePopupController>());
        Assert.Equal("Owned", left.costText.text);
        var thanks = Find<ThankYouPopupController>();
        Assert.Equal("THANK YOU FOR PURCHASING GIZMO!", thanks.thankYouText.text);
        thanks.GetComponentInChildren<Button>().Click();

        book.leftPageButton.Click();
        PlayerLoop.Step();
        Assert.Null(Find<ThankYouPopupController>());
        // Back on the first spread the right page shows again and the left turn button is hidden.
        Assert.Equal((true, false), (book.rightPageLocation.gameObject.activeSelf, book.leftPageButton.gameObject.activeSelf));
        // The second skin tile on Buddy Boy's page is the gold skin.
        Tile(left.skinContentContainer, 1).Click();
        Assert.Equal(("\"Gold\"", "2,500", "Preview BuddyBoy_gold(Clone)"), (left.skinName.text, left.costText.text, Last(left.previewSlot)));
        left.buyButton.Click();
        popup = Find<CharacterPurchasePopupController>();
        Assert.Equal("WOULD YOU LIKE TO PURCHASE THE \"GOLD\" SKIN?", popup.purchaseText.text);
        popup.yesButton.Click();
        PlayerLoop.Step();
        Assert.Equal("THANK YOU FOR PURCHASING GOLD!", Find<ThankYouPopupController>().thankYouText.text);
        Assert.Equal(new[] { 0 }, Stored(id, "player.Gears"));
        // Skin IDs 1 and 3 are the default skins of the owned Buddy Boy and Gizmo; 4 is the gold
        // skin.
        Assert.Equal(new[] { 1, 3, 4 }, Stored(id, "characters.PCharactersSkins[*].CharacterSkin.CharacterSkinID"));
    }

    [Fact]
    public void B11_catalog_weapon_pages_buy_a_weapon_and_send_a_short_player_to_the_gears_vault()
    {
        // 1,500 is exactly Fireball's price, so afterwards Ice Shard's 3,000 is fully short.
        int id = Hub(1500);
        CatalogController catalog = Catalog();
        var load = Make<LoadUI>("LoadUI", ui);
        (load.playerUI, load.newMap, load.loadingUI, load.transitionController) = (Make("PlayerUI"), Make("Map"), Make("Loading"), Make<TransitionController>("Transition", load.transform));
        // Four clips of 1 s each on the transition's animator; the test runs 1 s after the vault
        // click.
        load.transitionController.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { 1f, 1f, 1f, 1f }.Select(l => new AnimationClip { length = l }).ToArray() };
        // The vault prefab; its clone in the scene shows that the player was sent to the vault.
        Prefab("BankVault", p => Make<ExitPrefabPopup>("Exit", p.transform));
        PlayerLoop.Step();
        catalog.ShowWeaponPage();
        PlayerLoop.Step();
        var book = catalog.weaponsPages.GetComponent<WeaponPageController>();
        var left = book.leftPageLocation.GetComponentInChildren<WeaponSinglePageController>();
        var right = book.rightPageLocation.GetComponentInChildren<WeaponSinglePageController>();
        Assert.Equal(("Pea Shooter", "Owned", "Fireball", "1,500"), (left.nameText.text, left.costText.text, right.nameText.text, right.costText.text));

        right.buyButton.Click();
        var popup = Find<BulletPurchasePopupController>();
        Assert.Equal(("WOULD YOU LIKE TO PURCHASE FIREBALL?", "1,500"), (popup.purchaseText.text, popup.amountText.text));
        popup.yesButton.Click();
        PlayerLoop.Step();
        Assert.Equal(("Owned", "THANK YOU FOR PURCHASING FIREBALL!"), (right.costText.text, Find<ThankYouPopupController>().thankYouText.text));
        Assert.Equal(new[] { 1, 2 }, Stored(id, "bullets.PBullets[*].Bullet.PlayerBulletID"));

        book.rightPageButton.Click();
        // The page turns on the click without a step, leaving Ice Shard alone on the left page.
        Assert.Equal(("Ice Shard", "3,000", false), (left.nameText.text, left.costText.text, book.rightPageLocation.gameObject.activeSelf));
        left.buyButton.Click();
        popup = Find<BulletPurchasePopupController>();
        Assert.Equal("YOU ARE 3,000 GEARS SHORT. VISIT THE GEARS VAULT TO GET MORE GEARS!", popup.purchaseText.text);
        Assert.False(popup.yesButton.gameObject.activeSelf);
        popup.shopButton.Click();
        // After a second the popup and the shop menu are gone and the vault is open.
        PlayerLoop.Run(1);
        Assert.Null(Find<BulletPurchasePopupController>());
        Assert.Null(GameObject.Find("ShopMenu(Clone)"));
        Assert.NotNull(GameObject.Find("BankVault(Clone)"));
    }

    [Fact]
    public void B12_character_select_steps_through_owned_skins_and_equips_one()
    {
        // Gears cover the gold skin's 2,500, bought before login so it already counts as owned.
        int id = Hub(2500, ("api/characters/purchase/skin", "skinID", 4));
        var select = Make<CharactersSelectController>("CharacterSelect");
        var preview = select.selectPreviewController = Wired<CharacterSelectPreviewController>(Make("Preview"));
        (preview.selectController, select.characterPrefab) = (select, Tile<CharacterSelectButton>("CharacterTile"));
        PlayerLoop.Step();
        // The equipped Buddy Boy comes first with its equipped sprite; Bonnie Boo is not owned, so
        // its tile cannot be pressed.
        Assert.Equal(new[] { "Equipped BuddyBoy_default", "Select BonnieBoo_default", "Select Gizmo_default" }, Looked(select));
        Assert.False(Tile(select, 1).interactable);
        // The preview starts on the default skin; only the right arrow works, since the gold skin
        // is the one other owned skin.
        Assert.Equal(("Preview BuddyBoy_default(Clone)", false, true), (Last(preview.playerPreviewSection), preview.leftArrow.interactable, preview.rightArrow.interactable));

        preview.rightArrow.Click();
        // On the last owned skin the right arrow turns off and the left turns on.
        Assert.Equal(("Preview BuddyBoy_gold(Clone)", true, false), (Last(preview.playerPreviewSection), preview.leftArrow.interactable, preview.rightArrow.interactable));
        preview.equipButton.Click();
        PlayerLoop.Step();
        Assert.Equal(4, PlayerInformation.Instance.characters.CurrentCharacterSkinID);
        Assert.Equal(new[] { 4 }, Stored(id, "characters.CurrentCharacterSkinID"));
    }

    [Fact]
    public void B13_bullet_select_equips_an_owned_bullet()
    {
        // Fire (bullet 2) is bought before login with exactly its 1,500 gears.
        int id = Hub(1500, ("api/bullets/purchase", "id", 2));
        var select = Make<BulletsSelectController>("BulletSelect");
        (select.previewController, select.equipButton, select.bulletsPrefab) = (Make<BulletPreviewController>("Preview"), Make<Button>("Equip"), Tile<BulletsSelectButton>("BulletTile"));
        PlayerLoop.Step();
        Assert.Equal(new[] { "Equipped Basic", "Select Fire", "Select Ice" }, Looked(select));
        // Ice is not owned, so its tile cannot be pressed.
        Assert.False(Tile(select, 2).interactable);

        Tile(select, 1).Click();
        PlayerLoop.Run(0.2f);
        Assert.Equal("Preview Fire(Clone)", Last(select.previewController));
        select.equipButton.Click();
        // The sprites swap at once on equip; the server only stores the new bullet after the next
        // step.
        Assert.Equal(new[] { "Select Basic", "Equipped Fire", "Select Ice" }, Looked(select));
        PlayerLoop.Step();
        Assert.Equal(new[] { 2 }, Stored(id, "bullets.CurrentBulletID"));
    }
}
