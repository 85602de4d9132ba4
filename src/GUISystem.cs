/*
 * Declares delegates for asset loading, event callbacks, GUI item callbacks and mapping between
 * assets, paths and GUIDs. It also declares bit flags that choose which parts of a control are
 * copied, and a script selector interface.
 */
using UnityEngine;
using System;


public delegate UnityEngine.Object AssetLoaderDelegate( string path, Type type );
public delegate void EventCallback( string eventType, MonoBehaviour currentTarget );
public delegate void GUICallbackType( GUIItem callbackTarget, int eventType );
public delegate string GUIDFromPathDelegate( string guid );
public delegate string GetAssetPathDelegate( UnityEngine.Object asset );

[System.Flags]
public enum ControlCopyFlags
{
	Appearance = 1 << 0,
	Sound = 1 << 1,
	Text = 1 << 2,
	Data = 1 << 3,
	
	State = 1 << 4,
	Transitions = 1 << 5,
	Invocation = 1 << 6,
	Settings = 1 << 7,
	
	/// <summary>
	/// 0xFFFF sets the low sixteen bits, so it covers all eight flags above (bits 0 to 7) plus
	/// eight higher bits.
	/// </summary>
	All = 0xFFFF,
}

public interface IGUIScriptSelector
{
	MonoBehaviour DrawScriptSelection( MonoBehaviour script, ref string method );
}
