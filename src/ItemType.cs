using UnityEngine;

public enum ItemType
{
	/// <summary>
	/// Values are powers of two, so the shop's column j holds type 2^j.
	/// </summary>
	Body		= 1,
	Head		= 2,
	Accessory	= 4,
}
