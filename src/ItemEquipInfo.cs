using UnityEngine;

/// <summary>
/// What Char_Info needs to dress a character with one item, apart from the shop's UI object.
/// </summary>
public class ItemEquipInfo
{
	public ItemType itemType;
	public int depth;
	public bool isChild;
	public bool twoPiece;
	public Vector3 itemPos;
	public string itemSpriteName;
}
