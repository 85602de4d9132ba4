/*
 * Each physics step pushes this object's rigidbody toward pullTarget with a force scaled by
 * pullForce.
 */
using UnityEngine;

public class Attraction : MonoBehaviour
{
	public Transform pullTarget;
    public float pullForce = 100;
	
	private Rigidbody _rb;

	void Start () {	
		_rb = rigidbody;
	}
	
	void FixedUpdate () {
		Vector3 direction = pullTarget.position - _rb.position;
		direction.Normalize();
	    _rb.AddForce(direction * pullForce * (1 / direction.sqrMagnitude));
	}
}
