/*
 * Every updateTime seconds, shifts terrainParent one patch along its local x when the camera is
 * more than 50 units from it on that axis; for example, a camera at local x 60 moves it by
 * +patchSize.
 */
using UnityEngine;

public class TerrainManager : MonoBehaviour {
	public Transform terrainParent;
	public Transform camera;
	public float patchSize;
	
	public float updateTime;
	
	float _timer;
	
	// Use this for initialization
	void Start () {
		_timer = updateTime;
	}
	
	// Update is called once per frame
	void Update () {
		
		_timer -= Time.deltaTime;
		if(_timer <= 0)
		{
			Vector3 point = terrainParent.InverseTransformPoint(camera.position);
			
			if(point.x > 50) {
				terrainParent.Translate(patchSize, 0, 0);
			} else if(point.x < -50) {
				terrainParent.Translate(-patchSize, 0, 0);
			}
			
			_timer = updateTime;
		}
	}
}
