/*
 * Sizes an orthographic GUI camera against a 1920x1200 reference so that the full reference height
 * is shown; on screens proportionally narrower than that, the height grows so the full width still
 * fits. Sizes are computed by the getters or by Start, whichever runs first, and again whenever an
 * AspectRatio on the same object raises Changed.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour {
	private float _screenWidth;
	private float _screenHeight;
	private float _camWidth;
	private float _camHeight;
	private float _heightRatio;
	private bool _camInit;
	
	public bool camSizeChanged;
	
	public int cullMask;

	void Start () {
		if(!_camInit) {
			ResizeCamera();
		}
		// The mask saved here is what EnableRendering(true) restores after EnableRendering(false)
		// set it to 0.
		cullMask = camera.cullingMask;
		AspectRatio aspect = GetComponent<AspectRatio>();
		if(aspect != null) {
			aspect.Changed += ResolutionChanged;
		}
	}
	
	private void ResizeCamera() {
		_screenWidth = Screen.width;
		_screenHeight = Screen.height;
		
		// On a 1024x768 screen, aspect is about 0.833, so heightRatio is 1.2 and orthographicSize
		// is 720, giving a view 1440 high and 1920 wide.
		float aspect = (Screen.width/1920f)/(Screen.height/1200f);
		float heightRatio = 1f;
		if(aspect < 1) {
			heightRatio = 1/aspect;
		}
		_heightRatio = heightRatio;
		
		gameObject.camera.orthographicSize = (1200.0f*heightRatio)/2;
		
		_camHeight = gameObject.camera.orthographicSize*2;
		_camWidth = _camHeight*gameObject.camera.aspect;
		_camInit = true;
	}
	
	public float CamWidth {
		get {
			if(!_camInit) {
				ResizeCamera();
			}
			return _camWidth;
		}
	}

	public float CamHeight {
		get {
			if(!_camInit) {
				ResizeCamera();
			}
			return _camHeight;
		}
	}
	
	public float HeightRatio {
		get {
			if(!_camInit) {
				ResizeCamera();
			}
			return _heightRatio;
		}
	}
	
	public float WidthRatio {
		get {
			if(!_camInit) {
				ResizeCamera();
			}
			return _heightRatio*camera.aspect;
		}
	}
	
	public void HideAll () {
		gameObject.transform.position = new Vector3(0,0,500);
	}
	
	public void EnableRendering(bool tf) {
		if(tf) {
			camera.cullingMask = cullMask;
		} else {
			camera.cullingMask = 0;
		}
	}
	
	public void ShowAll () {
		gameObject.transform.position = new Vector3(0,0,-500);
	}
	
	void LateUpdate () {
	}
	
	private void ResolutionChanged(AspectRatio sender) {
		ResizeCamera();
	}
}
