using UnityEngine;

/// <summary>
/// A block that moves through its keyframes, offsets from its start position and z rotation, while
/// its action is on. After the delay it moves to each key over that key's animTime; when looping it
/// goes from the last key back to the first over the first key's animTime.
/// </summary>
public class MovableBlock : Triggerable {
	
	// Linear is the only easing; any stored value eases linearly.
	public enum EasingFunction {
		Linear = 0,
	}
	
	public BlockKeyframe[] keyframes = new BlockKeyframe[0];
	public bool animLoop;
	public float delay;
	
	private Vector3 _startPos;
	private float _startRot;
	private int _key;
	private float _keyTime;
	private float _delayTimer;
	
	// Where the block stands when it is made is its start, unless SetStartParams says otherwise.
	void Awake() {
		SetStartParams(transform.localPosition, transform.localEulerAngles.z);
	}
	
	public void SetStartParams(Vector3 pos, float rotZ) {
		_startPos = pos;
		_startRot = rotZ;
	}
	
	public override void Restart() {
		base.Restart();
		_key = 1;
		_keyTime = 0;
		_delayTimer = 0;
		transform.localPosition = _startPos;
		transform.localRotation = Quaternion.Euler(0, 0, _startRot);
	}
	
	void FixedUpdate() {
		if (LevelManager.Instance.paused || !_currentAction || _key >= keyframes.Length) {
			return;
		}
		
		_delayTimer += Time.deltaTime;
		if (_delayTimer < delay) {
			return;
		}
		
		BlockKeyframe from = keyframes[(_key + keyframes.Length - 1) % keyframes.Length];
		BlockKeyframe to = keyframes[_key];
		_keyTime += Time.deltaTime;
		float t = to.animTime > 0 ? Mathf.Clamp01(_keyTime / to.animTime) : 1;
		transform.localPosition = _startPos + Vector3.Lerp(from.pos, to.pos, t);
		transform.localRotation = Quaternion.Euler(0, 0, _startRot + Mathf.Lerp(from.rot, to.rot, t));
		
		if (t >= 1) {
			_keyTime = 0;
			_key++;
			if (_key == keyframes.Length && animLoop) {
				_key = 0;
			}
		}
	}
}
