/*
 * Passes each AdProvider call as a Java method call on the running Unity Android activity. The
 * activity is read once from UnityPlayer.currentActivity in the constructor and kept for all later
 * calls.
 */
using UnityEngine;

public class AndroidAdProvider : AdProvider {

	private AndroidJavaObject _activityObject;

	public AndroidAdProvider () {
		using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			_activityObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	public void SetListenerName (string name) {
		_activityObject.Call("setListenerName", name);
	}
	
	public void SetTesting (bool testing) {
		_activityObject.Call("setTesting", testing);
	}

	public void SetUseLocation (bool useLocation) {
		_activityObject.Call("setUseLocation", useLocation);
	}

	public void SetAnchor (int anchor) {
		// Only AdManager.TOP sends true; BOTTOM or any other anchor value sends false.
		_activityObject.Call("setAnchorTop", anchor == AdManager.TOP);
	}
		
	public void SetUseBirthday (bool enabled, int day, int month, int year) {
		_activityObject.Call("setUseBirthday", enabled, day, month, year);
	}
	
	public void SetUseGender (bool enabled, int gender) {
		// Gender crosses as a boolean that is true only for MALE, so FEMALE and any other value
		// both send false.
		_activityObject.Call("setUseGender", enabled, gender == AdManager.MALE);	
	}

	public void RequestAd () {
		_activityObject.Call("requestAd");
	}
	
	public void CancelAd () {
		_activityObject.Call("cancelAd");	
	}

	public void ShowAd () {
		_activityObject.Call("showAd");	
	}
	
	public void HideAd () {
		_activityObject.Call("hideAd");	
	}

}
