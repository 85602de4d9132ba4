using UnityEngine;

public class GameHUD : MonoBehaviour {
	public void Begin() {
	}
	
	public void Begin(bool restart) {
	}
	
	public void End() {
	}
	
	public float GetTime() {
		return 0;
	}
	
	public string GetTimeString() {
		return CommonFunctions.GenerateTimeString(GetTime());
	}
	
	public void RestartTimer() {
	}
}
