// Stand-in for the NGUI plug-in's widgets: state holders for what the scripts set and read (text,
// sprite name, width, alpha, toggle value, press list). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public string text = "";
	public Overflow overflowMethod;
	public Color effectColor = Color.white;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIFont : MonoBehaviour { }

public class UIButton : MonoBehaviour { }

/// <summary>Starts on when startsActive is set before its Start; clicks are the host's, so value changes only when set.</summary>
public class UIToggle : MonoBehaviour
{
	public bool value;
	public bool startsActive;
	public int group;
	void Start() { if (startsActive) value = true; }
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
}

public class EventDelegate
{
	public delegate void Callback();
	Callback callback;

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate { callback = callback };
		list.Add(d);
		return d;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) d.callback();
	}
}

public static class NGUITools
{
	public static void AddWidgetCollider(GameObject go)
	{
		if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
	}
}
