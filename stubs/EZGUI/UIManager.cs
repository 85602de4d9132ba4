// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// The scene's UI manager: input blocking, default font, and the pointer listeners that a press
// from the host reaches.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a pointer did this frame.
/// </summary>
public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		PRESS
	}

	public INPUT_EVENT evt;
}

/// <summary>
/// A listener of every pointer event; the pointer is passed by value.
/// </summary>
public delegate void PointerInfoDelegate(POINTER_INFO ptr);

public class UIManager : MonoBehaviour
{
	public static UIManager instance;

	// While true, clicks reach no control.
	public bool blockInput;

	public TextAsset defaultFont;
	public Material defaultFontMaterial;

	List<PointerInfoDelegate> _pointerListeners = new List<PointerInfoDelegate>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (ReferenceEquals(instance, this))
			instance = null;
	}

	public void AddMouseTouchPtrListener(PointerInfoDelegate del)
	{
		if (del != null)
			_pointerListeners.Add(del);
	}

	public void RemoveMouseTouchPtrListener(PointerInfoDelegate del)
	{
		if (del != null)
			_pointerListeners.Remove(del);
	}

	/// <summary>
	/// For the host: one pointer press reaches every listener. A listener may remove itself.
	/// </summary>
	internal void DeliverPress()
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		List<PointerInfoDelegate> listeners = new List<PointerInfoDelegate>(_pointerListeners);
		for (int i = 0; i < listeners.Count; i++)
			listeners[i](ptr);
	}
}
