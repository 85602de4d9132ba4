// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// The base of clickable controls: its label, its user data, and the method that a press invokes
// by name on a script.
using System;
using System.Reflection;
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

		MethodInfo method = null;
		for (Type t = scriptWithMethodToInvoke.GetType(); t != null && method == null; t = t.BaseType)
		{
			MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			MethodInfo withOne = null;
			for (int i = 0; i < methods.Length; i++)
			{
				if (methods[i].Name != methodToInvoke)
					continue;
				int count = methods[i].GetParameters().Length;
				if (count == 0)
				{
					method = methods[i];
					break;
				}
				if (count == 1 && withOne == null)
					withOne = methods[i];
			}
			if (method == null)
				method = withOne;
		}

		if (method == null)
		{
			Debug.LogError("Trying to invoke method " + scriptWithMethodToInvoke.GetType().Name + "." + methodToInvoke + ": no such method.");
			return;
		}

		object[] args = null;
		if (method.GetParameters().Length == 1)
			args = new object[] { null };
		try
		{
			method.Invoke(scriptWithMethodToInvoke, args);
		}
		catch (TargetInvocationException e)
		{
			// As Unity does for an exception in a script callback: log it and go on.
			Exception inner = e.InnerException;
			Debug.LogError(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
		}
	}
}
