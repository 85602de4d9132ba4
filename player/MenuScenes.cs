// The menu scenes: the social network prompt, the main menu, the instructions, the achievements
// and the leaderboard, with the objects, prefabs and control wiring their scripts use.
using UnityEngine;

public static class MenuScenes
{
	public static void BuildSocialPrompt()
	{
		Scenes.UiManager();
		GUICamera cam = Scenes.GuiCamera();

		IntroSocialMedia intro = Scenes.Make<IntroSocialMedia>("IntroSocialMedia", null);
		// The script keeps the GUI camera made just above.
		intro.guiCamera = cam;

		intro.prompt = Scenes.Make("Prompt", intro.transform);
		Transform prompt = intro.prompt.transform;
		intro.ofTitleText = Scenes.Text("Prompt Title", prompt);
		intro.ofDescText = Scenes.Text("Prompt Text", prompt);
		// Both prompts send their feint and ignore buttons to the same two handlers. Only the
		// second prompt adds GameCenter.
		intro.ofEnableFeint = Scenes.Button("OpenFeint", prompt, intro, "OnEnableFeint");
		intro.ofIgnore = Scenes.Button("Ignore", prompt, intro, "OnIgnoreFeint");

		// The prompt that offers both networks.
		intro.prompt2 = Scenes.Make("Prompt2", intro.transform);
		Transform prompt2 = intro.prompt2.transform;
		intro.ofgcTitleText = Scenes.Text("Prompt2 Title", prompt2);
		intro.ofgcDescText = Scenes.Text("Prompt2 Text", prompt2);
		intro.ofgcEnableFeint = Scenes.Button("Prompt2 OpenFeint", prompt2, intro, "OnEnableFeint");
		intro.ofgcEnableGamecenter = Scenes.Button("GameCenter", prompt2, intro, "OnEnableGameCenter");
		intro.ofgcIgnore = Scenes.Button("Prompt2 Ignore", prompt2, intro, "OnIgnoreFeint");

		intro.txtStatus = Scenes.Text("Status", intro.transform);
		// Cancel is stored as its GameObject, not as the button.
		intro.cancel = Scenes.Button("Cancel", intro.transform, intro, "OnCancel").gameObject;
	}

	public static void BuildMainMenu()
	{
		UIManager ui = Scenes.UiManager();
		// The intro transitions lift the block when they end.
		ui.blockInput = true;
		GUICamera cam = Scenes.GuiCamera();

		MainMenu menu = Scenes.Make<MainMenu>("Main Menu", null);
		menu.uiMan = ui;
		menu.guiCamera = cam;
		Transform t = menu.transform;

		menu.titleButton = Scenes.Sprite<UVSprite>("Title", t, 1024, 256);
		// Play rests at (0, 0) and starts after 0.5 s. The next three sit in a row at y = -250, x
		// = -300, 0 and 300, and start after 0.75 s.
		menu.playButton = Slide(Scenes.Button("Play", t, menu, "OnPlayButtonClicked"), 0, 0, 0.5f);
		menu.trophyButton = Slide(Scenes.Button("Achievements", t, menu, "OnAchievementBtnClick"), -300, -250, 0.75f);
		menu.optionsButton = Slide(Scenes.Button("Options", t, menu, "OnOptionsBtnClick"), 0, -250, 0.75f);
		menu.instructionsButton = Slide(Scenes.Button("Instructions", t, menu, "OnInstructionsBtnClick"), 300, -250, 0.75f);
		// Its intro ends last: its end lifts the input block.
		menu.talbeVelButton = Slide(Scenes.Button("More Games", t, menu, "OnTalbeVelBtnClick"), 0, -450, 1.25f);

		// The select transition every button plays when pressed.
		AnimParams p = menu.trophyButton.GetTransitions(3).list[2].AddElement(EZAnimation.ANIM_TYPE.PunchScale);
		// A punch of 0.2 on each axis, lasting half a second.
		p.duration = 0.5f;
		p.vec = new Vector3(0.2f, 0.2f, 0.2f);

		// The toggles are built through Control, so they have the same size and label child as
		// buttons.
		menu.musicButton = Scenes.Control<UIStateToggleBtn>("Music", t, menu, "OnMusicBtnClick");
		menu.sfxButton = Scenes.Control<UIStateToggleBtn>("Sound", t, menu, "OnSfxBtnClick");
		// Fullscreen has no script and an empty method, so no handler is wired to it.
		menu.fullscreenButton = Scenes.Control<UIStateToggleBtn>("Fullscreen", t, null, string.Empty);
		menu.facebookButton = Scenes.Button("Facebook", t, menu, "OnFacebookBtnClick");
		menu.socialButton = Scenes.Button("Social", t, menu, "OnSocialBtnClick");

		// Both message boxes are root objects whose two buttons have no script or method.
		menu.mBox = Box("Buy Box", "Buy Box OK", "Buy Box Buy Now");
		menu.mBoxInstruct = Box("Instructions Box", "Instructions Box Ignore", "Instructions Box OK");
	}

