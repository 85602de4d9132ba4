/*
 * Runs the paged instructions scene. Start blocks input, records that instructions were seen,
 * hides the GUI camera, builds every enter, exit, arrow and title EZTransition once, and fills the
 * panels with localized text. LateUpdate waits two frames and then starts the enter transitions;
 * input is unblocked when the background fade-in ends. Arrow keys or arrow buttons move _currIndex
 * between 0 and instructionsCount-1, page the panel manager, show or hide the arrows, and
 * re-animate the title. Escape or Backspace runs the exit transitions; when the background exit
 * ends, the loading screen is shown and MainMenu loads asynchronously.
 */
using System;
using UnityEngine;

public class Instructions : MonoBehaviour {
	
	public SimpleSprite background;
	public GameObject title;
	public SpriteText InstructionsLabel;
	/// <summary>
	/// Start overwrites slots 0 to 3 with localized titles; _currIndex indexes into it.
	/// </summary>
	public String[] Titles;
	
	public UIManager uiMan;
	public UIPanelManager panelManager;
	public GameObject panelManagerParent;
	public UIButton arrowLeft;
	public UIButton arrowRight;
	public UIButton backButton;
	public GUICamera guiCam;
	
	/// <summary>
	/// Built once in Start and reused. The shared arrow and title transitions are re-aimed by
	/// setting MainSubject before each Start.
	/// </summary>
	private EZTransition _panelsTransIn;
	private EZTransition _bgTransIn;
	private EZTransition _titleTransIn;
	private EZTransition _backBtnTransIn;
	private EZTransition _arrowLeftTransIn;
	private EZTransition _arrowRightTransIn;
	private EZTransition _titleTransScaleIn;
	private EZTransition _titleTransFadeIn;
	/// <summary>
	/// Shared by both arrows; each click sets its MainSubject to the arrow that was pressed.
	/// </summary>
	private EZTransition _arrowTransSelect;
	private EZTransition _arrowTransHide;
	private EZTransition _arrowTransShow;

	
	private EZTransition _panelsTransOut;
	private EZTransition _bgTransOut;
	private EZTransition _titleTransOut;
	private EZTransition _backBtnTransOut;
	
	/// <summary>
	/// Page index, starting at 0. The click handlers clamp it to 0..instructionsCount-1.
	/// </summary>
	private int _currIndex;
	public int instructionsCount;

	public bool arrowLeftVisible;
	public bool arrowRightVisible = true;
	
	/// <summary>
	/// Starts at -2, so LateUpdate reaches 0 on its second call and starts the transitions once.
	/// After that the counter exceeds 0 and LateUpdate does nothing.
	/// </summary>
	int _updateCount = -2;
	
	/// <summary>
	/// False when a click was clamped at either end, so UpdateIndex leaves the title text and its
	/// animation alone.
	/// </summary>
	private bool _titleSwitch = true;
	
