// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// A text label: holds its text, size and colour.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public float characterSize = 1f;
	public Color color = Color.white;

	[SerializeField]
	string _text = string.Empty;

	// Never null.
	public string Text
	{
		get { return _text == null ? string.Empty : _text; }
		set { _text = value == null ? string.Empty : value; }
	}

	// Nothing is drawn, so the font is not kept.
	public void SetFont(TextAsset newFont, Material mat)
	{
	}

	public void SetColor(Color c)
	{
		color = c;
	}
}
