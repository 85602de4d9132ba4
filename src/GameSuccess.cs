using UnityEngine;

public class GameSuccess : MonoBehaviour {
	public void InitAnimations() {
	}
	
	public void Activate(LevelData level, float time) {
	}
	
	public void Deactivate() {
	}
}
