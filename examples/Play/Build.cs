// Helpers the scene table builds its objects with: what Unity's scene files and prefabs would hold.
// Art and sound are blank placeholders: sprites by name, empty clips, blank textures.
using System;
using UnityEngine;

public static class Build
{
	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		if (!active) go.SetActive(false);
		return go;
	}

	public static GameObject Obj(string name, Transform parent, float x, float y)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, string text = "", bool active = true)
	{
		UILabel label = Add<UILabel>(name, parent, active);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(string name, Transform parent, string spriteName, bool active = true)
	{
		UISprite sprite = Add<UISprite>(name, parent, active);
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static tk2dSprite Tk(string name, Transform parent, string spriteName, bool active = true)
	{
		tk2dSprite sprite = Add<tk2dSprite>(name, parent, active);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>A button: a sprite with a collider, which its click is sent through.</summary>
	public static GameObject Button(string name, Transform parent, bool active = true)
	{
		UISprite sprite = Sprite(name, parent, name, active);
		sprite.gameObject.AddComponent<BoxCollider>();
		return sprite.gameObject;
	}

	public static Animation Anim(GameObject go, string clip, float length = 1f)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		anim.clip = clip;
		anim[clip].length = length;
		return anim;
	}

	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
	public static Texture2D Texture(string name) { return new Texture2D(1, 1) { name = name }; }

	/// <summary>A prefab: an asset that is only ever cloned.</summary>
	public static GameObject Prefab(string name, Action<GameObject> fill, bool active = true)
	{
		return Engine.Asset(() =>
		{
			GameObject go = new GameObject(name);
			fill(go);
			if (!active) go.SetActive(false);
			return go;
		});
	}

	public static T[] Array<T>(int count, Func<int, T> make)
	{
		T[] items = new T[count];
		for (int i = 0; i < count; i++) items[i] = make(i);
		return items;
	}
}
