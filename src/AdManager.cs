/*
 * Lazily created singleton that fronts an AdProvider, using DefaultAdProvider in the editor and
 * AndroidAdProvider on any other platform. Each configuration property stores its value and
 * forwards it to the provider at once. RequestAd, CancelAd, ShowAd and HideAd reach the provider
 * only while enabled. Requests and shows also record Time.realtimeSinceStartup, and RequestAge and
 * ShowAge are measured from those times.
 */
using UnityEngine;

/**
 * For Android banner ad display, see:
 *   http://code.google.com/mobile/ads/docs/android/banner.html
 */
public class AdManager {

	private AdProvider _provider;
	private string _listenerName = string.Empty;
	private bool _enabled = true;
	private bool _testing = false;
	private bool _useLocation = false;
	private int _anchor = BOTTOM;
	
	public const string ERROR_UNKNOWN = "unknown";
	public const string ERROR_INTERNAL = "internal_error";
	public const string ERROR_INVALID_REQUEST = "invalid_request";
	public const string ERROR_NETWORK = "network_error";
	public const string ERROR_NO_FILL = "no_fill";
	
	public const int TOP = 0;
	public const int BOTTOM = 1;
	
	public const int MALE = 2;
	public const int FEMALE = 3;
	
	public const float SHOW_AGE = 5;
	public const float STALE_AGE = 30;

	private float _lastShowTime = -1;
	private float _lastRequestTime = -1;
	
	private bool _visible;
	public bool adAvailable = false;
	
	private AdManager() {
		if(Application.isEditor) {
			_provider = new DefaultAdProvider();
		} else {
			_provider = new AndroidAdProvider();
		}
	}
	
	private static AdManager _inst = null;
	public static AdManager Instance {
		get {
			if (_inst == null) {
				_inst = new AdManager();
			}
			return _inst;
		}
	}
	
	public string ListenerName {
		get {
			return _listenerName;
		}
		set {
			_listenerName = value;
			_provider.SetListenerName(_listenerName);
		}
	}
	
	public bool Testing {
		get {
			return _testing;
		}
		set {
			_testing = value;
			_provider.SetTesting(_testing);
		}
	}
	
	public bool UseLocation {
		get {
			return _useLocation;
		}
		set {
			_useLocation = value;
			_provider.SetUseLocation(_useLocation);
		}
	}
	
	public bool Enabled {
		get {
			return _enabled;
		}
		set {
			// Hide and cancel run before _enabled changes because both are skipped once it is
			// false; clearing the flag first would leave an ad showing and a request pending.
			if (!value) {
				HideAd();	// hide any ad that might already be showing
				CancelAd();	// halt any pending ad request
			}
			_enabled = value;
		}
	}
	
	public int Anchor {
		get {
			return _anchor;
		}
		set {
			_anchor = value;
			// The provider receives the raw value; AndroidAdProvider treats anything other than
			// TOP as not top.
			_provider.SetAnchor(_anchor);
		}
	}

	public void RequestAd () {
		if(_enabled) {
			_provider.RequestAd();
			_lastRequestTime = Time.realtimeSinceStartup;
		}
	}
	
	public void CancelAd () {
		if(_enabled) {
			_provider.CancelAd();
		}
	}
	
	public void ShowAd() {
		if(_enabled) {
			_provider.ShowAd();
			_lastShowTime = Time.realtimeSinceStartup;
			_visible = true;
		}
	}
	
	public void HideAd() {
		if(_enabled) {
			_provider.HideAd();
			_visible = false;
		}
	}
	
	public float ShowAge {
		get {
			// Before the first ShowAd the stored time is -1, so at 10 seconds of run time this
			// returns 11; RequestAge behaves the same way before the first request.
			return Time.realtimeSinceStartup-_lastShowTime;
		}
	}
	
	public float RequestAge {
		get {
			return Time.realtimeSinceStartup-_lastRequestTime;
		}
	}
	
	public bool Visible {
		get {
			return _visible;
		}
	}
		
}
