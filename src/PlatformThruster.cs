/*
 * Forwards collisions on this thruster part to the linked Platform. Hard impacts ask it for a hit
 * sound, and touching anything but the crate resets the level's weightless timer.
 */
using UnityEngine;

public class PlatformThruster : MonoBehaviour {
	public Platform platform;
	
	private LevelManager _levelManager;
	
	private GameObject _crate;
	
	// Use this for initialization
	private void Start () {
		_levelManager = LevelManager.Instance;
	}
	
	// Update is called once per frame
	private void Update () {
		
	}
	
	// Impact
	private void OnCollisionEnter(Collision collision) {
		// The threshold here is 30, against 20 in Platform's own handler.
		if(collision.relativeVelocity.magnitude > 30) {
			platform.PlayHitSound(collision.relativeVelocity.magnitude);
		}
		
		if(_crate == null) {
			_crate = GameObject.Find("/Crate");
		}
		
		if(_crate != null) {
			if(collision.gameObject != _crate) {
				_levelManager.ResetWeightlessTimer();
			}
		}
	}
}
