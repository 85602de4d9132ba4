using UnityEngine;

/// <summary>
/// Runs one level in the Game scene: opens the current level's file into the null scene, pauses
/// and resumes play, fails the level when the platform or the crate leaves the level's bounds and
/// succeeds when the platform rests on the island with the crate inside. In any other scene (the
/// level editor) it stays inert.
/// </summary>
public class LevelManager : MonoBehaviour {
	
	public enum FailType {
		None = 0,
		PlatformOutOfBounds = 1,
		CrateOutOfBounds = 2,
	}
	
	// Room around the level's objects before the platform or the crate counts as gone.
	public const float BOUNDS_MARGIN = 40;
	// Below this speed, for REST_TIME seconds, the platform counts as at rest.
	public const float REST_SPEED = 1;
	public const float REST_TIME = 0.5f;
	// Seconds of flight with no thrust and no touch of anything but the crate that earn Weightless.
	public const float WEIGHTLESS_TIME = 3;
	
	private static LevelManager _inst;
	public static LevelManager Instance {
		get { return _inst; }
	}
	
	public GameStateGUI gameState;
	
	public bool paused;
	public bool failed;
	public bool success;
	public FailType failType;
	// Whether the crate has stayed in the platform the whole run.
	public bool perfection = true;
	
	private bool _inGame;
	private GameObject _start;
	private GameObject _island;
	private GameObject _platform;
	private GameObject _crate;
	private Bounds _bounds;
	private float _restTimer;
	private float _weightlessTimer;
	private bool _gotWeightless;
	private bool _crateSeen;
	
	private Triggerable[] _triggerables;
	private Explosive[] _explosives;
	
	void Awake() {
		_inst = this;
	}
	
	/// <summary>
	/// Explosives hide when they blow up, so they and the triggerables are cached here, while all
	/// of them are still active, for ResetLevel.
	/// </summary>
	void Start() {
		_inGame = !GlobalSettings.Instance.IsEditor();
		if(!_inGame) {
			return;
		}
		
		LevelFormat.OpenLevelResource(GlobalSettings.Instance.GetCurrentLevel().fileName);
		
		_start = GameObject.Find("/Start");
		_island = GameObject.Find("/Island");
		_platform = GameObject.Find("/Platform");
		_crate = GameObject.Find("/Crate");
		_triggerables = FindObjectsOfType(typeof(Triggerable)) as Triggerable[];
		_explosives = FindObjectsOfType(typeof(Explosive)) as Explosive[];
		
		_bounds = GetLevelBounds();
		_bounds.extents += new Vector3(BOUNDS_MARGIN, BOUNDS_MARGIN, 0);
		
		PlaceAtStart();
	}
	
	void OnDestroy() {
		Time.timeScale = 1;
	}
	
	public void OnPause() {
		Time.timeScale = 0;
		paused = true;
	}
	
	public void Resume() {
		Time.timeScale = 1;
		paused = false;
	}
	
	// The platform at the start point and the crate 5.2333 above it, both still.
	private void PlaceAtStart() {
		_platform.transform.rotation = Quaternion.identity;
		_platform.transform.position = _start.transform.position;
		_platform.rigidbody.velocity = Vector3.zero;
		_platform.rigidbody.angularVelocity = Vector3.zero;
		
		_crate.transform.rotation = Quaternion.identity;
		_crate.transform.position = _start.transform.position + new Vector3(0.0f, 5.2333f, 0.0f);
		_crate.rigidbody.velocity = Vector3.zero;
		_crate.rigidbody.angularVelocity = Vector3.zero;
	}
	
	public void ResetLevel() {
		PlaceAtStart();
		_platform.GetComponent<Platform>().Restart();
		
		foreach(Triggerable t in _triggerables) {
			t.Restart();
		}
		foreach(Explosive e in _explosives) {
			e.Reset();
		}
		
		failed = false;
		success = false;
		failType = FailType.None;
		perfection = true;
		_crateSeen = false;
		_restTimer = 0;
		_weightlessTimer = 0;
		_gotWeightless = false;
	}
	
	/// <summary>
	/// The box around the start point, the island and every collider of the level's objects.
	/// </summary>
	public Bounds GetLevelBounds() {
		Bounds bounds = new Bounds(GameObject.Find("/Start").transform.position, Vector3.zero);
		bounds.Encapsulate(GameObject.Find("/Island").collider.bounds);
		foreach(Collider c in GameObject.Find("/Level").GetComponentsInChildren<Collider>()) {
			bounds.Encapsulate(c.bounds);
		}
		return bounds;
	}
	
	public void ResetWeightlessTimer() {
		_weightlessTimer = 0;
	}
	
	private bool OutOfBounds(GameObject go) {
		Vector3 p = go.transform.position;
		return p.x < _bounds.min.x || p.x > _bounds.max.x || p.y < _bounds.min.y || p.y > _bounds.max.y;
	}
	
	private void Fail(FailType type) {
		failed = true;
		failType = type;
		gameState.OnFailure();
	}
	
	// Touching the island's top face (the platform's box pushed out of it lies flush on it).
	private bool OnIsland() {
		Bounds platform = _platform.collider.bounds;
		Bounds island = _island.collider.bounds;
		platform.extents += new Vector3(0.1f, 0.1f, 0);
		return platform.Intersects(island) && platform.center.y > island.max.y;
	}
	
	void Update() {
		if(!_inGame || paused || failed || success) {
			return;
		}
		
		if(OutOfBounds(_platform)) {
			Fail(FailType.PlatformOutOfBounds);
			return;
		}
		if(OutOfBounds(_crate)) {
			Fail(FailType.CrateOutOfBounds);
			return;
		}
		
		// The sensor reads false from a restart until the next physics step, so only a crate that
		// was seen inside and then is not counts as having left.
		Platform platform = _platform.GetComponent<Platform>();
		if(platform.CrateInside) {
			_crateSeen = true;
		} else if(_crateSeen) {
			perfection = false;
		}
		
		bool still = _platform.rigidbody.velocity.magnitude < REST_SPEED;
		if(still && platform.CrateInside && OnIsland()) {
			_restTimer += Time.deltaTime;
			if(_restTimer >= REST_TIME) {
				success = true;
				gameState.OnSuccess();
				return;
			}
		} else {
			_restTimer = 0;
		}
		
		// A platform at rest is held up by something, so the timer only runs while it moves.
		if(!still) {
			_weightlessTimer += Time.deltaTime;
		}
		if(_weightlessTimer >= WEIGHTLESS_TIME && !_gotWeightless) {
			_gotWeightless = true;
			AchievementManager.Instance.GetAchievement(AchievementConstants.Weightless).SetProgression(1);
		}
	}
}
