/*
 * Sets up and backs one shop entry for a costume item. InitItemInfo takes its type and set number
 * (rare sets from 100) and fills in the rules from EquipRule, the icon from the name tables, the
 * position from XmlLoader, and the price or equipped state from GameData and UserData. An entry
 * that is already equipped registers itself with the shop and is put on at once; selecting an
 * entry forwards to the shop. GetClone turns the entry into the ItemEquipInfo form that
 * Char_Info.EquipItemGame takes.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour {

	[HideInInspector()]
	public ItemType itemType;
	
	[HideInInspector()]
	public int setNum;
	
	[HideInInspector()]
	public int price;
	
	[HideInInspector()]
	public bool isChild = false;
	
	[HideInInspector()]
	public bool twoPiece = false;
	
	[HideInInspector()]
	public int depth;
	
	[HideInInspector()]
	public Vector3 itemPos;
	
	public UISprite icons;
	public UILabel priceLabel;
	
	public GameObject rareItemPrice;
	public GameObject rareItemMark;
	
	public GameObject newMark;
	
	void OnDestroy()
	{
		icons = null;
		priceLabel = null;
		rareItemMark = null;
		rareItemPrice = null;
	}
	
	public void InitItemInfo(ItemType type, int set, bool isRare)
	{
		if(set == (int)CostumeId.Gentleman)
			Debug.Log("Init GentleMan");
		
		EquipRule(type, set, out depth, out isChild, out twoPiece);
		
		if(!isRare)
		{
			// Tables are indexed by set and a column: 2 for an accessory, otherwise the type's
			// enum value minus 1.
			icons.spriteName = StringData.ItemName.Nor_Item[set, type == ItemType.Accessory ? 2 : (int)type-1];
			
			icons.MakePixelPerfect();
			// The icon is first sized to its sprite, then shrunk to 70% of that.
			icons.transform.localScale *= 0.7f;
			
			rareItemMark.SetActive(false);
			// Normal entries never use the rare mark or rare price, so both objects are destroyed.
			Destroy(rareItemMark);
			Destroy(rareItemPrice);
		}
		else
		{
			// Rare sets start at 100, so set 103 reads row 3.
			icons.spriteName = StringData.ItemName.Rare_Items[set-100, type == ItemType.Accessory ? 2 : (int)type-1];
			
			icons.MakePixelPerfect();
			icons.transform.localScale *= 0.7f;
			
			rareItemMark.SetActive(true);
		}
	
		// Only sets 0, 1 and 2 keep the new mark; every other set destroys it.
		if(set == 0 || set == 2 || set == 1)
		{
			newMark.SetActive(true);
		}
		else
			Destroy(newMark);
		
		// These are stored before the state lookup below, which reads setNum and itemType.
		itemType = type;
		setNum = set;
		itemPos = isRare ? XmlLoader.Instance.rareItemPosition[setNum-100][type == ItemType.Accessory ? 2 : (int)type-1] : XmlLoader.Instance.itemPosition[setNum][type == ItemType.Accessory ? 2 : (int)type-1];
		
		
		var tmpItemState = GameData.GetItemState(setNum, itemType);
		
		if(tmpItemState == ItemStatus.NotBuy)
		{
			if(isRare)
			{
				rareItemPrice.SetActive(true);
			}
			else
			{
				// The price label's parent holds the price display; it is shown only for items not
				// yet bought.
				priceLabel.transform.parent.gameObject.SetActive(true);
				
				price = UserData.GetItemState(
					isRare ? setNum - 100 : setNum, type == ItemType.Accessory ? 2 : (int)type-1, isRare).price;
			
				priceLabel.text = price.ToString();
			}
		}
		else if(tmpItemState == ItemStatus.Equip)
		{
			// The equipped entry starts toggled on, the shop records its id with rare ids folded
			// back by 100, and the item is put on.
			GetComponent<UIToggle>().startsActive = true;
			
			if(type == ItemType.Head)
			{
				GamePlay.Shop.equipHead = isRare ? setNum-100 : setNum;
			}
			if(type == ItemType.Body)
			{
				GamePlay.Shop.equipBody = isRare ? setNum-100 : setNum;
			}
			if(type == ItemType.Accessory)
			{
				GamePlay.Shop.equipAcce = isRare ? setNum-100 : setNum;
			}
			GamePlay.Shop.EquipItem(this, setNum >= 100, true);
			
		}
	}
	
	/// <summary>
	/// Sprite order, hand attachment and second piece of an item by type and set (rare from 100);
	/// GameData's equip table takes them from here too.
	/// </summary>
	public static void EquipRule(ItemType type, int set, out int depth, out bool isChild, out bool twoPiece)
	{
		// Defaults are depth 0, no hand attachment and one piece; a type not listed below keeps
		// them.
		depth = 0;
		isChild = false;
		twoPiece = false;
		
		if(type == ItemType.Head)
		{
			depth = 6;
			
			if(set == (int)CostumeId.Cat || set == (int)CostumeId.Devil)
				twoPiece = true;
			else if(set == (int)CostumeId.Indian)
				depth = 9;
		}
		else if(type == ItemType.Accessory)
		{
			// Accessories default to depth 7. Hand-held ones set isChild so Char_Info attaches
			// them to the hands; Police and Knight stay at depth 7.
			depth = 7;
			
			if(set == (int)CostumeId.Bear || set == (int)CostumeId.CheerLeader)
			{
				depth = 10;
				twoPiece = true;
				isChild = true;
			}
			else if(set == (int)CostumeId.Pirate)
			{
				isChild = true;
				depth = 11;
			}
			else if(set == (int)CostumeId.Indian || set == (int)CostumeId.BaseBall || set == (int)CostumeId.Witch || set == (int)CostumeId.Devil || set == (int)CostumeId.Elvis)
			{
				depth = 9;
				isChild = true;
			}
			else if(set == (int)CostumeId.Police || set == (int)CostumeId.Knight)
			{
				isChild = true;
			}
		}
		else if(type == ItemType.Body)
		{	
			depth = 8;
		}
	}
	
	public void SelectItem()
	{	
		Debug.Log("SelectItem");
		GamePlay.Shop.SelectItem(this, setNum >= 100);
	}
	
	public void BuyItem()
	{
		Debug.Log("SelectItem");
		
		// Once the item is bought, the price display is hidden.
		priceLabel.transform.parent.gameObject.SetActive(false);
	}
	
	public ItemEquipInfo GetClone()
	{
		ItemEquipInfo tmpItemInfo = new ItemEquipInfo();
		
		tmpItemInfo.itemType = itemType;
		tmpItemInfo.depth = depth;
		tmpItemInfo.isChild = isChild;
		tmpItemInfo.twoPiece = twoPiece;
		tmpItemInfo.itemPos = itemPos;
		// The icon's sprite name is also the worn sprite name; for two-piece heads, _02 is added
		// to it.
		tmpItemInfo.itemSpriteName = icons.spriteName;
		
		return tmpItemInfo;
	}
}
