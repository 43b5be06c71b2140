using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads the game's data from Resources: texts per language (Data/Localization) and each item's
/// position and price (Data/ItemData). Positions and prices are [set][slot], slot 0 body, 1 head,
/// 2 accessory.
/// </summary>
public class XmlLoader : MonoBehaviour
{
	public static XmlLoader Instance = null;

	public Vector3[][] itemPosition;
	public Vector3[][] rareItemPosition;

	private int[][] itemPrice;
	private int[][] rareItemPrice;

	private Dictionary<string, string> m_strings = new Dictionary<string, string>();
	private Dictionary<string, string> m_msgStrings = new Dictionary<string, string>();

	void Awake()
	{
		Instance = this;
		LoadItemData();
		LoadEquipInfo();
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void GetLocalizationData(string lang)
	{
		m_strings = LoadTexts("Strings", lang);
	}

	public void GetMsgLocalizationData(string lang)
	{
		m_msgStrings = LoadTexts("MsgStrings", lang);
	}

	public string GetText(Strings key)
	{
		string text;
		return m_strings.TryGetValue(key.ToString(), out text) ? text : string.Empty;
	}

	public string GetText(MsgStrings key)
	{
		string text;
		return m_msgStrings.TryGetValue(key.ToString(), out text) ? text : string.Empty;
	}

	public int GetItemPrice(int set, int typeIndex, bool isRare)
	{
		int[][] table = isRare ? rareItemPrice : itemPrice;
		return set >= 0 && set < table.Length ? table[set][typeIndex] : 0;
	}

	private Dictionary<string, string> LoadTexts(string table, string lang)
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		XmlDocument doc = Load("Data/Localization");
		foreach (XmlElement text in doc.DocumentElement[table].GetElementsByTagName("Text"))
			texts[text.GetAttribute("key")] = text.GetAttribute(lang);
		return texts;
	}

	private void LoadItemData()
	{
		itemPosition = NewTable<Vector3>(GameData.ItemCount_Normal);
		rareItemPosition = NewTable<Vector3>(GameData.ItemCount_Total - GameData.ItemCount_Normal);
		itemPrice = NewTable<int>(GameData.ItemCount_Normal);
		rareItemPrice = NewTable<int>(GameData.ItemCount_Total - GameData.ItemCount_Normal);

		XmlDocument doc = Load("Data/ItemData");
		foreach (XmlElement item in doc.DocumentElement.GetElementsByTagName("Item"))
		{
			bool isRare = item.GetAttribute("rare") == "1";
			int set = int.Parse(item.GetAttribute("set"));
			int slot = int.Parse(item.GetAttribute("slot"));
			Vector3 pos = new Vector3(ParseFloat(item.GetAttribute("x")), ParseFloat(item.GetAttribute("y")), 0f);

			(isRare ? rareItemPosition : itemPosition)[set][slot] = pos;
			(isRare ? rareItemPrice : itemPrice)[set][slot] = int.Parse(item.GetAttribute("price"));
		}
	}

	/// <summary>
	/// GameData.itemEquipInfo, with the depths and pieces ItemInfo.InitItemInfo gives the shop's
	/// items, so other players can be dressed by their costume ids.
	/// </summary>
	private void LoadEquipInfo()
	{
		GameData.itemEquipInfo = new ItemEquipInfo[GameData.ItemCount_Total][];
		for (int row = 0; row < GameData.ItemCount_Total; row++)
		{
			bool isRare = row >= GameData.ItemCount_Normal;
			int set = isRare ? row + 100 - GameData.ItemCount_Normal : row;
			GameData.itemEquipInfo[row] = new ItemEquipInfo[3];
			for (int slot = 0; slot < 3; slot++)
			{
				ItemEquipInfo info = new ItemEquipInfo();
				info.itemType = (ItemType)(1 << slot);
				info.itemPos = isRare ? rareItemPosition[set - 100][slot] : itemPosition[set][slot];
				info.itemSpriteName = isRare ? StringData.ItemName.Rare_Items[set - 100, slot] : StringData.ItemName.Nor_Item[set, slot];
				if (info.itemType == ItemType.Body)
					info.depth = 8;
				else if (info.itemType == ItemType.Head)
				{
					info.depth = set == 0 ? 9 : 6;
					info.twoPiece = set == 9 || set == 11;
				}
				else
				{
					info.twoPiece = set == 1 || set == 7;
					info.depth = info.twoPiece ? 10 : set == 12 ? 11 : (set == 0 || set == 3 || set == 8 || set == 11 || set == 100) ? 9 : 7;
					info.isChild = info.depth > 7 || set == 2 || set == 101;
				}
				GameData.itemEquipInfo[row][slot] = info;
			}
		}
	}

	private static T[][] NewTable<T>(int rows)
	{
		T[][] table = new T[rows][];
		for (int i = 0; i < rows; i++)
			table[i] = new T[3];
		return table;
	}

	private static float ParseFloat(string s)
	{
		return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}

	private static XmlDocument Load(string path)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(((TextAsset)Resources.Load(path)).text);
		return doc;
	}
}