	void Start()
	{
		// Stays blocked until the background fade-in finishes (OnStartTransitionEnd).
		UIManager.instance.blockInput = true;
		
		UserData.Instance.SetIntOption("HAS_SEEN_INSTRUCTIONS", 1);		
		
		// Everything stays hidden until StartTransitions calls ShowAll, so nothing is drawn before
		// the animations begin.
		guiCam.HideAll();
		
		Loading.DeactivateInstance();
		
		// - START TRANSITIONS
		
		_panelsTransIn = new EZTransition("PanelsTransIn");
		
		// After a 0.3 s delay, the panels grow from 0.3 to full scale over 0.7 s while sprites
		// fade in to white and text fades in to opaque black.
		AnimParams p = _panelsTransIn.AddElement(EZAnimation.ANIM_TYPE.Scale);
		p.duration = 0.7f;
		p.delay = 0.3f;
		p.mode = EZAnimation.ANIM_MODE.FromTo;
		p.vec = new Vector3(0.3f, 0.3f, 0.3f);
		p.vec2 = new Vector3(1.0f, 1.0f, 1.0f);
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		
		p = _panelsTransIn.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
		p.duration = 0.7f;
		p.delay = 0.3f;
		p.mode = EZAnimation.ANIM_MODE.FromTo;
		p.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		p.color2 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		
		p = _panelsTransIn.AddElement(EZAnimation.ANIM_TYPE.FadeText);
		p.duration = 0.7f;
		p.delay = 0.3f;
		p.mode = EZAnimation.ANIM_MODE.FromTo;
		p.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		p.color2 = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;		
		
		_panelsTransIn.MainSubject = panelManagerParent;
		
		// Every SpriteText and UVSprite under the panel manager is a sub-subject, so each one
		// fades along with the parent.
		Component[] objs = panelManager.GetComponentsInChildren(typeof(SpriteText));
		for (int i = 0; i < objs.Length; i++)
			_panelsTransIn.AddSubSubject(objs[i].gameObject);
		
		objs = panelManager.GetComponentsInChildren(typeof(UVSprite));
		for (int i = 0; i < objs.Length; i++)
			_panelsTransIn.AddSubSubject(objs[i].gameObject);
		
		// The left arrow starts disabled because page 0 has no previous page. ShowArrow and
		// HideArrow only act when this flag changes. Only the right arrow joins the panel fade-in.
		arrowLeft.controlIsEnabled = false;
		_panelsTransIn.AddSubSubject(arrowRight.gameObject);
		
		_panelsTransOut = new EZTransition("PanelsTransOut");
		
		p = _panelsTransOut.AddElement(EZAnimation.ANIM_TYPE.Scale);
		p.duration = 0.7f;
		p.mode = EZAnimation.ANIM_MODE.To;
		p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		p.vec = new Vector3(0.0f, 0.0f, 0.0f);
		
		p = _panelsTransOut.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
		p.duration = 0.7f;
		p.mode = EZAnimation.ANIM_MODE.To;
		p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		p.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		
		p = _panelsTransOut.AddElement(EZAnimation.ANIM_TYPE.FadeText);
		p.duration = 0.7f;
		p.mode = EZAnimation.ANIM_MODE.To;
		p.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		
		_panelsTransOut.MainSubject = panelManagerParent;
		
		// The exit also covers every UIButton under the parent, so both arrows shrink and fade out
		// with the panels.
		objs = panelManagerParent.GetComponentsInChildren(typeof(UIButton));
		for (int i = 0; i < objs.Length; i++)
			_panelsTransOut.AddSubSubject(objs[i].gameObject);
		objs = panelManager.GetComponentsInChildren(typeof(SpriteText));
		for (int i = 0; i < objs.Length; i++)
			_panelsTransOut.AddSubSubject(objs[i].gameObject);
		
		objs = panelManager.GetComponentsInChildren(typeof(UVSprite));
		for (int i = 0; i < objs.Length; i++)
			_panelsTransOut.AddSubSubject(objs[i].gameObject);		
		
		_bgTransIn = new EZTransition("BgTransIn");
		
		p = _bgTransIn.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
		p.duration = 1.0f;
		p.mode = EZAnimation.ANIM_MODE.FromTo;
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		p.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		p.color2 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		p = _bgTransIn.AddElement(EZAnimation.ANIM_TYPE.Scale);
		p.duration = 1.0f;
		p.mode = EZAnimation.ANIM_MODE.FromTo;
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		p.vec = new Vector3(0.3f, 0.3f, 0.3f);
		p.vec2 = new Vector3(1.0f, 1.0f, 1.0f);
		
		_bgTransIn.MainSubject = background.gameObject;
		
		_titleTransIn = new EZTransition("TitleTransIn");
		
		p = _titleTransIn.AddElement(EZAnimation.ANIM_TYPE.Translate);
		p.duration = 1.0f;
		p.mode = EZAnimation.ANIM_MODE.To;
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		p.vec = new Vector3(0.0f, 475.0f, 90.0f);
		
		_titleTransIn.MainSubject = title;
		
		_backBtnTransIn = new EZTransition("BackBtnTransIn");
		
		p = _backBtnTransIn.AddElement(EZAnimation.ANIM_TYPE.Translate);
		p.duration = 1.0f;
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		p.mode = EZAnimation.ANIM_MODE.To;
		// Places the back button 180 units in from the left edge and 100 units up from the bottom,
		// with the camera centred on the origin. For example, a 1024x768 camera gives (-332,
		// -284).
		p.vec = new Vector3(-(guiCam.CamWidth/2.0f) + 180.0f, -(guiCam.CamHeight/2.0f) + 100.0f, 0.0f);
		
		_backBtnTransIn.MainSubject = backButton.gameObject;
		
		_bgTransOut = new EZTransition("BgTransOut");
		
		p = _bgTransOut.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
		p.duration = 1.0f;
		p.mode = EZAnimation.ANIM_MODE.To;
		p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		p.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		
		_bgTransOut.MainSubject = background.gameObject;
		
		p = _bgTransOut.AddElement(EZAnimation.ANIM_TYPE.Scale);
		p.duration = 1.0f;
		p.mode = EZAnimation.ANIM_MODE.To;
		p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		p.vec = new Vector3(0.0f, 0.0f, 0.0f);
		
		_titleTransOut = new EZTransition("TitleTransOut");
		
		p = _titleTransOut.AddElement(EZAnimation.ANIM_TYPE.Translate);
		p.duration = 1.0f;
		p.mode = EZAnimation.ANIM_MODE.To;
		p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		p.vec = new Vector3(0.0f,  1000.0f, 90.0f);
		
		_titleTransOut.MainSubject = title;
		
		_backBtnTransOut = new EZTransition("BackBtnTransOut");
		
		p = _backBtnTransOut.AddElement(EZAnimation.ANIM_TYPE.Translate);
		p.duration = 1.0f;
		p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		p.mode = EZAnimation.ANIM_MODE.To;
		// Exit moves the button 200 units below the bottom edge, off-screen, with a 0.5
		// punch-scale.
		p.vec = new Vector3(-(guiCam.CamWidth/2.0f) + 180.0f, -(guiCam.CamHeight/2.0f) - 200.0f, 0.0f);
		p = _backBtnTransOut.AddElement(EZAnimation.ANIM_TYPE.PunchScale);
		p.duration = 1.0f;
		p.vec = new Vector3(0.5f, 0.5f, 0.5f);
		
		_backBtnTransOut.MainSubject = backButton.gameObject;

		// arrows transition
		_arrowLeftTransIn = new EZTransition("ArrowLeftTransIn");
		
		// The left arrow slides in from 200 units to the right of its scene position and settles
		// there over 1.3 s.
		p = _arrowLeftTransIn.AddElement(EZAnimation.ANIM_TYPE.Translate);
		p.duration = 1.3f;
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		p.mode = EZAnimation.ANIM_MODE.FromTo;
		p.vec = arrowLeft.gameObject.transform.localPosition;
		p.vec.x += 200.0f;
		p.vec2 = arrowLeft.gameObject.transform.localPosition;
		
		_arrowLeftTransIn.MainSubject = arrowLeft.gameObject;
		
		_arrowRightTransIn = new EZTransition("ArrowRightTransIn");
		// Copy clones the left arrow's parameters. Only the first element's positions are then
		// replaced, so the right arrow starts 200 units to the left of its place.
		_arrowRightTransIn.Copy(_arrowLeftTransIn);
		p = _arrowRightTransIn.animParams[0];
		p.vec = arrowRight.gameObject.transform.localPosition;
		p.vec.x -= 200.0f;
		p.vec2 = arrowRight.gameObject.transform.localPosition;
		
		_arrowRightTransIn.MainSubject = arrowRight.gameObject;
		
		//arrow selection transition
		_arrowTransSelect = new EZTransition("ArrowRightTransSelect");
		
		p = _arrowTransSelect.AddElement(EZAnimation.ANIM_TYPE.PunchScale);
		p.duration = 0.75f;
		p.vec = new Vector3(0.3f, 0.3f, 0.3f);
		
		//arrow hide
		_arrowTransHide = new EZTransition("ArrowTransHide");
		
		// Hide and show fade the arrow sprite's alpha over 0.3 s. Their MainSubject is reassigned
		// on each call, so the initial value is only a default.
		p = _arrowTransHide.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
		p.duration = 0.3f;
		p.mode = EZAnimation.ANIM_MODE.To;
		p.color = new Color(1, 1, 1, 0);
		
		_arrowTransHide.MainSubject = arrowLeft.gameObject;		
		
		//arrow show
		
		_arrowTransShow = new EZTransition("ArrowTransShow");
		
		p = _arrowTransShow.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
		p.duration = 0.3f;
		p.mode = EZAnimation.ANIM_MODE.To;
		p.color = new Color(1, 1, 1, 1);
		
		_arrowTransShow.MainSubject = arrowLeft.gameObject;
		
		//title transition
		_titleTransScaleIn = new EZTransition("TransScaleIn");
		
		// On each page change, the title label grows from 0.8 to 1 and fades from transparent to
		// black together.
		p = _titleTransScaleIn.AddElement(EZAnimation.ANIM_TYPE.Scale);
		p.mode = EZAnimation.ANIM_MODE.FromTo;
		p.duration = 0.5f;
		p.vec = new Vector3(0.8f, 0.8f, 0.8f);
		p.vec2 = Vector3.one;
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		_titleTransScaleIn.MainSubject = InstructionsLabel.gameObject;
		
		_titleTransFadeIn = new EZTransition("TransFadeIn");
		
		p = _titleTransFadeIn.AddElement(EZAnimation.ANIM_TYPE.FadeText);
		p.mode = EZAnimation.ANIM_MODE.FromTo;
		p.duration = 0.5f;
		p.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		p.color2 = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		_titleTransFadeIn.MainSubject = InstructionsLabel.gameObject;
		
		// - END TRANSITIONS
		
		arrowLeft.Data = _arrowTransSelect;
		arrowRight.Data = _arrowTransSelect;
		
		arrowLeft.gameObject.AddComponent<GUIMouseListener>();
		arrowRight.gameObject.AddComponent<GUIMouseListener>();
		
		// Must run before the phrase table is read below.
		LangUtil.Initialize();
		
		// Titles needs at least four slots.
		Titles[0] = LangUtil.phrases[(int)Phrases.INSTRUCTIONS_1_TITLE];
		Titles[1] = LangUtil.phrases[(int)Phrases.INSTRUCTIONS_2_TITLE];
		Titles[2] = LangUtil.phrases[(int)Phrases.INSTRUCTIONS_3_TITLE];
		Titles[3] = LangUtil.phrases[(int)Phrases.INSTRUCTIONS_4_TITLE];
		
		// Each panel's text is found by its full hierarchy path. If the object is not found, that
		// panel is skipped. The font is set before the text on every label.
		GameObject obj = GameObject.Find("GUI Components/Panel Manager Parent/Panel Manager/Instructions 1/Instructions Text");
		if (obj)
		{
			obj.GetComponent<SpriteText>().SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
			obj.GetComponent<SpriteText>().Text = LangUtil.phrases[(int)Phrases.INSTRUCTIONS_1_DESC];
		}
		
		obj = GameObject.Find("GUI Components/Panel Manager Parent/Panel Manager/Instructions 2/Instructions Text");
		if (obj)
		{
			obj.GetComponent<SpriteText>().SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
			obj.GetComponent<SpriteText>().Text = LangUtil.phrases[(int)Phrases.INSTRUCTIONS_2_DESC];
		}
		
		obj = GameObject.Find("GUI Components/Panel Manager Parent/Panel Manager/Instructions 3/Instructions Text");
		if (obj)
		{
			obj.GetComponent<SpriteText>().SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
			obj.GetComponent<SpriteText>().Text = LangUtil.phrases[(int)Phrases.INSTRUCTIONS_3_DESC];
		}
		
		obj = GameObject.Find("GUI Components/Panel Manager Parent/Panel Manager/Instructions 4/Instructions Text");
		if (obj)
		{
			obj.GetComponent<SpriteText>().SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
			obj.GetComponent<SpriteText>().Text = LangUtil.phrases[(int)Phrases.INSTRUCTIONS_4_DESC];
		}
		
		backButton.spriteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		backButton.Text = LangUtil.phrases[(int)Phrases.BACK];
		
		// Korean uses a smaller character size for the title: 98 instead of 120.
		if (LangUtil.currentLang == "ko")
			InstructionsLabel.characterSize = 98.0f;
		else
			InstructionsLabel.characterSize = 120.0f;
			
		InstructionsLabel.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		// _currIndex is still 0 here, so the first title is shown.
		InstructionsLabel.Text = Titles[_currIndex];
	}
	
