/*
 * NormalMax is 13; rare costumes start at 100, so RareMax is 102.
 */
using UnityEngine;

public enum CostumeId
{
	Indian,
	Bear,
	Police,
	BaseBall,
	Pierrot,
	Frankenstein,
	Gentleman,
	CheerLeader,
	Witch,
	Cat,
	Soldier,
	Devil,
	Pirate,
	NormalMax,
	
	Elvis		= 100,
	Knight,
	
	RareMax,
}
