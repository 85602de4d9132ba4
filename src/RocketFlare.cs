/*
 * Makes a flare flicker by adding a wobble to its starting tint and x scale each frame, while
 * holding its world rotation fixed.
 */
using UnityEngine;

public class RocketFlare : MonoBehaviour {
	private Color _flareColor;
	private Color _flareStartColor;
	private Vector3 _startingScale;
	
	private float _rocketTimer = 0;
	
	private Quaternion _myRotation = Quaternion.Euler (0, 0, 0);
	
	private void Start() {
		_flareColor = this.renderer.material.GetColor("_TintColor");
		_flareStartColor = this.renderer.material.GetColor("_TintColor");
		_startingScale = this.transform.localScale;
	}
	
	private void Update() {
		_rocketTimer += Time.deltaTime;
		
		// calc stays within about ±0.125, the sum of both amplitudes; at time 0 it is 0.075,
		// because cosine starts at 1.
		float calc = Mathf.Sin(_rocketTimer * 50) * 0.05f + Mathf.Cos(_rocketTimer * 175) * 0.075f;
		
		Color tColor = _flareColor;
		tColor.r = _flareStartColor.r + calc;
		tColor.g = _flareStartColor.g + calc;
		tColor.b = _flareStartColor.b + calc;

		tColor.a = _flareStartColor.a + calc * 0.125f;
		
		_flareColor = tColor;
		
		this.renderer.material.SetColor("_TintColor", tColor);
		this.transform.localScale = _startingScale + new Vector3 (calc * 0.15f, 0, 0);

		// Overwrites the world rotation each frame, so the flare never turns with whatever it is
		// attached to.
		this.transform.rotation = _myRotation;
	}
}
