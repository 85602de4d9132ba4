/*
 * Runs the in-level screen flow as a small state machine over the intro, countdown, HUD, pause,
 * success and failure panels. Start enters Intro or Play depending on startWithIntro. ActivateHUD
 * moves to Countdown, GameStart moves to Play, and PauseGame, OnSuccess and OnFailure each switch
 * to their own panel. RestartLevel resets the level and goes back through ActivateHUD. Each
 * transition deactivates the other panels, tells the level manager to pause or stop the HUD, and
 * logs an analytics event when Google.analytics is present. Banner ads share state with AdManager:
 * they are shown at countdown, timed in Update, and hidden or re-requested on each state change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public class GameStateGUI : MonoBehaviour, AdMobListener {
		public enum GameState {
			Intro,
			Countdown,
			Failure,
			Play,
			Success,
			Paused		
		};
		public GameIntro intro;
		public GameHUD hud;
		public GamePaused paused;
		public GameSuccess success;
		public GameFailure failure;
		public GameCountdown countdown;
		public TikiMan tikiMan;
		public GameObject stupidFix;
		/// <summary>
		/// Written only by this class; other code reads it through the read-only currentState
		/// property.
		/// </summary>
		private GameState _currentState;
		public FPSCounter fpsCounter;
		
		public GameState currentState {
			get { return _currentState; }
		}
		
		private LevelManager _levelManager;
		public Fader fader;
		
		private LevelData _currLevel;
		
		public bool startWithIntro;

		/// <summary>
		/// Counts RestartLevel calls since Start; the achievement check compares it with 20.
		/// </summary>
		private int _restartCount;

        /// <summary>
        /// Seconds the ad has been visible. Update hides the ad once this reaches
        /// AdManager.SHOW_AGE.
        /// </summary>
        float _adTimer;
        bool _adShown;

		void Start()
		{
			// Cleanup waits until the end of the first frame, then forces a garbage collection.
			StartCoroutine("Cleanup");
			Loading.DeactivateInstance();
			_restartCount = 0;
			
			UserData.Instance.UpdateCampaigns();
			
			_levelManager = LevelManager.Instance;
			_currLevel = GlobalSettings.Instance.GetCurrentLevel();
			// The label is a Unix timestamp plus a random suffix from 0 to 99998. The value is the
			// HUD time in hundredths of a second, so 12.345 s logs as 1234.
			if (Google.analytics != null)		
				Google.analytics.logEvent("/Levels", _currLevel.analyticId, "LoadLevel", CommonFunctions.GetUnixTimestamp() + "_" + Random.Range(0, 99999), (int)(hud.GetTime() * 100.0f));
			fader.gameObject.SetActiveRecursively(true);
			
			// Clearing the reference makes ActivateHUD skip the FPS counter repositioning.
			fpsCounter = null;
			
			success.InitAnimations();
			paused.Initialize();
			
			if(startWithIntro)
			{
				intro.Activate(_currLevel);
				hud.gameObject.SetActiveRecursively(false);
				success.Deactivate();
				failure.Deactivate();
				_currentState = GameState.Intro;
			}				
			else
			{
				intro.Deactivate();
				hud.Begin(true);
				success.Deactivate();
				failure.Deactivate();
				countdown.Deactivate();
				_currentState = GameState.Play;
			}
				
			_levelManager.OnPause();
			
			AdManager.Instance.ListenerName = "Game HUD";
			AdManager.Instance.Enabled = GlobalSettings.Instance.requestAds;
			AdManager.Instance.Testing = false;
			// The ad is anchored on the side opposite the HUD: with HUD_ON_TOP set, it goes to the
			// bottom.
			AdManager.Instance.Anchor = UserData.Instance.GetBoolOption("HUD_ON_TOP") ? AdManager.BOTTOM : AdManager.TOP;			
			
			tikiMan.ForceState(TikiMan.TikiState.Stretch);			
		}
		
		void OnApplicationPause()
		{
			// Only a running countdown or live play is paused here; the other states already show
			// a panel of their own.
			if (_currentState == GameState.Countdown || _currentState == GameState.Play)
			{
				countdown.SkipCountdown();
				PauseGame();
			}
		}
		
		public void ActivateHUD()
		{
			countdown.Activate();
			intro.Deactivate();
			hud.Begin();
			if (fpsCounter != null)
				fpsCounter.UpdatePosition();
			_levelManager.OnPause();
			_currentState = GameState.Countdown;

            // An ad is shown only if one is loaded and its request is younger than STALE_AGE. The
            // timer restarts so Update hides the ad after SHOW_AGE seconds.
            if (AdManager.Instance.adAvailable && AdManager.Instance.RequestAge < AdManager.STALE_AGE)
            {
                AdManager.Instance.ShowAd();
                _adTimer = 0f;
                _adShown = true;
            }
            else
            {
                // With no ad and a stale request, the timer is set straight to SHOW_AGE, so Update
                // hides any ad on the first frame it becomes visible. In the mixed cases the timer
                // is left unchanged.
                if (!AdManager.Instance.adAvailable && AdManager.Instance.RequestAge >= AdManager.STALE_AGE)
                    _adTimer = AdManager.SHOW_AGE;
                _adShown = false;
            }
		}
		
		public void GameStart()
		{
			_currentState = GameState.Play;
		}
		
		public void PauseGame()
		{
			paused.Begin(_currLevel, hud.GetTimeString());
			intro.Deactivate();
			hud.End();
			countdown.Deactivate();
			_levelManager.OnPause();
			_currentState = GameState.Paused;
			if (Google.analytics != null)
				Google.analytics.logEvent("/Levels", _currLevel.analyticId, "Pause", CommonFunctions.GetUnixTimestamp() + "_" + Random.Range(0, 99999), (int)(hud.GetTime() * 100.0f));
			
			AdManager.Instance.HideAd();
			// A new request is made only when the current one is older than STALE_AGE.
			if (AdManager.Instance.RequestAge > AdManager.STALE_AGE)
				AdManager.Instance.RequestAd();
		}
		
		public void OnSuccess()
		{
			stupidFix.SetActiveRecursively(false);
			// The HUD time is read before hud.End is called on the next line.
			success.Activate(_currLevel, hud.GetTime());
			hud.End();
			countdown.Deactivate();
			failure.Deactivate();
			_currentState = GameState.Success;
			tikiMan.ChangeState(TikiMan.TikiState.SuccessJump);
			
			AdManager.Instance.HideAd();
			// Success and failure always hide the ad and request a fresh one, whatever the
			// request's age.
			AdManager.Instance.RequestAd();
		}
		
		public void OnFailure()
		{
			OnFailure(false);
		}
		
		/// <summary>
		/// When delay is true, it is passed on to failure.Begin; the parameterless overload passes
		/// false.
		/// </summary>
		public void OnFailure(bool delay)
		{
			stupidFix.SetActiveRecursively(false);
			failure.Begin(_currLevel, delay);
			intro.Deactivate();
			hud.End();
			success.Deactivate();
			countdown.Deactivate();
			_currentState = GameState.Failure;
			tikiMan.ChangeState(TikiMan.TikiState.Fail);
			
			AdManager.Instance.HideAd();
			AdManager.Instance.RequestAd();
			
			if (Google.analytics != null)		
					Google.analytics.logEvent("/Levels", _currLevel.analyticId, "Failure", CommonFunctions.GetUnixTimestamp() + "_" + Random.Range(0, 99999), (int)LevelManager.Instance.failType);
		}
		
		/// <summary>
		/// Logs the old time before RestartTimer, resets the level, then sets Intro only briefly:
		/// ActivateHUD at the end switches straight to Countdown.
		/// </summary>
		public void RestartLevel()
		{
			stupidFix.SetActiveRecursively(true);
			intro.Deactivate();
			if (Google.analytics != null)
				Google.analytics.logEvent("/Levels", _currLevel.analyticId, "Restart", CommonFunctions.GetUnixTimestamp() + "_" + Random.Range(0, 99999), (int)(hud.GetTime() * 100.0f));
			hud.RestartTimer();
			countdown.Deactivate();
			success.Deactivate();
			_levelManager.ResetLevel();			
			_levelManager.OnPause();
			_currentState = GameState.Intro;
			tikiMan.ForceState(TikiMan.TikiState.Stretch);
			
			AdManager.Instance.HideAd();
			if (AdManager.Instance.RequestAge > AdManager.STALE_AGE)
				AdManager.Instance.RequestAd();
			
			fader.SetAlpha(0.0f);			
			
			_restartCount++;
			// Uses >= 20, so the achievement progression is set again on the 20th restart and on
			// every later one.
			if (_restartCount >= 20)
				AchievementManager.Instance.GetAchievement(AchievementConstants.PracticeMakesPerfect).SetProgression(1);
			
			ActivateHUD();
		}
		
		/// <summary>
		/// Counts visible-ad time up to SHOW_AGE, then hides the ad.
		/// </summary>
		void Update()
		{
            if (AdManager.Instance.Visible && _adTimer < AdManager.SHOW_AGE)
                _adTimer += Time.deltaTime;
            
            if (AdManager.Instance.Visible && _adTimer >= AdManager.SHOW_AGE)
            {
                AdManager.Instance.HideAd();
            }
		}
		
		//implement adMobListener interface
		public void AdFailed(string errorMessage)
		{
			// AdManager listener callbacks; they only record whether an ad is loaded, which
			// ActivateHUD then checks.
			AdManager.Instance.adAvailable = false;
		}
		
	    public void AdSucceeded() 
		{
			AdManager.Instance.adAvailable = true;
	    }
		
		private IEnumerator Cleanup()
		{
			yield return new WaitForEndOfFrame();
			System.GC.Collect();
		}
	}
