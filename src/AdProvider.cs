/*
 * Declares an ad provider contract: set a listener name, testing, location, anchor and birthday or
 * gender targeting, then request, cancel, show or hide ads, with the listener interface receiving
 * success or failure.
 */
using System;
using UnityEngine;

public interface AdMobListener
{
	void AdFailed(String errorMessage);
	void AdSucceeded();
}

public interface AdProvider
{
	void SetListenerName(String name);
	
	void SetTesting(bool testing);
	void SetUseLocation(bool useLocation);
	void SetAnchor(int anchor);
	void SetUseBirthday(bool enabled, int day, int month, int year);
	void SetUseGender(bool enabled, int gender);
	
	void RequestAd();
	void CancelAd();
	void ShowAd();
	void HideAd();
}
