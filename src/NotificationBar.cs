/*
 * Shows queued notifications one at a time in a bar that slides up from the bottom of the screen,
 * holds, and slides back. A single instance survives scene loads. Social media events and
 * AddNotification append to a first-in, first-out list, and Present shows the head whenever the
 * show transition is idle. When the transition ends, the head is removed and the next item is
 * presented, so the queue drains itself. Each level load empties the queue and resets the bar's
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationBar : MonoBehaviour {
	public UVSprite background;
	public SpriteText labelText;
	public SpriteText percText;
	
	private static NotificationBar _inst = null;
	public static NotificationBar Instance { get{ return _inst; } }
	
	private bool _isRunning = false;
	
	EZTransition _transShow = null;
	public float animTime = 0.25f;
	public float displayTime = 2f;
	
	private List<NotificationContent> _content = new List<NotificationContent>();
	
	void Awake(){
		// A duplicate created when a scene loads again destroys itself and leaves the first
		// instance in place.
		if(_inst != null && _inst != this){
			Destroy(gameObject);
			return;
		}
		
		_inst = this;
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () {
		CreateTransitions();
		
		GameObject guiCamObj = GameObject.Find("GUI Camera");
		if(guiCamObj){
			float h = guiCamObj.GetComponent<GUICamera>().CamHeight;
			// Centers the bar horizontally at the bottom edge of the GUI camera. If no object
			// named "GUI Camera" exists, the position is left unchanged.
			transform.position = new Vector3(0, -h*0.5f, -400);
		}
		
		ISocialMedia.OnHighScoreNotificationEvt += OnHighScoreNotificationEvt;
		ISocialMedia.OnAchievementNotificationEvt += OnAchievementNotificationEvt;
		
		UpdateLanguage();
	}
	
	public void UpdateLanguage(){
		labelText.SetFont(LanguageReferences.currFont, LanguageReferences.currMaterial);
	}
	
	void OnHighScoreNotificationEvt(){
		AddNotification(NotificationType.HIGH_SCORE, LangUtil.phrases[(int)Phrases.SUCCESS_HIGH_SCORE], 1);
	}
	
	private void OnAchievementNotificationEvt(IAchievement a){
		if(a.percentage < 1){
			// Progress below 1 is shown as a floored percentage, so 0.456 becomes 45. Otherwise
			// the achievement is queued as unlocked, with its point value.
			AddNotification(NotificationType.ACHIEVEMENT_PROGRESS, a.title, Mathf.Floor(a.percentage*100));
		}else{
			AddNotification(NotificationType.ACHIEVEMENT_UNLOCKED, a.title, a.value);
		}
	}
	
	
	public void CreateTransitions(){
		// This guard lets repeated calls, such as the one from OnLevelWasLoaded, keep the first
		// transition.
		if (_transShow != null){
			return;
		}
		
		_transShow = new EZTransition("NotificationShow");
		AnimParams param;
		
		param = _transShow.AddElement(EZAnimation.ANIM_TYPE.Translate);
		param.duration = animTime;
		param.mode = EZAnimation.ANIM_MODE.FromTo;
		param.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		param.vec = new Vector3(0, -10, 0);
		param.vec2 = new Vector3(0, background.height - 10, 0);
		
		param = _transShow.AddElement(EZAnimation.ANIM_TYPE.Translate);
		param.duration = animTime;
		// The slide back waits for the slide up plus the hold. With the default values it starts
		// at 2.25 s and ends at 2.5 s.
		param.delay = animTime + displayTime;
		param.mode = EZAnimation.ANIM_MODE.FromTo;
		param.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		param.vec = new Vector3(0, background.height - 10, 0);
		param.vec2 = new Vector3(0, -10, 0);
		
		_transShow.MainSubject = background.gameObject;
		
	}
	
	public void OnLevelWasLoaded(){
		_content.Clear();
		CreateTransitions();
		
		if(_transShow.IsRunning()){
			// The delegate is detached before stopping, so OnPresentEnd is not called for the
			// queue that was just cleared.
			_transShow.RemoveTransitionEndDelegate(OnPresentEnd);
			_transShow.StopSafe();
		}
		
		background.transform.localPosition = new Vector3(0, -10, 0);
	}
	
	public void AddNotification(NotificationType type, string label, float value){
		_content.Add(new NotificationContent(type, label, value));
		Present();
	}
	
	private void Present(){
		// While a notification is on screen, new items wait in the queue until OnPresentEnd calls
		// this again.
		if(_transShow.IsRunning()){
			return;
		}
		
		if(_content.Count == 0){
			return;
		}
		
		labelText.Text = _content[0].label;
		// Progress shows "NN%", a high score shows its value, and an unlocked achievement shows no
		// number.
		if(_content[0].type == NotificationType.ACHIEVEMENT_PROGRESS){
			percText.Text = _content[0].value + "%";
		}else if(_content[0].type == NotificationType.HIGH_SCORE){
			percText.Text = _content[0].value + "";
		}else{
			percText.Text = "";
		}
		
		_isRunning = true;
		_transShow.AddTransitionEndDelegate(OnPresentEnd);
		_transShow.Start();
	}
	
	void OnPresentEnd(EZTransition trans){
		trans.RemoveTransitionEndDelegate(OnPresentEnd);
		_content.RemoveAt(0);
		Present();
	}
	
	
}

public class NotificationContent{
	public NotificationType type;
	public string label;
	public float value;
	
	public NotificationContent(NotificationType type, string label, float value){
		this.type = type;
		this.label = label;
		this.value = value;
	}
}
