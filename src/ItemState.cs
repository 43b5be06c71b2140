/*
 * Pairs an item's ownership status with its price.
 */
using UnityEngine;

public class ItemState
{
	public ItemStatus status;
	public int price;
}
