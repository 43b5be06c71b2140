using UnityEngine;

/// <summary>
/// Scene names and item sprite names. Item tables are [set, column] with columns body, head,
/// accessory, the order ShopManager lays them in.
/// </summary>
public class StringData
{
	public class Scene
	{
		public const string Logo = "01_Logo";
		public const string MainMenu = "02_MainMenu";
		public const string ModeSelect = "03_ModeSelect";
		public const string PlayGame = "04_PlayGame";
		public const string Shop = "05_Shop";
		public const string InAppShop = "06_InAppShop";
		public const string MultiRoom = "07_MultiRoom";
		public const string Jackpot = "08_Jackpot";
	}

	public class ItemName
	{
		// Rows follow CostumeId; the bear and cheerleader accessories are the two-piece hand
		// accessories that Char_Info finishes by name.
		public static string[,] Nor_Item = new string[,]
		{
			{ "001_indian_body",       "001_indian_head",       "001_indian_acc" },
			{ "014_bear_body",         "014_bear_head",         "014_bear_hand" },
			{ "002_police_body",       "002_police_head",       "002_police_acc" },
			{ "003_baseball_body",     "003_baseball_head",     "003_baseball_acc" },
			{ "004_pierrot_body",      "004_pierrot_head",      "004_pierrot_acc" },
			{ "006_frankenstein_body", "006_frankenstein_head", "006_frankenstein_acc" },
			{ "007_gentleman_body",    "007_gentleman_head",    "007_gentleman_acc" },
			{ "005_cheerleader_body",  "005_cheerleader_head",  "005_cheerleader_hand" },
			{ "008_witch_body",        "008_witch_head",        "008_witch_acc" },
			{ "009_cat_body",          "009_cat_head",          "009_cat_acc" },
			{ "010_soldier_body",      "010_soldier_head",      "010_soldier_acc" },
			{ "011_devil_body",        "011_devil_head",        "011_devil_acc" },
			{ "012_pirate_body",       "012_pirate_head",       "012_pirate_acc" },
		};

		public static string[,] Rare_Items = new string[,]
		{
			{ "101_elvis_body",  "101_elvis_head",  "101_elvis_acc" },
			{ "102_knight_body", "102_knight_head", "102_knight_acc" },
		};
	}
}
