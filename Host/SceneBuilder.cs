// The scene the engine would load: a GameObject for each singleton that must exist before it is
// first asked for, the prefabs the scrollers and the board instantiate, and the few references a
// placeholder cannot be (shared parts, Animators with "Open", faders, dots, ad prefabs, labels).
// Everything else the scripts hold comes from the engine stand-in's placeholders.
using System;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds two object trees: the scene root and the prefab root. Build fills both and activates only
/// the scene, so the prefab root's children stay inactive in the hierarchy while the scripts clone
/// them.
/// </summary>
public static class SceneBuilder
{
	/// <summary>
	/// Root of the built scene; every Add under it lands while it is inactive, so fields can be
	/// rewired before any script starts.
	/// </summary>
	static GameObject scene;
	/// <summary>
	/// Parent of every prefab object; nothing in this class ever activates it.
	/// </summary>
	static GameObject prefabs;

	/// <summary>
	/// Starts the server stand-in in-process and points GAME_SERVER_URL at it, unless that setting
	/// is given (then the server runs alone, shared by several hosts). Names the players it knows
	/// from this host's Facebook settings.
	/// </summary>
	public static GameServer.Server StartServerUnlessGiven()
	{
		// A non-empty GAME_SERVER_URL means the server runs outside this process; the null
		// returned is fine for Main's using declaration, which skips disposing a null.
		if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))) return null;
		// PLAYER_NAMES is filled only when absent; with none of the FB settings present the format
		// gives "1001:Ann,1002:Bo,1003:Cy", the user first and then each friend as id:name.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYER_NAMES")))
		{
			Environment.SetEnvironmentVariable("PLAYER_NAMES", string.Format("{0}:{1},{2}",
				Environment.GetEnvironmentVariable("FB_USER_ID") ?? "1001",
				Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "Ann",
				Environment.GetEnvironmentVariable("FB_FRIENDS") ?? "1002:Bo,1003:Cy"));
		}
		var server = new GameServer.Server();
		server.Start();
		// Set before returning, so the address is in place before Main calls Build.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		return server;
	}

	/// <summary>
	/// Builds the scene inactive, wires it, then activates it: Awake and OnEnable run as the scene
	/// loads, Start before the first frame.
	/// </summary>
	public static void Build()
	{
		scene = new GameObject("Scene");
		// Inactive so no component added below runs Awake or OnEnable before its serialized fields
		// are wired.
		scene.SetActive(false);
		((RectTransform)scene.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);

		// Each singleton gets its own child object named after its type, e.g. "GraphAPI".
		Add<GraphAPI>(scene);
		Add<GuessFriendsAPI>(scene);
		Add<FirebaseUnity>(scene);
		Add<MatchStateMachine>(scene);
		Add<ScreenStateMachine>(scene);
		Add<KeyboardController>(scene);
		Add<AudioManager>(scene);

		ScreenController screens = Add<ScreenController>(scene);
		// The panel fields come from ScreenController itself, so the screen builders below must
		// run after these lines.
		GameObject menuPanel = Panel(screens, "gameMenuPanel");
		GameObject boardPanel = Panel(screens, "gameboardPanel");
		GameObject selectPanel = Panel(screens, "candidateSelectPanel");
		GameObject resultsPanel = Panel(screens, "gameResultsPanel");
		GameObject settingsPanel = Panel(screens, "settingsPanel");

		BuildGameMenu(menuPanel);
		BuildCandidateSelect(selectPanel);
		BuildGameboard(boardPanel);
		BuildResults(resultsPanel);
		BuildSettings(settingsPanel);
		BuildTopBarAndChat();
		BuildTutorial();
		BuildModals();

		FBAdManager ads = Add<FBAdManager>(scene);
		// Replace passes the GameObject, not the component, to match the type each ad field holds,
		// and destroys the object that field held before.
		Set(ads, "canvas", scene.transform);
		Replace(ads, "bannerAdPrefab", Prefab<FBBannerAd>("Banner Ad").gameObject);
		Replace(ads, "interstitialAdPrefab", Prefab<FBInterstitialAd>("Interstitial Ad").gameObject);

		// The one place where lifecycles begin for the whole scene.
		scene.SetActive(true);
	}

	#region Screens

	static void BuildGameMenu(GameObject panel)
	{
		MatchViewerUI viewer = Add<MatchViewerUI>(panel);
		// The viewer's panel field now points at the panel it sits in.
		Replace(viewer, "gameMenuPanel", panel);
		Label(Part<Button>(viewer, "inviteButton").gameObject, "invite_friends");
		Label(Part<Button>(viewer, "howToPlayButton").gameObject, "how_to_play");
		GameObject banner = Part<GameObject>(viewer, "announcementBanner");
		banner.AddComponent<Text>().text = "A new version is available!";
		// The banner starts hidden, with its text already set.
		banner.SetActive(false);
		Part<GameObject>(viewer, "noGamesMessage").AddComponent<Text>().text = "No matches yet. Invite your friends!";

		MatchViewController list = Add<MatchViewController>(panel);
		MatchCellView row = Prefab<MatchCellView>("Match Cell");
		// Added to the row prefab, so every cloned row carries a SlideAction.
		row.gameObject.AddComponent<SlideAction>();
		Replace(list, "matchCellViewPrefab", row);
		Replace(list, "headerCellViewPrefab", Prefab<MatchHeaderCellView>("Header Cell"));
		// Vertical list without snapping.
		Scroller(list.myScroller, true, false);
	}

	static void BuildCandidateSelect(GameObject panel)
	{
		Add<CharSelectUI>(panel);
		CandidateSelectViewController carousel = Add<CandidateSelectViewController>(panel);
		Replace(carousel, "charSelectCellViewPrefab", Prefab<SecretFriendCellView>("Secret Friend Cell"));
		Replace(carousel, "padderCellViewPrefab", Prefab<PadderCellView>("Padder Cell"));
		// Horizontal with snapping; all three offsets become 0.5, the viewport's middle.
		Scroller(carousel.myScroller, false, true);
		carousel.myScroller.gameObject.AddComponent<SnapController>();
	}

	static void BuildGameboard(GameObject panel)
	{
		GameboardViewController board = Add<GameboardViewController>(panel);
		Closed(Part<Button>(board, "askQuestionTabButton").gameObject);
		Closed(Part<Button>(board, "guessTabButton").gameObject);
		// Closed adds an Animator with "Open" false; the send button, picture and name then move
		// inside it, so closing the panel hides them too.
		GameObject guessPanel = Closed(Part<GameObject>(board, "guessSlidingPanel"));
		foreach (string part in new[] { "sendGuessButton", "guessProfilePic", "friendName" })
			Under(Part<Component>(board, part), guessPanel);
		Text waiting = new GameObject("waitingMessage").AddComponent<Text>();
		waiting.text = GFConstants.MatchCallToAction.theirTurn;
		Under(waiting, board.gameObject);
		// The only state message, showing the opponent's-turn text until the board changes it.
		Set(board, "stateMsgs", new[] { waiting });

		TilesViewController tiles = Add<TilesViewController>(panel);
		Transform tilesParent = Part<Transform>(tiles, "tilesParent");
		Stretch(tilesParent.gameObject);
		Replace(tiles, "tilePrefab", Tile(Prefab<TileCellView>("Tile")).gameObject);
		// The TilesViewController's tiles parent replaces the TilePositionState's own, so both
		// work on one transform.
		Replace(Add<TilePositionState>(panel), "tilesParent", tilesParent);

		Add<CandidateButtonManager>(panel);
	}

	static void BuildResults(GameObject panel)
	{
		FinalRevealManager reveal = Add<FinalRevealManager>(panel);
		Transform background = Part<Transform>(reveal, "finalGuessBackground");
		// The fader deactivates this object at the end of a fade-out, which also hides everything
		// moved under it at the end of this method.
		background.gameObject.AddComponent<CanvasGroupFader>();
		Image stamp = Part<Image>(reveal, "stampImage");
		stamp.gameObject.AddComponent<RescaleToTarget>();
		GameObject dots = Part<GameObject>(reveal, "loadingDotsParent");
		SlidingDots sliding = dots.AddComponent<SlidingDots>();
		// Three dot images under the dots parent that SlidingDots exposes.
		for (int i = 0; i < 3; i++) Under(new GameObject("dot " + i).AddComponent<Image>(), sliding.dotsParent.gameObject);
		GameObject guessed = Part<GameObject>(reveal, "guessedTile");
		// The guessed tile gets the same toggle and movers as a board tile.
		Tile(guessed.AddComponent<TileCellView>());
		foreach (Component part in new Component[] { stamp.transform, dots.transform, guessed.transform, Part<Text>(reveal, "guessedLabel") })
			Under(part, background.gameObject);
	}

	static void BuildSettings(GameObject panel)
	{
		SettingsPanelUI settings = Add<SettingsPanelUI>(panel);
		GameObject profile = new GameObject("userProfile");
		Under(profile.transform, settings.gameObject);
		Under(Part<Image>(settings, "userProfilePic"), profile);
		// A null key gives a plain Text named "label", with no localized string.
		Label(Part<Button>(settings, "logoutButton").gameObject, null);
		Label(Part<Button>(settings, "termsButton").gameObject, "terms");
		Label(Part<Button>(settings, "privacyButton").gameObject, "privacy");
		Label(Part<Button>(settings, "aboutButton").gameObject, "about");
		// The sliders call these handlers on the settings script by name.
		Part<Slider>(settings, "musicVolumeSlider").onValueChanged.AddPersistentListener(settings, "OnMusicVolumeValueChanged");
		Part<Slider>(settings, "sfxVolumeSlider").onValueChanged.AddPersistentListener(settings, "OnSFXVolumeValueChanged");
		// Four localized labels sit directly under the settings object.
		foreach (string key in new[] { "settings_title", "music", "sound_effects", "language" })
			Label(settings.gameObject, key);
	}

	/// <summary>
	/// The top bar's parts sit under topBar, so full screen hides them all, and the badge goes with
	/// its button; back and chat wait for the first screen. The chat modal holds the event log and
	/// the chat input, whose scripts stay outside it and keep listening.
	/// </summary>
	static void BuildTopBarAndChat()
	{
		TopBarController bar = Add<TopBarController>(scene);
		GameObject topBar = Part<GameObject>(bar, "topBar");
		foreach (string part in new[] { "backButton", "divider", "chatButton", "centerText", "shareButton" })
			Under(Part<Component>(bar, part), topBar);
		// The badge moves with the chat button, so hiding the button hides it.
		Under(Part<Text>(bar, "chatBadgeText"), Part<GameObject>(bar, "chatButton"));
		Part<GameObject>(bar, "backButton").SetActive(false);
		Part<GameObject>(bar, "chatButton").SetActive(false);
		GameObject opponent = new GameObject("opponentPicture");
		Under(opponent.transform, topBar);
		Under(Part<Image>(bar, "profilePic"), opponent);
		GameObject chat = Closed(Part<GameObject>(bar, "chatViewModal"));
		// The chat modal starts closed and fills the screen.
		Stretch(chat);

		EventViewController events = Add<EventViewController>(scene);
		// The event list lives inside the chat modal, so it shows only with the chat.
		Under(events.myScroller, chat);
		Scroller(events.myScroller, true, false);
		// Both chat cell prefabs get a text area of 800 by 100 through ChatCell.
		Replace(events, "userCellViewPrefab", ChatCell(Prefab<UserChatCellView>("User Chat Cell")));
		Replace(events, "oppCellViewPrefab", ChatCell(Prefab<OppChatCellView>("Opp Chat Cell")));
		UserQuestionCellView userQuestion = Prefab<UserQuestionCellView>("User Question Cell");
		// The question cells' backgrounds need an Image added to them.
		userQuestion.background.AddComponent<Image>();
		Replace(events, "userQuestionCellViewPrefab", userQuestion);
		OppQuestionCellView oppQuestion = Prefab<OppQuestionCellView>("Opp Question Cell");
		oppQuestion.background.AddComponent<Image>();
		Replace(events, "oppQuestionCellViewPrefab", oppQuestion);

		ChatLogController chatLog = Add<ChatLogController>(scene);
		Under(chatLog.chatInput, chat);
		Under(chatLog.chatSendButton, chat);
		ChatLogLoadingController loading = Add<ChatLogLoadingController>(scene);
		Under(loading.chatLoadingPanel.transform, chat);
		// The ring sits inside the loading panel, which itself sits in the chat modal.
		Under(loading.circularSlider, loading.chatLoadingPanel);
	}

	static void BuildTutorial()
	{
		TutorialOverlayManager tutorial = Add<TutorialOverlayManager>(scene);
		GameObject overlay = Part<GameObject>(tutorial, "tutorialOverlay");
		Stretch(overlay);
		// Fading the overlay out deactivates it along with the button and the page scroller placed
		// under it.
		overlay.AddComponent<CanvasGroupFader>();
		Under(Part<Button>(tutorial, "gotItButton"), overlay);

		TutorialViewController pages = Add<TutorialViewController>(scene);
		Replace(pages, "tutorialCellViewPrefab", Prefab<TutorialCellView>("Tutorial Cell"));
		Under(pages.myScroller, overlay);
		Scroller(pages.myScroller, false, true);
	}

	/// <summary>
	/// Modals start closed; each keeps its texts and buttons inside it.
	/// </summary>
	static void BuildModals()
	{
		// Modal gathers the owner's other children into the modal first; Closed then adds the
		// Animator to the modal.
		Closed(Modal(Add<AnswerThemModalManager>(scene), "modal"));
		Closed(Modal(Add<FinalGuessModalController>(scene), "finalGuessModal"));
		Closed(Modal(Add<TheirReplyModalManager>(scene), "modal"));

		PCKeyboardController keyboard = Add<PCKeyboardController>(scene);
		foreach (Component part in new Component[] { keyboard.inputField, keyboard.sendButton, keyboard.cancelButton })
			Under(part, keyboard.kbPanel);
		// The keyboard panel starts inactive, its field and buttons already inside it.
		keyboard.kbPanel.SetActive(false);

		PromptPanelManager prompt = Add<PromptPanelManager>(scene);
		// The prompt and loading panels get no Animator here.
		Modal(prompt, "promptPanel");
		foreach (string button in new[] { "firstButton", "secondButton", "thirdButton" })
			Label(Part<Button>(prompt, button).gameObject, null);
		Modal(Add<LoadingSpinnerManager>(scene), "loadingPanel");
	}

	#endregion

	#region Parts

	static T Add<T>(GameObject parent) where T : Component
	{
		// The object is named after the component type, placed under the parent and stretched; the
		// component comes last, so under an inactive parent its Awake waits.
		GameObject go = new GameObject(typeof(T).Name);
		Under(go.transform, parent);
		Stretch(go);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A prefab under the inactive prefab root; the scripts clone it.
	/// </summary>
	static T Prefab<T>(string name) where T : Component
	{
		// Prefabs are not stretched; the scripts that clone them place them.
		GameObject go = new GameObject(name);
		Under(go.transform, prefabs);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A board tile: the toggle turns the cell's own picture, and the board moves and scales it.
	/// </summary>
	static TileCellView Tile(TileCellView cell)
	{
		ToggleTile toggle = cell.gameObject.AddComponent<ToggleTile>();
		// The toggle turns the cell's own picture, not a separate one.
		Replace(toggle, "profilePic", cell.profilePic);
		Replace(toggle, "tileCellView", cell);
		cell.gameObject.AddComponent<RescaleToTarget>();
		cell.gameObject.AddComponent<MoveToTarget>();
		return cell;
	}

	static T ChatCell<T>(T cell) where T : EventBaseCellView
	{
		((RectTransform)Get(cell, "textRectTransform")).sizeDelta = new Vector2(800, 100);
		return cell;
	}

	/// <summary>
	/// A screen panel, hidden and shown by its Animator.
	/// </summary>
	static GameObject Panel(ScreenController screens, string field)
	{
		GameObject panel = Closed(Part<GameObject>(screens, field));
		// Moved under the scene root, so the panel is no longer where ScreenController created it.
		Under(panel.transform, scene);
		Stretch(panel);
		return panel;
	}

	/// <summary>
	/// A modal holds the owner's other parts.
	/// </summary>
	static GameObject Modal(MonoBehaviour owner, string field)
	{
		GameObject modal = Part<GameObject>(owner, field);
		Stretch(modal);
		// Children copies the list first, because Under reparents during the loop and would
		// otherwise change the child list being walked.
		foreach (Transform part in owner.transform.Children())
			if (part.gameObject != modal) Under(part, modal);
		return modal;
	}

	static GameObject Closed(GameObject go)
	{
		// The new Animator starts with "Open" set to false.
		go.AddComponent<Animator>().SetBool("Open", false);
		return go;
	}

	/// <summary>
	/// A Text under the object; with a key, its string comes from the localization data.
	/// </summary>
	static void Label(GameObject owner, string key)
	{
		// Named after its key, e.g. "terms", so the screen text can be found by name.
		GameObject label = new GameObject(key ?? "label");
		Under(label.transform, owner);
		label.AddComponent<Text>();
		// The key is set before the scene activates, so LocalizationText's Start applies it.
		if (key != null) Set(label.AddComponent<LocalizationText>(), "key", key);
	}

	static void Scroller(EnhancedScroller scroller, bool vertical, bool snap)
	{
		Stretch(scroller.gameObject);
		scroller.ScrollRect.vertical = vertical;
		// Only one direction scrolls at a time.
		scroller.ScrollRect.horizontal = !vertical;
		if (!snap) return;
		scroller.snapping = true;
		scroller.snapWatchOffset = scroller.snapJumpToOffset = scroller.snapCellCenterOffset = 0.5f;
	}

	static void Stretch(GameObject go)
	{
		// Assumes every transform here is a RectTransform; zero anchors-to-one with zero size and
		// position makes the object fill its parent.
		RectTransform rt = (RectTransform)go.transform;
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.sizeDelta = Vector2.zero;
		rt.anchoredPosition = Vector2.zero;
	}

	static void Under(Component part, GameObject parent)
	{
		// Passing false keeps the local values, so a stretched child fills its new parent instead
		// of keeping its old world rectangle.
		part.transform.SetParent(parent.transform, false);
	}

	static T Part<T>(Component owner, string field) where T : class
	{
		object value = Get(owner, field);
		// Tries the value as T, then its GameObject, then its Transform; e.g. a Button field asked
		// for as a GameObject gives the button's object, and a null field gives null.
		return value as T ?? (value as Component)?.gameObject as T ?? (value as Component)?.transform as T;
	}

	/// <summary>
	/// Points a serialized field at a shared part and drops the placeholder it held.
	/// </summary>
	static void Replace(Component owner, string field, object value)
	{
		// The old object is read before the field is overwritten; DestroyImmediate removes it at
		// once instead of at the end of the frame, and an empty field is skipped.
		GameObject old = Part<GameObject>(owner, field);
		Set(owner, field, value);
		if (old != null) UnityEngine.Object.DestroyImmediate(old);
	}

	static object Get(Component owner, string field) => Field(owner, field).GetValue(owner);

	static void Set(Component owner, string field, object value) => Field(owner, field).SetValue(owner, value);

	static FieldInfo Field(Component owner, string name)
	{
		// Walks the base types, because reflection does not return a base class's private fields
		// from a derived type.
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f;
		}
		// A wrong field name stops Build with the type and field named.
		throw new MissingFieldException(owner.GetType().Name, name);
	}

	static System.Collections.Generic.List<Transform> Children(this Transform parent)
	{
		var children = new System.Collections.Generic.List<Transform>();
		// Enumerating a Transform yields its direct children.
		foreach (Transform child in parent) children.Add(child);
		return children;
	}

	#endregion
}
