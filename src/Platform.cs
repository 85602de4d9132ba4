using UnityEngine;

// The ship's main script.
public class Platform : MonoBehaviour {
	// Whether the platform will slow down its rotation when using the left
	// and right "thrusters" (small boosters on both ends of the platform).
	public bool dampenRotation = true;
	// The rotation dampening to apply while thrusting left & right.
	public float rotationDampening = 8;
	// Whether to show the flare decals.
	private bool _showFlare = true;
	// Used for restoring the rotation drag to what it was while thrusting.
	private float _oldDampening = 0.025f;
	
	// The interval (in seconds) between rotation samples used for flip detection.
	public const float ROTATION_SAMPLES = 0.25f;
	// The accumulated rotation that registers as a flip.
	public const float FLIP_LIMIT = 300;
	
	// The force with which to push the ship (by its "thrusters").
	public float thrustForce;
	// The position offset of the thrusters used for applying thrust.
	public float thrustOffset;
	
	// The materials to use for the "thrusters" (small boosters on both ends of
	// the platform).
	public Material thrusterMaterial1;
	public Material thrusterMaterial2;
	
	// The individual decals that make up the "thrusters".
	public GameObject leftBackDecal;
	public GameObject leftFrontDecal;
	public GameObject rightBackDecal;
	public GameObject rightFrontDecal;
	
	// The rockets' "flares".
	public MeshRenderer leftRocketDecalRenderer;
	public MeshRenderer rightRocketDecalRenderer;
	
	// The thrusters' mesh renderers.
	private MeshRenderer leftThrusterDecalRenderer;
	private MeshRenderer rightThrusterDecalRenderer;
	
	// The script that causes the "flickering".
	private Thruster thrusterFlicker;
	
	// The impact sounds.
	public AudioClip[] platformHits;
	public AudioSource hitsAudioSource;
	// The thruster sounds.
	public AudioSource leftAudioSource;
	public AudioSource rightAudioSource;
	
	// Sensor that detects whether the crate is inside of the platform.
	public CrateSensor crateSensor;
	
	private Rigidbody _rb;
	// The position of the left or right thruster (decals).
	private Vector3 _thrustPos;
	// The thrusting state for each thruster.
	private bool _thrustLeft;
	private bool _thrustRight;
	
	// Whether the platform is "inverted" (left & right swapped).
	private bool _inverted;
	
	// The thruster dampening state.
	private bool _dampened;
	// Whether the ship rolled (flipped sideways).
	private bool _rolled;
	// Sample timer for rolling detection.
	private float _sampleTimer;
	// The maximum velocity the ship reached.
	private float _maxVelocity;
	// Whether Punch It was acquired.
	private bool _gotPunchIt;
	// Velocity limit required for acquiring Punch It.
	public const float PUNCHIT_LIMIT = 250;
	
	// Impact sounds timer.
	private float _hitSoundTimer = 0.5f;
	
	// The level manager.
	private LevelManager _levelManager;
	
	// Rotation snapshots.
	private float[] _rotations = new float[8];
	// Crate snapshots.
	private bool[] _crateInside = new bool[8];
	
	// The crate.
	private GameObject _crate;
	
