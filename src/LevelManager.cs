using UnityEngine;

public class LevelManager : MonoBehaviour {
	
	public enum FailType {
		None = 0,
	}
	
	private static LevelManager _inst;
	public static LevelManager Instance {
		get { return _inst; }
	}
	
	public bool paused;
	public bool failed;
	public bool success;
	public FailType failType;
	
	void Awake() {
		_inst = this;
	}
	
	public void OnPause() {
	}
	
	public void ResetLevel() {
	}
	
	public Bounds GetLevelBounds() {
		return new Bounds();
	}
	
	public void ResetWeightlessTimer() {
	}
}
