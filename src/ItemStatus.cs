/*
 * Ownership states of an item: not bought, bought, then equipped.
 */
using UnityEngine;

public enum ItemStatus
{
	NotBuy,
	Buy,
	Equip,
}
