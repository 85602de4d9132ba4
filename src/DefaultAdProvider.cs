/*
 * AdProvider whose every method does nothing; AdManager uses it in the editor, so ad calls there
 * have no effect.
 */
using UnityEngine;

public class DefaultAdProvider : AdProvider {

	public DefaultAdProvider () {
	}
	
	public void SetListenerName (string name) {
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
	}
	
	public void CancelAd () {
	}	

	public void ShowAd () {
	}
	
	public void HideAd () {
	}
	
}
