using UnityEngine;

public class GameFailure : MonoBehaviour {
	public void Begin(LevelData level, bool delay) {
	}
	
	public void Deactivate() {
	}
}
