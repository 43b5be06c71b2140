using UnityEngine;

/// <summary>
/// Puts the loaded text of a key on the UILabel beside it. Empty takes no text from its table.
/// </summary>
public class CustomLocalization : MonoBehaviour
{
	public void InitText(Strings text, MsgStrings msg)
	{
		GetComponent<UILabel>().text = XmlLoader.Instance.GetText(text) + XmlLoader.Instance.GetText(msg);
	}

	public void SetText(Strings text)
	{
		InitText(text, MsgStrings.Empty);
	}
}
