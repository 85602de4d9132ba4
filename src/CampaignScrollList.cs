/*
 * Polls each frame until the scroll list has its first item. It then caches the item width,
 * spacing and count once, and selects the item at index 1.
 */
using UnityEngine;

public class CampaignScrollList : MonoBehaviour {
	
	bool isInitialized;
	
	public UIScrollList list;
	
	private float _elemSpacing;
	private float _elemWidth;
	private int _numElements;
	
	// Use this for initialization
	void Start () {
		isInitialized = false;
	}
	
	void Update(){
		if(!isInitialized && list.GetItem(0) != null){
			Initialize();
		}
	}
	
	void Initialize(){
		isInitialized = true;
		_elemWidth = list.GetItem(0).ClippingRect.width;
		_elemSpacing = list.itemSpacing;
		_numElements = list.sceneItems.Length;
		
		list.SetSelectedItem(1);
				
	}
	
	void OnDraggingComplete(){
		
	}
}