	void LateUpdate()
	{
		if (_updateCount <= 0)
		{
			_updateCount++;
			if (_updateCount == 0)
			{
				StartTransitions();
			}
		}
	}
	
	private void PositionElements()
	{
		backButton.gameObject.transform.position = new Vector3(-(guiCam.CamWidth/2.0f) + 180.0f, -(guiCam.CamHeight/2.0f) - 200.0f, 0.0f);
	}
	
	/// <summary>
	/// Only the background fade-in's end unblocks input, one second after it starts.
	/// </summary>
	private void StartTransitions()
	{
		guiCam.ShowAll();
		_panelsTransIn.Start();
		
		_bgTransIn.Start();
		_bgTransIn.AddTransitionEndDelegate(OnStartTransitionEnd);
		
		_titleTransIn.Start();
		_backBtnTransIn.Start();
		
		_arrowLeftTransIn.Start();
		_arrowRightTransIn.Start();
	}
	
	/// <summary>
	/// The delegate removes itself, so it runs only once.
	/// </summary>
	private void OnStartTransitionEnd(EZTransition trans)
	{
		trans.RemoveTransitionEndDelegate(OnStartTransitionEnd);
		UIManager.instance.blockInput = false;
	}
	
	private void StartExitTransitions()
	{
		// Input is blocked before the exit starts, so key and button handlers stop during the
		// fade-out.
		uiMan.blockInput = true;
		_panelsTransOut.Start();
		
		_bgTransOut.AddTransitionEndDelegate(OnExitTransitionEnd);
		_bgTransOut.Start();
		_titleTransOut.Start();
		
		_backBtnTransOut.Start();
	}
	
