/*
 * AdProvider that logs each call. On RequestAd it finds the GameObject named by the listener name
 * and sends it AdFailed or AdSucceeded, chosen at random with about even odds.
 */
using UnityEngine;

public class TestAdProvider : AdProvider {

	private string _listenerName;

	public TestAdProvider () {
	}

	public void SetListenerName (string name) {
		_listenerName = name;
	}
	
	public void SetTesting (bool testing) {
	}

	public void SetUseLocation (bool useLocation) {
	}

	public void SetAnchor (int anchor) {
	}

	public void SetUseBirthday (bool enabled, int day, int month, int year) {
	}
	
	public void SetUseGender(bool enabled, int gender) {
	}

	public void RequestAd () {
		Debug.Log("Requesting ad");
		// If no object with that name is found, no message is sent.
		GameObject listener = GameObject.Find(_listenerName);
		if(listener != null) {
			if(Random.value > 0.5f) {
				Debug.Log("Ad request failed");
				listener.SendMessage("AdFailed", "generic error");
			} else {
				Debug.Log("Ad request succeeded");
				listener.SendMessage("AdSucceeded");
			}
		}
	}
	
	public void CancelAd () {
		Debug.Log("Ad canceled");
	}	

	public void ShowAd () {
		Debug.Log("Ad shown");
	}
	
	public void HideAd () {
		Debug.Log("Ad hidden");
	}
	
}
