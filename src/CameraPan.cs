/*
 * Touch control for a camera that follows dragTarget through SmoothFollowCS. One finger pans the
 * target, and two fingers pinch to change the follow distance while drifting toward the pinch
 * midpoint. Input is read only after SetEnabled(true), and each touch is ignored for its first
 * frames. Pan and zoom deltas are limited by the level bounds and the distance limits, then shrink
 * by 10% per frame, so the motion coasts after the fingers lift.
 */
using UnityEngine;

public class CameraPan : MonoBehaviour {

	public float factor = 1;
	public float minDistance = 25;
	public float maxDistance = 500;
	public float defaultDistance;
	public Transform dragTarget;
	
	private int _updateWait = 10;

	private SmoothFollowCS _smoothFollow;
	private Transform _cameraTransform;

	private bool _panEnabled;
	private bool _inputEnabled;
	private int _updateCount;
	private Vector3 _panPos;
	private float _zDelta;
	private float _xDelta, _yDelta;
	private float _distance;
	
	private Bounds _levelBounds;
	
	void Start () {
		_inputEnabled = false;
		_panEnabled = false;
		
		_panPos = Vector2.zero;
		_zDelta = _yDelta = _xDelta = 0;
		
		_smoothFollow = gameObject.GetComponent<SmoothFollowCS>();
		
		_distance = defaultDistance;

		_cameraTransform = transform;
	}
	
	
	public void SetEnabled(bool enable) {

		// Acts only when the state changes; either way it clears the pan state and pending deltas
		// so that no motion carries over.
		if(enable != _inputEnabled) {
			if (enable) {
				_smoothFollow.target = dragTarget;
				_smoothFollow.distance = _distance;
				_inputEnabled = true;
			} else {
				_inputEnabled = false;
			}

			_panEnabled = false;
			_panPos = Vector3.zero;
			_zDelta = _yDelta = _xDelta = 0;
		}
				
	}
	
	public void ResetCamera() {
		_distance = defaultDistance;
		_smoothFollow.distance = _distance;
		_smoothFollow.Snap();
		SetLevelBounds(LevelManager.Instance.GetLevelBounds());
	}
	
	public void SetLevelBounds(Bounds levelBounds) {
		_levelBounds = levelBounds;
	}
	
	public bool IsEnabled () {
		return _inputEnabled;
	}
	
	public bool IsPanning () {
		return _panEnabled;
	}
	
	public Vector3 GetFocusPosition() {
		return dragTarget.position;
	}
	
	public void SetFocusPosition(Vector3 v) {
		dragTarget.position = v;
	}
	
	void Update () {
		
		if(!_inputEnabled) {
			return;
		}
		
		// Maps the distance to the range 0.25 to 0.75 so panning is faster when zoomed out: with
		// limits 25 and 500, a distance of 262.5 gives 0.5.
		float zoomFactor = (_smoothFollow.distance-minDistance)/(maxDistance-minDistance);
		zoomFactor /= 2; zoomFactor += 0.25f;
		
		if (Input.touchCount > 0) {
			_updateCount++;
			
			// A touch must last _updateWait frames before it moves anything; the count resets
			// whenever no finger is down.
			if (_updateCount < _updateWait) {
				return;
			}
			
			if (Input.touchCount == 1) {
	            Touch touch = Input.GetTouch(0);
	            if (touch.phase == TouchPhase.Moved) {
                    _xDelta = -touch.deltaPosition.x * factor * zoomFactor;
                    _yDelta = -touch.deltaPosition.y * factor * zoomFactor;
	            }
			} else {

	            Touch touch0 = Input.GetTouch(0);
	            Touch touch1 = Input.GetTouch(1);
	            
				Vector2 currDelta = touch0.position-touch1.position;
				// Each touch's position minus its deltaPosition gives last frame's spacing;
				// growing spacing makes _zDelta positive, which shortens the distance below.
				Vector2 prevDelta = (touch0.position-touch0.deltaPosition) - (touch1.position-touch1.deltaPosition);
	
				_zDelta = (currDelta.magnitude - prevDelta.magnitude) * factor;
				
				if (_smoothFollow.distance > minDistance && _smoothFollow.distance < maxDistance) {
					Vector2 point = Vector2.zero;
					point.x = Mathf.Min(touch0.position.x, touch1.position.x);
					point.x += Mathf.Abs(touch0.position.x-touch1.position.x)/2.0f;

					point.y = Mathf.Min(touch0.position.y, touch1.position.y);
					point.y += Mathf.Abs(touch0.position.y-touch1.position.y)/2.0f;
					
					Vector2 screenPoint = new Vector2(Screen.width,Screen.height);
					screenPoint /= 2.0f;
					
					// The midpoint becomes a value from -1 to 1 around the screen center: on
					// 1920x1080, a midpoint at (1440, 540) gives (0.5, 0), so spreading the
					// fingers pans right.
					Vector2 retPoint = point-screenPoint;
					retPoint.x /= screenPoint.x;
					retPoint.y /= screenPoint.y;
								
					_xDelta = retPoint.x*(currDelta.magnitude-prevDelta.magnitude)*factor;
					_yDelta = retPoint.y*(currDelta.magnitude-prevDelta.magnitude)*factor;
				} else {
					_xDelta = 0;
					_yDelta = 0;
				}
			}
			
            _panEnabled = true;

		} else {
			_updateCount = 0;
			_panEnabled = false;			
		}				

		float newX = dragTarget.position.x + _xDelta;
		float newY = dragTarget.position.y + _yDelta;
		// Each axis is checked separately; a step that would leave the bounds is dropped whole, so
		// the target can stop short of the edge.
		if(newX < _levelBounds.min.x || newX > _levelBounds.max.x) {
			_xDelta = 0f;
		}
		if(newY < _levelBounds.min.y || newY > _levelBounds.max.y) {
			_yDelta = 0f;
		}
						
		dragTarget.Translate(_xDelta, _yDelta, 0, Space.World);
		_xDelta *= 0.9f;
		_yDelta *= 0.9f;

		// The distance is clamped to the limits and kept in _distance so that SetEnabled(true) can
		// restore it.
		float newDistance = _smoothFollow.distance - _zDelta;
		if(newDistance <= minDistance) {
			_distance = minDistance;				
			_smoothFollow.distance = _distance;
		} else if (newDistance >= maxDistance) {
			_distance = maxDistance;
			_smoothFollow.distance = _distance;
		} else if (newDistance > minDistance && newDistance < maxDistance){
			_distance = newDistance;
			_smoothFollow.distance = _distance;						
		}
		
		_zDelta *= 0.9f;
	}
}
