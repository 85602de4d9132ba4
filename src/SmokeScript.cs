using UnityEngine;
using System.Collections.Generic;

public class SmokeScript : MonoBehaviour {

	private ParticleEmitter emitter; 	// The emitter
	private int emitOffCounter; 	// Countdown to emit off
	
	// Mini emitters for different trails
	private struct MiniEmitter {
		public Vector3 position; // how far from the master emitter
		public Vector3 direction; // which way it's going
		public float time; // how much time it's got to live
		public float size; // start size
		public float shrink; // how fast it will wink to nil
		public float particlesPerSecond; // how much particles it makes
		public bool active; // does it work?
	} 
	
	// Some parameters
	public int NumberOfTrails = 5;
	public float TrailTimeMin = 0.5f;
	public float TrailTimeMax = 1.0f;
	public float TrailSpeed = 1.0f;
	public float TrailStartSize = 3f;
	public float ParticlesPerTrail = 100;
	public float TrailGravity = 0.01f;
	
	// Mini emitter store
	List<MiniEmitter> trails;
	
	void Start () {
		emitter = GetComponent<ParticleEmitter> ();
		trails = new List<MiniEmitter> (); 
		// Start calls Reset to fill the trails, then turns emission and every trail off. Nothing
		// is emitted until Reset is called again.
		for (int loop = 0; loop<NumberOfTrails; loop ++) {
			trails.Add (new MiniEmitter ());
		}
		Reset ();
		
		// no emit initially
		emitOffCounter = 0;
		emitter.emit = false;
		
		// no miniemitter initially
		for (int loop = 0; loop<trails.Count; loop ++) {
			MiniEmitter tempVal = trails [loop];
			tempVal.active = false;
			trails[loop] = tempVal;
		}
		
	}
	
	void Update () {
		// Advance the active trails and emit particles along them
		for (int loop = 0; loop<trails.Count; loop ++) {
			MiniEmitter tempVal = trails [loop];
			if (tempVal.active) {
				Vector3 oldPosition = tempVal.position;
				tempVal.time -= Time.deltaTime;
				// Direction is added once per frame, not scaled by time, so trail speed depends on
				// frame rate.
				tempVal.position += tempVal.direction;
				tempVal.direction += Vector3.down*TrailGravity;
				tempVal.size -= tempVal.shrink*Time.deltaTime;

				// Rounding up gives at least one particle per frame. Example: 100 particles over
				// 0.5 s is 200 per second, so a 0.016 s frame gives 4.
				int iterations = (int) Mathf.Ceil (tempVal.particlesPerSecond * Time.deltaTime);
				float frag = 1.0f / iterations;

				for (int i = 0; i < iterations; i++) {
					// Particles are spread between the old and new position so fast trails leave
					// no gaps.
					float t = i * frag;
					emitter.Emit (transform.position + Vector3.Lerp (oldPosition, tempVal.position, t), Random.onUnitSphere * tempVal.size, 
						      		tempVal.size, Random.Range (emitter.minEnergy*0.5f, emitter.maxEnergy*2), 
						      		Color.white, 0, Random.Range(-emitter.rndAngularVelocity, emitter.rndAngularVelocity));
				}
					
					
				if (tempVal.time <= 0) {
					tempVal.active = false;
				}
			}
			trails[loop] = tempVal;
		}
		
		// Reserve. Emit means more overhead. Shutting off when appropriate for optimization.
		if (emitOffCounter > 2) {
			emitter.emit = false;
		}
		emitOffCounter ++;
	}
	
	
	// Restart the smoke with fresh random trails
	public void Reset () {
		emitter.emit = true;
		emitOffCounter = 0;
		
		for (int loop = 0; loop<trails.Count; loop ++) {
			MiniEmitter tempVal = trails [loop];
			tempVal.position = Vector3.zero;
			tempVal.direction = Random.onUnitSphere*TrailSpeed;
			// z is kept non-negative, so trails never head backwards along z.
			tempVal.direction.z = Mathf.Abs (tempVal.direction.z);
			tempVal.time = Random.Range (TrailTimeMin, TrailTimeMax);
			tempVal.size = TrailStartSize;
			// Shrink rate and particle rate come from the lifetime. Size reaches zero as time runs
			// out, and each trail makes about ParticlesPerTrail particles.
			tempVal.shrink = tempVal.size / tempVal.time;
			tempVal.particlesPerSecond = ParticlesPerTrail / tempVal.time;
			tempVal.active = true;
			trails[loop] = tempVal;
		}
	}
}
