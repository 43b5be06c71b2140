using UnityEngine;

public enum ItemType
{
	/// <summary>
	/// Values are distinct bits, so types can be combined and tested by mask.
	/// </summary>
	Body		= 1,
	Head		= 2,
	Accessory	= 4,
}
