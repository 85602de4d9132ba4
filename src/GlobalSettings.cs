/*
 * Holds game-wide settings behind a lazily created singleton: build flags, the chosen campaign and
 * level, and counters and switches read elsewhere. When nothing has been chosen, the current
 * campaign and level fall back to the first campaign and its first level, loading data through
 * LevelManifestManager. GetNextLevel steps forward from the current level.
 */
using UnityEngine;

public class GlobalSettings
{
    public enum SKU
    {
        IPHONE,
        IPHONE_LITE,

        IPAD,
        IPAD_LITE,

        ANDROID,
        ANDROID_LITE,

        BROWSER_LITE,   // might be useless
        PC,
        PC_LITE,
        MAC,
        MAC_LITE,
        
        DEV,
    }

    // builds for the SKUS
    public const bool LITE_VERSION = false;
    /// <summary>
    /// These are compile-time switches, fixed when the code is built, unlike the instance fields
    /// below.
    /// </summary>
    public const bool DEV_VERSION = false;
	public const bool HD_VERSION = false;

    static private GlobalSettings _inst;

    public CampaignData campaign;
    public LevelData level;

    public int playCount;
    public bool requestAds;
    public bool restrictLevels;
    public bool useSocialMedia;

    public bool mainMenuLoaded;

    public SKU buildSKU = SKU.ANDROID;

    public GlobalSettings()
    {
        requestAds = false;

        restrictLevels = false;
        useSocialMedia = true;
        buildSKU = SKU.ANDROID;
    }

    public static GlobalSettings Instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new GlobalSettings();
            }

            return _inst;
        }
    }

    public CampaignData GetCurrentCampaign()
    {
        if ( campaign == null )
        {
            // Manifest data is loaded before campaign 0 is read, so a caller that never picked a
            // campaign still gets one.
            LevelManifestManager.Instance.LoadLevelData();
            campaign = LevelManifestManager.Instance.GetCampaign( 0 );
        }        

        return campaign;
    }

    public LevelData GetCurrentLevel()
    {
        if (level == null)
        {
            LevelManifestManager.Instance.LoadLevelData();
            level = LevelManifestManager.Instance.GetCampaign( 0 ).levels[0];
        }        

        return level;
    }

    public LevelData GetNextLevel()
    {
        LevelData currentLevel = GetCurrentLevel();
        CampaignData campaign = LevelManifestManager.Instance.GetCampaign(currentLevel.campaignIndex);
        LevelData nextLevel = null;
        // For example, with 10 levels and levelIndex 9, 10 <= 10 holds, so this is the campaign's
        // last level.
        if (campaign.levels.Count <= level.levelIndex + 1)
        {
            //Last Level of campaign
            if (currentLevel.campaignIndex < LevelManifestManager.Instance.NumCampaigns() - 1)
            {
                // Moving on returns the next campaign's first level without reading its unlocked
                // flag; on the last campaign, nextLevel stays null.
                nextLevel = LevelManifestManager.Instance.GetCampaign(currentLevel.campaignIndex + 1).levels[0];
            }
        }
        else
        {
            nextLevel = campaign.levels[currentLevel.levelIndex + 1];
            // Within a campaign, a locked next level yields null whatever restrictLevels is.
            if (nextLevel.userDataLevel.isUnlocked == true)
            {
                return nextLevel;
            }
            else
            {
                //Check RestrictLevels
                if (restrictLevels == true)
                {
                    if (campaign.campaignIndex < LevelManifestManager.Instance.NumCampaigns() - 1)
                    {
                        nextLevel = null;
                        
                    }
                    else
                    {
                        nextLevel = null;
                    }
                }
                else
                {
                    nextLevel = null;
                }
            }
        }
        
        return nextLevel;
    }

    public bool IsEditor()
    {
        // Any loaded scene other than the one named "Game" counts as the editor.
        if ( Application.loadedLevelName == "Game" )
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
