using UnityEngine;

public class GameCountdown : MonoBehaviour {
	public void Activate() {
	}
	
	public void SkipCountdown() {
	}
	
	public void Deactivate() {
	}
}
