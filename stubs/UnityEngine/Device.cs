// Stand-ins for the device side: the iPhone settings and movie player, the Android bridge, and
// (at the end, outside the engine's namespace) the Google analytics plugin, which logs each event.
// `AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic("currentActivity")` is a
// stand-in activity that logs every call and answers the social and ad plugin calls as a
// signed-out player on a network that has no ad to fill (see Host for what a test may change).
using System;

namespace UnityEngine
{
	public enum iPhoneGeneration
	{
		Unknown,
		iPhone,
		iPhone3G,
		iPhone3GS,
		iPhone4,
		iPodTouch1Gen,
		iPodTouch2Gen,
		iPodTouch3Gen,
		iPodTouch4Gen,
		iPad1Gen,
	}

	public enum iPhoneMovieControlMode
	{
		Hidden,
	}

	public enum iPhoneMovieScalingMode
	{
		None,
	}

	public enum iPhoneKeyboardType
	{
	}

	public static class iPhoneSettings
	{
		public static string model { get { return "Stand-in"; } }
		public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
	}

	public static class iPhoneUtils
	{
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode, iPhoneMovieScalingMode scalingMode)
		{
			Debug.Log("PlayMovie " + path);
		}
	}

	public static class AndroidJNIHelper
	{
		public static bool debug;
	}

	public class AndroidJavaObject : IDisposable
	{
		public void Dispose()
		{
		}

		static string Describe(string method, object[] args)
		{
			string s = method + "(";
			for (int i = 0; i < args.Length; i++)
				s += (i > 0 ? ", " : string.Empty) + args[i];
			return s + ")";
		}

		public void Call(string method, params object[] args)
		{
			Debug.Log("Activity." + Describe(method, args));
			Activity.Answer(method, args);
		}

		public T Call<T>(string method, params object[] args)
		{
			Debug.Log("Activity." + Describe(method, args));
			object answer = Activity.Answer(method, args);
			return answer == null ? default(T) : (T)answer;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		string _className;

		public AndroidJavaClass(string className)
		{
			_className = className;
		}

		public T GetStatic<T>(string field)
		{
			if (_className == "com.unity3d.player.UnityPlayer" && field == "currentActivity")
				return (T)(object)new AndroidJavaObject();
			return default(T);
		}
	}

	// What the activity's plugins answer.
	internal static class Activity
	{
		public static bool online = true;
		public static bool adFill;
		static string _adListener = string.Empty;

		public static object Answer(string method, object[] args)
		{
			if (method == "initSocialMedia")
				Engine.Post("SocialMediaListener", "OnInitialize", string.Empty);
			else if (method == "isNetworkConnected")
				return online;
			else if (method == "isUserLoggedIn")
				return false;
			else if (method == "getUserName")
				return string.Empty;
			else if (method == "openDashboard")
			{
				Engine.Post("SocialMediaListener", "OnDashboardEvent", "True");
				Engine.Post("SocialMediaListener", "OnDashboardEvent", "False");
			}
			else if (method == "setListenerName")
				_adListener = (string)args[0];
			else if (method == "requestAd")
			{
				if (adFill)
					Engine.Post(_adListener, "AdSucceeded", string.Empty);
				else
					Engine.Post(_adListener, "AdFailed", "no_fill");
			}
			return null;
		}
	}
}

// Stand-in for the Google analytics plugin: every event goes to the log.
public class Google
{
	public static Google analytics = new Google();

	public void logEvent(string category, string action, string label, string value, int number)
	{
		UnityEngine.Debug.Log("Analytics " + category + " " + action + " " + label + " " + value + " " + number);
	}
}
