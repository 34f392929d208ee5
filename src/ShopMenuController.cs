/*
 * Runs the outfit shop screen. It moves a camera between preset views for each part type and lets
 * the player drag to spin the model or the ball. It opens the color or item pickers for the chosen
 * part and charges and equips purchases. OnEnable resets to the initial view and then opens the
 * first sub-menu. Update eases the camera toward moveEndPosTrans each frame and handles the drag.
 * The buy callbacks are handed to the pickers, which call back with an index and a part type. Much
 * of the state is read from and written to Common.mainUserInfo.
 */
using UnityEngine;

public class ShopMenuController : MonoBehaviour {

	public Camera partsCamera;
	
	public GameObject playerModel;
	public PlayerPartsController playerPartController;
	public Transform[] cameraPositions;
	public GameObject ballPosition;

	public float cameraMoveSpeed = 10f;

	public PlayerPartsType selectedType = PlayerPartsType.Ball;

	/// <summary>
	/// float.MaxValue means no drag is in progress. Any other value is the screen x position where
	/// the current press began.
	/// </summary>
	private float preTouchXPosition = float.MaxValue;

	private GameObject selectedItemSubButton;
	/// <summary>
	/// The camera view the camera is easing toward. While it is null, Update does nothing,
	/// including drag rotation.
	/// </summary>
	private Transform moveEndPosTrans;

	public UIGrid subMenuItemGrid;
	public GameObject closeButton;

	public GameObject selectedColorController;
	public GameObject selectedItemController;

	public ColorSelectController colorSelectController;
	public ItemSelectController itemSelectController;

	public AbilityInfoController abilityGraph;

	public GameObject bearPackageButton;
	public GameObject wearMenuButtonGlow;
	public GameObject wearMenuGroup;
	public GameObject firstSubMenu;

	/// <summary>
	/// The ability graph and parts are reset from the user's saved data. OnClickedInit then sets
	/// the Ball view, and the first sub-menu is selected last so its glow and picker are the ones
	/// left active.
	/// </summary>
	void OnEnable()
	{
		abilityGraph.SetLineGraph(Common.mainUserInfo.powerAbility, Common.mainUserInfo.curvedAbility, Common.mainUserInfo.accuracyAbility);

		playerPartController.AllResetPlayerParts(Common.mainUserInfo.equipItemIndexs);
		OnClickedInit();
		OnClickedPartButton(firstSubMenu);
	}

	public void OnClickedPartButton(GameObject selectedObject)
	{
		playerModel.transform.rotation = Quaternion.Euler(0, 180f, 0);

		// The button's GameObject name is parsed as a PlayerPartsType, so each sub-menu button
		// must be named exactly after an enum member.
		selectedType = Assets.Scripts.Util.EnumUtil<PlayerPartsType>.Parse(selectedObject.name);

		if(selectedType == PlayerPartsType.Top || selectedType == PlayerPartsType.Bottom ||
		   selectedType == PlayerPartsType.Socks || selectedType == PlayerPartsType.Shoes)
		{
			wearMenuGroup.SetActive(true);
			wearMenuButtonGlow.SetActive(true);
		}
		else
		{
			wearMenuGroup.SetActive(false);
			wearMenuButtonGlow.SetActive(false);
		}

		// cameraPositions is indexed by the enum's integer value. The array needs one entry per
		// part type in enum order, or this indexes out of range.
		moveEndPosTrans = cameraPositions[(int)selectedType];

		Transform glowTrans;
		// The glow moves from the previously selected button to the new one by finding the child
		// named "SelectedItemSubMenuGlow". A button without that child just gets no glow.
		if(null != selectedItemSubButton)
		{
			glowTrans = selectedItemSubButton.transform.Find("SelectedItemSubMenuGlow");
			if(null != glowTrans)
			{
				glowTrans.gameObject.SetActive(false);
			}
		}

		selectedItemSubButton = selectedObject;
		glowTrans = selectedItemSubButton.transform.Find("SelectedItemSubMenuGlow");
		if(null != glowTrans)
		{
			glowTrans.gameObject.SetActive(true);
		}

		// The Start type shows no close button and no item grid here. SelectedSubMenu, called
		// next, switches the grid back on for every type.
		closeButton.SetActive(selectedType != PlayerPartsType.Start);
		subMenuItemGrid.gameObject.SetActive(selectedType != PlayerPartsType.Start);

		SelectedSubMenu(selectedType);
	}

