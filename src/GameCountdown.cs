using UnityEngine;

/// <summary>
/// Counts 3, 2, 1, GO a second each in real time (play is paused meanwhile); at GO it resumes the
/// level and starts play, and GO stays up for one more second.
/// </summary>
public class GameCountdown : MonoBehaviour {
	
	public const float STEP = 1;
	
	public GameStateGUI gameState;
	public SpriteText countText;
	
	private float _startTime;
	private bool _counting;
	
	public void Activate() {
		gameObject.SetActiveRecursively(true);
		_startTime = Time.realtimeSinceStartup;
		_counting = true;
		CommonFunctions.LocalizeText(countText, "3");
	}
	
	public void SkipCountdown() {
		_counting = false;
	}
	
	public void Deactivate() {
		_counting = false;
		gameObject.SetActiveRecursively(false);
	}
	
	void Update() {
		int step = (int)((Time.realtimeSinceStartup - _startTime) / STEP);
		if(!_counting) {
			if(step > 3) {
				Deactivate();
			}
			return;
		}
		
		if(step < 3) {
			CommonFunctions.LocalizeText(countText, (3 - step).ToString());
			return;
		}
		
		CommonFunctions.LocalizeText(countText, Phrases.GO);
		_counting = false;
		LevelManager.Instance.Resume();
		gameState.GameStart();
	}
}
