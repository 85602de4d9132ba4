using UnityEngine;

public class GameIntro : MonoBehaviour {
	public void Activate(LevelData level) {
	}
	
	public void Deactivate() {
	}
}
