// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// The base of sprites and controls: size, UV rectangle, colour and hiding. Nothing is drawn;
// the values are kept for the callers that read them back.
using UnityEngine;

public class SpriteRoot : MonoBehaviour, IUIObject
{
	public float width;
	public float height;
	public Color color = Color.white;
	public Rect uvRect;

	[SerializeField]
	bool _hidden;

	// Derived sprites call this through base.Start().
	public virtual void Start()
	{
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	/// <summary>
	/// Hides or shows the sprite; its renderer, when it has one, follows.
	/// </summary>
	public void Hide(bool tf)
	{
		_hidden = tf;
		Renderer r = renderer;
		if (r != null)
			r.enabled = !tf;
	}

	public bool IsHidden()
	{
		return _hidden;
	}
}

public class SimpleSprite : SpriteRoot
{
}
