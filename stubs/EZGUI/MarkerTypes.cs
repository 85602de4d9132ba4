// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// Types that the first-commit interface and delegate files name; nothing calls members on them.
using UnityEngine;

/// <summary>
/// What every EZ GUI object is: sprites and controls.
/// </summary>
public interface IUIObject
{
}

/// <summary>
/// A control that can take keyboard focus.
/// </summary>
public interface IKeyFocusable
{
}

/// <summary>
/// One frame of a sprite animation.
/// </summary>
public class CSpriteFrame
{
}

/// <summary>
/// An item of the old immediate-mode GUI system.
/// </summary>
public class GUIItem
{
}