	void Update()
	{
		if(null == moveEndPosTrans)
		{
			return;
		}

		// Lerping by Time.deltaTime * cameraMoveSpeed moves a fraction of the remaining distance
		// each frame, so the camera slows as it nears the target. At 60 fps with speed 10 it
		// covers about a sixth of the gap per frame.
		partsCamera.transform.position = Vector3.Lerp(partsCamera.transform.position, moveEndPosTrans.position, Time.deltaTime * cameraMoveSpeed);
		partsCamera.transform.rotation = Quaternion.Lerp(partsCamera.transform.rotation, moveEndPosTrans.rotation, Time.deltaTime * cameraMoveSpeed);

		if(Input.GetMouseButtonDown(0))
		{
			preTouchXPosition = Input.mousePosition.x;
		}

		if(Input.GetMouseButtonUp(0))
		{
			preTouchXPosition = float.MaxValue;
		}

		if(float.MaxValue != preTouchXPosition)
		{
			// The turn uses the offset from the press point, not the movement since the last
			// frame. Holding the pointer 100 pixels right of where it started keeps turning by
			// about -1.67 degrees per frame at 60 fps until release.
			float rotateValue = Input.mousePosition.x - preTouchXPosition;
			// The Ball view spins the ball holder, and every other view spins the whole player
			// model.
			if(selectedType != PlayerPartsType.Ball)
			{
				playerModel.transform.Rotate(Vector3.up, rotateValue * Time.deltaTime * -1f);
			}
			else
			{
				ballPosition.transform.Rotate(Vector3.up, rotateValue * Time.deltaTime * -1f);
			}
		}

		// Checked every frame, so the package button hides as soon as package[0] becomes true.
		bearPackageButton.SetActive(!Common.mainUserInfo.package[0]);
	}

	// 모델, 카메라 위치 변경
	public void OnClickedInit()
	{
		closeButton.SetActive(false);
		subMenuItemGrid.gameObject.SetActive(false);

		moveEndPosTrans = cameraPositions[0];
		selectedType = PlayerPartsType.Ball;
		if(null != selectedItemSubButton)
		{
			Transform glowTrans = selectedItemSubButton.transform.Find("SelectedItemSubMenuGlow");
			if(null != glowTrans)
			{
				glowTrans.gameObject.SetActive(false);
			}
		}

		playerPartController.AllResetPlayerParts(Common.mainUserInfo.equipItemIndexs);

		playerModel.transform.rotation = Quaternion.Euler(0, 180f, 0);
		playerPartController.ResetBallRotate((int)Common.mainUserInfo.equipItemIndexs[(int)PlayerPartsType.Ball]);

		preTouchXPosition = float.MaxValue;
	}