	/// <summary>
	/// Builds one combined mesh per side from the back and front decals, so each side draws through
	/// a single renderer.
	/// </summary>
	private void Start() {
		_rb = this.rigidbody;
		
		_thrustPos = Vector3.zero;
		
		_inverted = UserData.Instance.GetBoolOption("OPTION_INVERTED");
		_levelManager = LevelManager.Instance;
		
		_thrustLeft = false;
		_thrustRight = false;
		
		// Initialize the thrusters' decals.
		
		GameObject go = GameObject.Find("/Platform/ThrusterLeftDecal");
		
		if(go == null) {
			go = new GameObject("ThrusterLeftDecal");
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
		}
		
		MeshFilter mf = go.GetComponent<MeshFilter>();
		// The decal meshes are baked with their world transforms as they are at this moment, and
		// only then parented to the platform.
		mf.mesh = new Mesh();
		CombineInstance[] ci;
		
		ci = new CombineInstance[2];
		ci[0].mesh = leftBackDecal.GetComponent<MeshFilter>().mesh;
		ci[0].transform = leftBackDecal.transform.localToWorldMatrix;
		ci[1].mesh = leftFrontDecal.GetComponent<MeshFilter>().mesh;
		ci[1].transform = leftFrontDecal.transform.localToWorldMatrix;
		
		mf.mesh.CombineMeshes(ci);
		mf.mesh.RecalculateBounds();
		
		go.transform.parent = this.transform;
		
		leftThrusterDecalRenderer = go.GetComponent<MeshRenderer>();
		leftThrusterDecalRenderer.material = thrusterMaterial1;
		
		
		go = GameObject.Find("/Platform/ThrusterRightDecal");
		
		if(go == null) {
			go = new GameObject("ThrusterRightDecal");
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
		}
		
		mf = go.GetComponent<MeshFilter>();
		mf.mesh = new Mesh();
		
		// Reuses the two-slot array from the left side; both slots are overwritten before the
		// second combine.
		ci[0].mesh = rightBackDecal.GetComponent<MeshFilter>().mesh;
		ci[0].transform = rightBackDecal.transform.localToWorldMatrix;
		ci[1].mesh = rightFrontDecal.GetComponent<MeshFilter>().mesh;
		ci[1].transform = rightFrontDecal.transform.localToWorldMatrix;
		
		mf.mesh.CombineMeshes(ci);
		mf.mesh.RecalculateBounds();
		
		go.transform.parent = this.transform;
		
		rightThrusterDecalRenderer = go.GetComponent<MeshRenderer>();
		rightThrusterDecalRenderer.material = thrusterMaterial2;
		
		thrusterFlicker = this.GetComponent<Thruster>();
		thrusterFlicker.meshRenderer1 = leftThrusterDecalRenderer;
		thrusterFlicker.meshRenderer2 = rightThrusterDecalRenderer;
		
		// Disable the rendering of all decals.
		
		leftBackDecal.SetActiveRecursively(false);
		leftFrontDecal.SetActiveRecursively(false);
		rightBackDecal.SetActiveRecursively(false);
		rightFrontDecal.SetActiveRecursively(false);
		
		leftThrusterDecalRenderer.enabled = false;
		rightThrusterDecalRenderer.enabled = false;
		leftRocketDecalRenderer.enabled = false;
		rightRocketDecalRenderer.enabled = false;
		
		// Rocket flares are shown only at display quality above 1.
		_showFlare = UserData.Instance.GetIntOption("DISPLAY_QUALITY") > 1;
		
		_hitSoundTimer = 0.5f;
		
		_rolled = false;
		_sampleTimer = 0;
		for(int i = 0; i < _rotations.Length; i++) {
			_rotations[i] = 0;
		}
		for(int i = 0; i < _crateInside.Length; i++) {
			_crateInside[i] = false;
		}
		
		// The lowest quality uses discrete collision detection, which costs less than continuous.
		if(UserData.Instance.GetIntOption("DISPLAY_QUALITY") == 1) {
			rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		}else{
			rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		}
	}
	
	public void Restart() {
		_gotPunchIt = false;
		_maxVelocity = 0;
		_rolled = false;
		_sampleTimer = 0;
		for(int i = 0; i < _rotations.Length; i++) {
			_rotations[i] = 0;
		}
		for(int i = 0; i < _crateInside.Length; i++) {
			_crateInside[i] = false;
		}
		
		crateSensor.Restart();
	}
	
	// Whether the platform rolled (flipped).
	public bool Rolled {
		get { return _rolled; }
	}
	
	// Maximum velocity the platform reached.
	public float MaxVelocity {
		get { return _maxVelocity; }
	}
	
	public bool CrateInside {
		get { return this.crateSensor.CrateInside; }
	}
	
