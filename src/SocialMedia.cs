using UnityEngine;

public class SocialMedia
{
	// ENUMS
	
	public enum PlatformType
	{
	    UNDEFINED=0,
		NONE=1,
		OPEN_FEINT=2,
		GAME_CENTER=3
	}
	
	// SINGLETON
	private static ISocialMedia _inst;
	
	/// <summary>
	/// Lazily creates the Android implementation on first access from anywhere.
	/// </summary>
	public static ISocialMedia Instance{
		get{
			if( _inst == null ){
				// created this way, prior to Instance so that load level data has the Instance to call on
				_inst = new SocialMediaAndroid();
			}
	
			return _inst;
		}
	}

}