	/// <summary>
	/// Body shows only the color picker and Hair shows the color picker and the item list. Every
	/// other type shows only the item list. Each picker gets the current price settings, the
	/// equipped index, a preview callback and a buy callback.
	/// </summary>
	private void SelectedSubMenu(PlayerPartsType selectedSubMenu)
	{
		switch(selectedSubMenu)
		{
			case PlayerPartsType.Body:
			selectedColorController.transform.localPosition = new Vector3(173, 177, 0);
			selectedColorController.SetActive(true);
			selectedItemController.SetActive(false);
			// The same OnBuyColorButton handles both color pickers and tells body from hair by the
			// part type passed back. That is why Hair passes HairColor, not Hair.
			colorSelectController.InitializeColor(
				Common.skinColorChangeCost, 
				Common.isSkinColorChangeCoin, 
				PlayerPartsType.Body, 
				Common.skinColors, 
				Common.mainUserInfo.GetEquipPartsIndex(PlayerPartsType.Body), 
				playerPartController.ChangeBodyColorToIndex, 
				OnBuyColorButton);
			break;
		case PlayerPartsType.Hair:
			selectedColorController.transform.localPosition = new Vector3(-174.8f, -186.8f, 0);
			selectedColorController.SetActive(true);
			selectedItemController.SetActive(true);
			colorSelectController.InitializeColor(
				Common.hairColorChangeCost, 
				Common.isHairColorChangeCoin, 
				PlayerPartsType.HairColor, 
				Common.hairColors, 
				Common.mainUserInfo.GetEquipPartsIndex(PlayerPartsType.HairColor), 
				playerPartController.ChangeHairColorToIndex, 
				OnBuyColorButton);

			itemSelectController.Initialize(
				selectedSubMenu, 
				GameDataBase.GetInstance().GetItemDatasByPartstype(selectedSubMenu), 
				(int)Common.mainUserInfo.equipItemIndexs[(int)selectedSubMenu], 
				OnBuyPartsButton, 
				playerPartController.ChangeParts);
			break;
		default:
			selectedColorController.SetActive(false);
			selectedItemController.SetActive(true);

			itemSelectController.Initialize(
				selectedSubMenu, 
				GameDataBase.GetInstance().GetItemDatasByPartstype(selectedSubMenu), 
				(int)Common.mainUserInfo.equipItemIndexs[(int)selectedSubMenu], 
				OnBuyPartsButton, 
				playerPartController.ChangeParts);
			break;
		}

		subMenuItemGrid.gameObject.SetActive(true);

		// 메뉴 참조를 매번 넣어줘야 한다.
		itemSelectController.shotMenuRoot = this;
		// The preview is reset to the equipped parts when the menu changes, so a part previewed
		// under another menu is not carried over.
		playerPartController.AllResetPlayerParts(Common.mainUserInfo.equipItemIndexs);

		abilityGraph.SetLineGraph(Common.mainUserInfo.powerAbility, Common.mainUserInfo.curvedAbility, Common.mainUserInfo.accuracyAbility);

		playerModel.transform.rotation = Quaternion.Euler(0, 180f, 0);
		playerPartController.ResetBallRotate((int)Common.mainUserInfo.equipItemIndexs[(int)PlayerPartsType.Ball]);
	}

	void _onGotoBuyDiaCoin()
	{
		MainLobbyManager._instance.OnClickedChargeShop();
	}

	/// <summary>
	/// The skin or hair price is paid in coin or cash depending on the matching isXxxChangeCoin
	/// flag. If the player can't afford it, the charge shop opens and nothing is bought or
	/// equipped. On success the color index is equipped as that part, a success dialog appears, the
	/// currency display refreshes and the color picker resets.
	/// </summary>
	void OnBuyColorButton(int colorIndex, PlayerPartsType partsType)
	{
		string titleIndex = string.Empty;

		if (partsType == PlayerPartsType.Body)
		{
			if((Common.isSkinColorChangeCoin && Common.skinColorChangeCost > Common.mainUserInfo.GetUserCoin()) ||
			   (!Common.isSkinColorChangeCoin && Common.skinColorChangeCost > Common.mainUserInfo.GetUserCash()))
			{
				_onGotoBuyDiaCoin();
				return;
			}
			
			if(Common.isSkinColorChangeCoin)
			{
				// The cost is passed negated, so SetUserGold and SetUserCash receive the amount to
				// take away.
				Common.mainUserInfo.SetUserGold(-Common.skinColorChangeCost, "Change SkinColor, coin");
			}
			else
			{
				Common.mainUserInfo.SetUserCash(-Common.skinColorChangeCost, "Change skinColor, cash");
			}
			
			titleIndex = "[00ff00] Skin Color [-]";

			if(Common.isSkinColorChangeCoin)
			{
				FacebookManager.Instance.LogAppEventBuyItem("BuyPartsGold", "Body", "Body_" + colorIndex.ToString(),Common.skinColorChangeCost);
			}
			else
			{
				FacebookManager.Instance.LogAppEventBuyItem("BuyPartsCash", "Body", "Body_" + colorIndex.ToString(),Common.skinColorChangeCost);
			}
		}
		else if (partsType == PlayerPartsType.HairColor)
		{
			if((Common.isHairColorChangeCoin && Common.hairColorChangeCost > Common.mainUserInfo.GetUserCoin()) ||
			   (!Common.isHairColorChangeCoin && Common.hairColorChangeCost > Common.mainUserInfo.GetUserCash()))
			{
				_onGotoBuyDiaCoin();
				return;
			}
			
			if(Common.isHairColorChangeCoin)
			{
				Common.mainUserInfo.SetUserGold(-Common.hairColorChangeCost, "Change HairColor, coin");
			}
			else
			{
				Common.mainUserInfo.SetUserCash(-Common.hairColorChangeCost, "Change HairColor, cash");
			}
			
			titleIndex = "[00ff00] Hair Color [-]";
			
			if(Common.isHairColorChangeCoin)
			{
				FacebookManager.Instance.LogAppEventBuyItem("BuyPartsGold", "HairColor", "HairColor_" + colorIndex.ToString(),Common.hairColorChangeCost);
			}
			else
			{
				FacebookManager.Instance.LogAppEventBuyItem("BuyPartsCash", "HairColor", "HairColor_" + colorIndex.ToString(),Common.hairColorChangeCost);
			}
		}

		Common.mainUserInfo.EquipPartsToPlayer(partsType, colorIndex);
		DialogController.CreateDialog(StringDatabase.GetString("UI_DialogTitleMessage"), titleIndex + "\n\n" + StringDatabase.GetString("UI_BuyDialogSuccess"), DialogController.DialogType.CONFIRM, null, null, false, string.Empty, false);
		MainLobbyManager._instance.UpdateGoldCashMenu();
		colorSelectController.Reset();
	}

