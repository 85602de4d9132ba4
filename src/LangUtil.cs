/*
 * Loads localized text from XML resources into static tables: general phrases, campaign names,
 * level names, and achievement titles with descriptions. Each XML entry holds one child per
 * language, named by a short code such as "en" or "ja", and only the child for the current
 * language is read. Setting currentLang to a new value runs LoadPhrases, which updates fonts,
 * rebuilds every table and then tells the level and achievement managers to refresh. Initialize
 * picks the first language from the saved option or from the system language.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class LangUtil
{

	public LangUtil ()
	{
	}

    static string _currentLang = string.Empty;

    public static string currentLang
    {
        get
        {
            return _currentLang;
        }
        
        set
        {
            // Only a real change reloads; setting the same code again does nothing, which also
            // keeps LoadPhrases, which assigns currentLang itself, from looping.
            if (value != _currentLang)
            {
                _currentLang = value;
                LoadPhrases(_currentLang);
            }
        }
    }

    // Since I actually can't tell the base language by the folder extension, I need to pass that to the properties
    public static string GetLanguageFromSystemLanguage(SystemLanguage lang)
    {
        // Only ten codes come out: zh, fr, de, it, ja, ko, pt, ru, es and en. Every other
        // language, including Unknown, falls back to en. The codes must match the per-language
        // element names in the XML files.
        switch (lang)
        {
            case SystemLanguage.Arabic:
                return "en";
            case SystemLanguage.Afrikaans:
                return "en";
            case SystemLanguage.Basque:
                return "en";
            case SystemLanguage.Belarusian:
                return "en";
            case SystemLanguage.Bulgarian:
                return "en";
            case SystemLanguage.Catalan:
                return "en";
            case SystemLanguage.Chinese:
                return "zh"; // Standad Chinese
            case SystemLanguage.Czech:
                return "en";
            case SystemLanguage.Danish:
                return "en";
            case SystemLanguage.Dutch:
                return "en";
            case SystemLanguage.English:
                return "en";
            case SystemLanguage.Estonian:
                return "en";
            case SystemLanguage.Faroese:
                return "en";
            case SystemLanguage.Finnish:
                return "en";
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.German:
                return "de";
            case SystemLanguage.Greek:
                return "en";
            case SystemLanguage.Hebrew:
                return "en";
            case SystemLanguage.Hungarian:
                return "en";
            case SystemLanguage.Icelandic:
                return "en";
            case SystemLanguage.Indonesian:
                return "en";
            case SystemLanguage.Italian:
                return "it";
            case SystemLanguage.Japanese:
                return "ja";
            case SystemLanguage.Korean:
                return "ko";
            case SystemLanguage.Latvian:
                return "en";
            case SystemLanguage.Lithuanian:
                return "en";
            case SystemLanguage.Norwegian:
                return "en";
            case SystemLanguage.Polish:
                return "en";
            case SystemLanguage.Portuguese:
                return "pt";
            case SystemLanguage.Romanian:
                return "en";
            case SystemLanguage.Russian:
                return "ru";
            case SystemLanguage.SerboCroatian:
                return "en";
            case SystemLanguage.Slovak:
                return "en";
            case SystemLanguage.Slovenian:
                return "en";
            case SystemLanguage.Spanish:
                return "es";
            case SystemLanguage.Swedish:
                return "en";
            case SystemLanguage.Thai:
                return "en";
            case SystemLanguage.Turkish:
                return "en";
            case SystemLanguage.Ukrainian:
                return "en";
            case SystemLanguage.Vietnamese:
                return "en";
            case SystemLanguage.Unknown:
                return "en";    // This would be what we'd want to use
            default:
                return "en";
        }
    }

    public static void Initialize()
    {
        // Runs only while no language is set, so later calls keep the language already chosen.
        if (currentLang == string.Empty)
        {
            string lang = UserData.Instance.GetStringOption("LANGUAGE");
            // An empty stored option is treated as none saved; the code derived from the system
            // language is then stored so later launches reuse it.
            if (lang == string.Empty)
            {
                lang = GetLanguageFromSystemLanguage(Application.systemLanguage);
                UserData.Instance.SetStringOption("LANGUAGE", lang);
            }

            // This assignment goes through the setter, and that is what loads the phrase tables.
            currentLang = lang;
        }
    }

    public static string[] phrases;
    public static List<string> campaignNames;
    public static Dictionary<string, string> levelNames;
    public static Dictionary<string, string[]> achievementNames;    // [0] is title | [1] is description
    
    // Loads the selected files from disk
    public static void LoadPhrases(string lang)
    {
        // When reached through the setter, the value already matches, so nothing repeats. A direct
        // call with a different code goes through the setter, which runs LoadPhrases once more,
        // nested, before this call continues.
        currentLang = lang;

        // Fonts are updated before the text is rebuilt; without a LanguageReferences object in the
        // scene, this step is skipped and the static font fields keep their old values.
        GameObject go = GameObject.Find("LanguageReferences");
        if ( go )
        {
            LanguageReferences langRefs = go.GetComponent<LanguageReferences>();
            langRefs.UpdateFonts();
        }

        GenerateCommon();
        GenerateCampaigns();
        GenerateLevels();
        GenerateAchievements();

        // The managers are told only after all four tables are rebuilt, so they read the new
        // language.
        LevelManifestManager.Instance.UpdateLanguage();
        AchievementManager.Instance.UpdateLanguage();
    }

    // Create each contents lists
    public static void GenerateCommon()
    {
        // Every slot starts with a numbered placeholder, so a phrase with no text for the current
        // language shows as, for example, "Default phrase: 12" rather than null.
        phrases = new string[(int)Phrases.FinalStringCount];
        for ( int i = 0; i < phrases.Length; ++i )
        {
            phrases[i] = "Default phrase: " + i;
        }

        TextAsset phraseTxt = ( TextAsset )Resources.Load( "Data/Language", typeof( TextAsset ) );
        if ( phraseTxt != null )
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml( phraseTxt.text );
            XmlElement root = xml.DocumentElement;

            // Only elements count towards the phrase slot, so comments and whitespace shift
            // nothing.
            int index = 0;
            for ( int i = 0; i < root.ChildNodes.Count; ++i )
            {
                XmlNode currNode = root.ChildNodes[i];
                if ( currNode.NodeType == XmlNodeType.Element )
                {
                    // The nth element under the root fills slot n in the Phrases order, so entries
                    // must stay in enum order.
                    VisitPhrase( currNode, index++ );
                }
            }
        }
    }

    // Search through appropriate nodes and apply accordingly
    public static void VisitPhrase( XmlNode node, int index )
    {
        for ( int i = 0; i < node.ChildNodes.Count; ++i )
        {
            XmlNode aNode = node.ChildNodes[i];
            if ( aNode.Name == _currentLang )
            {
                // Elements past FinalStringCount are ignored; the break keeps the first matching
                // child if a language appears twice.
                if ( index < phrases.Length )
                {
                    phrases[index] = aNode.InnerText;
                }
                break;
            }
        }        
    }

    public static void GenerateCampaigns()
    {
        campaignNames = new List<string>();

        TextAsset phraseTxt = ( TextAsset )Resources.Load( "Data/LanguageCampaigns", typeof( TextAsset ) );
        if ( phraseTxt != null )
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml( phraseTxt.text );
            XmlElement root = xml.DocumentElement;

            // A name's list position follows document order, provided each campaign element has
            // exactly one match.
            for ( int i = 0; i < root.ChildNodes.Count; ++i )
            {
                XmlNode currNode = root.ChildNodes[i];
                if ( currNode.NodeType == XmlNodeType.Element )
                {
                    VisitCampaign( currNode );
                }
            }
        }
    }

    // Search through appropriate nodes and apply accordingly
    public static void VisitCampaign( XmlNode node )
    {
        for ( int i = 0; i < node.ChildNodes.Count; ++i )
        {
            XmlNode aNode = node.ChildNodes[i];
            if ( aNode.Name == _currentLang )
            {
                // There is no break here: an entry with two children for the current language adds
                // two names, and one with none adds nothing; either way every later index shifts.
                campaignNames.Add( aNode.InnerText );
            }
        }
    }

    public static void GenerateLevels()
    {
        levelNames = new Dictionary<string, string>();

        TextAsset phraseTxt = ( TextAsset )Resources.Load( "Data/LanguageLevels", typeof( TextAsset ) );
        if ( phraseTxt != null )
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml( phraseTxt.text );
            XmlElement root = xml.DocumentElement;

            for ( int i = 0; i < root.ChildNodes.Count; ++i )
            {
                XmlNode currNode = root.ChildNodes[i];
                if ( currNode.NodeType == XmlNodeType.Element )
                {
                    VisitLevel( currNode );
                }
            }
        }
    }

    // Search through appropriate nodes and apply accordingly
    public static void VisitLevel( XmlNode node )
    {
        string levelId = "TESTING";
        if ( ( ( XmlElement )node ).HasAttribute( "id" ) )
        {
            levelId = ( ( XmlElement )node ).GetAttribute( "id" );
        }
        else
        {
            // Elements without an id attribute are skipped.
            return;
        }

        for ( int i = 0; i < node.ChildNodes.Count; ++i )
        {
            XmlNode aNode = node.ChildNodes[i];
            if ( aNode.Name == _currentLang )
            {
                // Dictionary.Add throws an ArgumentException on a key already present, so a
                // repeated id, or two children for the current language, stops loading.
                levelNames.Add( levelId, aNode.InnerText );
            }
        }
    }

    private static void GenerateAchievements()
    {
        // Rebuilt from empty on each load, like the other tables.
        achievementNames = new Dictionary<string, string[]>();

        TextAsset phraseTxt = ( TextAsset )Resources.Load( "Data/LanguageAchievements", typeof( TextAsset ) );
        if ( phraseTxt != null )
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml( phraseTxt.text );
            XmlElement root = xml.DocumentElement;

            for ( int i = 0; i < root.ChildNodes.Count; ++i )
            {
                XmlNode currNode = root.ChildNodes[i];
                if ( currNode.NodeType == XmlNodeType.Element )
                {
                    VisitAchievement( currNode );
                }
            }
        }
    }

    public static void VisitAchievement( XmlNode node )
    {
        string achievementId = "TESTING";
        if ( ( ( XmlElement )node ).HasAttribute( "id" ) )
        {
            achievementId = ( ( XmlElement )node ).GetAttribute( "id" );
        }
        else
        {
            Debug.Log( "No id" );
            return;
        }

        for ( int i = 0; i < node.ChildNodes.Count; ++i )
        {
            XmlNode aNode = node.ChildNodes[i];
            if ( aNode.Name == _currentLang )
            {
                // The language node's first two child nodes are taken as the title and the
                // description. These can be any node type, so a comment before the title would
                // shift both values. A repeated id throws, as in VisitLevel.
                achievementNames.Add( achievementId, new string[] { aNode.ChildNodes[0].InnerText, aNode.ChildNodes[1].InnerText } );
            }
        }
    }
}
