using UnityEngine;

/// <summary>
/// The in-play HUD: the level timer and the pause button (wired to GameStateGUI.PauseGame in the
/// scene). The timer counts scaled time, so it stands still while play is paused.
/// </summary>
public class GameHUD : MonoBehaviour {
	
	public SpriteText timeText;
	
	private float _time;
	
	public void Begin() {
		Begin(false);
	}
	
	public void Begin(bool restart) {
		gameObject.SetActiveRecursively(true);
		if(restart) {
			RestartTimer();
		}
		timeText.Text = GetTimeString();
	}
	
	public void End() {
		gameObject.SetActiveRecursively(false);
	}
	
	public float GetTime() {
		return _time;
	}
	
	public string GetTimeString() {
		return CommonFunctions.GenerateTimeString(GetTime());
	}
	
	public void RestartTimer() {
		_time = 0;
	}
	
	void Update() {
		_time += Time.deltaTime;
		timeText.Text = GetTimeString();
	}
}
