using UnityEngine;

/// <summary>
/// A block that blows up when the platform or the crate touches it: it pushes the bodies in range
/// away, plays the explosion and its smoke, counts towards achievement 12 and hides until Reset.
/// </summary>
public class Explosive : MonoBehaviour {
	public float explosionForce;
	public float explosionRadius;
	
	private bool _exploded;
	
	void OnCollisionEnter(Collision collision) {
		if (_exploded) {
			return;
		}
		
		if (collision.gameObject != GameObject.Find("/Platform") && collision.gameObject != GameObject.Find("/Crate")) {
			return;
		}
		
		_exploded = true;
		
		// AddExplosionForce leaves alone the bodies beyond the radius.
		foreach (Rigidbody body in FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[]) {
			body.AddExplosionForce(explosionForce, transform.position, explosionRadius);
		}
		
		AudioManager.Instance.PlayExplosion();
		GetComponentInChildren<SmokeScript>().Reset();
		Show(false);
		
		IAchievement achievement = AchievementManager.Instance.GetAchievement(AchievementConstants.BoomGoestheDynamite);
		achievement.SetProgression(achievement.currCount + 1);
	}
	
	public void Reset() {
		_exploded = false;
		Show(true);
	}
	
	// The block itself is hidden; the smoke on its child keeps playing.
	void Show(bool state) {
		renderer.enabled = state;
		collider.enabled = state;
	}
}
