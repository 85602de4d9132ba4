/*
 * Tracks whether the object at the root path /Crate is inside this trigger: enter and stay set the
 * flag, exit clears it, and Restart clears it until the next trigger callback.
 */
using UnityEngine;

/// <summary>
/// Trigger inside the platform that tells whether the crate is in it.
/// </summary>
public class CrateSensor : MonoBehaviour {
	
	private GameObject _crate;
	private bool _crateInside;
	
	public bool CrateInside {
		get { return _crateInside; }
	}
	
	public void Restart() {
		_crateInside = false;
	}
	
	/// <summary>
	/// The lookup is cached once found and retried while no crate exists.
	/// </summary>
	private bool IsCrate(Collider other) {
		if(_crate == null) {
			_crate = GameObject.Find("/Crate");
		}
		return _crate != null && other.gameObject == _crate;
	}
	
	private void OnTriggerEnter(Collider other) {
		if(IsCrate(other)) {
			_crateInside = true;
		}
	}
	
	private void OnTriggerStay(Collider other) {
		if(IsCrate(other)) {
			_crateInside = true;
		}
	}
	
	private void OnTriggerExit(Collider other) {
		if(IsCrate(other)) {
			_crateInside = false;
		}
	}
}
