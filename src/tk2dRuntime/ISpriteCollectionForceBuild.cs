/*
 * Contract pairing a sprite collection usage check with a forced build call.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

namespace tk2dRuntime 
{
	public interface ISpriteCollectionForceBuild 
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
