using UnityEngine;

/// <summary>
/// The player's saved data, kept in PlayerPrefs so it survives a restart. Items are keyed by set
/// and slot (0 body, 1 head, 2 accessory); a rare set may come as 100/101 or as 0/1.
/// </summary>
public static class UserData
{
	public static int Ruby
	{
		get { return PlayerPrefs.GetInt("Ruby"); }
		set { PlayerPrefs.SetInt("Ruby", value); }
	}

	public static int FreeJackpotCount
	{
		get { return PlayerPrefs.GetInt("FreeJackpotCount"); }
		set { PlayerPrefs.SetInt("FreeJackpotCount", value); }
	}

	public static int WinCount
	{
		get { return PlayerPrefs.GetInt("WinCount"); }
		set { PlayerPrefs.SetInt("WinCount", value); }
	}

	public static int Item_WinCount
	{
		get { return PlayerPrefs.GetInt("Item_WinCount"); }
		set { PlayerPrefs.SetInt("Item_WinCount", value); }
	}

	public static ItemState GetItemState(int set, int typeIndex, bool isRare)
	{
		if (isRare && set >= 100)
			set -= 100;

		ItemState state = new ItemState();
		state.status = (ItemStatus)PlayerPrefs.GetInt(ItemKey(set, typeIndex, isRare));
		state.price = XmlLoader.Instance.GetItemPrice(set, typeIndex, isRare);
		return state;
	}

	public static void SetItemState(int set, ItemType type, ItemStatus status, bool isRare)
	{
		if (isRare && set >= 100)
			set -= 100;

		PlayerPrefs.SetInt(ItemKey(set, type == ItemType.Accessory ? 2 : (int)type - 1, isRare), (int)status);
	}

	private static string ItemKey(int set, int typeIndex, bool isRare)
	{
		return (isRare ? "RareItem_" : "Item_") + set + "_" + typeIndex;
	}
}
