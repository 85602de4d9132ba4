using UnityEngine;

public class Intro : MonoBehaviour
{
    private static char[] _spaceDelim = new char[1] { ' ' };
    private bool _movieComplete;
    private bool _isComplete;
    public UVSprite _jalvanoLogo;
    private EZTransition _jalvanoLogoTrans;
    private EZTransition _ipLogoTrans;
    private float _logoInWaitTimer;

    public SimpleSprite talbeVelSprite;
    private int _updateCount = -2;
    private bool _firstMovie = true;

	public float talbeVelDuration = 2.0f;

	// Use this for initialization
	private void Start()
    {
        talbeVelSprite.Hide(true);

		GlobalSettings.Instance.playCount = UserData.Instance.GetIntOption(UserData.PlayCount);
        GlobalSettings.Instance.playCount++;

		LevelManifestManager.Instance.LoadLevelData();
		
		UserData.Instance.SetIntOption(UserData.PlayCount, GlobalSettings.Instance.playCount);

		Debug.Log("Lang="+UserData.Instance.GetStringOption("LANGUAGE"));
		Debug.Log("SysLang="+Application.systemLanguage.ToString());
		if(UserData.Instance.GetStringOption("LANGUAGE") == string.Empty)
		{
			UserData.Instance.SetStringOption("LANGUAGE", LangUtil.GetLanguageFromSystemLanguage(Application.systemLanguage));
		}
		LangUtil.Initialize();

        if (GlobalSettings.Instance.playCount == 1)
        {
            AudioManager.Instance.sfxEnabled = true;
            AudioManager.Instance.musicEnabled = true;
            UserData.Instance.SetBoolOption("OPTION_GHOSTBLOCK", false);
            UserData.Instance.SetBoolOption("OPTION_INVERTED", false);
            UserData.Instance.SetBoolOption("OPTION_DAMPENING", true);
            UserData.Instance.SetBoolOption("HUD_ON_TOP", true);
            DetectGraphics();
        }

		if(UserData.Instance.GetIntOption("DISPLAY_QUALITY") == 2)
		{
			QualitySettings.currentLevel = QualityLevel.Beautiful;
		}
		else
		{
			QualitySettings.currentLevel = QualityLevel.Simple;
		}
        
		AndroidJNIHelper.debug = false;

        _jalvanoLogo.gameObject.SetActiveRecursively(true);
        talbeVelSprite.gameObject.SetActiveRecursively(true);
        _jalvanoLogo.Hide(true);
        talbeVelSprite.Hide(true);
        _logoInWaitTimer = 0.5f;
        _ipLogoTrans = new EZTransition("IPLogoTrans");
        AnimParams logoInTTKFadeParam = _ipLogoTrans.AddElement(EZAnimation.ANIM_TYPE.FadeMaterial);
        logoInTTKFadeParam.duration = 0.5f;
        logoInTTKFadeParam.delay = 2.0f;
        logoInTTKFadeParam.mode = EZAnimation.ANIM_MODE.FromTo;
        logoInTTKFadeParam.color = Color.gray;
        logoInTTKFadeParam.color2 = Color.clear;
        _ipLogoTrans.MainSubject = talbeVelSprite.gameObject;

        _jalvanoLogoTrans = new EZTransition("JALVANOLogoTransIn");
        AnimParams logoInFadeParam = _jalvanoLogoTrans.AddElement(EZAnimation.ANIM_TYPE.FadeMaterial);
        logoInFadeParam.duration = 0.5f;
        logoInFadeParam.mode = EZAnimation.ANIM_MODE.FromTo;
        logoInFadeParam.color = Color.clear;
        logoInFadeParam.color2 = Color.white;
        AnimParams logoInSpriteParam = _jalvanoLogoTrans.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
        logoInSpriteParam.duration = 0.5f;
        logoInSpriteParam.delay = 2.0f;
        logoInSpriteParam.mode = EZAnimation.ANIM_MODE.To;
        logoInSpriteParam.color = Color.clear;
        _jalvanoLogoTrans.MainSubject = _jalvanoLogo.gameObject;
        iPhoneUtils.PlayMovie("BlankMovie.mp4", Color.black, iPhoneMovieControlMode.Hidden, iPhoneMovieScalingMode.None);
    }
    public void Update()
    {
        if (_logoInWaitTimer > 0.0f)
        {
            _logoInWaitTimer -= Time.deltaTime;
            if (_logoInWaitTimer <= 0.0f)
            {
                talbeVelSprite.Hide(false);
                _ipLogoTrans.AddTransitionEndDelegate(OnFadeTransitionEnd);
                _ipLogoTrans.Start();

                UIManager.instance.AddMouseTouchPtrListener(OnSkipFade);
            }
        }
    }

