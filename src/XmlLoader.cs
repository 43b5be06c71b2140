/*
 * Reads two XML text assets from Resources: a localization asset whose Text elements map a key to
 * one string per language attribute, and an item asset whose Item elements fill the per-set,
 * per-slot position and price tables. Awake sets Instance and loads the item data, then builds
 * GameData.itemEquipInfo from those positions, the sprite names in StringData.ItemName and
 * ItemInfo.EquipRule. Texts load only when GetLocalizationData or GetMsgLocalizationData is called
 * with a language. Callers such as UserData.GetItemState reach prices through Instance, so Awake
 * must have run first.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads the game's data from Resources: texts per language (Data/Localization) and each item's
/// position and price (Data/ItemData), and fills GameData.itemEquipInfo from them. Positions and
/// prices are [set][slot], slot 0 body, 1 head, 2 accessory.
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
		// A key the loaded language lacks gives an empty string, and so does every key before
		// GetLocalizationData has run, since the dictionary starts empty.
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
		// A set outside the table gives a price of 0 instead of throwing, and typeIndex picks the
		// slot from 0 to 2.
		return set >= 0 && set < table.Length ? table[set][typeIndex] : 0;
	}

	private Dictionary<string, string> LoadTexts(string table, string lang)
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		XmlDocument doc = Load("Data/Localization");
		// Each call parses the whole asset again. A Text element without the lang attribute stores
		// an empty string, and a repeated key keeps its last value.
		foreach (XmlElement text in doc.DocumentElement[table].GetElementsByTagName("Text"))
			texts[text.GetAttribute("key")] = text.GetAttribute(lang);
		return texts;
	}

	private void LoadItemData()
	{
		itemPosition = NewTable<Vector3>(GameData.ItemCount_Normal);
		// The rare tables get one row for each set past ItemCount_Normal, which is ItemCount_Total
		// minus ItemCount_Normal rows.
		rareItemPosition = NewTable<Vector3>(GameData.ItemCount_Total - GameData.ItemCount_Normal);
		itemPrice = NewTable<int>(GameData.ItemCount_Normal);
		rareItemPrice = NewTable<int>(GameData.ItemCount_Total - GameData.ItemCount_Normal);

		XmlDocument doc = Load("Data/ItemData");
		foreach (XmlElement item in doc.DocumentElement.GetElementsByTagName("Item"))
		{
			// Only the exact value "1" marks an item rare, so a missing attribute counts as
			// normal.
			bool isRare = item.GetAttribute("rare") == "1";
			int set = int.Parse(item.GetAttribute("set"));
			int slot = int.Parse(item.GetAttribute("slot"));
			// The invariant culture makes "0.5" parse the same on phones whose culture uses a
			// decimal comma; z is always 0.
			Vector3 pos = new Vector3(ParseFloat(item.GetAttribute("x")), ParseFloat(item.GetAttribute("y")), 0f);

			(isRare ? rareItemPosition : itemPosition)[set][slot] = pos;
			(isRare ? rareItemPrice : itemPrice)[set][slot] = int.Parse(item.GetAttribute("price"));
		}

		// What ItemInfo.GetClone gives for each item, to dress a character outside the shop: the
		// saved costume at start and the other players of a match.
		GameData.itemEquipInfo = NewTable<ItemEquipInfo>(GameData.ItemCount_Total);
		// Normal sets come first, then rare ones: with ItemCount_Normal at 13, row 14 is rare set
		// 1.
		for (int row = 0; row < GameData.ItemCount_Total; row++)
		{
			bool isRare = row >= GameData.ItemCount_Normal;
			int set = isRare ? row - GameData.ItemCount_Normal : row;
			for (int slot = 0; slot < 3; slot++)
			{
				ItemEquipInfo info = new ItemEquipInfo();
				// Slot 0 becomes (ItemType)1 and slot 1 becomes (ItemType)2, the inverse of the
				// (int)type - 1 mapping in UserData.SetItemState.
				info.itemType = slot == 2 ? ItemType.Accessory : (ItemType)(slot + 1);
				info.itemSpriteName = isRare ? StringData.ItemName.Rare_Items[set, slot] : StringData.ItemName.Nor_Item[set, slot];
				info.itemPos = (isRare ? rareItemPosition : itemPosition)[set][slot];
				// Rare sets are passed to EquipRule in their 100-based form, so rare set 1 is
				// passed as 101.
				ItemInfo.EquipRule(info.itemType, isRare ? set + 100 : set, out info.depth, out info.isChild, out info.twoPiece);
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
