// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// The kinds, modes and easings of the animations that a transition is made of, and the settings
// of one animation.
using UnityEngine;

public class EZAnimation
{
	public enum ANIM_TYPE
	{
		Translate,
		Scale,
		PunchScale,
		FadeSprite,
		FadeText,
		FadeMaterial
	}

	public enum ANIM_MODE
	{
		To,
		FromTo
	}

	public enum EASING_TYPE
	{
		Linear,
		ExponentialIn,
		ExponentialOut
	}

	/// <summary>
	/// Eases progress p (0 to 1): 0 stays 0 and 1 stays 1.
	/// </summary>
	internal static float Ease(EASING_TYPE easing, float p)
	{
		switch (easing)
		{
		case EASING_TYPE.ExponentialIn:
			if (p <= 0f)
				return 0f;
			return Mathf.Pow(2f, 10f * (p - 1f));
		case EASING_TYPE.ExponentialOut:
			if (p >= 1f)
				return 1f;
			return 1f - Mathf.Pow(2f, -10f * p);
		default:
			return p;
		}
	}
}

/// <summary>
/// The settings of one animation: To goes from the current value to vec/color, FromTo from
/// vec/color to vec2/color2; a punch swells by vec and comes back.
/// </summary>
public class AnimParams
{
	public float duration;
	public float delay;
	public EZAnimation.ANIM_MODE mode;
	public EZAnimation.EASING_TYPE easing;
	public Vector3 vec;
	public Vector3 vec2;
	public Color color;
	public Color color2;

	public AnimParams()
	{
	}

	internal AnimParams Clone()
	{
		AnimParams p = new AnimParams();
		p.duration = duration;
		p.delay = delay;
		p.mode = mode;
		p.easing = easing;
		p.vec = vec;
		p.vec2 = vec2;
		p.color = color;
		p.color2 = color2;
		return p;
	}
}
