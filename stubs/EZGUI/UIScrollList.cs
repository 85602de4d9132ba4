// Part of the stand-in replacement for the EZ GUI library, written from this project's callers.
// A list of item containers under one object, with a scroll position and a selected item.
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour
{
	[SerializeField]
	Rect _clippingRect;

	public Rect ClippingRect
	{
		get { return _clippingRect; }
		set { _clippingRect = value; }
	}
}

public class UIScrollList : MonoBehaviour
{
	public float itemSpacing;

	// Items placed in the scene; they join the list on Start.
	public UIListItemContainer[] sceneItems = new UIListItemContainer[0];

	List<UIListItemContainer> _items = new List<UIListItemContainer>();
	float _scrollPosition;
	int _selectedIndex = -1;

	void Start()
	{
		if (sceneItems == null)
			return;
		for (int i = 0; i < sceneItems.Length; i++)
		{
			if (sceneItems[i] != null)
				AddItem(sceneItems[i]);
		}
	}

	public int Count
	{
		get { return _items.Count; }
	}

	// -1 when none is selected.
	public int SelectedIndex
	{
		get { return _selectedIndex; }
	}

	public void AddItem(GameObject go)
	{
		if (go == null)
			return;
		UIListItemContainer item = go.GetComponent<UIListItemContainer>();
		if (item == null)
			item = go.AddComponent<UIListItemContainer>();
		AddItem(item);
	}

	/// <summary>
	/// Puts the item under the list, shows it and appends it.
	/// </summary>
	public void AddItem(UIListItemContainer item)
	{
		if (item == null)
			return;
		item.transform.parent = transform;
		item.gameObject.SetActiveRecursively(true);
		if (!_items.Contains(item))
			_items.Add(item);
	}

	/// <summary>
	/// The item at index, or null when there is none.
	/// </summary>
	public UIListItemContainer GetItem(int index)
	{
		if (index < 0 || index >= _items.Count)
			return null;
		return _items[index];
	}

	/// <summary>
	/// Empties the list; the items are destroyed, or only hidden when destroy is false.
	/// </summary>
	public void ClearList(bool destroy)
	{
		for (int i = 0; i < _items.Count; i++)
		{
			UIListItemContainer item = _items[i];
			if (item == null)
				continue;
			if (destroy)
				Destroy(item.gameObject);
			else
				item.gameObject.SetActiveRecursively(false);
		}
		_items.Clear();
		_selectedIndex = -1;
		_scrollPosition = 0f;
	}

	public void ScrollListTo(float pos)
	{
		_scrollPosition = Mathf.Clamp01(pos);
	}

	public void SetSelectedItem(int index)
	{
		if (index < 0 || index >= _items.Count)
			return;
		_selectedIndex = index;
	}
}