	// A menu button that slides up into place when the menu opens and down out of sight when it
	// leaves.
	static UIButton Slide(UIButton button, float x, float y, float delay)
	{
		Vector3 at = new Vector3(x, y, 0);
		Vector3 below = new Vector3(x, y - 800, 0);
		// The resting spot is set first. The entry move starts 800 below it and ends on it.
		button.transform.localPosition = at;

		AnimParams p = button.GetTransitions(0).list[2].AddElement(EZAnimation.ANIM_TYPE.Translate);
		p.mode = EZAnimation.ANIM_MODE.FromTo;
		p.easing = EZAnimation.EASING_TYPE.ExponentialOut;
		p.delay = delay;
		p.duration = 1f;
		// For Play this runs from (0, -800) to (0, 0) over one second after a 0.5 s delay. For
		// More Games it runs from (0, -1250) to (0, -450) after 1.25 s.
		p.vec = below;
		p.vec2 = at;

		p = button.GetTransitions(3).list[0].AddElement(EZAnimation.ANIM_TYPE.Translate);
		// To mode gives only the end point, so the exit starts from wherever the button is when it
		// leaves.
		p.mode = EZAnimation.ANIM_MODE.To;
		p.easing = EZAnimation.EASING_TYPE.ExponentialIn;
		p.duration = 0.75f;
		p.vec = below;
		return button;
	}

	static MessageBox Box(string name, string button0, string button1)
	{
		MessageBox box = Scenes.Make<MessageBox>(name, null);
		box.labelText = Scenes.Text(name + " Label", box.transform);
		box.buttons = new UIButton[] { Scenes.Button(button0, box.transform, null, string.Empty), Scenes.Button(button1, box.transform, null, string.Empty) };
		return box;
	}

	public static void BuildInstructions()
	{
		UIManager ui = Scenes.UiManager();
		GUICamera cam = Scenes.GuiCamera();

		// Made first so that it starts before the panel manager hides all panels but the first.
		Instructions ins = Scenes.Make<Instructions>("GUI Components", null);
		ins.uiMan = ui;
		ins.guiCam = cam;
		// Four matches the four panels made in the loop below and the length of Titles.
		ins.instructionsCount = 4;
		ins.Titles = new string[4];
		Transform t = ins.transform;

		ins.background = Scenes.Sprite<SimpleSprite>("Background", t, 1024, 768);
		ins.title = Scenes.Make("Title", t);
		ins.InstructionsLabel = Scenes.Text("Instructions Title", ins.title.transform);

		ins.panelManagerParent = Scenes.Make("Panel Manager Parent", t);
		Transform parent = ins.panelManagerParent.transform;
		ins.panelManager = Scenes.Make<UIPanelManager>("Panel Manager", parent);
		// The panels are named "Instructions 1" to "Instructions 4". Their picture and text are
		// reached only through the hierarchy, not through fields.
		for (int i = 1; i <= 4; i++)
		{
			UIPanel panel = Scenes.Make<UIPanel>("Instructions " + i, ins.panelManager.transform);
			Scenes.Sprite<UVSprite>("Instructions Picture", panel.transform, 600, 300);
			Scenes.Text("Instructions Text", panel.transform);
		}

		ins.arrowLeft = Scenes.Button("Left Arrow", parent, ins, "OnLeftArrowClick");
		// The arrows sit 420 either side, under the panel manager's parent rather than the root.
		ins.arrowLeft.transform.localPosition = new Vector3(-420, 0, 0);
		ins.arrowRight = Scenes.Button("Right Arrow", parent, ins, "OnRightArrowClick");
		ins.arrowRight.transform.localPosition = new Vector3(420, 0, 0);
		ins.backButton = Scenes.Button("Back", t, ins, "OnBackBtnPressed");
	}

