/*
 * Runs a startup scene that asks once which social platform to use, keeps the answer in user data,
 * starts the social layer with or without login, and then loads the main menu. Start hides and
 * scales both prompts, fills in their localised text, and either shows the first prompt when no
 * answer is stored or goes straight to StartSocialMedia. The choice handlers store a platform
 * value and follow the same path. StartSocialMedia subscribes to the initialised event, whose
 * handler matches approval to the stored choice and calls LoadGame, which unsubscribes and begins
 * loading the menu asynchronously.
 */
using UnityEngine;

public class IntroSocialMedia : MonoBehaviour
{
    public GameObject prompt;
    public GameObject prompt2;
    public SpriteText txtStatus;
    public GameObject cancel;
    public GUICamera guiCamera;
    public SpriteText ofTitleText;
    public SpriteText ofDescText;
    public SpriteText ofgcTitleText;
    public SpriteText ofgcDescText;

    public UIButton ofEnableFeint;
    public UIButton ofIgnore;
    public UIButton ofgcEnableFeint;
    public UIButton ofgcEnableGamecenter;
    public UIButton ofgcIgnore;

    public bool waitForLogin = false;
    public bool isLoggedIn = false;
    public bool isInitialized = false;

    private float _loginTimer = 0.0f;
    private int timer = 0;

	private SocialMedia.PlatformType _waitingPlatform = SocialMedia.PlatformType.NONE;

    private int updateCount = -10;

    void Start()
    {
        prompt.SetActiveRecursively(false);
        prompt2.SetActiveRecursively(false);
        PositionElements();
        UpdateLanguage();

        txtStatus.gameObject.SetActiveRecursively(false);

        cancel.SetActiveRecursively(false);

        // Calls incrementAppStartCount on the current Android activity, passing true only for the
        // lite Android SKU; the using blocks dispose both Java references once the call returns.
        using (AndroidJavaClass plugin = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject obj_Activity = plugin.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                obj_Activity.Call("incrementAppStartCount", (GlobalSettings.Instance.buildSKU == GlobalSettings.SKU.ANDROID_LITE));
            }
        }

