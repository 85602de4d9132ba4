using UnityEngine;

public class UVSprite : SimpleSprite {
	public Rect uvCoords;

	// Use this for initialization
	void Start () {
		base.Start();
		
		// Applies the Inspector UV rectangle once the base sprite has set up.
		SetUVs(uvCoords);
	}
	
	void OnEnable(){
		SetUVs(uvCoords);
	}
}
