using UnityEngine;

public class Explosive : MonoBehaviour {
	public float explosionForce;
	public float explosionRadius;
	
	public void Reset() {
	}
}
