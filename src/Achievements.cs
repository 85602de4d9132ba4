/*
 * Runs the achievements screen. Start blocks input, requests an online download and builds every
 * enter and exit transition. LateUpdate launches the enter transitions on its second call, and
 * that step fills the list. The list is filled again whenever the download event fires. Input
 * unblocks when the back button finishes sliding in. Escape, Backspace or OnMenuBtnClick play the
 * exit transitions, and the end of the background fade loads MainMenu asynchronously. The static
 * download event is subscribed in Start and released in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievements : MonoBehaviour {

	public SimpleSprite background;
	public GameObject title;
	public SpriteText TitleLabel;
	public UIButton backButton;
	public GUICamera guiCamera;
	public UIManager uiMan;
	
	EZTransition _bgTransIn = null;
	EZTransition _titleTransIn = null;
	EZTransition _backBtnTransIn = null;
	
	EZTransition _listTransIn = null;
	EZTransition _listMoveTransIn = null;
	
	EZTransition _bgTransOut = null;
	EZTransition _titleTransOut = null;
	EZTransition _backBtnTransOut = null;
	EZTransition _listTransOut = null;
	
	/// <summary>
	/// Counts up from -2 in LateUpdate. The first call leaves -1, the second reaches 0 and starts
	/// the transitions, and the third goes to 1, after which the counter stops changing.
	/// </summary>
	private int _updateCount = -2;
	
	public UIScrollList list;
	
	public AchievementIcon icon;
	
	public SpriteText pointsText;
	
	
	// Use this for initialization
	void Start () {
		// Stays blocked until OnStartTransitionEnd, so input cannot trigger the exit while the
		// screen animates in.
		UIManager.instance.blockInput = true;
	
		Loading.DeactivateInstance();
	
		AchievementManager.Instance.RecalculateUserPoints();	// in case we earned achievements offline
	
		// Subscribing before DownloadFromOnline means a completion raised during that call still
		// rebuilds the list.
		AchievementManager.OnAchievementsDownloadedOnlineEvt += OnAchievementsDownloaded;
		AchievementManager.Instance.DownloadFromOnline();
	
		TitleLabel.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		TitleLabel.Text = LangUtil.phrases[(int)Phrases.ACH_TITLE];
		
		backButton.spriteText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		backButton.Text = LangUtil.phrases[(int)Phrases.BACK];
		
		_listTransIn = new EZTransition("ListTransIn");
		AnimParams param = _listTransIn.AddElement(EZAnimation.ANIM_TYPE.Scale);
		param.duration = 0.7f;
		param.delay = 0.3f;
		param.mode = EZAnimation.ANIM_MODE.FromTo;
		param.vec = new Vector3(0.3f, 0.3f, 0.3f);
		param.vec2 = new Vector3(1, 1, 1);
		param.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		// The list starts at 30% scale and, after the 0.3 s delay, grows to full size over 0.7 s.
		_listTransIn.MainSubject = list.gameObject;
		
		// Only SpriteText and UVSprite children that exist when Start runs are registered. Rows
		// instantiated later by BuildAchievementsList are not sub-subjects of this transition.
		Component[] childrenSpriteText = list.GetComponentsInChildren( typeof(SpriteText) );
		for(int i=0; i<childrenSpriteText.Length; i++){
			_listTransIn.AddSubSubject(childrenSpriteText[i].gameObject);
		}
		
		Component[] childrenSprite = list.GetComponentsInChildren( typeof(UVSprite) );
		for(int i=0; i<childrenSprite.Length; i++){
			_listTransIn.AddSubSubject(childrenSprite[i].gameObject);
		}
		
		_listMoveTransIn = new EZTransition("listMoveTransIn");
		param = _listMoveTransIn.AddElement(EZAnimation.ANIM_TYPE.Translate);
		param.duration = 0.1f;
		param.delay = 0.2f;
		param.mode = EZAnimation.ANIM_MODE.To;
		param.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		// Moves the list to a fixed target position after a 0.2 s delay.
		param.vec = new Vector3(0, -33.40867f, -100);
		_listMoveTransIn.MainSubject = list.gameObject;
		
		_bgTransIn = new EZTransition("BgTransIn");
		param = _bgTransIn.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
		param.duration = 1f;
		param.mode = EZAnimation.ANIM_MODE.FromTo;
		param.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		param.color = new Color(0, 0, 0, 0);
		param.color2 = new Color(1, 1, 1, 1);
		
		param = _bgTransIn.AddElement(EZAnimation.ANIM_TYPE.Scale);
		param.duration = 1f;
		param.mode = EZAnimation.ANIM_MODE.FromTo;
		param.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		param.vec = new Vector3(0.3f, 0.3f, 0.3f);
		param.vec2 = new Vector3(1, 1, 1);
		
		_bgTransIn.MainSubject = background.gameObject;
		
		_titleTransIn = new EZTransition("TitleTransIn");
		param = _titleTransIn.AddElement(EZAnimation.ANIM_TYPE.Translate);
		param.duration = 1f;
		param.mode = EZAnimation.ANIM_MODE.To;
		param.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		// The title slides to y 475 (1000 - 525), and the exit transition sends it back up to y
		// 1000.
		param.vec = new Vector3(0, 1000-525, 90);
		
		_titleTransIn.MainSubject = title;
		
		_backBtnTransIn = new EZTransition("BackBtnTransIn");
		param = _backBtnTransIn.AddElement(EZAnimation.ANIM_TYPE.Translate);
		param.duration = 1f;
		param.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		param.mode = EZAnimation.ANIM_MODE.To;
		// The target is the lower-left corner inset by 180 and 100. With a 1000-wide, 800-high
		// camera this is (-320, -300, 0).
		param.vec = new Vector3(-guiCamera.CamWidth*0.5f + 180, -guiCamera.CamHeight*0.5f + 100, 0);
		
		_backBtnTransIn.MainSubject = backButton.gameObject;
		
		_bgTransOut = new EZTransition("BgTransOut");
		param = _bgTransOut.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
		param.duration = 1f;
		param.mode = EZAnimation.ANIM_MODE.To;
		param.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		param.color = new Color(0, 0, 0, 0);
		_bgTransOut.MainSubject = background.gameObject;
		param = _bgTransOut.AddElement(EZAnimation.ANIM_TYPE.Scale);
		param.duration = 1f;
		param.mode = EZAnimation.ANIM_MODE.To;
		param.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		param.vec = new Vector3(0, 0, 0);
		
		_titleTransOut = new EZTransition("TitleTransOut");
		param = _titleTransOut.AddElement(EZAnimation.ANIM_TYPE.Translate);
		param.duration = 1f;
		param.mode = EZAnimation.ANIM_MODE.To;
		param.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		param.vec = new Vector3(0, 1000, 90);
		
		_titleTransOut.MainSubject = title;
		
		_backBtnTransOut = new EZTransition("BackBtnTransOut");
		param = _backBtnTransOut.AddElement(EZAnimation.ANIM_TYPE.Translate);
		param.duration = 1f;
		param.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		param.mode = EZAnimation.ANIM_MODE.To;
		// The exit target is 200 below the bottom edge. PositionElements uses the same spot as the
		// start, so the button leaves the way it came.
		param.vec = new Vector3(-guiCamera.CamWidth*0.5f + 180, -guiCamera.CamHeight*0.5f - 200, 0);
		
		// The punch scale plays alongside the slide, with no mode or easing set here.
		param = _backBtnTransOut.AddElement(EZAnimation.ANIM_TYPE.PunchScale);
		param.duration = 1f;
		param.vec = new Vector3(0.5f, 0.5f, 0.5f);
		
		_backBtnTransOut.MainSubject = backButton.gameObject;
		
		_listTransOut = new EZTransition("ListTransOut");
		param = _listTransOut.AddElement(EZAnimation.ANIM_TYPE.Scale);
		param.duration = 0.7f;
		param.mode = EZAnimation.ANIM_MODE.To;
		param.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		param.vec = new Vector3(0, 0, 0);
		
		param = _listTransOut.AddElement(EZAnimation.ANIM_TYPE.FadeSprite);
		param.duration = 0.7f;
		param.mode = EZAnimation.ANIM_MODE.To;
		param.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		param.color = new Color(0, 0, 0, 0);
		
		param = _listTransOut.AddElement(EZAnimation.ANIM_TYPE.FadeText);
		param.duration = 0.7f;
		param.mode = EZAnimation.ANIM_MODE.To;
		param.color = new Color(0, 0, 0, 0);
		param.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		
		_listTransOut.MainSubject = list.gameObject;
		
		// Uses the same child query as the enter transition, so the exit fades and shrinks the
		// same set of children.
		childrenSpriteText = list.GetComponentsInChildren( typeof(SpriteText) );
		for(int i=0; i<childrenSpriteText.Length; i++){
			_listTransOut.AddSubSubject(childrenSpriteText[i].gameObject);
		}
		
		childrenSprite = list.GetComponentsInChildren( typeof(UVSprite) );
		for(int i=0; i<childrenSprite.Length; i++){
			_listTransOut.AddSubSubject(childrenSprite[i].gameObject);
		}

		// Places the back button below the screen before the first frame, so its enter slide
		// starts from offscreen.
		PositionElements();
	}
	
	
	void LateUpdate(){
		if(_updateCount <= 0){
			_updateCount ++;
			// Reached only once, on the second LateUpdate.
			if(_updateCount == 0){
				StartTransitions();
			}
		}
	}
	
	void PositionElements(){
		backButton.transform.position = new Vector3(-guiCamera.CamWidth*0.5f + 180, -guiCamera.CamHeight*0.5f - 200, 0);
	}
	
	void StartTransitions(){
		_bgTransIn.Start();
		_titleTransIn.Start();
		_backBtnTransIn.Start();
		// The end of this transition stands in for the end of the whole entry, since none of the
		// other enter transitions runs longer than 1 s.
		_backBtnTransIn.AddTransitionEndDelegate(OnStartTransitionEnd);
		
		_listTransIn.Start();
		_listMoveTransIn.Start();
	
		// First fill of the list. OnAchievementsDownloaded may refill it later with updated data.
		BuildAchievementsList();
	}
	
	void OnStartTransitionEnd(EZTransition trans){
		// Removing the delegate keeps a later run of the same transition from unblocking input
		// again.
		trans.RemoveTransitionEndDelegate(OnStartTransitionEnd);
		UIManager.instance.blockInput = false;
	}
	
	void StartExitTransitions(){
		uiMan.blockInput = true;
		// Only the background fade carries the end delegate, so the scene change waits on it. The
		// other exit transitions run 1 s or less.
		_bgTransOut.AddTransitionEndDelegate(OnExitTransitionEnd);
		_bgTransOut.Start();
		_titleTransOut.Start();
		_backBtnTransOut.Start();
		_listTransOut.Start();
	}
	
	void OnExitTransitionEnd(EZTransition trans){
		trans.RemoveTransitionEndDelegate(OnExitTransitionEnd);
		
		Loading.ActivateInstance();
		// Nothing here clears blockInput, so input stays blocked from StartExitTransitions until
		// the scene changes.
		Application.LoadLevelAsync("MainMenu");
	}
	
	private void OnAchievementsDownloaded(){
		BuildAchievementsList();
	}
	
	void BuildAchievementsList(){
		List<IAchievement> achList = AchievementManager.Instance.achievementList;
		
		// Existing rows are reused by index, and new ones are instantiated only past list.Count,
		// so repeated calls do not duplicate rows. Rows beyond achList.Count keep their earlier
		// data.
		for(int i=0; i<achList.Count; i++){
			
			AchievementIcon ai;
			if(i >= list.Count){
				ai = (AchievementIcon)Instantiate(icon);
				list.AddItem(ai.listItemContainer);
			}else{
				ai = list.GetItem(i).gameObject.GetComponent<AchievementIcon>();
			}
			
			ai.SetData(achList[i]);
		}
		
		// The tokens 1P, 2P and 3P are replaced with the earned count, the total count and the
		// user's points. For example, 5, 20 and 150 give "5 of 20 Successes    150 pts".
		string pts = LangUtil.phrases[(int)Phrases.ACH_EARNED];	// "1P of 2P Successes    3P pts"
		pts = pts.Replace("1P", System.Convert.ToString( AchievementManager.Instance.earnedCount));
		pts = pts.Replace("2P", System.Convert.ToString( AchievementManager.Instance.achievementList.Count));
		pts = pts.Replace("3P", System.Convert.ToString( AchievementManager.Instance.userPoints));
		pointsText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
		pointsText.Text = pts;
	}
		
	void Update () {
		// Escape and Backspace pass through the same blockInput guard as the menu button.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace)) {
			OnEscPressed();
		}
	}
	
	void OnMenuBtnClick(){
		if(!uiMan.blockInput){
			StartExitTransitions();
		}
	}
	
	void OnEscPressed(){
		if(!uiMan.blockInput){
			StartExitTransitions();
		}
	}
	
	void OnDisable(){
		// The event is static, so without this the manager would keep calling into this screen
		// after it is disabled.
		AchievementManager.OnAchievementsDownloadedOnlineEvt -= OnAchievementsDownloaded;
	}
}
