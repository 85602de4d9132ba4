/*
 * Drives the leaderboard screen for the current level. Start builds the enter and exit
 * transitions, localizes the labels and gets the board from SocialMedia. A short LateUpdate delay
 * then plays the enter transitions and initializes the board. When the board reports it is ready,
 * OnLeaderboardReady picks which page-type tabs to show and requests the first page. Each load
 * finishes in OnLeadersLoaded, which refreshes the title, the tab states and the reused score
 * rows. The tab, previous and next handlers change currPageType or _pageIndex and request again,
 * gated by isLoading, while back or Escape plays the exit transitions and loads the
 * level-selection scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Leaderboard : MonoBehaviour {

    public LeaderboardScore scorePrefab;
    public SpriteText statusText;
    public UIScrollList leaderboardList;
    public SimpleSprite background;
    public GameObject title;
    public SpriteText sceneLabel;

    public ILeaderboard.PageType currPageType;

    /// <summary>
    /// Row components reused across pages. The list grows to the longest page seen and is never
    /// shrunk, so UpdateList instantiates only when a page has more rows than any earlier one.
    /// </summary>
    private List<LeaderboardScore> _scores;
	private List<ScoreMetaData> _scoreData;
	private ScoreMetaData _userScore;

	public ILeaderboard board;

    public UIPanelTab tabAll;
    public UIPanelTab tabDaily;
    public UIPanelTab tabWeekly;
    public UIPanelTab tabFriends;
    public UIPanelTab tabUser;
    public List<UIPanelTab> tabs = new List<UIPanelTab>( );

    public bool viewFriendsOnly = false;
    /// <summary>
    /// Page number requested from the board, starting at 1. After each load it is replaced by
    /// board.page, and tab changes reset it to 1.
    /// </summary>
    private int _pageIndex = 1;

    public UIManager uiMan;

    public GUICamera guiCam;
    public UIButton prevButton;
    public UIButton nextButton;
    public UIButton backButton;
    public SpriteText levelTitle;
    public SpriteText leaderboardLabel;

	/// <summary>
	/// True from each request until OnLeadersLoaded clears it; while set, the tab, previous and
	/// next handlers return without acting.
	/// </summary>
	public bool isLoading = true;

    private EZTransition _bgTransIn;
    private EZTransition _titleTransIn;
    private EZTransition _backBtnTransIn;
    private EZTransition _bgTransOut;
    private EZTransition _titleTransOut;
    private EZTransition _backBtnTransOut;

    /// <summary>
    /// Set once OnLeaderboardReady subscribes OnLeadersLoaded, so OnDestroy removes only a handler
    /// that was added.
    /// </summary>
    private bool _loadingEvent = false;

    /// <summary>
    /// Counts LateUpdate calls up from -2: the first call makes it -1, the second makes it 0 and
    /// starts the transitions, the third makes it 1 and counting stops, so the transitions begin on
    /// the second LateUpdate.
    /// </summary>
    private int _updateCount = -2;

    void Start()
    {
        // fade out loading
        Loading.DeactivateInstance( );

        // get current level
        LevelData data = GlobalSettings.Instance.GetCurrentLevel( );

		// Subscribed here, before StartTransitions calls board.Initialize, so the handler is in
		// place before the board can report ready.
		ISocialMedia.OnLeaderboardReadyEvt += OnLeaderboardReady;

        statusText.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        statusText.Text = LangUtil.phrases[(int)Phrases.LOADING];
        prevButton.gameObject.SetActiveRecursively( false );
        nextButton.gameObject.SetActiveRecursively( false );
        levelTitle.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        levelTitle.Text = data.levelName;

        // init transitions
        _bgTransIn = new EZTransition( "BgTransIn" );
        // Background fades from fully transparent black to white while scaling from 0.75 to full
        // size over one second.
        AnimParams p = _bgTransIn.AddElement( EZAnimation.ANIM_TYPE.FadeSprite );
        p.duration = 1;
        p.mode = EZAnimation.ANIM_MODE.FromTo;
        p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
        p.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        p.color2 = Color.white;

        p = _bgTransIn.AddElement( EZAnimation.ANIM_TYPE.Scale );
        p.duration = 1;
        p.mode = EZAnimation.ANIM_MODE.FromTo;
        p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
        p.vec = new Vector3( 0.75f, 0.75f, 0.75f );
        p.vec2 = new Vector3( 1.0f, 1.0f, 1.0f );

        _bgTransIn.MainSubject = background.gameObject;

        _titleTransIn = new EZTransition( "TitleTransIn" );

        // ANIM_MODE.To moves the title from wherever it sits to y = 475.
        p = _titleTransIn.AddElement( EZAnimation.ANIM_TYPE.Translate );
        p.duration = 1;
        p.mode = EZAnimation.ANIM_MODE.To;
        p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
        p.vec = new Vector3( 0.0f, 475.0f, 90.0f );

        _titleTransIn.MainSubject = title;
		
        _backBtnTransIn = new EZTransition( "BackBtnTransIn" );

        p = _backBtnTransIn.AddElement( EZAnimation.ANIM_TYPE.Translate );
        p.duration = 1;
        p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
        p.mode = EZAnimation.ANIM_MODE.To;
        // Target is 180 units right of the camera's left edge and 100 above its bottom edge; with
        // a 1024 by 768 camera that is (-332, -284).
        p.vec = new Vector3( -( guiCam.CamWidth / 2 ) + 180, -( guiCam.CamHeight / 2 ) + 100, 0.0f );

        _backBtnTransIn.MainSubject = backButton.gameObject;

        _bgTransOut = new EZTransition( "BgTransOut" );
        // The exit reverses the entry: fade to transparent and shrink to 0.75.
        p = _bgTransOut.AddElement( EZAnimation.ANIM_TYPE.FadeSprite );
        p.duration = 1;
        p.mode = EZAnimation.ANIM_MODE.To;
        p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
        p.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        _bgTransOut.MainSubject = background.gameObject;

        p = _bgTransOut.AddElement( EZAnimation.ANIM_TYPE.Scale );
        p.duration = 1;
        p.mode = EZAnimation.ANIM_MODE.To;
        p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
        p.vec = new Vector3( 0.75f, 0.75f, 0.75f );

        _titleTransOut = new EZTransition( "TitleTransOut" );

        p = _titleTransOut.AddElement( EZAnimation.ANIM_TYPE.Translate );
        p.duration = 1;
        p.mode = EZAnimation.ANIM_MODE.To;
        p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
        p.vec = new Vector3( 0.0f, 1000.0f, 90.0f );

        _titleTransOut.MainSubject = title;
		
        _backBtnTransOut = new EZTransition( "BackBtnTransOut" );

        p = _backBtnTransOut.AddElement( EZAnimation.ANIM_TYPE.Translate );
        p.duration = 1;
        p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
        p.mode = EZAnimation.ANIM_MODE.To;
        // Sends the button back to its starting spot 200 units below the bottom edge, the same
        // place PositionElements puts it.
        p.vec = new Vector3( -( guiCam.CamWidth / 2 ) + 180, -( guiCam.CamHeight / 2 ) - 200, 0.0f );

        // PunchScale plays alongside the slide on the same button.
        p = _backBtnTransOut.AddElement( EZAnimation.ANIM_TYPE.PunchScale );
        p.duration = 1;
        p.vec = new Vector3( 0.5f, 0.5f, 0.5f );

        _backBtnTransOut.MainSubject = backButton.gameObject;

        // Board for this level's id; every later request, and the Destroy call in OnDestroy, go
        // through it.
        board = SocialMedia.Instance.GetLeaderboard( data.id );

		_scores = new List<LeaderboardScore>( );

        // Each tab and each page button is switched on only long enough to receive the current
        // font and localized text, then hidden. OnLeaderboardReady later decides which tabs
        // appear, and UpdateList decides which page buttons appear.
        tabAll.gameObject.SetActiveRecursively( true );
        tabAll.spriteText.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        tabAll.Text = LangUtil.phrases[(int)Phrases.LB_ALLTIME];
        tabAll.gameObject.SetActiveRecursively( false );

        tabDaily.gameObject.SetActiveRecursively( true );
        tabDaily.spriteText.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        tabDaily.Text = LangUtil.phrases[(int)Phrases.LB_DAILY];
        tabDaily.gameObject.SetActiveRecursively( false );

        tabFriends.gameObject.SetActiveRecursively( true );
        tabFriends.spriteText.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        tabFriends.Text = LangUtil.phrases[(int)Phrases.LB_FRIENDS];
        tabFriends.gameObject.SetActiveRecursively( false );

        tabUser.gameObject.SetActiveRecursively( true );
        tabUser.spriteText.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        tabUser.Text = LangUtil.phrases[(int)Phrases.LB_USER]; // MY POSITION
        tabUser.gameObject.SetActiveRecursively( false );

        tabWeekly.gameObject.SetActiveRecursively( true );
        tabWeekly.spriteText.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        tabWeekly.Text = LangUtil.phrases[(int)Phrases.LB_WEEKLY];
        tabWeekly.gameObject.SetActiveRecursively( false );

        prevButton.gameObject.SetActiveRecursively( true );
        prevButton.spriteText.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        prevButton.Text = LangUtil.phrases[(int)Phrases.LB_PREVIOUS];
        prevButton.gameObject.SetActiveRecursively( false );

        nextButton.gameObject.SetActiveRecursively( true );
        nextButton.spriteText.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        nextButton.Text = LangUtil.phrases[(int)Phrases.LB_NEXT];
        nextButton.gameObject.SetActiveRecursively( false );

        leaderboardLabel.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        leaderboardLabel.Text = LangUtil.phrases[(int)Phrases.LEADERBOARD];

        backButton.spriteText.SetFont( LanguageReferences.currFont, LanguageReferences.currMaterial );
        backButton.Text = LangUtil.phrases[(int)Phrases.BACK];

        PositionElements( );
    }

    private void PositionElements()
    {
        // Starts the back button 200 units below the bottom edge, off screen, so _backBtnTransIn
        // slides it up into view.
        backButton.transform.position = new Vector3( -( guiCam.CamWidth / 2 ) + 180, -( guiCam.CamHeight / 2 ) - 200, 0.0f );
    }

    void LateUpdate()
    {
        // Once the counter passes zero this block is skipped, so this path calls StartTransitions
        // only once.
        if ( _updateCount <= 0 ) 
        {
			_updateCount++;
			
			if ( _updateCount == 0 ) 
            {
				StartTransitions( );
			}
		}
    }

    void StartTransitions()
    {
        _bgTransIn.Start( );
        _titleTransIn.Start( );
        _backBtnTransIn.Start( );
		
		// network check
        if ( !SocialMedia.Instance.isNetworkConnected( ) ) 
		{
            statusText.Text = LangUtil.phrases[(int)Phrases.LB_OFFLINE];
            return;
		}

        board.Initialize( );
    }

    void StartExitTransitions()
    {
        // With input blocked, OnReturnBtnClick and OnEscPressed return early, so the exit cannot
        // be started twice.
        uiMan.blockInput = true;
        statusText.gameObject.SetActiveRecursively( false );
        prevButton.gameObject.SetActiveRecursively( false );
        nextButton.gameObject.SetActiveRecursively( false );

		// Unsubscribing here keeps a late board callback from rebuilding the list while the screen
		// is leaving.
		ISocialMedia.OnLeaderboardLoadedEvt -= OnLeadersLoaded;
		ISocialMedia.OnLeaderboardReadyEvt -= OnLeaderboardReady;

        for ( int i = 0; i < tabs.Count; ++i )
        {
            tabs[i].gameObject.SetActiveRecursively( false );
        }

        leaderboardList.gameObject.SetActiveRecursively( false );

        // Only the back-button transition reports its end; all three exit transitions last one
        // second, so its end stands for the whole exit.
        _backBtnTransOut.AddTransitionEndDelegate( OnExitTransitionEnd );

        _bgTransOut.Start( );
        _titleTransOut.Start( );
        _backBtnTransOut.Start( );
    }

    void OnExitTransitionEnd( EZTransition trans )
    {
        // Removing the delegate makes this handler run once for this transition.
        trans.RemoveTransitionEndDelegate( OnExitTransitionEnd );

        Loading.ActivateInstance( );
        Application.LoadLevelAsync( "LevelSelection" );
    }

    void OnLeaderboardReady()
    {
		// A non-null user score makes the user's position the default page; otherwise the default
		// is all-time.
		_userScore = board.GetUserScore( );

		// show my position tab & make default if you have a users score
		if ( _userScore != null ) {
			currPageType = ILeaderboard.PageType.USER;
		}
		else 
        {
			currPageType = ILeaderboard.PageType.ALL_TIME;
		}

		// set data type for tabs
		tabAll.Data = ILeaderboard.PageType.ALL_TIME;
		tabWeekly.Data = ILeaderboard.PageType.WEEK;
		tabDaily.Data = ILeaderboard.PageType.DAY;
		tabFriends.Data = ILeaderboard.PageType.FRIENDS;
		tabUser.Data = ILeaderboard.PageType.USER;
		
		// setup tabs
		tabs.Add( tabAll );
		
		if ( board.capabilities.supportsTime ) {
			tabs.Add( tabDaily );
			tabs.Add( tabWeekly );
		}
		
		if ( board.capabilities.supportsFriends && SocialMedia.Instance.IsUserLoggedIn() ) {
			tabs.Add( tabFriends );
		}
		
		if ( board.userScore != null ) {
			tabs.Add( tabUser );
		}
		
		for ( int i = 0; i < tabs.Count; i++ ) 
        {
			tabs[i].gameObject.SetActiveRecursively( true );
			// Tabs are placed 300 units apart, left to right, in the order they were added.
			tabs[i].gameObject.transform.localPosition = new Vector3( i * 300, 0.0f, 0.0f );
		}
		
		// Shifts the shared parent left to centre the row, using integer math: 4 tabs give -1200/2
		// + 128 = -472, and 2 tabs give -300 + 128 = -172. Translate moves relative to the
		// parent's current position.
		tabs[0].gameObject.transform.parent.Translate( tabs.Count * -300 / 2 + 128, 0.0f, 0.0f );
		// The loaded event is subscribed only now that the tabs exist, and _loadingEvent records
		// it for OnDestroy.
		ISocialMedia.OnLeaderboardLoadedEvt += OnLeadersLoaded;
		_loadingEvent = true;
		UpdateLeaderboard( );
    }
	
	void Update()
    {
        if ( Input.GetKeyDown( KeyCode.Escape ) || Input.GetKeyDown( KeyCode.Backspace ) ) 
        {
            OnEscPressed( );
        }
    }

    /// <summary>
    /// Common request path: refreshes the tab states, hides the list and page buttons behind the
    /// loading text, sets isLoading, then asks the board for the page. The result arrives through
    /// OnLeadersLoaded.
    /// </summary>
    public void UpdateLeaderboard()
    {
		UpdateTabs( );

		prevButton.gameObject.SetActiveRecursively( false );
		nextButton.gameObject.SetActiveRecursively( false );
        statusText.gameObject.SetActiveRecursively( true );
        leaderboardList.gameObject.SetActiveRecursively( false );
        statusText.Text = LangUtil.phrases[(int)Phrases.LOADING];
		isLoading = true;
        board.UpdateLeaderboard( currPageType, _pageIndex );
    }

    public void OnLeadersLoaded()
    {
        statusText.Text = string.Empty;
		isLoading = false;
		// Scores are rebuilt before allScores and page are read, so both reflect the finished
		// request.
		board.RebuildScores( );
		
		_scoreData = board.allScores;
		// The board's page replaces the requested one, so the label and the previous button follow
		// the page actually returned.
		_pageIndex = board.page;
		
        string pageText = string.Empty;

        if ( currPageType == ILeaderboard.PageType.ALL_TIME ) {
            pageText = LangUtil.phrases[(int)Phrases.LB_ALLTIME];
        }
        else if ( currPageType == ILeaderboard.PageType.DAY ) {
            pageText = LangUtil.phrases[(int)Phrases.LB_DAILY];
        }
        else if ( currPageType == ILeaderboard.PageType.WEEK ) {
            pageText = LangUtil.phrases[(int)Phrases.LB_WEEKLY];
        }
        else if ( currPageType == ILeaderboard.PageType.USER ) {
            // The user's-position page is labelled with the all-time phrase.
            pageText = LangUtil.phrases[(int)Phrases.LB_ALLTIME];
        }
        else if ( currPageType == ILeaderboard.PageType.FRIENDS ) {
            pageText = LangUtil.phrases[(int)Phrases.LB_FRIENDS];
        }

        // English gets the full label: the leaderboard name, then the page type and page number in
        // parentheses. Other languages show only the page phrase and number.
        if ( LangUtil.currentLang == "en" )
        {
            leaderboardLabel.Text = LangUtil.phrases[(int)Phrases.LEADERBOARD] + " (" + pageText + " " + LangUtil.phrases[(int)Phrases.LB_PAGE] + ": " + _pageIndex + ")";
        }
        else
        {
            leaderboardLabel.Text = LangUtil.phrases[(int)Phrases.LB_PAGE] + ": " + _pageIndex;
        }
		
		UpdateTabs( );
        UpdateList( );
    }

    public void UpdateList()
    {
        leaderboardList.gameObject.SetActiveRecursively( true );
        leaderboardList.ClearList( false );
		
        // Display 'NO SCORES YET' message if there are no scores to show
		if ( _scoreData.Count == 0 ) 
        {
            statusText.gameObject.SetActiveRecursively( true );
            statusText.Text = LangUtil.phrases[(int)Phrases.LB_NOSCORES];
			if ( _pageIndex > 1 ) {
                prevButton.gameObject.SetActiveRecursively( true );
			}
		    return;
		}
		else
        {
            statusText.gameObject.SetActiveRecursively( false );
		}
		
        if ( _pageIndex > 1 ) {
            prevButton.gameObject.SetActiveRecursively( true );
        }

        int scrollIndex = -1;
		// Rows reuse existing instances by index. Instances beyond this page's count stay in
		// _scores but are not added to the list.
		for (int i = 0; i < _scoreData.Count; i++) 
        {
            LeaderboardScore score;
			if ( _scores.Count > i ) {
				score = _scores[i];
			}
			else 
            {
				score = (LeaderboardScore)Instantiate( scorePrefab );
				_scores.Add( score );
			}

			score.SetData( _scoreData[i] );
			
			// Keeps the last row marked as the user, for scrolling.
			if ( _scoreData[i].isUser ) {
				scrollIndex = i;
			}

            leaderboardList.AddItem( score.gameObject );
        }
		
		// support next-page?
        if ( _scoreData.Count >= ILeaderboard.PAGE_SIZE ) {
            nextButton.gameObject.SetActiveRecursively( true );
        }
		
		// scroll to user's score
		float pos = 0.0f;
		
		// The scroll fraction is the user's row over the row count; for example, row 12 of 25
		// gives 0.48. Other page types, or a page without the user, scroll to 0.
		if ( currPageType == ILeaderboard.PageType.USER && scrollIndex != -1 ) {
	        pos = (float)scrollIndex / _scoreData.Count;
		}
		
        leaderboardList.ScrollListTo( pos );
    }

    /// <summary>
    /// Sets every shown tab to state 1, then sets the tab matching currPageType to state 0.
    /// </summary>
    public void UpdateTabs()
	{
        for ( int i = 0; i < tabs.Count; i++ ) {
            tabs[i].SetState( 1 );
        }
		
		if ( currPageType == ILeaderboard.PageType.ALL_TIME ) {
            tabAll.SetState( 0 );
		}
		else if ( currPageType == ILeaderboard.PageType.DAY ) {
			tabDaily.SetState( 0 );
		}
		else if ( currPageType == ILeaderboard.PageType.FRIENDS ) {
            tabFriends.SetState( 0 );
		}
		else if ( currPageType == ILeaderboard.PageType.USER ) {
            tabUser.SetState( 0 );
		}
		else if ( currPageType == ILeaderboard.PageType.WEEK ) {
			tabWeekly.SetState( 0 );
		}
	}

    public void OnReturnBtnClick()
	{
        if ( uiMan.blockInput ) {
            return;
        }

        StartExitTransitions( );
    }

    public void OnEscPressed()
    {
        if ( uiMan.blockInput ) {
            return;
        }

        StartExitTransitions( );
    }

    /// <summary>
    /// Takes the first tab whose Value is set; if none is set, currPageType is left unchanged.
    /// Either way the page restarts at 1.
    /// </summary>
    public void OnPanelTabChange()
	{
        if ( isLoading ) {
            return;
        }
		
		for ( int i = 0; i < tabs.Count; ++i )
		{
            if ( tabs[i].Value ) 
			{
				currPageType = (ILeaderboard.PageType)tabs[i].Data;
                break;
			}
		}
        _pageIndex = 1;
        UpdateLeaderboard( );
    }

    public void OnPrevBtnClick()
    {
        if ( isLoading ) {
            return;
        }

        // turn of myposition tab since we are going back one page
		if ( currPageType == ILeaderboard.PageType.USER ) {
            currPageType = ILeaderboard.PageType.ALL_TIME;

            tabUser.SetState( 0 );
            tabAll.SetState( 1 );

            tabUser.Value = false;
            tabAll.Value = true;
		}
		
        _pageIndex--;
        UpdateLeaderboard( );
    }

    public void OnNextBtnClick()
    {
        if ( isLoading ) {
            return;
        }

        // turn of myposition tab since we are going to next page
		if ( currPageType == ILeaderboard.PageType.USER ) {
            currPageType = ILeaderboard.PageType.ALL_TIME;

            tabUser.SetState( 0 );
            tabAll.SetState( 1 );

            tabUser.Value = false;
            tabAll.Value = true;
		}
		
        // The count starts from board.page, so from the user's page this moves to the all-time
        // page after the one that showed the user.
        _pageIndex++;
        UpdateLeaderboard( );
    }

    void OnDestroy()
	{
		// Removing a handler that was never added has no effect, so this needs no guard; the
		// loaded handler is guarded by _loadingEvent.
		ISocialMedia.OnLeaderboardReadyEvt -= OnLeaderboardReady;
		
		if ( _loadingEvent ) {
			ISocialMedia.OnLeaderboardLoadedEvt -= OnLeadersLoaded;
		}
		
		board.Destroy();
	}
}
