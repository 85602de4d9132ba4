using UnityEngine;

public class GamePaused : MonoBehaviour {
	public void Initialize() {
	}
	
	public void Begin(LevelData level, string time) {
	}
}
