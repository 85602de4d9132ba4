/*
 * Calls a Java method named openAppStore on Unity's current Android activity, passing the lite
 * flag; it only works where Unity's Android bridge exists.
 */
using System.Security.Cryptography;
using System.IO.Compression;
using UnityEngine;


public class AppStore
{

	public AppStore ()
	{
	}

	public static void openAppStore(bool isLite)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
    				using (AndroidJavaObject jo1 = jc.GetStatic<AndroidJavaObject>("currentActivity")) 
    				{
        					jo1.Call("openAppStore", isLite);
        			}
        }
	}
}
