using UnityEngine;

/// <summary>
/// Game-wide settings and item tables. Rare sets are ids 100 and 101 and sit after the normal
/// sets, in rows ItemCount_Normal and ItemCount_Normal + 1.
/// </summary>
public static class GameData
{
	public static readonly int ItemCount_Normal = (int)CostumeId.NormalMax;

	public static readonly int ItemCount_Total = ItemCount_Normal + (CostumeId.RareMax - CostumeId.Elvis);

	/// <summary>
	/// [row][slot], slot 0 body, 1 head, 2 accessory: what each item dresses a character with.
	/// </summary>
	public static ItemEquipInfo[][] itemEquipInfo;

	public static bool isNewVersion = false;

	//false = 0, true = 1
	public static bool isSoundOn
	{
		get { return PlayerPrefs.GetInt("SoundOption") == 1; }
		set { PlayerPrefs.SetInt("SoundOption", value ? 1 : 0); }
	}

	public static string LocalVersion
	{
		get { return PlayerPrefs.GetString("LocalVersion"); }
		set { PlayerPrefs.SetString("LocalVersion", value); }
	}

	public static ItemStatus GetItemState(int set, ItemType type)
	{
		return UserData.GetItemState(set, type == ItemType.Accessory ? 2 : (int)type - 1, set >= 100).status;
	}
}
