/*
 * Builds the MainLobby shop as a hand-wired object tree and drives the shop menu, the colour and
 * item pickers, the ability graph and the player model through their public handlers and engine
 * steps. The constructor loads the game, sets every reference the controllers read and only then
 * activates the root, so each test starts with the shop already open on the Hair sub-menu.
 * Purchases are checked through the gold and cash balances, the equipped part, the lobby labels,
 * the logged analytics events and data reloaded from save. Helpers build the button hierarchies
 * whose child names the tests look up by path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop menu and its pickers as the MainLobby scene holds them.</summary>
public class ShopTests : TestBase
{
    /// <summary>
    /// Root of the whole lobby tree; every other object is its child, so activating it wakes all
    /// components together.
    /// </summary>
    readonly GameObject root;
    readonly MainLobbyManager lobby;
    readonly ShopMenuController shop;
    readonly ColorSelectController colors;
    readonly ItemSelectController items;
    readonly AbilityInfoController graph;
    readonly PlayerPartsController model;

    public ShopTests()
    {
        LoadGame();
        root = new GameObject("MainLobby");
        // The root stays inactive while references are wired, since Unity defers Awake and
        // OnEnable on an inactive object; activating it at the end of the constructor lets the
        // controllers start with every field set.
        root.SetActive(false);
        lobby = root.AddComponent<MainLobbyManager>();
        lobby.chargeShopMenu = Child(root, "ChargeShop");
        // Starts hidden so a test can detect an insufficient balance by this menu turning active.
        lobby.chargeShopMenu.SetActive(false);
        lobby.goldLabel = Child(root, "GoldLabel").AddComponent<UILabel>();
        lobby.cashLabel = Child(root, "CashLabel").AddComponent<UILabel>();

        shop = Child(root, "ShopMenu").AddComponent<ShopMenuController>();
        shop.partsCamera = Child(root, "PartsCamera").AddComponent<Camera>();
        shop.playerModel = Child(root, "Player");
        model = shop.playerPartController = shop.playerModel.AddComponent<PlayerPartsController>();
        shop.ballPosition = Child(root, "BallPosition");
        model.ball = shop.ballPosition.transform;
        // One camera anchor per parts type up to Max, placed one unit apart along x below, so the
        // camera's x coordinate tells which anchor it moved towards.
        shop.cameraPositions = Enumerable.Range(0, (int)PlayerPartsType.Max).Select(i => Child(root, "CameraPosition" + i).transform).ToArray();
        for (int i = 0; i < shop.cameraPositions.Length; i++)
            shop.cameraPositions[i].position = new Vector3(i, 0f, 0f);
        shop.subMenuItemGrid = Child(root, "SubMenuItemGrid").AddComponent<UIGrid>();
        shop.closeButton = Child(root, "CloseButton");

        shop.selectedColorController = Child(root, "ColorSelect");
        colors = shop.colorSelectController = shop.selectedColorController.AddComponent<ColorSelectController>();
        colors.changeButton = PriceButton(shop.selectedColorController);
        // Four colour buttons, each with Background and Equiped sprites besides the Selected
        // marker.
        colors.colorButtons = Enumerable.Range(0, 4).Select(i => PickButton(shop.selectedColorController, i, "Background", "Equiped")).ToArray();

        shop.selectedItemController = Child(root, "ItemSelect");
        items = shop.itemSelectController = shop.selectedItemController.AddComponent<ItemSelectController>();
        items.buyButton = PriceButton(shop.selectedItemController);
        items.itemButtons = Enumerable.Range(0, 3).Select(i => PickButton(shop.selectedItemController, i)).ToArray();

        GameObject ability = Child(root, "Ability");
        graph = shop.abilityGraph = ability.AddComponent<AbilityInfoController>();
        // Six bars: the first three show current values, the last three the comparison values
        // drawn behind them.
        UISprite[] lines = Many<UISprite>(ability, "Line", 6);
        UILabel[] labels = Many<UILabel>(ability, "Label", 3);
        graph.powerLine = lines[0];
        graph.spinLine = lines[1];
        graph.accuracyLine = lines[2];
        graph.backPowerLine = lines[3];
        graph.backSpinLine = lines[4];
        graph.backAccuracyLine = lines[5];
        graph.powerLabel = labels[0];
        graph.spinLabel = labels[1];
        graph.accuracyLabel = labels[2];

        shop.bearPackageButton = Child(root, "BearPackageButton");
        shop.wearMenuButtonGlow = Child(root, "WearMenuButtonGlow");
        shop.wearMenuGroup = Child(root, "WearMenuGroup");
        // The Hair button serves as the first sub-menu the shop selects when it opens.
        shop.firstSubMenu = SubMenuButton("Hair");
        root.SetActive(true);
    }

    /// <summary>
    /// Builds the purchase button the pickers use: a UIButton with a BG sprite and a CountLabel
    /// holding Dia and Coin icons, all found by path in the tests.
    /// </summary>
    static GameObject PriceButton(GameObject parent)
    {
        GameObject button = Child(parent, "Button");
        button.AddComponent<UIButton>();
        GameObject count = Child(button, "CountLabel");
        count.AddComponent<UILabel>();
        Child(count, "Dia");
        Child(count, "Coin");
        Child(button, "BG").AddComponent<UISprite>();
        return button;
    }

    /// <summary>
    /// Names the button after its index and adds a Selected marker plus one UISprite child per
    /// extra name.
    /// </summary>
    static GameObject PickButton(GameObject parent, int index, params string[] more)
    {
        GameObject button = Child(parent, index.ToString());
        Child(button, "Selected");
        foreach (string name in more)
            Child(button, name).AddComponent<UISprite>();
        return button;
    }

    /// <summary>
    /// The glow starts off so the tests can see the shop switch it on for the chosen sub-menu.
    /// </summary>
    GameObject SubMenuButton(string partsType)
    {
        GameObject button = Child(root, partsType);
        Child(button, "SelectedItemSubMenuGlow").SetActive(false);
        return button;
    }

    /// <summary>
    /// Reads the child's own active flag, not its state in the hierarchy; a missing child makes
    /// Find return null and the lookup throws.
    /// </summary>
    static bool Shown(GameObject button, string child)
    {
        return button.transform.Find(child).gameObject.activeSelf;
    }

    /// <summary>
    /// Converts a packed 0xRRGGBBAA value, the form the expected colours are written in.
    /// </summary>
    static Color Hex(uint value) { return NGUIMath.HexToColor(value); }

    /// <summary>
    /// Throws if no event has been logged yet.
    /// </summary>
    static string LastEvent { get { return FacebookManager.Instance.loggedEvents.Last(); } }

    [Fact]
    public void OpeningTheShopShowsTheEquipmentAndTheFirstSubMenu()
    {
        // Opening shows the equipped outfit's power of 30 both as the label and as a fill of 0.3.
        Assert.Equal("30%", graph.powerLabel.text);
        Assert.Equal(0.3f, graph.powerLine.fillAmount);
        Assert.Equal(PlayerPartsType.Hair, shop.selectedType);
        Assert.True(Shown(shop.firstSubMenu, "SelectedItemSubMenuGlow"));
        Assert.True(shop.selectedColorController.activeSelf);
        Assert.True(shop.selectedItemController.activeSelf);
        Assert.False(shop.wearMenuGroup.activeSelf);
        Assert.True(shop.closeButton.activeSelf);

        // Three seconds of easing bring the camera to within two decimals of the anchor at x = 1.
        EngineLoop.Run(3f);
        Assert.Equal(1f, shop.partsCamera.transform.position.x, 2);
    }

    [Fact]
    public void PartButtonsSetTheWearGroupGlowAndPickers()
    {
        GameObject top = SubMenuButton("Top");
        // A wear part such as Top shows the wear group and its glow, moves the sub-menu glow from
        // Hair to Top and leaves only the item picker visible.
        shop.OnClickedPartButton(top);
        Assert.True(shop.wearMenuGroup.activeSelf);
        Assert.True(shop.wearMenuButtonGlow.activeSelf);
        Assert.True(Shown(top, "SelectedItemSubMenuGlow"));
        Assert.False(Shown(shop.firstSubMenu, "SelectedItemSubMenuGlow"));
        Assert.False(shop.selectedColorController.activeSelf);
        Assert.True(shop.selectedItemController.activeSelf);

        shop.OnClickedPartButton(SubMenuButton("Bottom"));
        // Bottom is expected to offer only two items, so the third button is hidden.
        Assert.False(items.itemButtons[2].activeSelf);

        // Body shows only the colour picker, whose backgrounds take the skin colours by index.
        shop.OnClickedPartButton(SubMenuButton("Body"));
        Assert.False(shop.wearMenuGroup.activeSelf);
        Assert.True(shop.selectedColorController.activeSelf);
        Assert.False(shop.selectedItemController.activeSelf);
        Assert.Equal(Hex(Common.skinColors[1]), colors.colorButtons[1].transform.Find("Background").GetComponent<UISprite>().color);

        // Init returns to the ball view, hiding the close button and the sub-menu grid.
        shop.OnClickedInit();
        Assert.Equal(PlayerPartsType.Ball, shop.selectedType);
        Assert.False(shop.closeButton.activeSelf);
        Assert.False(shop.subMenuItemGrid.gameObject.activeSelf);
    }

    [Fact]
    public void UpdateEasesTheCameraAndDragTurnsTheModelOrTheBall()
    {
        shop.OnClickedPartButton(SubMenuButton("Shoes"));
        // After a single frame the camera has only partly eased towards the Shoes anchor: moved
        // off the origin by at least 0.1 but not beyond x = 7.
        EngineLoop.Step();
        Assert.InRange(shop.partsCamera.transform.position.x, 0.1f, 7f);

        Quaternion modelBefore = shop.playerModel.transform.rotation;
        // In the parts view a held drag from x = 100 to x = 300 turns the model and leaves the
        // ball unrotated.
        Input.SetMouse(true, new Vector3(100f, 0f, 0f));
        EngineLoop.Step();
        Input.SetMouse(true, new Vector3(300f, 0f, 0f));
        EngineLoop.Step();
        Assert.NotEqual(modelBefore, shop.playerModel.transform.rotation);
        Assert.Equal(Quaternion.identity, shop.ballPosition.transform.rotation);

        // Releasing the mouse for one frame ends the drag before the ball view starts a new one.
        Input.SetMouse(false, new Vector3(300f, 0f, 0f));
        EngineLoop.Step();
        // In the ball view the same kind of drag, here from 100 back to 0, turns the ball instead
        // and leaves the model as it was.
        shop.OnClickedInit();
        modelBefore = shop.playerModel.transform.rotation;
        Input.SetMouse(true, new Vector3(100f, 0f, 0f));
        EngineLoop.Step();
        Input.SetMouse(true, new Vector3(0f, 0f, 0f));
        EngineLoop.Step();
        Assert.NotEqual(Quaternion.identity, shop.ballPosition.transform.rotation);
        Assert.Equal(modelBefore, shop.playerModel.transform.rotation);

        Assert.True(shop.bearPackageButton.activeSelf);
        // Owning the first package hides the bear package button on the next update.
        Common.mainUserInfo.package[0] = true;
        EngineLoop.Step();
        Assert.False(shop.bearPackageButton.activeSelf);
    }

    [Fact]
    public void BuyingAColourChargesItsCurrencyAndEquipsIt()
    {
        Common.mainUserInfo.SetUserGold(1000, "test");
        Common.mainUserInfo.SetUserCash(10, "test");

        shop.OnClickedPartButton(SubMenuButton("Body"));
        // Selecting a colour previews it on the model before anything is bought.
        colors.OnSelectedColor(colors.colorButtons[2]);
        Assert.Equal(Hex(Common.skinColors[2]), model.bodyColor);
        // Body colour 2 costs 500 gold: the balance drops 1000 → 500, the colour is equipped, the
        // lobby gold label refreshes, the event is logged as type, type_index and price, and a
        // dialog opens.
        colors.OnSelectedConfirm();
        Assert.Equal(500, Common.mainUserInfo.GetUserCoin());
        Assert.Equal(2, Common.mainUserInfo.GetEquipPartsIndex(PlayerPartsType.Body));
        Assert.Equal("500", lobby.goldLabel.text);
        Assert.Equal("BuyPartsGold Body Body_2 500", LastEvent);
        Assert.NotNull(Object.FindObjectOfType<DialogController>());

        // Hair colour is logged as HairColor and costs 5 cash: cash drops 10 → 5 while gold stays
        // at 500.
        shop.OnClickedPartButton(shop.firstSubMenu);
        colors.OnSelectedColor(colors.colorButtons[1]);
        colors.OnSelectedConfirm();
        Assert.Equal(5, Common.mainUserInfo.GetUserCash());
        Assert.Equal(500, Common.mainUserInfo.GetUserCoin());
        Assert.Equal("BuyPartsCash HairColor HairColor_1 5", LastEvent);
    }

    [Fact]
    public void BuyingAPartChargesGemsFirstAndAnOwnedPartIsFree()
    {
        Common.mainUserInfo.SetUserGold(2000, "test");
        Common.mainUserInfo.SetUserCash(20, "test");
        shop.OnClickedPartButton(SubMenuButton("Top"));

        // Previewing Top item 2 raises power from 30 to 37, shown in the increase colour, and the
        // buy button shows its price of 10.
        items.OnSelectedItem(items.itemButtons[2]);
        Assert.Equal(2, model.showPartsIndexs[(int)PlayerPartsType.Top]);
        Assert.Equal("37%", graph.powerLabel.text);
        Assert.Equal(Hex(0x00C0FFFF), graph.powerLabel.color);
        Assert.Equal("10", items.buyButton.transform.Find("CountLabel").GetComponent<UILabel>().text);
        // Item 2 is paid in cash, 20 → 10, with gold untouched.
        items.OnSelectedConfirm();
        Assert.Equal(10, Common.mainUserInfo.GetUserCash());
        Assert.Equal(2000, Common.mainUserInfo.GetUserCoin());
        Assert.Equal(2, Common.mainUserInfo.GetEquipPartsIndex(PlayerPartsType.Top));
        Assert.Equal("BuyPartsCash Top Top_2 10", LastEvent);

        // Item 1 costs 500 gold, 2000 → 1500, and the model switches to it.
        items.OnSelectedItem(items.itemButtons[1]);
        items.OnSelectedConfirm();
        Assert.Equal(1500, Common.mainUserInfo.GetUserCoin());
        Assert.Equal("BuyPartsGold Top Top_1 500", LastEvent);
        Assert.Equal(1, model.showPartsIndexs[(int)PlayerPartsType.Top]);

        // Reselecting an owned item clears the price, and confirming only re-equips it without
        // charging either currency.
        items.OnSelectedItem(items.itemButtons[2]);
        Assert.Equal(string.Empty, items.buyButton.transform.Find("CountLabel").GetComponent<UILabel>().text);
        items.OnSelectedConfirm();
        Assert.Equal(1500, Common.mainUserInfo.GetUserCoin());
        Assert.Equal(10, Common.mainUserInfo.GetUserCash());
        Assert.Equal(2, Common.mainUserInfo.GetEquipPartsIndex(PlayerPartsType.Top));

        // A fresh UserInfo reloaded from save must see the balance, the equipped and owned parts
        // and the new power, so each purchase has to be persisted.
        UserInfo saved = new UserInfo();
        saved.LoadData();
        Assert.Equal(1500, saved.GetUserCoin());
        Assert.Equal(2, saved.GetEquipPartsIndex(PlayerPartsType.Top));
        Assert.True(saved.IsHaveParts(PlayerPartsType.Top, 1));
        Assert.Equal(37, saved.powerAbility);
    }

    [Fact]
    public void AShortBalanceOpensTheChargeShopAndSpendsNothing()
    {
        // 100 gold cannot pay the 500 a body colour costs.
        Common.mainUserInfo.SetUserGold(100, "test");
        int eventCount = FacebookManager.Instance.loggedEvents.Count;

        shop.OnClickedPartButton(SubMenuButton("Body"));
        colors.OnSelectedColor(colors.colorButtons[3]);
        // The purchase opens the charge shop instead and keeps the default colour equipped.
        colors.OnSelectedConfirm();
        Assert.True(lobby.chargeShopMenu.activeSelf);
        Assert.Equal(0, Common.mainUserInfo.GetEquipPartsIndex(PlayerPartsType.Body));

        // The charge shop is hidden again so that its reopening can be seen for the item purchase.
        lobby.chargeShopMenu.SetActive(false);
        shop.OnClickedPartButton(shop.firstSubMenu);
        items.OnSelectedItem(items.itemButtons[2]);
        items.OnSelectedConfirm();
        Assert.True(lobby.chargeShopMenu.activeSelf);
        Assert.False(Common.mainUserInfo.IsHaveParts(PlayerPartsType.Hair, 2));
        Assert.Equal(100, Common.mainUserInfo.GetUserCoin());
        // Failed purchases log no analytics event.
        Assert.Equal(eventCount, FacebookManager.Instance.loggedEvents.Count);
    }

    [Fact]
    public void ColourPickerMarksTheEquippedColourAndGreysItsButton()
    {
        shop.OnClickedPartButton(SubMenuButton("Body"));
        // The equipped colour, index 0, starts selected, with the change button disabled and
        // greyed as 0x494949.
        Assert.True(Shown(colors.colorButtons[0], "Selected"));
        Assert.False(colors.changeButton.GetComponent<UIButton>().enabled);
        Assert.Equal(Hex(0x494949ff), colors.changeButton.transform.Find("BG").GetComponent<UISprite>().color);

        // Choosing another colour moves the Selected marker but leaves Equiped on the owned one,
        // enables the button in blue and shows a price of 500 with the coin icon.
        colors.OnSelectedColor(colors.colorButtons[1]);
        Assert.False(Shown(colors.colorButtons[0], "Selected"));
        Assert.True(Shown(colors.colorButtons[1], "Selected"));
        Assert.True(Shown(colors.colorButtons[0], "Equiped"));
        Assert.False(Shown(colors.colorButtons[1], "Equiped"));
        Assert.True(colors.changeButton.GetComponent<UIButton>().enabled);
        Assert.Equal(Hex(0x00a0ffff), colors.changeButton.transform.Find("BG").GetComponent<UISprite>().color);
        Assert.Equal("500", colors.changeButton.transform.Find("CountLabel").GetComponent<UILabel>().text);
        Assert.True(Shown(colors.changeButton, "CountLabel/Coin"));
        Assert.False(Shown(colors.changeButton, "CountLabel/Dia"));

        // Reset repaints the model from the selected colour, index 1, not the equipped one,
        // overwriting the red set here.
        model.bodyColor = Color.red;
        colors.Reset();
        Assert.Equal(Hex(Common.skinColors[1]), model.bodyColor);
    }

    [Fact]
    public void AbilityGraphFillsBarsAndColoursTheChange()
    {
        // Values are percentages: 55 fills 0.55 and labels read the value plus "%"; no comparison
        // bars are drawn yet.
        graph.SetLineGraph(55, 40, 100);
        Assert.Equal(0.55f, graph.powerLine.fillAmount);
        Assert.Equal("40%", graph.spinLabel.text);
        Assert.False(graph.backPowerLine.gameObject.activeSelf);

        // Compared with 55, 40, 100: power falls to 40 so its label and back bar turn red, spin
        // rises to 60 so its label turns blue and reads 60% over a 0.6 back bar, and accuracy
        // stays at 100 so its label is white and its back bar hidden.
        graph.SetBackLine(40, 60, 100);
        Assert.Equal(Color.red, graph.powerLabel.color);
        Assert.Equal(Color.red, graph.backPowerLine.color);
        Assert.Equal(Hex(0x00C0FFFF), graph.spinLabel.color);
        Assert.Equal(Color.white, graph.accuracyLabel.color);
        Assert.Equal(0.6f, graph.backSpinLine.fillAmount);
        Assert.Equal("60%", graph.spinLabel.text);
        Assert.True(graph.backPowerLine.gameObject.activeSelf);
        Assert.True(graph.backSpinLine.gameObject.activeSelf);
        Assert.False(graph.backAccuracyLine.gameObject.activeSelf);
    }

    [Fact]
    public void BuyPackageResetShowsTheNewEquipment()
    {
        // Equipment is changed on the user data directly, outside the shop's handlers.
        Common.mainUserInfo.EquipPartsToPlayer(PlayerPartsType.Shoes, 2);

        // The reset must re-read the equipment, moving power to 40 and the model's shoes to index
        // 2.
        shop.BuyPackageReset();

        Assert.Equal("40%", graph.powerLabel.text);
        Assert.Equal(2, model.showPartsIndexs[(int)PlayerPartsType.Shoes]);
    }
}
