/*
 * Pushes the platform or crate along the block's up axis while either stays inside its trigger,
 * with matching steam particles. When offTime is positive, the jet cycles between onTime seconds
 * on and offTime seconds off after an initial delay. The inherited _currentAction gates both
 * pushing and cycling, and Restart rebuilds every timer.
 */
using UnityEngine;

public class SteamBlock : Triggerable {
	public const float ENERGY_RATIO = 0.25f;
	
	public float strength = 1000;
	private float _size;
	public float onTime = 5;
	private bool _isActive = true;
	
	public float delay;
	public float offTime;
	
	private bool _toggleTime;
	private float _currTime;
	private float _currTimeLimit;
	private float _delayTimer;
	
	private GameObject _platform;
	private GameObject _crate;
	
	private ParticleEmitter _particles;
	
	private void Start () {
		_particles = this.transform.Find("Particle System").particleEmitter;
		
		BoxCollider boxCol = (BoxCollider)this.collider;
		if(boxCol != null) {
			// Particle lifetime scales with the collider height: a height of 20 gives maxEnergy 5
			// and minEnergy 4.5.
			_particles.maxEnergy = boxCol.size.y * ENERGY_RATIO;
			_particles.minEnergy = _particles.maxEnergy - (_particles.maxEnergy * 0.1f);
		}
		
		if(offTime > 0) {
			_toggleTime = true;
			_currTimeLimit = onTime;
		}
		
		// base.Start registers the block with its trigger and calls the overridden Restart, which
		// resets the timers and particles.
		base.Start();
		
		_particles.ClearParticles();
		
		if(_currentAction) {
			_particles.emit = true;
		}
	}
	
	private void Update () {
		if(LevelManager.Instance.paused) {
			return;
		}
		
		if(!_currentAction) {
			return;
		}
		
		if(!_toggleTime) {
			return;
		}
		
		_delayTimer += Time.deltaTime;
		// _delayTimer keeps growing after the delay has passed, so the delay holds back only the
		// first cycle after Restart.
		if(_delayTimer < delay) {
			return;
		}
		
		_currTime += Time.deltaTime;
		
		if(_currTime >= _currTimeLimit) {
			ToggleState();
		}
	}
	
	private void ToggleState() {
		if(_isActive) {
			_isActive = false;
			// Subtracting the phase length instead of zeroing keeps the overshoot: with onTime 5,
			// a frame that reaches 5.02 starts the off phase 0.02 seconds in.
			_currTime -= onTime;
			_currTimeLimit = offTime;
			
			_particles.emit = false;
		}else{
			_isActive = true;
			_currTime -= offTime;
			_currTimeLimit = onTime;
			
			_particles.emit = true;
			// Advances the emitter by offTime, so the jet reappears already filled instead of
			// starting empty.
			_particles.Simulate(offTime);
		}
	}
	
	public override void Restart() {
		if(_particles == null) {
			_particles = this.transform.Find("Particle System").particleEmitter;
		}
		
		_toggleTime = offTime > 0;
		_currTime = 0;
		_currTimeLimit = offTime > 0 ? onTime : 0;
		_delayTimer = 0;
		
		_isActive = true;
		
		_particles.ClearParticles();
		
		if(_currentAction) {
			_particles.emit = true;
		}
		
		// Pre-runs the emitter for onTime seconds, so steam is visible at once after a restart.
		_particles.Simulate(onTime);
	}
	
	private void OnTriggerStay(Collider other) {
		if(!_isActive) {
			return;
		}
		
		if(LevelManager.Instance.paused) {
			return;
		}
		
		if(!_currentAction) {
			return;
		}
		
		if(_platform == null) {
			_platform = GameObject.Find ("/Platform");
		}
		
		if(_crate == null) {
			_crate = GameObject.Find ("/Crate");
		}
		
		if(_platform != null || _crate != null) {
			if((_platform != null && other == _platform.collider) || (_crate != null && other == _crate.collider)) {
				// Force is applied at the body's bounds point nearest the block origin, so an
				// off-centre hit also adds torque.
				Vector3 pos = other.rigidbody.ClosestPointOnBounds(this.transform.position);
				other.attachedRigidbody.AddForceAtPosition(this.transform.up * strength, pos);
			}
		}
	}
	
	public bool isActive {
		get { return _isActive; }
	}
	
	/// <summary>
	/// Draws a translucent green box in the editor, shaped and placed to match the box collider.
	/// </summary>
	public void OnDrawGizmos() {
		BoxCollider bc = this.GetComponent<BoxCollider>();
		if (bc != null) {
			Gizmos.matrix = 
	            Matrix4x4.TRS(transform.position,transform.rotation,Vector3.one) *
	            Matrix4x4.TRS(bc.center * this.transform.lossyScale.x,Quaternion.identity,Vector3.one);
			
			Color col = Color.green;
			col.a = 0.1f;
			Gizmos.color = col;
			
			Vector3 scale = transform.lossyScale;
			scale.x *= bc.size.x;
			scale.y *= bc.size.y;
			scale.z *= bc.size.z;
			
			// Draw the box with scale
			Gizmos.DrawCube(Vector3.zero, scale);
			Gizmos.color = Color.white;
		}
	}

}
