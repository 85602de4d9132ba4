/*
 * Lazily created singleton that parses the XML level manifest from Resources into campaigns and
 * their levels, then fills in localized names. LoadLevelData treats each element child of the root
 * as a campaign and each element child of a campaign as a level, numbering both by arrival order;
 * non-element nodes such as comments are skipped. After parsing, UpdateLanguage overwrites
 * campaign and level names from the LangUtil tables. The lookup methods read _campaigns, which
 * stays null until LoadLevelData has parsed a campaign.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using System.Xml;

public class LevelManifestManager
{
    /// <summary>
    /// Default campaign names, indexed by campaign position; UpdateLanguage replaces a name when
    /// LangUtil has one for that index.
    /// </summary>
    public static string[] campaignTitles = {"Sunny Skies", "Dusk", "Starlight"};
    private static LevelManifestManager _inst;
    public static LevelManifestManager Instance {
        get { 
    		if( _inst == null )
                _inst = new LevelManifestManager();
            return _inst;
        }
    }
    
    /// <summary>
    /// Set once the manifest is parsed; later LoadLevelData calls then return at once, and
    /// UpdateLanguage runs only after it is set.
    /// </summary>
    private bool _loaded = false;
    private List<CampaignData> _campaigns;
	
	
	
    public LevelManifestManager()
	{
		
	}
	
	public CampaignData GetCampaign(int index)
	{
        return _campaigns[index];
    }
	
	/// <summary>
	/// Linear search on campaignName, which after UpdateLanguage may hold the localized name;
	/// returns the first match or null.
	/// </summary>
	public CampaignData GetCampaign(string name)
	{
	    CampaignData cd = null;
        foreach( CampaignData camp in _campaigns )
        {
            if( camp.campaignName == name )
            {
                cd = camp;
                break;
            }
        }
	    
        return cd;
    }
	
	public int NumCampaigns()
	{
        return _campaigns.Count;
    }
	
    private void VisitCampaign( XmlNode node )
    {
        if( _campaigns == null )
            _campaigns = new List<CampaignData>();
        
        CampaignData camp = new CampaignData();
        // Index and default title both come from the number of campaigns already added, so the
        // first campaign gets index 0 and the first entry of campaignTitles.
        camp.campaignIndex = _campaigns.Count;
        camp.campaignName = campaignTitles[_campaigns.Count];
        
        for (int i = 0; i < node.ChildNodes.Count; i++) {
            XmlNode currentNode = node.ChildNodes[i];
            if( currentNode.NodeType == XmlNodeType.Element )
                VisitLevel( camp, (XmlElement)currentNode );
        }
        
        _campaigns.Add(camp);
    }

	/// <summary>
	/// Scans every level of every campaign in manifest order and returns the first level whose id
	/// matches, or null.
	/// </summary>
	public LevelData GetLevelById( String id )
	{
        for (int i = 0; i < _campaigns.Count; ++i)
        {
            for (int j = 0; j < _campaigns[i].levels.Count; ++j)
            {
                if (_campaigns[i].levels[j].id == id)
                    return _campaigns[i].levels[j];
            }
        }
        return null;
	}

    private void VisitLevel( CampaignData campaign, XmlElement node )
    {
        if( campaign.levels == null )
            campaign.levels = new List<LevelData>();
        
        LevelData level = new LevelData();
        // Levels are numbered by their position inside the campaign, starting at 0.
        level.levelIndex = campaign.levels.Count;
        level.campaignIndex = campaign.campaignIndex;
        // This title is used only to build analyticId; the shown name comes later from
        // UpdateLanguage.
        string title = "Undefined";
        
        if( node.HasAttribute("id") ) level.id = node.GetAttribute("id");
        if( node.HasAttribute("file") ) level.fileName = node.GetAttribute("file");
        // The manifest writes times with a dot whatever the device locale.
        if( node.HasAttribute("goldTime") ) level.goldTime = Convert.ToSingle(node.GetAttribute("goldTime"), CultureInfo.InvariantCulture);
        if( node.HasAttribute("silverTime") ) level.silverTime = Convert.ToSingle(node.GetAttribute("silverTime"), CultureInfo.InvariantCulture);
        if( node.HasAttribute("title") ) title = node.GetAttribute("title");

        // Pads the level index to two digits: campaign 0, level 3, title "Intro" gives "1.03
        // Intro", while level 12 gives "1.12 Intro".
        if( level.levelIndex < 10 )
            level.analyticId = (level.campaignIndex + 1) + ".0" + level.levelIndex + " " + title;
        else
            level.analyticId = (level.campaignIndex + 1) + "." + level.levelIndex + " " + title;
        
        level.levelName = String.Empty;

        campaign.levels.Add(level);
    }
	
    public void LoadLevelData() { LoadLevelData( false ); }
	public void LoadLevelData( bool forceReload )
	{
		if( _loaded )
            return;
        
        // The manifest is read as a text asset from this Resources path.
        TextAsset txt = (TextAsset)Resources.Load( "Levels/Levels.manifest", typeof(TextAsset) );
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(txt.text );

        XmlElement root = doc.DocumentElement;

        for (int i = 0; i < root.ChildNodes.Count; i++) {
            XmlNode child = root.ChildNodes[i];
            if( child.NodeType == XmlNodeType.Element )
                VisitCampaign(child);
        }
        
        _loaded = true;
        // Localized names are applied straight after parsing, replacing the empty levelName
        // values.
        UpdateLanguage();
	}
	
	public void UpdateLanguage()
	{
        if( !_loaded )
            return;
        
        for (int i = 0; i < _campaigns.Count; ++i)
        {
            // A campaign keeps its default title unless the LangUtil list has an entry at this
            // index.
            if( LangUtil.campaignNames != null &&
                LangUtil.campaignNames.Count > i )
                _campaigns[i].campaignName = LangUtil.campaignNames[i];
            
            for (int j = 0; j < _campaigns[i].levels.Count; ++j)
            {
                LevelData l = _campaigns[i].levels[j];
                // Placeholder used when no level name table exists or it lacks this level's id.
                string name = "No Language Data";
                if( LangUtil.levelNames != null )
                {
                    if( LangUtil.levelNames.ContainsKey( l.id ) )
                        name = LangUtil.levelNames[l.id];
                }
                l.levelName = name;
            }
        }
    }
}

/// <summary>
/// Per-level record filled from manifest attributes; a missing attribute leaves an empty string or
/// a zero time.
/// </summary>
public class LevelData
{
    public string levelName = String.Empty;
    public string id = String.Empty;
    public string fileName = String.Empty;
    public string analyticId = String.Empty;
    
    public float goldTime;
    public float silverTime;
    
    public int levelIndex;
    public int campaignIndex;
    
    public UserDataLevel userDataLevel;
}

/// <summary>
/// Campaign record whose levels list keeps manifest order.
/// </summary>
public class CampaignData
{
    public int campaignIndex = 0;
    public float percentComplete = 0;
    public string campaignName = String.Empty;
    public List<LevelData> levels = new List<LevelData>();
}
