// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// Panels and the manager that shows one of them at a time and steps between them.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

public class UIPanelManager : MonoBehaviour
{
	List<UIPanel> _panels;
	int _current;

	void Start()
	{
		SetUp();
	}

	// The panels are the UIPanel components of the direct children, in child order; only the
	// first is shown.
	void SetUp()
	{
		_panels = new List<UIPanel>();
		for (int i = 0; i < transform.childCount; i++)
		{
			UIPanel panel = transform.GetChild(i).GetComponent<UIPanel>();
			if (panel != null)
				_panels.Add(panel);
		}
		_current = 0;
		ShowCurrent();
	}

	void ShowCurrent()
	{
		for (int i = 0; i < _panels.Count; i++)
		{
			if (_panels[i] == null)
				continue;
			bool show = i == _current;
			if (_panels[i].gameObject.active != show)
				_panels[i].gameObject.SetActiveRecursively(show);
		}
	}

	/// <summary>
	/// Shows the next panel; on the last one nothing changes.
	/// </summary>
	public void MoveForward()
	{
		if (_panels == null)
			SetUp();
		if (_current >= _panels.Count - 1)
			return;
		_current++;
		ShowCurrent();
	}

	/// <summary>
	/// Shows the previous panel; on the first one nothing changes.
	/// </summary>
	public void MoveBack()
	{
		if (_panels == null)
			SetUp();
		if (_current <= 0)
			return;
		_current--;
		ShowCurrent();
	}
}
