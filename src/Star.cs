/*
 * Controls a star that Explode launches and gravity pulls down until attractionTimer elapses. Then
 * gravity is switched off and the Attraction script's pullForce takes over toward its target, and
 * the star hides once it touches that target. Restart returns it to the hidden, untriggered state.
 */
using UnityEngine;

public class Star : MonoBehaviour {
	public float explosionForce;
	public float attractionTimer;
	public float attractionForce;
	
	private Attraction _attractionScript;
	
	private Transform _target;
	
	private float _counter;
	
	private bool _triggered;
	
	private void Start() {
		_attractionScript = this.GetComponent("Attraction") as Attraction;
		_target = _attractionScript.pullTarget;
	}
	
	private void Update() {
		if (!_triggered) {
			_counter += Time.deltaTime;
			if (_counter >= attractionTimer) {
				_triggered = true;
				_attractionScript.pullForce = attractionForce;
				this.rigidbody.useGravity = false;
			}
		}
	}
	
	public void Explode(Vector3 pos, Vector3 offset) {
		this.gameObject.SetActiveRecursively(true);
		
		this.transform.position = pos + offset;
		this.transform.rotation = Quaternion.identity;
		
		this.rigidbody.velocity = new Vector3(0, 0, 0);
		this.rigidbody.angularVelocity = new Vector3(0, 0, 0);
		
		// The explosion is centred on pos, so offset sets the push direction; 50 is the explosion
		// radius.
		this.rigidbody.AddExplosionForce(explosionForce, pos, 50);
	}
	
	public void Restart() {
		_triggered = false;
		_counter = 0;
		_attractionScript.pullForce = 0;
		this.gameObject.SetActiveRecursively(false);
	}
	
	private void OnTriggerEnter(Collider other) {
		// Touches before the attraction starts are ignored.
		if(other == _target.collider && _triggered) {
			this.gameObject.SetActiveRecursively(false);
		}
	}
}