	/// <summary>
	/// Renderers, audio and thrust flags are cleared every frame, so they stay on only while input
	/// is held. On pause, fail or success everything stays off.
	/// </summary>
	private void Update() {
		leftThrusterDecalRenderer.enabled = false;
		rightThrusterDecalRenderer.enabled = false;
		leftRocketDecalRenderer.enabled = false;
		rightRocketDecalRenderer.enabled = false;
		
		leftAudioSource.Pause();
		rightAudioSource.Pause();
		
		_thrustLeft = false;
		_thrustRight = false;
		
		if(_levelManager.paused || _levelManager.failed || _levelManager.success) {
			return;
		}
		
		if(Input.GetKey(KeyCode.RightArrow)) {
			if (!_inverted) {
				_thrustRight = true;
			} else {
				_thrustLeft = true;
			}
		}
		
		if(Input.GetKey(KeyCode.LeftArrow)) {
			if (!_inverted) {
				_thrustLeft = true;
			} else {
				_thrustRight = true;
			}
		}
		
		// A touch on the left half of the screen counts as left and on the right half as right.
		// Several touches can set both flags at once.
		if(Input.touchCount > 0) {
			for(int i=0;i<Input.touchCount;i++) {
				Touch myTouch = Input.GetTouch(i);
				// See if finger is on left side or right side of screen
				if(myTouch.position.x < Screen.width/2) {
					if (!_inverted) {
						_thrustLeft = true;
					} else {
						_thrustRight = true;
					}
				} else {
					if (!_inverted) {
						_thrustRight = true;
					} else {
						_thrustLeft = true;
					}
				}
			}
		}
		
		if (_thrustLeft || _thrustRight) {
			_levelManager.ResetWeightlessTimer();
			// Right thrust lights the left decal and flare but plays the right audio source. Left
			// thrust does the opposite.
			if(_thrustRight) {
				leftThrusterDecalRenderer.enabled = true;
				if (_showFlare) {
					leftRocketDecalRenderer.enabled = true;
				}
				
				rightAudioSource.Play();
			}
			if (_thrustLeft) {
				rightThrusterDecalRenderer.enabled = true;
				if (_showFlare) {
					rightRocketDecalRenderer.enabled = true;
				}
				
				leftAudioSource.Play();
			}
		}
		
		_hitSoundTimer -= Time.deltaTime;
		
		// Determine the maximum velocity.
		_maxVelocity = Mathf.Max(_maxVelocity, this.rigidbody.velocity.magnitude);
		
		// The achievement is granted once per run. Restart clears the flag.
		if(_maxVelocity >= PUNCHIT_LIMIT && !_gotPunchIt) {
			_gotPunchIt = true;
			
			AchievementManager.Instance.GetAchievement(AchievementConstants.PunchitChewy).SetProgression(1);
		}
		
		// Every 0.25 s the last 8 z-angles are shifted into a window covering 1.75 s. The 7
		// wrapped differences are summed, and a total of at least 300 degrees counts as a roll.
		// Example: 7 steps of 45 degrees give 315.
		if(!_rolled) {
			_sampleTimer += Time.deltaTime;
			
			if(_sampleTimer >= ROTATION_SAMPLES) {
				
				for(int i = 0; i < _rotations.Length-1; i++) {
					_rotations[i] = _rotations[i+1];
				}
				
				_rotations[_rotations.Length-1] = transform.rotation.eulerAngles.z;
				
				for(int i = 0; i < _crateInside.Length-1; i++) {
					_crateInside[i] = _crateInside[i+1];
				}
				
				_crateInside[_crateInside.Length-1] = crateSensor.CrateInside;
				
				float rotation = 0;
				float lastRotation = _rotations[0];
				for(int i = 1; i < _rotations.Length; i++) {
					// DeltaAngle wraps each step into -180..180. A turn of more than 180 degrees
					// between two samples is counted short or backwards.
					rotation += Mathf.DeltaAngle(lastRotation, _rotations[i]);
					lastRotation = _rotations[i];
					
					if(Mathf.Abs(rotation) >= FLIP_LIMIT) {
						break;
					}
				}
				
				if(Mathf.Abs(rotation) >= FLIP_LIMIT) {
					_rolled = true;
				}
				
				// Resetting to 0 drops any time past the interval, so samples can drift slightly
				// later than every 0.25 s.
				_sampleTimer = 0;
			}
		}
	}
	
	private void FixedUpdate () {
		// Inside FixedUpdate, Time.deltaTime is the fixed step, so the force per step scales with
		// that step.
		float ThrusterPower = thrustForce * 100 * Time.deltaTime;
		
		// Drag from the previous step is restored first, so dampening lasts only while both
		// thrusters fire.
		if(_dampened) {
			_rb.angularDrag = _oldDampening;
			_dampened = false;
		}
		
		if (_thrustLeft || _thrustRight) {
			if(_thrustLeft && _thrustRight && dampenRotation) {
				// The drag was restored just above, so the saved value is always the undampened
				// one.
				_oldDampening = _rb.angularDrag;
				_rb.angularDrag = rotationDampening;
				_dampened = true;
			}
			
			if(_thrustRight) {
				// Upward force at an offset from the centre tilts the platform away from that
				// side.
				_thrustPos = this.transform.position + (this.transform.right * thrustOffset);
				_rb.AddForceAtPosition(this.transform.up * ThrusterPower, _thrustPos);
			}
			if(_thrustLeft) {
				_thrustPos = this.transform.position - (this.transform.right * thrustOffset);
				_rb.AddForceAtPosition(this.transform.up * ThrusterPower, _thrustPos);
			}
		}
	}
	
	// Impact sound, also called by PlatformThruster
	public void PlayHitSound(float mag) {
		// Hits play at most once every 0.5 s. Volume example: magnitude 20 gives 0, 35 gives 0.5,
		// and 50 or more gives 1.
		if(_hitSoundTimer <= 0) {
			hitsAudioSource.PlayOneShot(platformHits[Random.Range(0, platformHits.Length)], Mathf.Clamp01((mag - 20) / 30));
			_hitSoundTimer = 0.5f;
		}
	}

	// Impact
	private void OnCollisionEnter(Collision collision) {
		// Only impacts faster than 20 make a sound.
		if(collision.relativeVelocity.magnitude > 20) {
			PlayHitSound(collision.relativeVelocity.magnitude);
		}
		
		// The crate is looked up lazily by name. Any collision with something other than the crate
		// resets the weightless timer.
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