	/// <summary>
	/// itemIndex is a position in the item list for partsType, the same list ItemSelectController
	/// received. The affordability check tests each nonzero price against its currency. For
	/// example, dia 0 and gold 500 with 300 coin sends the player to the charge shop.
	/// </summary>
	void OnBuyPartsButton(int itemIndex, PlayerPartsType partsType)
	{
		string titleIndex = string.Empty;

		ItemData buyItemdata = GameDataBase.GetInstance().GetItemDatasByPartstype(partsType)[itemIndex];

		if((0 != (int)buyItemdata.dia && (int)buyItemdata.dia > Common.mainUserInfo.GetUserCash())
		   || (0 != (int)buyItemdata.gold && (int)buyItemdata.gold > Common.mainUserInfo.GetUserCoin()))
		{
			_onGotoBuyDiaCoin();
			return;
		}
		
		// Only one currency is charged. A nonzero dia price is taken from cash and gold is
		// ignored. Only a dia price of zero charges gold.
		if(0 != (int)buyItemdata.dia)
		{
			Common.mainUserInfo.SetUserCash(-(int)buyItemdata.dia, "Buy Parts, cash");
		}
		else
		{
			Common.mainUserInfo.SetUserGold(-(int)buyItemdata.gold, "Buy Parts, gold");
		}
		
		Common.mainUserInfo.BuyParts(partsType, itemIndex);
		Common.mainUserInfo.EquipPartsToPlayer(partsType, itemIndex);
		// Besides saving the purchase and equipping it, the model is switched to the new part
		// right away so it stays on screen.
		playerPartController.ChangeParts(partsType, itemIndex);

		titleIndex = "[00ff00]" + partsType.ToString() + "[-]";
		DialogController.CreateDialog(StringDatabase.GetString("UI_DialogTitleMessage"), titleIndex + "\n\n" + StringDatabase.GetString("UI_BuyDialogSuccess"), DialogController.DialogType.CONFIRM, null, null, false, string.Empty, false);
		MainLobbyManager._instance.UpdateGoldCashMenu();
		itemSelectController.Reset();

		if(0 != (int)buyItemdata.dia)
		{
			FacebookManager.Instance.LogAppEventBuyItem("BuyPartsCash", partsType.ToString(), partsType.ToString() + "_" + itemIndex.ToString(),(int)buyItemdata.dia);
		}
		else
		{
			FacebookManager.Instance.LogAppEventBuyItem("BuyPartsGold", partsType.ToString(), partsType.ToString() + "_" + itemIndex.ToString(), (int)buyItemdata.gold);
		}
	}

	/// <summary>
	/// The null check on abilityGraph guards only the graph refresh. The parts reset runs
	/// regardless.
	/// </summary>
	public void BuyPackageReset()
	{
		if(null != abilityGraph)
		{
			abilityGraph.SetLineGraph(Common.mainUserInfo.powerAbility, Common.mainUserInfo.curvedAbility, Common.mainUserInfo.accuracyAbility);
		}

		playerPartController.AllResetPlayerParts(Common.mainUserInfo.equipItemIndexs);
	}
}
