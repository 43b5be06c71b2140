/*
 * Cloud save slots, where MAX equals the three slots before it.
 */
using UnityEngine;

public enum CloudSlot
{
	Items,
	Ruby,
	FreeJackpot,
	MAX,
}
