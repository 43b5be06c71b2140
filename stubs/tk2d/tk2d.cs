// Stand-in for the 2D Toolkit plug-in's sprites: a sprite keeps its name, colour, scale, flip and
// sorting order; sprite ids come from one name table. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	static readonly List<string> names = new List<string>();
	internal static int IdOf(string name)
	{
		int id = names.IndexOf(name);
		if (id < 0) { names.Add(name); id = names.Count - 1; }
		return id;
	}
	internal static string NameOf(int id) { return id >= 0 && id < names.Count ? names[id] : null; }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour
{
	public string spriteName;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public bool FlipX;
	public int SortingOrder { get { return renderer.sortingOrder; } set { renderer.sortingOrder = value; } }

	public void SetSprite(string name) { spriteName = name; }
	public void SetSprite(int spriteId) { spriteName = tk2dSpriteCollectionData.NameOf(spriteId); }
	public int GetSpriteIdByName(string name) { return tk2dSpriteCollectionData.IdOf(name); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public virtual void LateUpdate() { UpdateAnimation(Time.deltaTime); }
	public void UpdateAnimation(float deltaTime) { }
}

namespace tk2dRuntime.TileMap
{
	public class Layer { }
}
