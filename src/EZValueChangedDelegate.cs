/*
 * Declares the callback type raised when a UI object's value changes.
 */
using UnityEngine;

#region delegates
public delegate void EZValueChangedDelegate( IUIObject obj );
#endregion
