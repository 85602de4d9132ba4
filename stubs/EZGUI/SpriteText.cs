// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// A text label: holds its text, font, size and colour.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public float characterSize = 1f;
	public Color color = Color.white;
	public TextAsset font;
	public Material fontMaterial;

	[SerializeField]
	string _text = string.Empty;

	// Never null.
	public string Text
	{
		get { return _text == null ? string.Empty : _text; }
		set { _text = value == null ? string.Empty : value; }
	}

	public void SetFont(TextAsset newFont, Material mat)
	{
		font = newFont;
		fontMaterial = mat;
	}

	public void SetColor(Color c)
	{
		color = c;
	}
}
