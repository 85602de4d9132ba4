/*
 * Runs the main menu screen. Start localizes the labels and collects or builds an intro and an
 * exit animation for each menu button. It also hides buttons by build target, logs analytics
 * events and plays the intros; uiMan.blockInput is cleared when the talbeVel intro ends. Each
 * scene button stores its target in _nextScene, points the shared select animation at itself and
 * calls OnExitTransitionStart. When the trophy exit animation ends, OnExitTransitionEnd quits or
 * loads that scene behind the loading screen. Update polls keys and, after the social dashboard
 * opens, reports a login change half a second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MainMenu : MonoBehaviour
{
	// BUTTONS
	public UIButton				playButton;
	public UIButton				instructionsButton;
	public UIButton				optionsButton;
	public UIButton				trophyButton;
	public UVSprite				titleButton;
	public UIStateToggleBtn		musicButton;
	public UIStateToggleBtn		sfxButton;
	public UIStateToggleBtn		fullscreenButton;
	public UIButton				facebookButton;
	public UIButton				socialButton;
	public UIButton				talbeVelButton;
	public MessageBox			mBox;
	public MessageBox			mBoxInstruct;
	
	// INTR TRANSITIONS
	private EZTransition		_playBtnIntroTrans = null;
	private EZTransition		_exitBtnIntroTrans = null;
	private EZTransition		_instructionsBtnIntroTrans = null;
	private EZTransition		_optionsBtnIntroTrans = null;
	private EZTransition		_trophyBtnIntroTrans = null;
	private EZTransition		_titleBtnIntroTrans = null;
	private EZTransition		_musicBtnIntroTrans = null;
	private EZTransition		_sfxBtnIntroTrans = null;
	private EZTransition		_facebookBtnIntroTrans = null;
	private EZTransition		_socialBtnIntroTrans = null;
	private EZTransition		_talbeVelBtnIntroTrans = null;
	// EXIT TRANSITIONS
	private EZTransition		_playBtnExitTrans = null;
	private EZTransition		_exitBtnExitTrans = null;
	private EZTransition		_instructionsBtnExitTrans = null;
	private EZTransition		_optionsBtnExitTrans = null;
	private EZTransition		_trophyBtnExitTrans = null;
	private EZTransition		_titleBtnExitTrans = null;
	private EZTransition		_musicBtnExitTrans = null;
	private EZTransition		_sfxBtnExitTrans = null;
	private EZTransition		_facebookBtnExitTrans = null;
	private EZTransition		_socialBtnExitTrans = null;
	private EZTransition		_talbeVelBtnExitTrans = null;

	/// <summary>
	/// One animation shared by every button. Each handler sets MainSubject to its own button before
	/// Start, so it plays on whichever button was pressed last.
	/// </summary>
	private EZTransition		_selectTrans = null;

	public UIManager			uiMan = null;
	public GUICamera			guiCamera = null;

	/// <summary>
	/// Name of the scene that OnExitTransitionEnd loads. The value "Quit" makes it call
	/// Application.Quit instead.
	/// </summary>
	private string				_nextScene = string.Empty;
	/// <summary>
	/// Set by OnSocialBtnClick. Update counts _ofTimer down and then compares the login state with
	/// the _ofUserName snapshot.
	/// </summary>
	private bool				_ofWaiting = false;
	private float				_ofTimer = 0f;
	private string				_ofUserName = string.Empty;
	private int					_fullscreenWidth = 0;
	private int					_fullscreenHeight = 0;

	private void Start()
	{
		_fullscreenWidth = Screen.currentResolution.width;
		_fullscreenHeight = Screen.currentResolution.height;

		Loading.DeactivateInstance();
		// Must run before any LangUtil.phrases lookup below, because every button and message-box
		// label is read from that array.
		LangUtil.Initialize();

		// INTRODUCING BUTTONS
		// 1) PLAY BUTTON
		playButton.spriteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		playButton.Text = LangUtil.phrases[(int)Phrases.PLAY_BUTTON];

		// The SpriteText child is added as a sub-subject so the button's label moves with the
		// button during the intro.
		_playBtnIntroTrans = playButton.GetTransitions(0).list[2];
		_playBtnIntroTrans.MainSubject = playButton.gameObject;
		_playBtnIntroTrans.AddSubSubject(playButton.gameObject.GetComponentInChildren(typeof(SpriteText)).gameObject);

		// The title falls from y=1200 to y=350 over 1 s, after a 0.5 s delay, slowing as it lands.
		_titleBtnIntroTrans = new EZTransition("TitleTransShow");
		AnimParams titleIntroAnim = _titleBtnIntroTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		titleIntroAnim.delay = 0.5f;
		titleIntroAnim.duration = 1.0f;
		titleIntroAnim.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		titleIntroAnim.mode = EZAnimation.ANIM_MODE.FromTo;
		titleIntroAnim.vec = new Vector3(0f, 1200f, 0f);
		titleIntroAnim.vec2 = new Vector3(0f, 350f, 0f);

		_titleBtnIntroTrans.MainSubject = titleButton.gameObject;


		_trophyBtnIntroTrans = trophyButton.GetTransitions(0).list[2];
		_optionsBtnIntroTrans = optionsButton.GetTransitions(0).list[2];
		_instructionsBtnIntroTrans = instructionsButton.GetTransitions(0).list[2];
		_talbeVelBtnIntroTrans = talbeVelButton.GetTransitions(0).list[2];

		// Each corner button starts 150 units above the camera's top edge and settles 85 below it.
		// Music and sfx sit 85 and 235 in from the left edge; facebook and social sit the same
		// distances in from the right. For example, with a 1024x768 camera, music moves from
		// (-427, 534) to (-427, 299) at z=100. The 1.5 s delay brings them in after the title.
		_musicBtnIntroTrans = new EZTransition("MusicTransShow");

		AnimParams musicIntroAnim = _musicBtnIntroTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		musicIntroAnim.duration = 0.75f;
		musicIntroAnim.delay = 1.5f;
		musicIntroAnim.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		musicIntroAnim.mode = EZAnimation.ANIM_MODE.FromTo;
		musicIntroAnim.vec = new Vector3(-guiCamera.CamWidth / 2f+85, guiCamera.CamHeight/2f+150, 100);
		musicIntroAnim.vec2 = new Vector3(-guiCamera.CamWidth / 2f+85, guiCamera.CamHeight/2f-85, 100);
		_musicBtnIntroTrans.MainSubject = musicButton.gameObject;

		_sfxBtnIntroTrans = new EZTransition("SfxTransShow");

		AnimParams sfxIntroAnim = _sfxBtnIntroTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		sfxIntroAnim.duration = 0.75f;
		sfxIntroAnim.delay = 1.5f;
		sfxIntroAnim.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		sfxIntroAnim.mode = EZAnimation.ANIM_MODE.FromTo;
		sfxIntroAnim.vec = new Vector3(-guiCamera.CamWidth / 2f+235, guiCamera.CamHeight/2f+150, 100);
		sfxIntroAnim.vec2 = new Vector3(-guiCamera.CamWidth / 2f+235, guiCamera.CamHeight/2f-85, 100);
		_sfxBtnIntroTrans.MainSubject = sfxButton.gameObject;

		_facebookBtnIntroTrans = new EZTransition("FacebookTransShow");

		AnimParams facebookIntroAnim = _facebookBtnIntroTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		facebookIntroAnim.duration = 0.75f;
		facebookIntroAnim.delay = 1.5f;
		facebookIntroAnim.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		facebookIntroAnim.mode = EZAnimation.ANIM_MODE.FromTo;
		facebookIntroAnim.vec = new Vector3(guiCamera.CamWidth / 2f-85, guiCamera.CamHeight/2f+150, 100);
		facebookIntroAnim.vec2 = new Vector3(guiCamera.CamWidth / 2f-85, guiCamera.CamHeight/2f-85, 100);
		_facebookBtnIntroTrans.MainSubject = facebookButton.gameObject;

		_socialBtnIntroTrans = new EZTransition("SocialTransShow");

		AnimParams socialIntroAnim = _socialBtnIntroTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		socialIntroAnim.duration = 0.75f;
		socialIntroAnim.delay = 1.5f;
		socialIntroAnim.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		socialIntroAnim.mode = EZAnimation.ANIM_MODE.FromTo;
		socialIntroAnim.vec = new Vector3(guiCamera.CamWidth / 2f-235, guiCamera.CamHeight/2f+150, 100);
		socialIntroAnim.vec2 = new Vector3(guiCamera.CamWidth / 2f-235, guiCamera.CamHeight/2f-85, 100);
		_socialBtnIntroTrans.MainSubject = socialButton.gameObject;


		// EXITING BUTTONS
		// 1) PLAY BUTTON
		_playBtnExitTrans = playButton.GetTransitions(3).list[0];
		_playBtnExitTrans.MainSubject = playButton.gameObject;
		_playBtnExitTrans.AddSubSubject(playButton.gameObject.GetComponentInChildren(typeof(SpriteText)).gameObject);

		// In To mode the title leaves from wherever it currently is and rises to y=1200, speeding
		// up as it goes.
		_titleBtnExitTrans = new EZTransition("TitleTransHide");
		AnimParams titleExitAnim = _titleBtnExitTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		titleExitAnim.delay = 0.25f;
		titleExitAnim.duration = 0.75f;
		titleExitAnim.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		titleExitAnim.mode = EZAnimation.ANIM_MODE.To;
		titleExitAnim.vec = new Vector3(0f, 1200f, 0f);

		_titleBtnExitTrans.MainSubject = titleButton.gameObject;

		_trophyBtnExitTrans = trophyButton.GetTransitions(3).list[0];
		_optionsBtnExitTrans = optionsButton.GetTransitions(3).list[0];
		_instructionsBtnExitTrans = instructionsButton.GetTransitions(3).list[0];
		_talbeVelBtnExitTrans = talbeVelButton.GetTransitions(3).list[0];

		// The corner exits reverse the intro paths with no delay. PositionElements later rewrites
		// these endpoints; the intro paths are never rewritten.
		_musicBtnExitTrans = new EZTransition("MusicTransHide");

		AnimParams musicExitAnim = _musicBtnExitTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		musicExitAnim.duration = 0.75f;
		musicExitAnim.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		musicExitAnim.mode = EZAnimation.ANIM_MODE.FromTo;
		musicExitAnim.vec = new Vector3(-guiCamera.CamWidth / 2f+85, guiCamera.CamHeight/2f-85, 100);
		musicExitAnim.vec2 = new Vector3(-guiCamera.CamWidth / 2f+85, guiCamera.CamHeight/2f+150, 100);
		_musicBtnExitTrans.MainSubject = musicButton.gameObject;

		_sfxBtnExitTrans = new EZTransition("SfxTransHide");

		AnimParams sfxExitAnim = _sfxBtnExitTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		sfxExitAnim.duration = 0.75f;
		sfxExitAnim.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		sfxExitAnim.mode = EZAnimation.ANIM_MODE.FromTo;
		sfxExitAnim.vec = new Vector3(-guiCamera.CamWidth / 2f+235, guiCamera.CamHeight/2f-85, 100);
		sfxExitAnim.vec2 = new Vector3(-guiCamera.CamWidth / 2f+235, guiCamera.CamHeight/2f+150, 100);
		_sfxBtnExitTrans.MainSubject = sfxButton.gameObject;

		_facebookBtnExitTrans = new EZTransition("FacebookTransHide");

		AnimParams facebookExitAnim = _facebookBtnExitTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		facebookExitAnim.duration = 0.75f;
		facebookExitAnim.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		facebookExitAnim.mode = EZAnimation.ANIM_MODE.FromTo;
		facebookExitAnim.vec = new Vector3(guiCamera.CamWidth / 2f-85, guiCamera.CamHeight/2f-85, 100);
		facebookExitAnim.vec2 = new Vector3(guiCamera.CamWidth / 2f-85, guiCamera.CamHeight/2f+150, 100);
		_facebookBtnExitTrans.MainSubject = facebookButton.gameObject;

		_socialBtnExitTrans = new EZTransition("SocialTransHide");

		AnimParams socialExitAnim = _socialBtnExitTrans.AddElement(EZAnimation.ANIM_TYPE.Translate);
		socialExitAnim.duration = 0.75f;
		socialExitAnim.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		socialExitAnim.mode = EZAnimation.ANIM_MODE.FromTo;
		socialExitAnim.vec = new Vector3(guiCamera.CamWidth / 2f-235, guiCamera.CamHeight/2f-85, 100);
		socialExitAnim.vec2 = new Vector3(guiCamera.CamWidth / 2f-235, guiCamera.CamHeight/2f+150, 100);
		_socialBtnExitTrans.MainSubject = socialButton.gameObject;

		// GETTING SELECT TRANSITION AND ASSIGNING TO ALL BUTTONS
		_selectTrans = trophyButton.GetTransitions(3).list[2];
		_selectTrans.MainSubject = null;

		// This runs before the build-target hiding below, so buttons that get deactivated still
		// receive the select animation and a GUIMouseListener.
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		for (int i=0; i<buttons.Length; i++)
		{
			buttons[i].Data = _selectTrans;
			buttons[i].gameObject.AddComponent<GUIMouseListener>();
		}

		// Toggle buttons get the select animation in Data but no mouse listener.
		UIStateToggleBtn[] toggles = GetComponentsInChildren<UIStateToggleBtn>();
		for (int i = 0; i < toggles.Length; i++)
		{
			toggles[i].Data = _selectTrans;
		}

		// The fullscreen toggle is always hidden. Social is hidden on the four desktop builds, and
		// both social and facebook are hidden on BROWSER_LITE.
		fullscreenButton.gameObject.SetActiveRecursively(false);
		if (GlobalSettings.Instance.buildSKU == GlobalSettings.SKU.MAC || GlobalSettings.Instance.buildSKU == GlobalSettings.SKU.MAC_LITE
			|| GlobalSettings.Instance.buildSKU == GlobalSettings.SKU.PC || GlobalSettings.Instance.buildSKU == GlobalSettings.SKU.PC_LITE)
		{
			socialButton.gameObject.SetActiveRecursively(false);
		}

		if (GlobalSettings.Instance.buildSKU == GlobalSettings.SKU.BROWSER_LITE)
		{
			socialButton.gameObject.SetActiveRecursively(false);
			facebookButton.gameObject.SetActiveRecursively(false);
		}


		// Toggle state 1 is used to show a disabled audio channel, so the buttons match
		// AudioManager on entry.
		if (!AudioManager.Instance.sfxEnabled)
		{
			sfxButton.SetToggleState(1);
		}
		if (!AudioManager.Instance.musicEnabled)
		{
			musicButton.SetToggleState(1);
		}

		// mainMenuLoaded is set after the first pass, so returning to the menu does not log these
		// events again. Each label is a Unix timestamp plus "_" and a random integer from 0 to
		// 99998.
		if (!GlobalSettings.Instance.mainMenuLoaded)
		{
			if (Google.analytics != null)
			{
				Google.analytics.logEvent("/GUI", "Main", "FirstLoad", (CommonFunctions.GetUnixTimestamp() + "_" + UnityEngine.Random.Range(0, 99999)), (int)SocialMedia.Instance.capabilities.platformType);
				Google.analytics.logEvent("/Users", "Quality", GetModelName(), (CommonFunctions.GetUnixTimestamp() + "_" + UnityEngine.Random.Range(0, 99999)), UserData.Instance.GetIntOption("DISPLAY_QUALITY"));
			}
			GlobalSettings.Instance.mainMenuLoaded = true;
		}
		// The flag is saved before the analytics check. As a result, this event is attempted only
		// on the first menu load that finds the option at 0.
		if (UserData.Instance.GetIntOption("HAS_SENT_HARDWARE") == 0)
		{
			UserData.Instance.SetIntOption("HAS_SENT_HARDWARE", 1);
			if (Google.analytics != null)
			{
				Google.analytics.logEvent("/Users", "Hardware", GetModelName(), (CommonFunctions.GetUnixTimestamp() + "_" + UnityEngine.Random.Range(0, 99999)), 0);
			}
		}


		// START ANIMATIONS
		OnIntroTransitionStart();
		AudioManager.Instance.PlaySong(0);


		// ACHIEVEMENT, MESSAGE BOXES
		AchievementManager mgr = AchievementManager.Instance;
		// In mBox, prompt index 1 is the buy option, which OnMessageBoxClosed treats as opening
		// the store.
		mBox.prompts[0] = LangUtil.phrases[(int)Phrases.MBOX_OKAY];
		mBox.prompts[1] = LangUtil.phrases[(int)Phrases.MBOX_BUYNOW];
		mBox.label = LangUtil.phrases[(int)Phrases.DEMO_ACHIEVEMENTS];

		mBox.Initialize();

		// In mBoxInstruct, index 0 is ignore and index 1 is okay; onInstructMboxClosed branches on
		// that index.
		mBoxInstruct.prompts[0] = LangUtil.phrases[(int)Phrases.SM_PROMPT_IGNORE];
		mBoxInstruct.prompts[1] = LangUtil.phrases[(int)Phrases.MBOX_OKAY];
		mBoxInstruct.label = LangUtil.phrases[(int)Phrases.MBOX_INSTRUCTIONS];
		mBoxInstruct.Initialize();

		// The AspectRatio component is optional. Without it, the buttons keep their Start
		// positions after a resolution change.
		AspectRatio ar = guiCamera.GetComponent<AspectRatio>();
		if (ar != null)
		{
			ar.Changed += OnResolutionChanged;
		}
	}

	/// <summary>
	/// Builds the model label used in the analytics events. Any model string that doesn't contain
	/// iPhone, iPad or iPod is returned unchanged. Otherwise the hardware generation is mapped to a
	/// short name, and generations not listed here give "iOSUnknown".
	/// </summary>
	private string GetModelName()
	{
		string sModel = iPhoneSettings.model;
		if(sModel.Contains("iPhone") || sModel.Contains("iPad") || sModel.Contains("iPod"))
		{
			iPhoneGeneration gen = iPhoneSettings.generation;
			switch(gen)
			{
			case iPhoneGeneration.iPhone:
				return "iPhone";
			case iPhoneGeneration.iPhone3G:
				return "iPhone3G";
			case iPhoneGeneration.iPhone3GS:
				return "iPhone3GS";
			case iPhoneGeneration.iPhone4:
				return "iPhone4";
			case iPhoneGeneration.iPodTouch1Gen:
				return "iPodTouchGen1";
			case iPhoneGeneration.iPodTouch2Gen:
				return "iPodTouchGen2";
			case iPhoneGeneration.iPodTouch3Gen:
				return "iPodTouchGen3";
			case iPhoneGeneration.iPodTouch4Gen:
				return "iPodTouchGen4";
			case iPhoneGeneration.iPad1Gen:
				return "iPadGen1";
			default:
				break;
			}
			return "iOSUnknown";
		}
		return sModel;
	}

	/// <summary>
	/// Snaps the four corner buttons to their resting spots for the current camera size. It then
	/// rewrites the from/to points of their exit animations, so a later exit starts from where each
	/// button actually sits. The offsets must stay in step with the ones used in Start.
	/// </summary>
	private void PositionElements()
	{
		musicButton.gameObject.transform.position = new Vector3(-guiCamera.CamWidth / 2f + 85, guiCamera.CamHeight / 2f - 85, 100);
		sfxButton.gameObject.transform.position = new Vector3(-guiCamera.CamWidth / 2f + 235, guiCamera.CamHeight / 2f - 85, 100);
		facebookButton.gameObject.transform.position = new Vector3(guiCamera.CamWidth / 2f - 85, guiCamera.CamHeight / 2f - 85, 100);
		socialButton.gameObject.transform.position = new Vector3(guiCamera.CamWidth / 2f - 235, guiCamera.CamHeight / 2f - 85, 100);

		_musicBtnExitTrans.animParams[0].vec = new Vector3(-guiCamera.CamWidth / 2f + 85, guiCamera.CamHeight / 2f - 85, 100);
		_musicBtnExitTrans.animParams[0].vec2 = new Vector3(-guiCamera.CamWidth / 2f + 85, guiCamera.CamHeight / 2f + 150, 100);

		_sfxBtnExitTrans.animParams[0].vec = new Vector3(-guiCamera.CamWidth / 2f + 235, guiCamera.CamHeight / 2f - 85, 100);
		_sfxBtnExitTrans.animParams[0].vec2 = new Vector3(-guiCamera.CamWidth / 2f + 235, guiCamera.CamHeight / 2f + 150, 100);

		_facebookBtnExitTrans.animParams[0].vec = new Vector3(guiCamera.CamWidth / 2f - 85, guiCamera.CamHeight / 2f - 85, 100);
		_facebookBtnExitTrans.animParams[0].vec2 = new Vector3(guiCamera.CamWidth / 2f - 85, guiCamera.CamHeight / 2f + 150, 100);

		_socialBtnExitTrans.animParams[0].vec = new Vector3(guiCamera.CamWidth / 2f - 235, guiCamera.CamHeight / 2f - 85, 100);
		_socialBtnExitTrans.animParams[0].vec2 = new Vector3(guiCamera.CamWidth / 2f - 235, guiCamera.CamHeight / 2f + 150, 100);
	}

	// INTRO TRANSITION UTIL METHODS
	private void OnIntroTransitionStart()
	{
		// The end delegate hangs on the talbeVel intro alone, so uiMan.blockInput is cleared only
		// when that one transition finishes. If its timing changes or it stops being started,
		// input stays blocked.
		_talbeVelBtnIntroTrans.AddTransitionEndDelegate(OnIntroTransitionEnd);

		_playBtnIntroTrans.Start();
		_titleBtnIntroTrans.Start();

		_trophyBtnIntroTrans.Start();
		_optionsBtnIntroTrans.Start();
		_instructionsBtnIntroTrans.Start();
		_talbeVelBtnIntroTrans.Start();

		_facebookBtnIntroTrans.Start();
		_socialBtnIntroTrans.Start();
		_musicBtnIntroTrans.Start();
		_sfxBtnIntroTrans.Start();
	}

	/// <summary>
	/// Removes itself so a later run of the same transition does not clear blockInput again.
	/// </summary>
	private void OnIntroTransitionEnd(EZTransition transition)
	{
		transition.RemoveTransitionEndDelegate(OnIntroTransitionEnd);
		uiMan.blockInput = false;
	}



	// EXIT TRANSITION UTIL METHODS
	public void OnExitTransitionStart()
	{
		if (_playBtnIntroTrans.IsRunning()) _playBtnIntroTrans.StopSafe();
		if (_titleBtnIntroTrans.IsRunning()) _titleBtnIntroTrans.StopSafe();

		if (_trophyBtnIntroTrans.IsRunning()) _trophyBtnIntroTrans.StopSafe();
		if (_optionsBtnIntroTrans.IsRunning()) _optionsBtnIntroTrans.StopSafe();
		if (_instructionsBtnIntroTrans.IsRunning()) _instructionsBtnIntroTrans.StopSafe();
		if (_talbeVelBtnIntroTrans.IsRunning()) _talbeVelBtnIntroTrans.StopSafe();
		if (_facebookBtnIntroTrans.IsRunning()) _facebookBtnIntroTrans.StopSafe();
		if (_socialBtnIntroTrans.IsRunning()) _socialBtnIntroTrans.StopSafe();
		if (_musicBtnIntroTrans.IsRunning()) _musicBtnIntroTrans.StopSafe();
		if (_sfxBtnIntroTrans.IsRunning()) _sfxBtnIntroTrans.StopSafe();

		uiMan.blockInput = true;
		_selectTrans.Start();

		_trophyBtnExitTrans.AddTransitionEndDelegate(OnExitTransitionEnd);

		_playBtnExitTrans.Start();
		_titleBtnExitTrans.Start();

		_trophyBtnExitTrans.Start();
		_optionsBtnExitTrans.Start();
		_instructionsBtnExitTrans.Start();
		_talbeVelBtnExitTrans.Start();

		_musicBtnExitTrans.Start();
		_sfxBtnExitTrans.Start();
		_facebookBtnExitTrans.Start();
		_socialBtnExitTrans.Start();

	}
	
	/// <summary>
	/// Removes itself first so a repeated run of the trophy exit cannot trigger a second quit or
	/// load.
	/// </summary>
	private void OnExitTransitionEnd(EZTransition transition)
	{
		transition.RemoveTransitionEndDelegate(OnExitTransitionEnd);

		if (_nextScene == "Quit")
		{
			Application.Quit();
		}
		else
		{
			// The loading label and screen are shown before LoadLevelAsync starts, so they are
			// visible while the scene loads.
			Loading.SetLabelInstance(LangUtil.phrases[(int)Phrases.LOADING]);
			Loading.ActivateInstance();
			Application.LoadLevelAsync(_nextScene);	
		}
	}

	/// <summary>
	/// Return goes through OnPlayButtonClicked and so gets the same blockInput and message-box
	/// guards as a click.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnEscPressed();
		}
		if (Input.GetKeyDown(KeyCode.Menu))
		{
			OnMenuPressed();
		}
		if (Input.GetKeyDown(KeyCode.Return))
		{
			OnPlayButtonClicked();
		}
		// When the timer expires, a user who was logged in and is now logged out is reported as
		// logged out. A logged-in user whose name differs from the snapshot, including an empty
		// snapshot, is reported as logged in. For example, a snapshot of "" followed by a login as
		// "x" calls OnUserLoggedIn; an unchanged name reports nothing. _ofWaiting is cleared so
		// this check runs once per dashboard visit.
		if (_ofWaiting)
		{
			_ofTimer -= Time.deltaTime;
			if (_ofTimer <= 0f)
			{
				if (!SocialMedia.Instance.IsUserLoggedIn())
				{
					if (_ofUserName != string.Empty)
						SocialMedia.Instance.OnUserLoggedOut();					
				}
				else if (_ofUserName != SocialMedia.Instance.GetUserName())
				{
					SocialMedia.Instance.OnUserLoggedIn();
				}
				_ofWaiting = false;
			}
		}
	}

	public void OnMenuPressed()
	{
		if (uiMan.blockInput || mBox.isActive || mBoxInstruct.isActive) return;
		OnOptionsBtnClick();
	}

	/// <summary>
	/// Drops fullscreen to a 1024x768 window before quitting. The coroutine is started by name, so
	/// renaming DoEscape breaks this call silently.
	/// </summary>
	public void OnEscPressed()
	{
		if (uiMan.blockInput || mBox.isActive || mBoxInstruct.isActive) return;
		if (Screen.fullScreen)
		{
			Screen.SetResolution(1024, 768, false);
		}
		StartCoroutine("DoEscape");
	}

	/// <summary>
	/// Waits 0.5 s after the resolution change, then stores 0 under that PlayerPrefs key before
	/// taking the normal quit path.
	/// </summary>
	IEnumerator DoEscape()
	{
		yield return new WaitForSeconds(0.5f);

		PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
		OnExitBtnClick();
	}


	// BUTTON EVENTS METHODS
	public void OnPlayButtonClicked()
	{
		if (uiMan.blockInput || mBox.isActive || mBoxInstruct.isActive)	return;

		if (UserData.Instance.GetIntOption("HAS_SEEN_INSTRUCTIONS") == 0)
		{
			UserData.Instance.SetIntOption("HAS_SEEN_INSTRUCTIONS", 1); //set so only first time
			mBoxInstruct.OnMessageBoxClosedEvt += onInstructMboxClosed;
			mBoxInstruct.Activate();
		}
		else
		{
			_selectTrans.MainSubject = playButton.gameObject;

			_nextScene = "CampaignSelect";
			OnExitTransitionStart();
		}
	}

	/// <summary>
	/// Follows the same pattern as the other scene buttons: set the target scene, aim the select
	/// animation at this button, then run the exit.
	/// </summary>
	public void OnAchievementBtnClick()
	{
		_nextScene = "Achievements";
		_selectTrans.MainSubject = trophyButton.gameObject;

		OnExitTransitionStart();
	}

	public void OnOptionsBtnClick()
	{
		_nextScene = "Options";
		_selectTrans.MainSubject = optionsButton.gameObject;

		OnExitTransitionStart();
	}

	public void OnInstructionsBtnClick()
	{
		_nextScene = "Instructions";
		_selectTrans.MainSubject = instructionsButton.gameObject;

		OnExitTransitionStart();
	}

	/// <summary>
	/// "Quit" makes OnExitTransitionEnd call Application.Quit rather than load a scene.
	/// </summary>
	public void OnExitBtnClick()
	{
		_nextScene = "Quit";
		OnExitTransitionStart();
	}


	public void TestMessage(string test)
	{
	}

	/// <summary>
	/// Stays on the menu. It snapshots the current user name, or an empty string when logged out,
	/// and arms the 0.5 s check in Update before opening the dashboard.
	/// </summary>
	public void OnSocialBtnClick()
	{
		_selectTrans.MainSubject = socialButton.gameObject;
		_selectTrans.Start();

		_ofWaiting = true;
		_ofTimer = 0.5f;
		if (SocialMedia.Instance.IsUserLoggedIn())
		{
			_ofUserName = SocialMedia.Instance.GetUserName();
		}
		else
		{
			_ofUserName = string.Empty;
		}

		SocialMedia.Instance.OpenDashboard();
	}

	/// <summary>
	/// Plays the select animation and opens the page in the browser; no exit transition runs.
	/// </summary>
	public void OnFacebookBtnClick()
	{
		_selectTrans.MainSubject = facebookButton.gameObject;
		_selectTrans.Start();

		Application.OpenURL("http://www.facebook.com/examplegamepage");
	}

	public void OnTalbeVelBtnClick()
	{
		_selectTrans.MainSubject = talbeVelButton.gameObject;
		_selectTrans.Start();

		Application.OpenURL("http://www.games.example/blocks_android/");
	}

	/// <summary>
	/// Flips AudioManager.musicEnabled.
	/// </summary>
	public void OnMusicBtnClick()
	{
		_selectTrans.MainSubject = musicButton.gameObject;
		_selectTrans.Start();

		if (AudioManager.Instance.musicEnabled)
		{
			AudioManager.Instance.musicEnabled = false;
		}
		else
		{
			AudioManager.Instance.musicEnabled = true;
		}
	}

	/// <summary>
	/// Flips AudioManager.sfxEnabled in the same way.
	/// </summary>
	public void OnSfxBtnClick()
	{
		_selectTrans.MainSubject = sfxButton.gameObject;
		_selectTrans.Start();

		if (AudioManager.Instance.sfxEnabled)
		{
			AudioManager.Instance.sfxEnabled = false;
		}
		else
		{
			AudioManager.Instance.sfxEnabled = true;
		}
	}

	/// <summary>
	/// Index 1 is the second prompt set in Start. The handler unsubscribes itself so it fires once
	/// per subscription.
	/// </summary>
	public void OnMessageBoxClosed(int index)
	{
		mBox.OnMessageBoxClosedEvt -= OnMessageBoxClosed;
		if (index == 1)
		{
				AppStore.openAppStore(false);
		}
	}

	/// <summary>
	/// Index 1 is the okay prompt and leads to the instructions scene. Index 0 (ignore), or any
	/// other value, sends the player on to campaign select.
	/// </summary>
	public void onInstructMboxClosed(int index)
	{
		if (index == 1)
		{
			OnInstructionsBtnClick();
		}
		else	// NO was choose
		{
			_selectTrans.MainSubject = playButton.gameObject;
			_nextScene = "CampaignSelect";
			OnExitTransitionStart();
		}
	}

	/// <summary>
	/// Defers PositionElements by one frame, so it uses the camera size as it stands on the next
	/// frame. The coroutine is started by name, so it must match DoDelayedReposition.
	/// </summary>
	private void OnResolutionChanged(AspectRatio sender)
	{
		StartCoroutine("DoDelayedReposition");
	}

	IEnumerator DoDelayedReposition()
	{
		yield return null;
		PositionElements();
	}
}
