using UnityEngine;

/// <summary>
/// The failure panel: FAILED with the failure sound, at once or after a short wait.
/// </summary>
public class GameFailure : GamePanel {
	
	public const float DELAY = 1.5f;
	
	private float _showTime;
	private bool _waiting;
	
	/// <summary>
	/// With a delay only this object is switched on, so that its Update shows the rest once the
	/// wait (in real time) is over.
	/// </summary>
	public void Begin(LevelData level, bool delay) {
		_waiting = delay;
		if(delay) {
			gameObject.active = true;
			_showTime = Time.realtimeSinceStartup + DELAY;
		} else {
			ShowFailed();
		}
	}
	
	private void ShowFailed() {
		_waiting = false;
		Show(Phrases.FAILED);
		AudioManager.Instance.PlayFailure();
	}
	
	void Update() {
		if(_waiting && Time.realtimeSinceStartup >= _showTime) {
			ShowFailed();
		}
	}
}
