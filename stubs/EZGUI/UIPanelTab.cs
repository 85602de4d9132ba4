// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// A tab of a row of tabs: a press selects it and clears the tabs beside it.
using UnityEngine;

public class UIPanelTab : AutoSpriteControlBase
{
	[SerializeField]
	bool _value;

	[SerializeField]
	int _state;

	public bool Value
	{
		get { return _value; }
		set { _value = value; }
	}

	public void SetState(int s)
	{
		_state = s;
	}

	// Selects this tab and clears its siblings (the tabs under the same parent).
	protected override void OnPressed()
	{
		_value = true;
		Transform parent = transform.parent;
		if (parent == null)
			return;
		for (int i = 0; i < parent.childCount; i++)
		{
			UIPanelTab tab = parent.GetChild(i).GetComponent<UIPanelTab>();
			if (tab != null && !ReferenceEquals(tab, this))
				tab.Value = false;
		}
	}
}