        // UNDEFINED means the player has never answered the prompt, so it is shown. Any stored choice,
        // including a decline, skips straight to starting social media.
        if (UserData.Instance.GetIntOption("SOCIAL_MEDIA_PLATFORM") == (int)SocialMedia.PlatformType.UNDEFINED)
        {
            prompt.SetActiveRecursively(true);
            prompt2.SetActiveRecursively(false);
        }
        else {
            prompt.SetActiveRecursively(false);
            prompt2.SetActiveRecursively(false);
            StartSocialMediaDelay();

        }
    }

    private void PositionElements()
    {
        // The smaller of the camera's width and height ratios becomes a uniform x and y scale for
        // both prompts, so they fit the tighter axis without stretching. Example: width ratio 1.5
        // and height ratio 1.2 scale both prompts by 1.2.
        float min = guiCamera.WidthRatio > guiCamera.HeightRatio ? guiCamera.HeightRatio : guiCamera.WidthRatio;
        prompt.transform.localScale = new Vector3(min, min, 1.0f);
        prompt2.transform.localScale = new Vector3(min, min, 1.0f);

    }

    private void UpdateLanguage()
    {
        // Each label first gets the current language's font and material, then its text from
        // LangUtil.phrases indexed by a Phrases value.
        ofTitleText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        ofDescText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        ofEnableFeint.spriteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        ofIgnore.spriteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);

        // The enable and ignore phrases are shared between the two prompts, so they label the
        // matching buttons on both.
        ofTitleText.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_OF_TITLE];
        ofDescText.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_OF_DESC];
        ofEnableFeint.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_OF_ENABLE];
        ofIgnore.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_IGNORE];
            
        ofgcTitleText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        ofgcDescText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        ofgcEnableFeint.spriteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        ofgcEnableGamecenter.spriteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        ofgcIgnore.spriteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        
        ofgcTitleText.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_OFGC_TITLE];
        ofgcDescText.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_OFGC_DESC];
        ofgcEnableFeint.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_OF_ENABLE];
        ofgcEnableGamecenter.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_GC_ENABLE];
        ofgcIgnore.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_IGNORE];
    }

	private void OnEnableFeint()
	{
        UserData.Instance.SetIntOption("SOCIAL_MEDIA_PLATFORM", (int)SocialMedia.PlatformType.OPEN_FEINT);
        StartSocialMediaDelay();
	}

    private void OnEnableGameCenter()
    {
        UserData.Instance.SetIntOption("SOCIAL_MEDIA_PLATFORM", (int)SocialMedia.PlatformType.GAME_CENTER);
        StartSocialMediaDelay();
    }

	private void OnIgnoreFeint()
	{
        // Storing NONE records the decline, so the prompt check in Start will not show the
        // prompt again on later launches.
        UserData.Instance.SetIntOption("SOCIAL_MEDIA_PLATFORM", (int)SocialMedia.PlatformType.NONE);
        StartSocialMediaDelay();
	}

	private void OnCancel()
	{
        // Stores NONE like the ignore path but skips social media initialisation entirely,
        // clearing waitForLogin and going straight to LoadGame.
        UserData.Instance.SetIntOption("SOCIAL_MEDIA_PLATFORM", (int)SocialMedia.PlatformType.NONE);
		waitForLogin = false;
        LoadGame();
    }

	private void StartSocialMediaDelay()
	{
        // Forwards straight to StartSocialMedia in the same frame.
        StartSocialMedia();
	}

    private void StartSocialMedia()
    {
        // The first time through, the user had the opportunity to agree and thus,
        // we just load the preferences in that case.  However, if it is not the
        // first time, we want to check if they have since turned it off
        // in settings.
        int userOpt = UserData.Instance.GetIntOption("SOCIAL_MEDIA_PLATFORM");

		Debug.Log ("Starting social media");
		Debug.Log ("Deactivating Prompt");
        prompt.SetActiveRecursively(false);
        txtStatus.gameObject.SetActiveRecursively(false);
        txtStatus.Text = string.Empty;

		Debug.Log ("Adding event listeners");
		// The handler is added before Init, so an initialised event raised during Init itself
		// still reaches it; LoadGame removes it again.
		ISocialMedia.OnInitializedEvt += this.OnSocialMediaInitialized;
        Debug.Log("StartSocialMedia: User Option: " + userOpt);

        // NONE and UNDEFINED both initialise without login; any other stored value sets
        // waitForLogin and initialises with login. Example: choosing Game Center stores
        // GAME_CENTER, so this reaches Init(true).
        if (userOpt == (int)SocialMedia.PlatformType.NONE || userOpt == (int)SocialMedia.PlatformType.UNDEFINED)
        {
			Debug.Log ("StartSocialMedia - User Should Not Log In");
            waitForLogin = false;
            SocialMedia.Instance.Init(false);
        }
        else
        {
            Debug.Log("StartSocialMedia - User Should Log In");
            waitForLogin = true;
            SocialMedia.Instance.Init(true);
        }
    }

    void OnSocialMediaInitialized()
    {
        Debug.Log("Social Media Initialized.");
        isInitialized = true;

        //Check for decline and set approval
        if (UserData.Instance.GetIntOption("SOCIAL_MEDIA_PLATFORM") == (int)SocialMedia.PlatformType.NONE)
        {
            Debug.Log("User declined social media. Setting approval to false");
            SocialMedia.Instance.UserDeclinedSocialMedia();
        }
        else
        {
            Debug.Log("User approved social media.");
            // Every stored value other than NONE lands here, and approval is written only when it
            // is not already set, so later launches with a stored platform leave it as it is.
            if (!SocialMedia.Instance.IsUserApproved())
            {
                Debug.Log("Social media is unapproved. Approving it now.");
                SocialMedia.Instance.UserApprovedSocialMedia();
            }
        }

        LoadGame();
    }

    void LoadGame()
    {
		// Removing the handler first means a later initialised event cannot run this again through
		// OnSocialMediaInitialized. The status label then gets the logging-in phrase in the
		// current font while the MainMenu scene loads in the background.
		ISocialMedia.OnInitializedEvt -= this.OnSocialMediaInitialized;
        cancel.SetActiveRecursively(false);

        txtStatus.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
        txtStatus.Text = LangUtil.phrases[(int)Phrases.SM_PROMPT_LOGGINGIN];

		Application.LoadLevelAsync("MainMenu");

    }
    void OnProfileLoggedIn()
    {
        isLoggedIn = true;
        Debug.Log("Profile logged in. Moving to the next state");

        // A login that arrives before initialisation only records isLoggedIn; loading waits for
        // isInitialized to be true.
        if (isInitialized)
        {
            LoadGame();
        }
    }

    void OnProfileLoggedOut()
    {
        // A logout is passed to the social layer as a decline; the scene moves on only if
        // initialisation has already finished.
        SocialMedia.Instance.UserDeclinedSocialMedia();
        if (isInitialized)
        {
            LoadGame();
        }
    }

    void OnDashboardClosed()
    {
        // Closing the dashboard moves on only once initialisation has finished; before that
        // nothing happens here.
        if (isInitialized)
        {
            LoadGame();
        }
    }
}
