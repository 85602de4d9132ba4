/*
 * Chooses the font asset and material for the current language and publishes them both as static
 * fields, read by CommonFunctions.LocalizeText, and as UIManager's defaults. Start initializes the
 * language first, so UpdateFonts sees it. ja, ko, zh and ru get their own assets; every other code
 * uses the default pair.
 */
using UnityEngine;

public class LanguageReferences : MonoBehaviour
{
    public Texture2D defaultTexture;
    public Texture2D jaTexture;
    public Texture2D koTexture;
    public Texture2D zhTexture;
    public Texture2D ruTexture;

    public Material defaultMaterial;
    public Material jaMaterial;
    public Material koMaterial;
    public Material zhMaterial;
    public Material ruMaterial;

    public TextAsset defaultFont;
    public TextAsset jaFont;
    public TextAsset koFont;
    public TextAsset zhFont;
    public TextAsset ruFont;

    /// <summary>
    /// These are static, so the last UpdateFonts call from any instance decides what every caller
    /// gets.
    /// </summary>
    public static Material currMaterial;
    public static TextAsset currFont;

    public void Start()
    {
        LangUtil.Initialize();
        UpdateFonts();
    }

    public void UpdateFonts()
    {
        if (LangUtil.currentLang == "ja")
        {
            currMaterial = jaMaterial;
            currFont = jaFont;
        }
        else if (LangUtil.currentLang == "ko")
        {
            currMaterial = koMaterial;
            currFont = koFont;
        }
        else if (LangUtil.currentLang == "zh")
        {
            currMaterial = zhMaterial;
            currFont = zhFont;
        }
        else if (LangUtil.currentLang == "ru")
        {
            currMaterial = ruMaterial;
            currFont = ruFont;
        }
        else
        {
            currMaterial = defaultMaterial;
            currFont = defaultFont;
        }

        UIManager.instance.defaultFont = currFont;
        UIManager.instance.defaultFontMaterial = currMaterial;
    }
}
