/*
 * Tracks one level's best time and perfection flag in PlayerPrefs, keyed by a UserData prefix plus
 * the level id, and derives a 0 to 3 star count from the gold and silver thresholds. LoadVariables
 * reads the keys, SetScore writes improvements and Clear deletes them. SyncLocalData merges values
 * stored under the separate local prefixes into the main keys. Each of these ends by recomputing
 * stars through Update.
 */
using UnityEngine;

public class UserDataLevel
{
    public const float MAX_TIME = 99999.0f;
    string _id;

    public float time = 9999.9f;
    public bool perfection;
    public int starCount;
    public bool isComplete;
    public bool isUnlocked;

    float _goldTime;
    float _silverTime;
    
    public UserDataLevel( string id, float goldTime, float silverTime )
    {
        _id = id;
        _goldTime = goldTime;
        _silverTime = silverTime;

        LoadVariables();
        Update();
    }

    /// <summary>
    /// Resets memory only; PlayerPrefs and perfection are left as they are.
    /// </summary>
    public void Reset()
    {
        time = MAX_TIME;
        isComplete = false;
        isUnlocked = false;
        starCount = 0;
    }

    public void LoadVariables()
    {
        // A stored time is what marks the level complete. The perfection key is read only when a
        // time exists, and if that key is missing, perfection keeps its earlier value.
        if ( PlayerPrefs.HasKey( UserData.LevelTimePrefix + _id ) )
        {
            isComplete = true;
            time = PlayerPrefs.GetFloat( UserData.LevelTimePrefix + _id );

            if ( PlayerPrefs.HasKey( UserData.LevelPerfPrefix + _id ) )
            {
                if ( PlayerPrefs.GetInt( UserData.LevelPerfPrefix + _id ) == 0 )
                {
                    perfection = false;
                }
                else
                {
                    perfection = true;
                }
            }
        }
        else
        {
            isComplete = false;
            time = MAX_TIME;
            perfection = false;
        }

        Update();
    }

    public bool SetScore( float newTime, bool newPerfection )
    {
        isComplete = true;
        bool result = false;

        // Only a strictly lower time counts: an equal time is not saved, and the method returns
        // false.
        if ( newTime < time )
        {
            result = true;
            time = newTime;
            PlayerPrefs.SetFloat( UserData.LevelTimePrefix + _id, time );
        }

        // A score can set perfection but never clear it.
        if ( newPerfection )
        {
            perfection = newPerfection;
            PlayerPrefs.SetInt( UserData.LevelPerfPrefix + _id, 1 );
        }

        Update();
        return result;
    }

    public void Update()
    {
        if ( isComplete )
        {
            // The comparisons are strict: with gold 30 and silver 45, a time of 28 gives 3 stars,
            // 30 or 44 gives 2, and 45 or more gives 1.
            if ( time < _goldTime )
	        {
                starCount = 3;	
	        }
            else if ( time < _silverTime )
	        {
                starCount = 2;	
	        }
            else
	        {
                starCount = 1;	
	        }
        }
        else
        {
            starCount = 0;
        }
    }

    public void Clear()
    {
        if ( PlayerPrefs.HasKey( UserData.LevelTimePrefix + _id ) )
        {
            PlayerPrefs.DeleteKey( UserData.LevelTimePrefix + _id );
        }
        if ( PlayerPrefs.HasKey( UserData.LevelPerfPrefix + _id ) )
        {
            PlayerPrefs.DeleteKey( UserData.LevelPerfPrefix + _id );
        }

        LoadVariables();
    }

    public void SyncLocalData()
    {
        Reset();

        float localTime = MAX_TIME;
        float nonLocalTime = MAX_TIME;

        // Time
        if ( PlayerPrefs.HasKey( UserData.LevelTimePrefixLocal + _id ) )
        {
            localTime = PlayerPrefs.GetFloat( UserData.LevelTimePrefixLocal + _id );
            PlayerPrefs.DeleteKey( UserData.LevelTimePrefixLocal + _id );
        }
        if ( PlayerPrefs.HasKey( UserData.LevelTimePrefix + _id ) )
        {
            nonLocalTime = PlayerPrefs.GetFloat( UserData.LevelTimePrefix + _id );
        }
        // A missing main key leaves nonLocalTime at MAX_TIME, so any saved local time below that
        // wins. For example, local 42.5 against main 50 writes 42.5, while local 60 leaves 50. The
        // local key is deleted either way.
        if ( localTime < nonLocalTime )
        {
            PlayerPrefs.SetFloat( UserData.LevelTimePrefix + _id, localTime );
        }

        // Perfection
        int localPerfection = 0;
        int nonLocalPerfection = 0;

        if ( PlayerPrefs.HasKey( UserData.LevelPerfPrefixLocal + _id ) )
        {
            localPerfection = PlayerPrefs.GetInt( UserData.LevelPerfPrefixLocal + _id );
            PlayerPrefs.DeleteKey( UserData.LevelPerfPrefixLocal + _id );
        }
        if ( PlayerPrefs.HasKey( UserData.LevelPerfPrefix + _id ) )
        {
            nonLocalPerfection = PlayerPrefs.GetInt( UserData.LevelPerfPrefix + _id );
        }
        // A set local flag overwrites the main one; a zero local flag never clears it.
        if ( localPerfection != 0 && localPerfection != nonLocalPerfection )
        {
            PlayerPrefs.SetInt( UserData.LevelPerfPrefix + _id, localPerfection );
        }

        // Reset above cleared isUnlocked, and LoadVariables does not restore it.
        LoadVariables();
    }
}