	/// <summary>
	/// The delegate removes itself, then the loading screen is shown before MainMenu loads
	/// asynchronously.
	/// </summary>
	private void OnExitTransitionEnd(EZTransition trans)
	{
		trans.RemoveTransitionEndDelegate(OnExitTransitionEnd);
		Loading.ActivateInstance();
		Application.LoadLevelAsync("MainMenu");
	}
	
	void Update()
	{
		// Keys are ignored while the exit background transition is running.
		if (_bgTransOut.IsRunning())
			return;
		
		if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) || UnityEngine.Input.GetKeyDown(KeyCode.Backspace))
			OnEscPressed();
		
		if (UnityEngine.Input.GetKeyDown(KeyCode.LeftArrow))
			OnLeftArrowClick();
		
		if (UnityEngine.Input.GetKeyDown(KeyCode.RightArrow))
			OnRightArrowClick();
	}
	
	/// <summary>
	/// Acts only when the arrow is disabled, so repeated calls do not restart the fade.
	/// </summary>
	void ShowArrow(UIButton arrow)
	{
		if (!arrow.controlIsEnabled)
		{
			arrow.controlIsEnabled = true;
			_arrowTransShow.MainSubject = arrow.gameObject;
			_arrowTransShow.Start();
		}
	}
	
	void HideArrow(UIButton arrow)
	{
		if (arrow.controlIsEnabled)
		{
			arrow.controlIsEnabled = false;
			_arrowTransHide.MainSubject = arrow.gameObject;
			_arrowTransHide.Start();
		}
	}
	
	/// <summary>
	/// With instructionsCount 4: index 0 hides the left arrow and shows the right; index 3 shows
	/// the left and hides the right; indices 1 and 2 show both.
	/// </summary>
	void UpdateIndex()
	{
		if (_currIndex == 0)
		{
			HideArrow(arrowLeft);
		}
		else
		{
			ShowArrow(arrowLeft);
		}
		
		if (_currIndex >= instructionsCount - 1)
		{
			
			HideArrow(arrowRight);
		}
		else
		{
			
			ShowArrow(arrowRight);
		}
		
		if (_titleSwitch)
		{
			InstructionsLabel.Text = Titles[_currIndex];
			
			_titleTransScaleIn.Start();
			_titleTransFadeIn.Start();
		}
		
	}
	
	private void OnLeftArrowClick()
	{
		// Ignored while the intro or exit transitions hold input blocked.
		if (UIManager.instance.blockInput)
			return;
		
		_arrowTransSelect.MainSubject = arrowLeft.gameObject;
		_arrowTransSelect.Start();
		
		// Decrement, then clamp. On page 0 the index stays 0 and the title is left alone;
		// panelManager.MoveBack is still called.
		_currIndex --;
		
		if (_currIndex < 0)
		{
			_currIndex = 0;
			_titleSwitch = false;
		}
		else
			_titleSwitch = true;
		
		UpdateIndex();
		panelManager.MoveBack();
		
		// Every accepted click ends with input unblocked.
		UIManager.instance.blockInput = false;
	}
	
	private void OnRightArrowClick()
	{
		if (UIManager.instance.blockInput)
			return;
		
		_arrowTransSelect.MainSubject = arrowRight.gameObject;
		_arrowTransSelect.Start();
		
		// Increment, then clamp at instructionsCount-1. Past the last page the title is left
		// unchanged.
		_currIndex ++;
		
		if (_currIndex > instructionsCount - 1)
		{
			_currIndex = instructionsCount - 1;
			_titleSwitch = false;
		}
		else
			_titleSwitch = true;
		
		UpdateIndex();
		// Set on each click that lands on the last page, including clamped clicks there.
		if (_currIndex == instructionsCount - 1)
			AchievementManager.Instance.GetAchievement(AchievementConstants.TopoftheClass).SetProgression(1);
		panelManager.MoveForward();
		
		UIManager.instance.blockInput = false;
	}
	
	/// <summary>
	/// Exit starts only when uiMan is not blocking input, so it cannot begin during the intro or
	/// run twice.
	/// </summary>
	private void OnEscPressed()
	{
		if (!uiMan.blockInput)
		{
			StartExitTransitions();
		}
	}
	
	private void OnBackBtnPressed()
	{
		if (!uiMan.blockInput)
		{
			StartExitTransitions();
		}
	}
}
