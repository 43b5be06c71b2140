/*
 * Runs the costume shop. It builds a grid of item buttons, previews a selected item on the
 * character, buys normal items with rubies, and equips bought items into the head, body and
 * accessory slots. Equipped set numbers are kept here and mirrored into GameManager through the
 * equip properties. The origin values record what was worn on entry so that ClickRefreshButton can
 * restore it. Equipping writes Equip to UserData, and unequipping drops it back to Buy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopManager : MonoBehaviour 
{
	public GameObject item;
	public Transform ScrollParent;
	public UILabel currRuby;
	public UILabel itemPrice;
	public UISprite[] equipedItem;
	public Transform rareBar;
	public Char_Info character;
	private int selItemPrice;

	public AudioClip ShopBGM;

	public UIButton buyButton;
	public UISprite spinFree;
	public UISprite charBack;
	public UISprite[] charList;

	#region Equip Point 착용중 아이템
	/// <summary>
	/// Equip slots hold set numbers: -1 means nothing is worn, and 100 or more means a rare item.
	/// </summary>
	private int eqHead = -1;

	private int eqBody = -1;

	private int eqAcce = -1;
	#endregion
	
	#region Select Point 선택중 아이템
	/// <summary>
	/// Holds what is currently selected or previewed in each slot, bought or not. UnEquipItem
	/// resets it to the origin value.
	/// </summary>
	private int selHead = -1;

	private int selBody = -1;

	private int selAcce = -1;
	#endregion
	#region Origin Point 원본
	public int originHead = -1;

	public int originBody = -1;

	public int originAcce = -1;
	#endregion
	#region Buy & Eqipt Point
	private int selItemSet = -1;
	private int selItemType = -1;
	#endregion

	/// <summary>
	/// Setting equipHead also writes GameManager.equipHead. Awake assigns the backing fields
	/// directly, so loading does not write back.
	/// </summary>
	public int equipHead
	{
		get { return eqHead; }
		set
		{
			eqHead = value;
			GamePlay.GameManager.equipHead = value;
		}
	}
	public int equipBody
	{
		get { return eqBody; }
		set
		{
			eqBody = value;
			GamePlay.GameManager.equipBody = value;
		}
	}
	public int equipAcce
	{
		get { return eqAcce; }
		set
		{
			eqAcce = value;
			GamePlay.GameManager.equipAcce = value;
		}
	}

	/// <summary>
	/// Indexed [row, column]. Rows 0 to ItemCount_Normal - 1 hold normal sets, and the next rows
	/// hold rare sets 100 and 101. Column j holds items of type value 2 to the power j.
	/// </summary>
	public ItemInfo[,] itemInstances = new ItemInfo[GameData.ItemCount_Total, 3];
	/// <summary>
	/// Index 0 is the character on display; indices 1 to 3 fill the three switch buttons.
	/// </summary>
	int[] listChar = {1,2,3,4};
	void Awake()
	{
		GamePlay.Shop = this;

		eqBody = GamePlay.GameManager.equipBody;
		eqHead = GamePlay.GameManager.equipHead;
		eqAcce = GamePlay.GameManager.equipAcce;

		FindObjectOfType<UIToggle>().value = GameData.isSoundOn;
		if (GameData.isSoundOn) AudioListener.volume = 1;
		else AudioListener.volume = 0;

		// Random.Range with int bounds excludes the upper bound, so the board number is 1, 2 or 3.
		charBack.spriteName = "ShopBoard_" + Random.Range(1, 4);

		GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Shop,true,1);

		itemInstances = new ItemInfo[GameData.ItemCount_Total, 3];
	}
	void OnDestroy()
	{
		GamePlay.Shop = null;
		item = null;
		ScrollParent = null;
		currRuby = null;
		itemPrice = null;
		equipedItem = null;
		rareBar = null;
		character = null;
		ShopBGM = null;
		for (int i = 0; i < GameData.ItemCount_Total; i++)
			for (int j = 0; j < 3; j++)
				itemInstances[i, j] = null;
		itemInstances = null;
		buyButton = null;
		spinFree = null;
	}
	void Start()
	{
		StartCoroutine(SpinFree());
		InitItems();
		SetOriginEquip();
		
		UpdateUI();
	}

	/// <summary>
	/// Blinks the free-spin sprite every 0.8 s while free jackpot spins remain, and hides it once
	/// none are left.
	/// </summary>
	public IEnumerator SpinFree()
	{
		while (UserData.FreeJackpotCount > 0)
		{
			yield return new WaitForSeconds(0.8f);
			spinFree.enabled = !spinFree.enabled;
		}
		spinFree.enabled = false;
	}

	public void InitItems()
	{
		// 노말
		for (int j = 0; j < 3; j++)
		{
			for (int i = 0; i < GameData.ItemCount_Normal; i++)
			{
				GameObject g = Instantiate(item) as GameObject;
				g.transform.parent = ScrollParent;

				g.SetActive(true);
				// Places items in three columns at x -212, -17 and 178, with rows 175 units apart
				// going down from y 127.
				g.transform.localPosition = new Vector3(-212 + (j * 195), 127 + (-175 * i), -100);
				g.transform.localScale = Vector3.one;

				g.GetComponent<ItemInfo>().InitItemInfo((ItemType)Mathf.Pow(2, j), i, false);
				g.GetComponent<UIToggle>().group = 1;
				itemInstances[i, j] = g.GetComponent<ItemInfo>();
			}
		}

		// ResetPoint
		rareBar.gameObject.SetActive(true);
		// The rare header sits 53 units above where the next normal row would go. With three
		// normal rows, the header's y is -345, while a fourth row would be at -398.
		rareBar.localPosition = new Vector3(-215, (180 + (-175 * GameData.ItemCount_Normal)), 0);

		// 레어
		for (int j = 0; j < 3; j++)
		{
			for (int i = 100; i < 102; i++)
			{
				GameObject g = Instantiate(item) as GameObject;
				g.transform.parent = ScrollParent;

				g.SetActive(true);
				// Rare sets 100 and 101 go one and two rows below the header, for example at y
				// -520 and -695 when the header is at -345.
				g.transform.localPosition = new Vector3(-212 + (j * 195), rareBar.localPosition.y + (-175 * (i - 99)), -100);
				g.transform.localScale = Vector3.one;

				g.GetComponent<ItemInfo>().InitItemInfo((ItemType)Mathf.Pow(2, j), i, true);
				g.GetComponent<UIToggle>().group = 1;
				// Maps set 100 to row ItemCount_Normal and set 101 to the row after it, for
				// example rows 3 and 4 when there are three normal sets.
				itemInstances[i - (100 - GameData.ItemCount_Normal), j] = g.GetComponent<ItemInfo>();
			}
		}

		// The collider is added while the items are still children of ScrollParent, so its bounds
		// can take them in. The loop below then moves every item up to ScrollParent's parent.
		NGUITools.AddWidgetCollider(ScrollParent.gameObject);

		for (int j = 0; j < 3; j++)
		{
			for (int i = 0; i < GameData.ItemCount_Total; i++)
			{
				if (itemInstances[i, j] == null)
				{
					Debug.Log("ItemInstances[" + i + "] is Null");
				}
				if (ScrollParent == null)
				{
					Debug.Log("ScrollParent is Null");
				}
			
				itemInstances[i, j].transform.parent = ScrollParent.parent;
			}
		}
	}

	public void UpdateUI()
	{
		currRuby.text = UserData.Ruby.ToString();
		itemPrice.text = selItemPrice.ToString();
	}

	public void SelectItem(ItemInfo item, bool isRare)
	{
		// Rare set numbers are reduced by 100 for the UserData lookup. The type becomes a column
		// index: the accessory type gives 2, and other types give their value minus 1.
		selItemSet = (isRare) ? item.setNum - 100 : item.setNum;
		selItemType = (item.itemType == ItemType.Accessory) ? 2 : (int)item.itemType - 1;

		ItemState state = UserData.GetItemState(selItemSet, selItemType, isRare);
		if (state.status == ItemStatus.NotBuy)
		{
			// An unbought item is only previewed. The buy button is enabled only for normal items,
			// and EquipItem runs without equipping.
			SetBuyButton(!isRare);
			EquipItem(item, isRare, false);
		}
		else if (state.status == ItemStatus.Buy || state.status == ItemStatus.Equip)
		{
			SetBuyButton(false);
			EquipItem(item, isRare, true);
		}

		selItemPrice = item.price;

		UpdateUI();
	}

	/// <summary>
	/// With isBuyed false, only the selection and the character preview change. With true, the
	/// slot's current item is unequipped first, and the new one is recorded here, in GameManager
	/// and in UserData as Equip.
	/// </summary>
	public void EquipItem(ItemInfo item, bool isRare, bool isBuyed)
	{
		
		if(item.itemType == ItemType.Head)
		{
			if(isBuyed)
			{
				UnEquipHead();
				equipHead = item.setNum;
				Debug.Log("Item Equip : " + item.icons.spriteName);
				Debug.Log("Item Equip : " + item.setNum);
				Debug.Log("Item Equip : " + item.twoPiece);
				GamePlay.GameManager.itemHead = item.GetClone();
				equipedItem[0].spriteName = item.icons.spriteName;
				// MakePixelPerfect resets the scale to the sprite's size before the 0.8 factor is
				// applied, so repeated equips do not keep shrinking the icon.
				equipedItem[0].MakePixelPerfect();
				equipedItem[0].transform.localScale *= 0.8f;
			}
			selHead = item.setNum;
		}
		else if(item.itemType == ItemType.Body)
		{
			if(isBuyed)
			{
				UnEquipBody();
				equipBody = item.setNum;
				GamePlay.GameManager.itemBody = item.GetClone();
				equipedItem[1].spriteName = item.icons.spriteName;
				equipedItem[1].MakePixelPerfect();
				equipedItem[1].transform.localScale *= 0.8f;
			}
			selBody = item.setNum;
		}
		else if(item.itemType == ItemType.Accessory)
		{
			if(isBuyed)
			{
				UnEquipAcce();
				equipAcce = item.setNum;
				GamePlay.GameManager.itemAcce = item.GetClone();
				equipedItem[2].spriteName = item.icons.spriteName;
				equipedItem[2].MakePixelPerfect();
				equipedItem[2].transform.localScale *= 0.8f;
			}
			selAcce = item.setNum;
		}

		if (isBuyed)
		{
			UserData.SetItemState(item.setNum, item.itemType, ItemStatus.Equip, isRare);
		}
		character.EquipItem(item);
	}

	public void UnEquipHead()
	{
		// Skips the unequip when the slot already shows its placeholder sprite and nothing is
		// selected.
		if (equipedItem[0].spriteName != "head" || selHead != -1)
		{
			UnEquipItem(ItemType.Head);
		}
	}
	public void UnEquipBody()
	{
		if (equipedItem[1].spriteName != "body" || selBody != -1)
		{
			UnEquipItem(ItemType.Body);
		}
	}
	public void UnEquipAcce()
	{
		if (equipedItem[2].spriteName != "acc" || selAcce != -1)
		{
			UnEquipItem(ItemType.Accessory);
		}
	}

	public void UnEquipItem(ItemType type)
	{
		character.UnEquipItem(type);

		switch (type)
		{
			case ItemType.Head:
				// The stored status is read with a rare set number reduced by 100. An Equip status
				// is written back as Buy, and a NotBuy status stays NotBuy.
				ItemStatus tmp = UserData.GetItemState(((equipHead >= 100) ? equipHead - 100 : equipHead), (type == ItemType.Accessory) ? 2 : ((int)type-1), (equipHead >= 100)).status;
				equipedItem[0].spriteName = "head";
				UserData.SetItemState(equipHead, type, (tmp == ItemStatus.NotBuy) ? ItemStatus.NotBuy : ItemStatus.Buy, (equipHead >= 100));
				equipHead = -1;
				selHead = (originHead != -1) ? originHead : -1;
				break;
			case ItemType.Body:
				tmp = UserData.GetItemState(((equipBody >= 100) ? equipBody - 100 : equipBody), (type == ItemType.Accessory) ? 2 : ((int)type-1), (equipBody >= 100)).status;
				equipedItem[1].spriteName = "body";
				UserData.SetItemState(equipBody, type, (tmp == ItemStatus.NotBuy) ? ItemStatus.NotBuy : ItemStatus.Buy, (equipBody >= 100));
				equipBody = -1;
				selBody = (originBody != -1) ? originBody : -1;
				break;
			case ItemType.Accessory:
				tmp = UserData.GetItemState(((equipAcce >= 100) ? equipAcce - 100 : equipAcce), (type == ItemType.Accessory) ? 2 : ((int)type-1), (equipAcce >= 100)).status;
				equipedItem[2].spriteName = "acc";
				UserData.SetItemState(equipAcce, type, (tmp == ItemStatus.NotBuy) ? ItemStatus.NotBuy : ItemStatus.Buy, (equipAcce >= 100));
				equipAcce = -1;
				selAcce = (originAcce != -1) ? originAcce : -1;
				break;
		}
	}
	
	

	private void SetOriginEquip()
	{
		// 기존 착용중 아이템 설정
		originBody = GamePlay.GameManager.equipBody; ;
		originHead = GamePlay.GameManager.equipHead; ;
		originAcce = GamePlay.GameManager.equipAcce; ;
	}

	public void ClickRefreshButton()
	{
		// 착용중 아이템으로 완전 원상복귀
		Debug.Log("O_Body : " + originBody);
		Debug.Log("O_Head : " + originHead);
		Debug.Log("O_Acce : " + originAcce);
		Debug.Log("selBody : " + selBody);
		if (originBody != -1)
		{
			// Origin set numbers above 99 map to rare rows as in InitItems. Here column 0 is body,
			// column 1 is head and column 2 is accessory.
			EquipItem(itemInstances[(originBody > 99) ? originBody - (100 - GameData.ItemCount_Normal) : originBody, 0], originBody >= 100 , true);
		}
		else
		{
			UnEquipBody();
		}

		if (originHead != -1)
		{
			EquipItem(itemInstances[(originHead > 99) ? originHead - (100 - GameData.ItemCount_Normal) : originHead, 1], originHead >= 100, true);
		}
		else
		{
			UnEquipHead();
		}

		if (originAcce != -1)
		{
			EquipItem(itemInstances[(originAcce > 99) ? originAcce - (100 - GameData.ItemCount_Normal) : originAcce, 2], originAcce >= 100, true);
		}
		else
		{
			UnEquipAcce();
		}
	}
	public void ClickBuyButton()
	{
		
		if (selItemSet < 100)
		{
			if (UserData.Ruby >= selItemPrice)
			{
				UserData.Ruby -= selItemPrice;
				// Turns the column back into a type value: 2 becomes 4, and 0 and 1 become 1 and
				// 2. This is the inverse of SelectItem's mapping.
				UserData.SetItemState(selItemSet, (ItemType)((selItemType == 2) ? 4 : selItemType + 1), ItemStatus.Buy, false);
				itemInstances[selItemSet, selItemType].BuyItem();
				EquipItem(itemInstances[selItemSet, selItemType], false, true);
				// SelectItem runs again so that the newly bought item disables the buy button.
				SelectItem(itemInstances[selItemSet, selItemType], false);
			}
			else
			{
                // Without enough rubies, nothing is deducted and the game switches to the
                // InGameShop state.
                GamePlay.GameManager.SetGameState(GameState.InGameShop);
			}
		}

		UpdateUI();
	}

	/// <summary>
	/// Each ClickChangeBtn swaps listChar[0] with its own index and redraws the buttons. For
	/// example, starting from {1,2,3,4}, ClickChangeBtn_2 shows character 3 and leaves {3,2,1,4},
	/// and the buttons then read sc2, sc1 and sc4.
	/// </summary>
	public void ClickChangeBtn_1()
	{
		int tmp = listChar[1];
		character.ChangeCharacter(tmp);
		listChar[1] = listChar[0];
		listChar[0] = tmp;

		SetCharListImgs();
	}
	
	public void ClickChangeBtn_2()
	{
		int tmp = listChar[2];
		character.ChangeCharacter(tmp);
		listChar[2] = listChar[0];
		listChar[0] = tmp;

		SetCharListImgs();
	}

	public void ClickChangeBtn_3()
	{
		int tmp = listChar[3];
		character.ChangeCharacter(tmp);
		listChar[3] = listChar[0];
		listChar[0] = tmp;

		SetCharListImgs();
	}

	void SetCharListImgs()
	{
		for (int i = 0; i < 3; i++)
		{
			charList[i].spriteName = "sc" + (listChar[i + 1]).ToString();
		}
	}
	
	/// <summary>
	/// The enabled look also turns the button's collider on, and the grey look turns it off, so a
	/// disabled button cannot be clicked.
	/// </summary>
	void SetBuyButton(bool isEnable)
	{
		if (isEnable)
		{
			buyButton.GetComponentInChildren<UISprite>().spriteName = "buyBtn";
			buyButton.GetComponentInChildren<UILabel>().color = Color.white;
			buyButton.GetComponentInChildren<UILabel>().effectColor = new Color(5.0f / 255.0f, 64.0f / 255.0f, 0);
			buyButton.collider.enabled = true;
		}
		else
		{
			buyButton.GetComponentInChildren<UISprite>().spriteName = "buyBtn_g";
			buyButton.GetComponentInChildren<UILabel>().color = Color.gray;
			buyButton.GetComponentInChildren<UILabel>().effectColor = new Color(0.317f, 0.317f, 0.317f);
			buyButton.collider.enabled = false;
		}
	}

	public void ClickJackpot()
	{
		GamePlay.GameManager.SetGameState(GameState.Jackpot);
	}
	
	public void ClickShop()
	{
		GamePlay.GameManager.SetGameState(GameState.Shop);
	}

	/// <summary>
	/// Flips the stored sound setting and sets the volume to match, so the room and shop pick the
	/// setting up again in their Awake.
	/// </summary>
	public void ClickSound()
	{
		GameData.isSoundOn = !GameData.isSoundOn;
		if (GameData.isSoundOn) AudioListener.volume = 1;
		else AudioListener.volume = 0;
	}

	public void ClickLeaderBoard()
	{
		GooglePlay.Google.ShowLeaderBoard();
	}

	public void ClickAchievement()
	{
		GooglePlay.Google.ShowAchievement();
	}

	public void ClickBackButton()
	{
        GamePlay.GameManager.BackGameState();
	}
}
