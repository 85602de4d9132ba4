/*
 * Static UI helpers: time and percent formatting, localized level labels, gathering child widgets
 * into an EZ transition, a Unix timestamp, and applying the current language font to a SpriteText.
 * Text comes from LangUtil.phrases and fonts from LanguageReferences' static fields, so both must
 * be loaded first.
 */
using UnityEngine;

public class CommonFunctions
{
    public CommonFunctions()
    {
    }

    /// <summary>
    /// Formats seconds as minutes:seconds:hundredths. For example, 75.456 gives minutes 1, seconds
    /// 15 and hundredths (int)7545.6 % 100 = 45, so "1:15:45". Minutes are not padded, but zero or
    /// negative input returns "00:00:00".
    /// </summary>
    public static string GenerateTimeString( float timeInSeconds )
    {
        if (timeInSeconds <= 0)
        {
            return "00:00:00";
        }
        else
        {
            int minutes = (int)System.Math.Floor( timeInSeconds / 60 );
            int seconds = (int)System.Math.Floor( timeInSeconds % 60 );
            int ts = ( int )( timeInSeconds * 100 ) % 100;

            string result = string.Empty;
            result += minutes.ToString();

            result += ":";
            if ( seconds < 10 )
            {
                result += "0";
            }
            result += seconds.ToString();

            result += ":";
            if ( ts < 10 )
            {
                result += "0";
            }
            result += ts.ToString();

            return result;
        }
    }

    public static string GenerateTimeString( string timeInMS)
    {
        // The parsed number is passed unchanged to the float overload, which treats it as seconds.
        return GenerateTimeString(System.Convert.ToSingle(timeInMS));
    }

    public static string GenerateLevelIndexString( int campaignIndex, int levelIndex )
    {
        // The indices are zero-based, so campaign 0, level 2 reads as the LEVEL phrase followed by
        // "1.3".
        return LangUtil.phrases[( int )Phrases.LEVEL] + " " + ( campaignIndex + 1 ) + "." + ( levelIndex + 1 );
    }

    public static string GeneratePercentCompleteString( float percComplete )
    {
        // Truncates rather than rounds: 0.876 gives Floor(87.6) = 87, so "87%".
        return System.Math.Floor( percComplete * 100 ) + "%";
    }

    public static string GeneratePercentCompletePhrases( float percComplete )
    {
        string template = LangUtil.phrases[( int )Phrases.COMPLETE];
        string percentCompleteString = CommonFunctions.GeneratePercentCompleteString( percComplete );

        // Replace swaps every "x" in the template, so a translation must contain that letter only
        // where the percentage belongs.
        return template.Replace( "x", percentCompleteString );
    }

    public static void AssignSubObjectsToTransition( ref EZTransition trans, GameObject obj )
    {
        // Passing true includes inactive children; a GameObject carrying more than one of the four
        // component types is added once per type.
        Component[] tempComps = obj.GetComponentsInChildren<SpriteText>( true );
        for ( int i = 0; i < tempComps.Length; ++i )
        {
            trans.AddSubSubject( tempComps[i].gameObject );
        }
        
        tempComps = obj.GetComponentsInChildren<SimpleSprite>( true );
        for ( int i = 0; i < tempComps.Length; ++i )
        {
            trans.AddSubSubject( tempComps[i].gameObject );
        }

        tempComps = obj.GetComponentsInChildren<UIButton>( true );
        for ( int i = 0; i < tempComps.Length; ++i )
        {
            trans.AddSubSubject( tempComps[i].gameObject );
        }

        tempComps = obj.GetComponentsInChildren<UIStateToggleBtn>( true );
        for ( int i = 0; i < tempComps.Length; ++i )
        {
            trans.AddSubSubject( tempComps[i].gameObject );
        }
    }

    public static int GetUnixTimestamp()
    {
        return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
    }

    public static void LocalizeText(SpriteText text, string phrase)
    {
        // A disabled text is switched on only for the font and text update, then switched off
        // again, so the caller's enabled state is kept.
        bool activated = false;
        if (!text.enabled)
        {
            text.enabled = true;
            activated = true;
        }
        text.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        text.Text = phrase;

        if (activated)
        {
            text.enabled = false;
        }
    }

    public static void LocalizeText(SpriteText text, Phrases phrase)
    {
        CommonFunctions.LocalizeText(text, LangUtil.phrases[(int)phrase]);
    }
}
