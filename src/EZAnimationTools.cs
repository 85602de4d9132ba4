/*
 * Provides shared animation settings for EZAnimation: text and sprite fades, a punch scale, and a
 * quarter-scale shrink and restore. Each getter builds its AnimParams on first access and then
 * returns that same object to every caller. Changing a field on a returned value therefore changes
 * it for every later user. The two quarter-scale settings share the 0.75 scale vector.
 */
using UnityEngine;

public class EZAnimationTools
{
    // Common vectors stored locally for reuse
    static Vector3 QUARTER_SCALE = new Vector3( 0.75f, 0.75f, 0.75f );

    // Stores the local AnimParams to be accessed multiple times
    static AnimParams _punchScaleButtonSelect = null;
    static AnimParams _fadeTextToClear = null;
    static AnimParams _fadeTextToWhite = null;
    static AnimParams _fadeSpriteToClear = null;
    static AnimParams _fadeSpriteToWhite = null;

    static AnimParams _scaleOutQuarter = null;
    static AnimParams _scaleInQuarter = null;

    // Animation params
    public static AnimParams punchScaleButtonSelect
    {
        get
        {
            if ( _punchScaleButtonSelect == null )
            {
                // Only duration and vec are set here; mode and easing keep whatever defaults
                // AnimParams gives them.
                _punchScaleButtonSelect = new AnimParams();

                _punchScaleButtonSelect.duration = 1.0f;
                // A 0.5 vector on every axis, over one second.
                _punchScaleButtonSelect.vec = new Vector3( 0.5f, 0.5f, 0.5f );
            }
            return _punchScaleButtonSelect;
        }
    }

    public static AnimParams fadeTextToClear
    {
        get
        {
            if ( _fadeTextToClear == null )
            {
                _fadeTextToClear = new AnimParams();

                _fadeTextToClear.duration = 0.50f;
                // To mode gets only an end colour; the FromTo variants below also set a start
                // colour in color and an end colour in color2.
                _fadeTextToClear.mode = EZAnimation.ANIM_MODE.To;
                _fadeTextToClear.easing = EZAnimation.EASING_TYPE.ExponentialOut;
                _fadeTextToClear.color = Color.clear;
            }
            return _fadeTextToClear;
        }
    }

    public static AnimParams fadeTextToWhite
    {
        get
        {
            if ( _fadeTextToWhite == null )
            {
                _fadeTextToWhite = new AnimParams();

                _fadeTextToWhite.duration = 0.50f;
                // Runs from fully transparent to opaque white over half a second.
                _fadeTextToWhite.mode = EZAnimation.ANIM_MODE.FromTo;
                _fadeTextToWhite.easing = EZAnimation.EASING_TYPE.ExponentialOut;
                _fadeTextToWhite.color = Color.clear;
                _fadeTextToWhite.color2 = Color.white;
            }
            return _fadeTextToWhite;
        }
    }

    public static AnimParams fadeSpriteToClear
    {
        get
        {
            if ( _fadeSpriteToClear == null )
            {
                _fadeSpriteToClear = new AnimParams();

                _fadeSpriteToClear.duration = 0.50f;
                // Same values as fadeTextToClear, but a separate instance, so editing one does not
                // affect the other.
                _fadeSpriteToClear.mode = EZAnimation.ANIM_MODE.To;
                _fadeSpriteToClear.easing = EZAnimation.EASING_TYPE.ExponentialOut;
                _fadeSpriteToClear.color = Color.clear;
            }
            return _fadeSpriteToClear;
        }
    }

    public static AnimParams fadeSpriteToWhite
    {
        get
        {
            if ( _fadeSpriteToWhite == null )
            {
                _fadeSpriteToWhite = new AnimParams();

                // Same as fadeTextToWhite but twice as long: 1.0 second instead of 0.5.
                _fadeSpriteToWhite.duration = 1.00f;
                _fadeSpriteToWhite.mode = EZAnimation.ANIM_MODE.FromTo;
                _fadeSpriteToWhite.easing = EZAnimation.EASING_TYPE.ExponentialOut;
                _fadeSpriteToWhite.color = Color.clear;
                _fadeSpriteToWhite.color2 = Color.white;
            }
            return _fadeSpriteToWhite;
        }
    }

    public static AnimParams scaleOutQuarter
    {
        get
        {
            if ( _scaleOutQuarter == null )
            {
                _scaleOutQuarter = new AnimParams();

                _scaleOutQuarter.duration = 0.50f;
                _scaleOutQuarter.mode = EZAnimation.ANIM_MODE.To;
                _scaleOutQuarter.easing = EZAnimation.EASING_TYPE.ExponentialOut;
                // Shrinks toward the shared 0.75 scale; no start value is given.
                _scaleOutQuarter.vec = QUARTER_SCALE;
            }
            return _scaleOutQuarter;
        }
    }

    public static AnimParams scaleInQuarter
    {
        get
        {
            if ( _scaleInQuarter == null )
            {
                _scaleInQuarter = new AnimParams();

                _scaleInQuarter.duration = 0.50f;
                _scaleInQuarter.mode = EZAnimation.ANIM_MODE.FromTo;
                _scaleInQuarter.easing = EZAnimation.EASING_TYPE.ExponentialOut;
                // Runs from 0.75 back to full scale, the reverse of scaleOutQuarter, so the pair
                // can shrink and restore the same object.
                _scaleInQuarter.vec = QUARTER_SCALE;
                _scaleInQuarter.vec2 = Vector3.one;
            }
            return _scaleInQuarter;
        }
    }
}
