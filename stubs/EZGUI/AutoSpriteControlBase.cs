// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// The base of clickable controls: its label, its user data, and the method that a press invokes
// by name on a script.
using UnityEngine;

public class AutoSpriteControlBase : SpriteRoot
{
	public object Data;
	public bool controlIsEnabled = true;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;
	public SpriteText spriteText;

	// The label's text; empty when the control has no label.
	public string Text
	{
		get
		{
			if (spriteText == null)
				return string.Empty;
			return spriteText.Text;
		}
		set
		{
			if (spriteText != null)
				spriteText.Text = value;
		}
	}

	/// <summary>
	/// For the host: whether a click would reach this control now.
	/// </summary>
	internal bool Reachable()
	{
		if (this == null || gameObject == null || !gameObject.active)
			return false;
		if (!controlIsEnabled)
			return false;
		if (UIManager.instance == null || UIManager.instance.blockInput)
			return false;
		return true;
	}

	/// <summary>
	/// For the host: a finger presses the control. It reacts, then its method is invoked.
	/// </summary>
	internal void Press()
	{
		if (!Reachable())
			return;
		OnPressed();
		InvokeMethod();
	}

	// The control's own reaction to a press, before the method is invoked.
	protected virtual void OnPressed()
	{
	}

	void InvokeMethod()
	{
		if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke))
			return;
		if (!Engine.Call(scriptWithMethodToInvoke, methodToInvoke, null))
			Debug.LogError("Trying to invoke method " + scriptWithMethodToInvoke.GetType().Name + "." + methodToInvoke + ": no such method.");
	}
}
