using UnityEngine;

/// <summary>
/// Keeps its camera distance units in front of the target, easing toward it each frame.
/// </summary>
public class SmoothFollowCS : MonoBehaviour {
	
	public Transform target;
	public float distance = 100;
	public float damping = 5;
	
	private Vector3 WantedPosition() {
		return target.position - new Vector3(0, 0, distance);
	}
	
	public void Snap() {
		if(target != null) {
			transform.position = WantedPosition();
		}
	}
	
	void LateUpdate() {
		if(target == null) {
			return;
		}
		
		transform.position = Vector3.Lerp(transform.position, WantedPosition(), damping * Time.deltaTime);
	}
}