	public static void BuildAchievements()
	{
		UIManager ui = Scenes.UiManager();
		GUICamera cam = Scenes.GuiCamera();

		Achievements ach = Scenes.Make<Achievements>("GUI Components", null);
		ach.uiMan = ui;
		ach.guiCamera = cam;
		Transform t = ach.transform;

		ach.background = Scenes.Sprite<SimpleSprite>("Background", t, 1024, 768);
		ach.title = Scenes.Make("Title", t);
		ach.TitleLabel = Scenes.Text("Achievements Title", ach.title.transform);
		ach.backButton = Scenes.Button("Back", t, ach, "OnMenuBtnClick");
		ach.list = Scenes.Make<UIScrollList>("Achievement List", t);
		ach.pointsText = Scenes.Text("Points", t);

		// The row prefab.
		AchievementIcon icon = Scenes.Make<AchievementIcon>("Achievement Row", null);
		icon.bgSprite = Scenes.Sprite<UVSprite>("Row Background", icon.transform, 900, 100);
		icon.icon = Scenes.Sprite<UVSprite>("Row Icon", icon.transform, 96, 96);
		icon.titleText = Scenes.Text("Row Title", icon.transform);
		icon.descText = Scenes.Text("Row Description", icon.transform);
		icon.pointsText = Scenes.Text("Row Points", icon.transform);
		icon.listItemContainer = icon.gameObject.AddComponent<UIListItemContainer>();
		ach.icon = icon;
		Host.Prefab(icon.gameObject);
	}

	public static void BuildLeaderboard()
	{
		UIManager ui = Scenes.UiManager();
		GUICamera cam = Scenes.GuiCamera();

		// The board tells the objects under "GUI Components" that a page has loaded.
		Leaderboard lb = Scenes.Make<Leaderboard>("GUI Components", null);
		lb.uiMan = ui;
		lb.guiCam = cam;
		Transform t = lb.transform;

		lb.background = Scenes.Sprite<SimpleSprite>("Background", t, 1024, 768);
		lb.title = Scenes.Make("Title", t);
		lb.leaderboardLabel = Scenes.Text("Leaderboard Title", lb.title.transform);
		lb.levelTitle = Scenes.Text("Level Title", t);
		lb.statusText = Scenes.Text("Status", t);

		Transform tabs = Scenes.Make("Tabs", t).transform;
		// All five tabs call OnPanelTabChange, so one handler receives every tab's change.
		lb.tabAll = Scenes.Control<UIPanelTab>("All-Time Tab", tabs, lb, "OnPanelTabChange");
		lb.tabDaily = Scenes.Control<UIPanelTab>("Daily Tab", tabs, lb, "OnPanelTabChange");
		lb.tabWeekly = Scenes.Control<UIPanelTab>("Weekly Tab", tabs, lb, "OnPanelTabChange");
		lb.tabFriends = Scenes.Control<UIPanelTab>("Friends Tab", tabs, lb, "OnPanelTabChange");
		lb.tabUser = Scenes.Control<UIPanelTab>("My Position Tab", tabs, lb, "OnPanelTabChange");

		lb.prevButton = Scenes.Button("Previous", t, lb, "OnPrevBtnClick");
		lb.nextButton = Scenes.Button("Next", t, lb, "OnNextBtnClick");
		lb.backButton = Scenes.Button("Back", t, lb, "OnReturnBtnClick");
		lb.leaderboardList = Scenes.Make<UIScrollList>("Score List", t);

		// The row prefab.
		LeaderboardScore row = Scenes.Make<LeaderboardScore>("Score Row", null);
		row.background = Scenes.Sprite<SimpleSprite>("Score Background", row.transform, 900, 60);
		row.rankText = Scenes.Text("Score Rank", row.transform);
		row.nameText = Scenes.Text("Score Name", row.transform);
		row.timeText = Scenes.Text("Score Time", row.transform);
		lb.scorePrefab = row;
		Host.Prefab(row.gameObject);
	}
}