    private void OnSkipFade(POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            if (_firstMovie)
            {
                _ipLogoTrans.StopSafe();
            }
            else
            {
                _jalvanoLogoTrans.StopSafe();
            }
        }
    }
    private void OnFadeTransitionEnd(EZTransition trans)
    {
        Debug.Log("Movie ended");

        trans.RemoveTransitionEndDelegate(OnFadeTransitionEnd);
        if (_firstMovie)
        {
            talbeVelSprite.Hide(true);
            _jalvanoLogo.Hide(false);
            _firstMovie = false;

            _jalvanoLogoTrans.AddTransitionEndDelegate(OnFadeTransitionEnd);
            _jalvanoLogoTrans.Start();
        }
        else
        {
            UIManager.instance.RemoveMouseTouchPtrListener(OnSkipFade);
            Application.LoadLevel("IntroSocialMedia");
            _jalvanoLogo.Hide(true);
        }
    }

    private void DetectGraphics()
    {
        int graphicsOption = 2;
        bool isIOS = false;
        string platform = "";
        //Set up platform detection for either android or iOS
#if UNITY_ANDROID
        platform = "android";
#elif UNITY_IPHONE
		isIOS = true;
		platform = "iOS";
#else
		platform = "windows";
#endif
        //Detect Platform
        if (platform.Contains("iPhone") || platform.Contains("iPad") || platform.Contains("iPod"))
        {
            isIOS = true;
        }
        if (isIOS)
        {
            switch (iPhoneSettings.generation)
            {
                //First gen devices. Low
                case iPhoneGeneration.iPhone:
                case iPhoneGeneration.iPhone3G:
                case iPhoneGeneration.iPhone3GS:
                case iPhoneGeneration.iPodTouch1Gen:
                case iPhoneGeneration.iPodTouch2Gen:
                case iPhoneGeneration.iPodTouch3Gen:
                    graphicsOption = 1;
                    break;
                //Second gen devices
                case iPhoneGeneration.iPad1Gen:
                case iPhoneGeneration.iPhone4:
                case iPhoneGeneration.iPodTouch4Gen:
                    graphicsOption = 2;
                    break;
                default:
                    graphicsOption = 2;
                    break;
            }
        }
        else
        {
            string graphicsInfo = SystemInfo.graphicsDeviceName;
            if (graphicsInfo.Contains("PowerVR"))
            {
                string[] elems = graphicsInfo.Split(_spaceDelim);
                if (elems.Length == 3)
                {
                    int vNum = 0;
                    if (int.TryParse(elems[2], out vNum))
                    {
                        Debug.Log("PowerVR version : " + vNum);
                        if (vNum < 540)
                        {
                            graphicsOption = 1;
                        }
                        else
                        {
                            graphicsOption = 2;
                        }
                    }
                }
            }
            else if (graphicsInfo.Contains("Adreno"))
            {
                string[] elems = graphicsInfo.Split(_spaceDelim);
                if (elems.Length == 2)
                {
                    int vNum = 0;
                    if (int.TryParse(elems[1], out vNum))
                    {
                        Debug.Log("Adreno version : " + vNum);
                        if (vNum < 205)
                        {
                            graphicsOption = 1;
                        }
                        else
                        {
                            graphicsOption = 2;
                        }
                    }
                }
            }
        }
        Debug.Log("Setting mode: " + graphicsOption);
        UserData.Instance.SetIntOption("DISPLAY_QUALITY", graphicsOption);
    }

    public void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            Debug.Log("INTRO - Application is paused");
        }
        else
        {
            Debug.Log("INTRO - Application is unpaused");
            if (!_movieComplete)
            {
                _movieComplete = true;
            }
            else
            {
                _isComplete = true;
            }
        }
    }
}
