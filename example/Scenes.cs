// The scenes of the build list as Unity would load them: each builder makes the objects of one scene and wires them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Source.Scripts.SocialsTools;
using Assets.Source.Scripts.TowerTools;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Social = Assets.Source.Scripts.SocialsTools.Social;

/// <summary>
/// Static scene builders, each registered with EngineHost under a build-list index. Each builder
/// creates its scene's objects with plain `new GameObject` calls and fills in their fields. Prefabs
/// are built once in a static cache that outlives scene loads.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Cell (0,4) of the 15x9 field, using the cell-centre rule (x+0.5, h, y+0.5). It sits at the
	/// left end of the middle row.
	/// </summary>
	public static readonly Vector3 SpawnPos = new Vector3(0.5f, 0.01f, 4.5f);
	/// <summary>
	/// Cell (14,4), the last of the 15 columns in the same middle row as the spawn. The monsters
	/// walk the length of the field from the spawn to this point.
	/// </summary>
	public static readonly Vector3 BasePos = new Vector3(14.5f, 0.01f, 4.5f);
	/// <summary>
	/// Lies outside the ground box, which spans x 0..15 and z 0..9. Pool parents and freshly built
	/// prefabs are parked here so they stay off the playing field.
	/// </summary>
	public static readonly Vector3 Offstage = new Vector3(-5f, 0.01f, -5f);
	/// <summary>
	/// Each pair is an (x,y) cell. For example, {3,3} gives a PvoTower instance at (3.5, 0.01,
	/// 3.5). They are used only when neither save file exists.
	/// </summary>
	public static readonly int[][] StartTowerCells = { new[] { 3, 3 }, new[] { 6, 5 }, new[] { 9, 3 }, new[] { 12, 5 } };
	/// <summary>
	/// The order is load-bearing. Index i sets each tower's stats, names its shop button
	/// ("PvoTower" becomes "PvoButton") and chooses its LockIcons slot. Indices 4 to 6 start
	/// locked.
	/// </summary>
	public static readonly string[] TowerNames = { "PvoTower", "OilTower", "GrenadeTower", "StructureTower", "PortalTower",
		"RocketTower", "SeismicTower", "ToxicTower", "NanoTower", "TankTower" };

	/// <summary>
	/// Keyed by prefab name alone, so every kind of prefab shares one namespace. Being static, it
	/// survives scene loads.
	/// </summary>
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Program loads index 0, then 1, then waits for the loaded level name "game". These indices
	/// and names must stay as they are.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene(0, "first", FirstScene);
		EngineHost.RegisterScene(1, "start_menu", StartMenu);
		EngineHost.RegisterScene(2, "game", Game);
		EngineHost.RegisterScene(3, "bestiary", Bestiary);
	}

	// scene 0: the services that live on, a splash camera and the log window
	public static void FirstScene()
	{
		Camera(false);
		// Scene 0 registers long-lived services, each on its own named object.
		Go("GoogleServices").AddComponent<GoogleServices>();
		GameObject store = Go("StoreManager");
		store.AddComponent<StoreManager>();
		// StoreManager and Indestructible share one object.
		store.AddComponent<Indestructible>();
		Go("GAv3").AddComponent<ScreensFollower>();
		GameObject vk = Go("VkSocial");
		// VkApi, Downloader and VkSocial are added in this order to one shared object.
		vk.AddComponent<VkApi>();
		vk.AddComponent<Downloader>();
		vk.AddComponent<VkSocial>();
		Go("SoomlaSocial").AddComponent<SoomlaSocial>();
		Go("FBSocial").AddComponent<FBSocial>();
		Go("InitLang").AddComponent<InitLang>();
		GameObject push = Go("PushNotify");
		// PushNotify's object gets a Vocabulary with one text slot before PushNotify itself is
		// added.
		Voc(push, 1);
		push.AddComponent<PushNotify>();
		// The log window starts inactive. In Unity, DebugLogger's Awake and Start therefore wait
		// until the object is activated.
		GameObject log = Go("DebugLogger", null, false);
		Go("DebugText", log).AddComponent<InputField>();
		log.AddComponent<DebugLogger>();
	}

	public static void StartMenu()
	{
		Camera camera = Camera(false);
		// The menu music plays through the camera's own AudioSource. The clip is a 60-second
		// silent clip, 2,646,000 samples at 44100 Hz.
		AudioMainMenu music = camera.gameObject.AddComponent<AudioMainMenu>();
		music.Audio = camera.GetComponent<AudioSource>();
		music.MainMenuClip = Clip("MainMenu", 60f);
		Go("EventSystem").AddComponent<EventSystem>();
		Go("InitLang").AddComponent<InitLang>();
		Go("ObtainTime").AddComponent<ObtainTime>();
		GameObject ui = Ui("StartMenu");
		MenuControl menu = Menu(ui, "Settings");
		// "Yes" closes the application. Because the "no" action is null, DialogExit gives "No" an
		// empty action, so "No" only hides the dialog.
		ShowHideOne exit = DialogExit(ui, () => menu.CloseApplication(), null);

		// UnityEvent calls listeners in the order they were added. A press therefore runs
		// startGame first and then the goal-code listener added just below. Program presses this
		// button by invoking onClick directly.
		Button play = Btn("Play", ui, () => menu.startGame());
		play.gameObject.AddComponent<Goal_CodeSender>();
		play.onClick.AddListener(() => play.GetComponent<Goal_CodeSender>().SendGoalCode("PlayPressed"));
		Label("PlayText", play.gameObject, "Play", 0);
		Label("BestiaryText", Btn("Bestiary", ui, () => menu.ShowBestiary()).gameObject, "Bestiary", 0);
		Btn("Leaderboard", ui, () => menu.ShowLeaderBord());
		Btn("Exit", ui, () => exit.Show());
		// The flags "English" and "Russian" are children of the button.
		ChooseLangBtn lang = Btn("Language", ui).gameObject.AddComponent<ChooseLangBtn>();
		Go("English", lang.gameObject);
		Go("Russian", lang.gameObject);
		lang.GetComponent<Button>().onClick.AddListener(() =>
		{
			// The language toggles: "English" goes to "Russian", and any other current name goes
			// to "English". The choice is stored in AppState before the language manager switches
			// and the flag image updates.
			AppState.activeLang = LanguageManager.currentLang.name == "English" ? "Russian" : "English";
			LanguageManager.GetInstance().ChoseLang(AppState.activeLang);
			lang.UpdateImage();
		});

		// This is a second inactive "Settings" panel, separate from the one Menu made as
		// PauseMenuPanel. The SettingsButton switches this second one.
		GameObject settings = Go("Settings", ui, false);
		Btn("MusicOff", settings, () => menu.SetVolumeMusic(0f));
		Btn("MusicOn", settings, () => menu.SetVolumeMusic(1f));
		Btn("SoundOff", settings, () => menu.SetVolumeSound(0f));
		Btn("SoundOn", settings, () => menu.SetVolumeSound(1f));
		Btn("SettingsButton", ui, () => menu.Switch(settings));

		GameObject nano = Go("NanoStore", ui, false);
		// The purchase buttons call straight into this proxy. The panel starts hidden until
		// NanoStoreButton switches it.
		StoreManagerProxy proxy = nano.AddComponent<StoreManagerProxy>();
		Btn("Buy100", nano, () => proxy.Buy100nm());
		Btn("Buy200", nano, () => proxy.Buy200nm());
		Btn("Buy300", nano, () => proxy.Buy300nm());
		Btn("NoAds", nano, () => proxy.BuyNoAds());
		Btn("NanoStoreButton", ui, () => menu.Switch(nano));

		GameObject share = Go("SocialPanel", ui);
		// SocialObject places the Social script under the share panel. Its message editor and
		// "sent" note go under the UI root instead.
		Social social = SocialObject(ui, share);
		ShareButton("VK", share, () => social.VkShareGameLink());
		ShareButton("Facebook", share, () => social.FbShareGameLink());
		ShareButton("Twitter", share, () => social.TwShareGameLink());
		Btn("Community", share, () => social.GoToVK());

		GameObject ask = Go("AskForScore", ui);
		GameObject invite = Go("ScoreInvitator_Google", ask, false);
		ButtonsReactions_GI gi = invite.AddComponent<ButtonsReactions_GI>();
		Btn("Go", invite, () => gi.ButtonGoToScores());
		Btn("Deny", invite, () => gi.DenyBtn());
		Btn("Later", invite, () => gi.RemindLaterBtn());
		// GetPostWrapper is looked up by name in the assembly that defines AskForScore. It is
		// added to the object before AskForScore.
		ask.AddComponent(typeof(AskForScore).Assembly.GetType("GetPostWrapper"));
		ask.AddComponent<AskForScore>();
	}

	public static void Game()
	{
		// the field: Const.GroundArray's 15x9 cells, cell (x,y) centred at (x+0.5, h, y+0.5)
		Camera camera = Camera(true);
		GameObject cam = camera.gameObject;
		// Battle music alternates between two 90-second clips. The boss gets its own 60-second
		// clip.
		AudioManager music = cam.AddComponent<AudioManager>();
		music.Audio = cam.GetComponent<AudioSource>();
		music.BackgroungMusic = new List<AudioClip> { Clip("Battle_1", 90f), Clip("Battle_2", 90f) };
		music.BossClip = Clip("Boss", 60f);
		cam.AddComponent<SoundObject>();
		cam.AddComponent<RayCaster>();
		cam.AddComponent<EngineScript>();
		Go("EventSystem").AddComponent<EventSystem>();

		GameObject field = Go("Field");
		// The box is centred at (7.5, 0, 4.5) with size (15, 0.02, 9). It covers x 0..15 and z
		// 0..9, and its top face is at y 0.01. That is the height used for the spawn, the base and
		// placed guns.
		BoxCollider ground = field.AddComponent<BoxCollider>();
		ground.center = new Vector3(7.5f, 0f, 4.5f);
		ground.size = new Vector3(15f, 0.02f, 9f);
		field.AddComponent<CreateTower>();
		field.AddComponent<Assets.Source.Scripts.HelpTools.Grid>();

		// Program finds this object by the name "gPlayer" to read its experience.
		gPlayer player = Go("gPlayer").AddComponent<gPlayer>();
		Controls controls = Go("Controls").AddComponent<Controls>();
		Base home = BaseObject();

		GameObject pools = Go("PoolCreeps");
		// Pool children inherit this off-field position until they are spawned.
		pools.transform.position = Offstage;
		PoolCreeps creeps = pools.AddComponent<PoolCreeps>();
		// The arguments are health, speed and attack power. For example, Fatman has 90, 0.6 and
		// 15. Every pool holds four instances of its prefab.
		creeps.BesPool = Pool("BesPool", pools, Creep<BaseMonster>("Bes", 20, 1.2f, 5));
		creeps.DemonPool = Pool("DemonPool", pools, Creep<BaseMonster>("Demon", 35, 1f, 8));
		creeps.FatmanPool = Pool("FatmanPool", pools, Creep<BaseMonster>("Fatman", 90, 0.6f, 15));
		creeps.HarpyPool = Pool("HarpyPool", pools, Creep<Harpy>("Harpy", 25, 1.6f, 6));
		creeps.BossPool = Pool("BossPool", pools, Creep<BaseMonster>("Boss", 220, 0.5f, 30));
		creeps.HungerPool = Pool("HungerPool", pools, Creep<Hunger>("Hunger", 60, 1f, 10));
		creeps.HellPool = Pool("HellPool", pools, Creep<BaseMonster>("HellDog", 30, 2f, 7));

		ListWaves waves = Go("ListWaves").AddComponent<ListWaves>();
		// Each wave gives a prize between prizeMin and prizeMax. Its creep list uses the same
		// strings that the creep prefabs carry as BaseName.
		waves.Waves = new[] {
			Wave(2, 4, "Bes", "Bes", "Bes", "Bes"),
			Wave(2, 4, "Bes", "Bes", "Demon", "Bes", "Demon"),
			Wave(3, 5, "Demon", "Demon", "Fatman", "Demon"),
			Wave(3, 5, "Harpy", "Harpy", "Harpy", "Harpy"),
			Wave(5, 8, "Bes", "Boss", "Bes"),
			Wave(3, 6, "HellDog", "HellDog", "HellDog", "HellDog", "Hunger"),
			Wave(4, 7, "Fatman", "Harpy", "Fatman", "Harpy", "Hunger"),
			Wave(4, 7, "Demon", "HellDog", "Demon", "HellDog", "Demon", "HellDog"),
			Wave(5, 8, "Harpy", "Fatman", "Harpy", "Fatman", "Hunger", "Harpy"),
			Wave(6, 10, "HellDog", "Boss", "HellDog", "Boss", "Hunger"),
		};

		GameObject spawnGo = Go("Spawn");
		spawnGo.transform.position = SpawnPos;
		SpawnUnits spawn = spawnGo.AddComponent<SpawnUnits>();
		// The spawner reads the waves and takes creeps from the pools, 1.2 seconds apart.
		spawn.listWaves = waves;
		spawn.poolCreeps = creeps;
		spawn.creepInterval = 1.2f;

		ShopStore shopStore = Go("ShopStore").AddComponent<ShopStore>();
		shopStore.towers = new GameObject[TowerNames.Length];
		// The stats come from the index. For i = 5 (RocketTower): power 4+5 = 9, interval 1-0.15 =
		// 0.85, radius 2+(5%3)·0.5 = 3, cost 10+25 = 35, and it is locked because 5 is in 4..6.
		for (int i = 0; i < TowerNames.Length; i++)
			shopStore.towers[i] = TowerPrefab(TowerNames[i], 4 + i, 1f - i * 0.03f, 2f + (i % 3) * 0.5f, 10 + 5 * i, i >= 4 && i <= 6);
		// The arguments are power, interval and cost. Their order must line up with lockTimes and
		// the currency choice in the boost-button loop.
		shopStore.boosts = new[] { BoostPrefab("PowerBoost", 3f, 1f, 10), BoostPrefab("SpeedBoost", 0f, 0.6f, 15), BoostPrefab("NanoBoost", 5f, 0.5f, 2) };
		// a new game starts with a few guns on the field; a saved game brings back its own
		if (!File.Exists(SaveLoad.ws_PathObf) && !File.Exists(SaveLoad.ws_Path))
			foreach (int[] c in StartTowerCells)
				Place(UnityEngine.Object.Instantiate(shopStore.towers[0], new Vector3(c[0] + 0.5f, 0.01f, c[1] + 0.5f), Quaternion.identity) as GameObject);

		GameObject ui = Ui("Game");
		MenuControl menu = Menu(ui, "PauseMenu");
		GameObject pause = menu.PauseMenuPanel;
		// "No" hides the dialog and then calls PlayPause.
		ShowHideOne exit = DialogExit(ui, () => menu.goHome(), () => controls.PlayPause());
		ShotAudio clicks = ui.AddComponent<ShotAudio>();
		// Shop and touch sounds share one AudioSource on the UI root. The clips are 0.3 s and 0.1
		// s long.
		clicks.AudioUi = ui.AddComponent<AudioSource>();
		clicks.ShopClip = Clip("Shop", 0.3f);
		clicks.TouchClip = Clip("Touch", 0.1f);

		// the shop popup: a button per tower, boosts bought and held, skills
		GameObject shop = Go("Shop", ui, false);
		shop.AddComponent<ResetPositionOnDisable>();
		shop.AddComponent<SaveInfo>().InfoToSend = "Shop";
		StoreManagerProxy proxy = shop.AddComponent<StoreManagerProxy>();
		Btn("BuyNano", shop, () => proxy.Buy100nm());
		var shopButtons = new ShopButton[TowerNames.Length];
		for (int i = 0; i < TowerNames.Length; i++)
		{
			// `sb` is declared inside the loop body, so each listener calls its own button's Buy.
			// No listener captures `i`.
			GameObject b = Go(TowerNames[i].Replace("Tower", "") + "Button", shop);
			ShopButton sb = shopButtons[i] = b.AddComponent<ShopButton>();
			sb.tower = shopStore.towers[i];
			Btn("Button", b, () => sb.Buy(), () => clicks.ShopSound());
			// A hidden lock image sits beside each buy button.
			Go("Button_lock", b, false).AddComponent<Image>();
		}
		shopStore.boostButtons = new GameObject[3];
		float[] lockTimes = { 30f, 40f, 60f };
		for (int i = 0; i < 3; i++)
		{
			// The name comes from the prefab, for example "PowerBoostButton". The lock times 30,
			// 40 and 60 seconds follow the boost order. Only index 2 (NanoBoost) costs Nanometal.
			GameObject b = shopStore.boostButtons[i] = Go(shopStore.boosts[i].name + "Button", shop);
			BuyAndHoldButton bh = b.AddComponent<BuyAndHoldButton>();
			bh.boost = shopStore.boosts[i];
			bh.lockTime = lockTimes[i];
			bh.currency = i == 2 ? Currency.Nanometal : Currency.Experience;
			b.AddComponent<Button>().onClick.AddListener(() => bh.Buy());
		}
		GameObject heal = Go("HealUpButton", shop);
		BuySkillButton healBuy = heal.AddComponent<BuySkillButton>();
		// This sets only the price and leaves the currency field untouched. The skill heals 50
		// points.
		healBuy.price = 20;
		heal.AddComponent<HealUpSkill>().points = 50;
		heal.AddComponent<Button>().onClick.AddListener(() => healBuy.Buy());
		GameObject reset = Go("BoostResetButton", shop);
		BuySkillButton resetBuy = reset.AddComponent<BuySkillButton>();
		// Costs 2 Nanometal, can be bought at most three times, and its reset lasts 5.
		resetBuy.price = 2;
		resetBuy.currency = Currency.Nanometal;
		resetBuy.buyLimit = 3;
		reset.AddComponent<BoostResetSkill>().time = 5;
		reset.AddComponent<Button>().onClick.AddListener(() => resetBuy.Buy());
		shopStore.skillButtons = new[] { heal, reset };
		// The buttons run in this order: switch the shop, PlayPause, re-enable touch, then the
		// tutorial hook. "Tutorial" is looked up by name at click time, so the Tutorial object
		// created later in this method is found.
		Btn("CloseShop", shop, () => menu.Switch(shop), () => controls.PlayPause(), () => menu.EnableTouchControl(),
			() => GameObject.Find("Tutorial").GetComponent<Tutorial>().ActionAfterShop());

		GameObject manager = Go("GameManager");
		SaveLoad save = manager.AddComponent<SaveLoad>();
		save.Base = home.gameObject;
		save.shopStore = shopStore;
		LockIcons locks = manager.AddComponent<LockIcons>();
		// These slots follow the TowerNames order, one shop button per tower.
		locks.pvo = shopButtons[0]; locks.oil = shopButtons[1]; locks.grenade = shopButtons[2]; locks.structure = shopButtons[3];
		locks.portal = shopButtons[4]; locks.rocket = shopButtons[5]; locks.seismic = shopButtons[6]; locks.toxic = shopButtons[7];
		locks.nano = shopButtons[8]; locks.tank = shopButtons[9];
		// These are the ShopItems of RocketTower, PortalTower and SeismicTower, the three prefabs
		// built with locked set to true.
		locks.shopTower_1 = shopStore.towers[5].GetComponent<ShopItem>();
		locks.shopTower_2 = shopStore.towers[4].GetComponent<ShopItem>();
		locks.shopTower_3 = shopStore.towers[6].GetComponent<ShopItem>();
		locks.spawn = spawn;
		LatticeManager lattice = manager.AddComponent<LatticeManager>();
		// A 15 by 9 lattice of size-1 squares matches the ground box cell for cell.
		lattice.SquareSize = 1f;
		lattice.Dimension_X = 15;
		lattice.Dimension_Y = 9;
		ScriptAction action = manager.AddComponent<ScriptAction>();
		action._base = home;
		GameObject discFull = Go("DiscFull", ui);
		Go("DiscFullPanel", discFull, false);
		// The disc-full dialog's ShowHide sits on DiscFull. Its panel child starts hidden.
		manager.AddComponent<ParamsSaverAfterWave>().DiscFullDialog = discFull.AddComponent<ShowHide>();

		// heads-up controls
		GameObject hud = Go("HUD", ui);
		Btn("PauseButton", hud, () => controls.Pause(), () => menu.HideGameControls(), () => menu.DisableTouchControl());
		// Opening the shop also pauses the game, disables touch control and cancels the arrows
		// menu.
		Btn("MenuButton", hud, () => menu.Switch(shop), () => controls.Pause(), () => menu.DisableTouchControl(), () => menu.cancelArrowsMenu());
		Button speed = Btn("SpeedUp", hud, () => controls.SpeedUp());
		// The active-state sprite is an 8x4 blank texture.
		speed.gameObject.AddComponent<SpeedUpIcon>().activatedSprite = BarSprite();
		GameObject fx = Go("ExperienceFX", hud, false);
		Experience_FX expFx = fx.AddComponent<Experience_FX>();
		// One Text object is shared. Experience_FX shows it, and NewVaweBonus writes into it.
		Text bonusText = Label("BonusText", fx, "");
		expFx.TextForFX = bonusText.gameObject;
		expFx.Stars = Go("Stars", fx).AddComponent<Image>();
		NewVaweBonus bonus = hud.AddComponent<NewVaweBonus>();
		bonus.aPLayer = player;
		bonus.TextField = bonusText;
		bonus.ObjectToActivate = fx;
		Btn("BonusButton", hud, () => bonus.NexWaveBonus());
		GameObject video = Go("VideoPanel", hud, false);
		video.AddComponent<VideoFlag>();
		UnityAds ads = hud.AddComponent<UnityAds>();
		ads.mc = menu;
		ads.player = player;
		// Free calls getNm and then switches the video panel. UnityAds keeps this button and
		// FreeLock as fields.
		ads.freeButton = Btn("Free", hud, () => ads.getNm(), () => menu.Switch(video)).gameObject;
		Btn("CloseVideo", video, () => menu.Switch(video));
		ads.freeButtonLock = Go("FreeLock", hud);
		GameObject tip = Go("Tooltip", hud);
		TooltipFader fader = tip.AddComponent<TooltipFader>();
		fader.FadePanel = Go("FadePanel", tip, false).AddComponent<Image>();
		fader.speed = 2f;
		Btn("TooltipButton", hud, () => fader.openTooltip());

		// These go on the pause panel Menu created as PauseMenuPanel. Restart re-enables touch
		// before ScriptAction.LetDown.
		Btn("Resume", pause, () => controls.PlayPause(), () => menu.ActiveGameControls(), () => menu.EnableTouchControl());
		Btn("Home", pause, () => menu.goHome(), () => menu.EnableTouchControl());
		Btn("Restart", pause, () => menu.EnableTouchControl(), () => action.LetDown());
		Btn("MusicOff", pause, () => menu.SetVolumeMusic(0f));
		Btn("SoundOff", pause, () => menu.SetVolumeSound(0f));
		Btn("Leaderboard", pause, () => menu.ShowSomeLeaderBord("LEADERBOARD_ID_SURVIVORS_WAVE"));

		GameObject starsPool = Go("StarsPool", ui);
		// The reward-star pool holds five stars and is parented to the UI root, not to PoolCreeps.
		creeps.starsPool = starsPool.AddComponent<Pool>();
		creeps.starsPool.sample = StarPrefab();
		creeps.starsPool.count = 5;

		// end of the game: the share panel, the finish panel with the score
		GameObject socialMenu = Go("SocialMenu", ui, false);
		Social social = SocialObject(ui, socialMenu);
		Label("Description", socialMenu, "", 2);
		ShareButton("VK", socialMenu, () => social.VkShareAfterDefeat());
		ShareButton("Facebook", socialMenu, () => social.FbShareAfterDefeat());
		ShareButton("Twitter", socialMenu, () => social.TwShareAfterDefeat());
		Btn("Close", socialMenu, () => social.ClickOnSocial());
		GameObject finish = Go("FinishGame", ui, false);
		Label("FinishText", finish, "", 0);
		Text score = Label("ScoreText", finish, "{0}", 0);
		// The "{0}" text is what Program reads from ScoreText until ScriptAction replaces it.
		score.GetComponent<Vocabulary>().getLangOnEnable = false; // ScriptAction fills the score in

		GameObject shot = Go("ScreenshotUI", ui);
		Voc(shot, 2);
		ScreenshotUI screenshot = shot.AddComponent<ScreenshotUI>();
		// The post dialog is the editor of the end-of-game Social made above, not the one in the
		// start menu.
		screenshot.postDialog = social.MessageEditor;
		Btn("ScreenshotFB", pause, () => screenshot.TakeScreenshot("FB"));
		Btn("ScreenshotVK", pause, () => screenshot.TakeScreenshot("VK"));

		// the tutorial's panels and arrows
		GameObject panels = Go("TutorialPanels", ui);
		Tutorial tutorial = Go("Tutorial").AddComponent<Tutorial>();
		// Each tutorial panel is an inactive child of TutorialPanels.
		Func<string, GameObject> panel = n => Go(n, panels, false);
		tutorial.dp1 = panel("dp1"); tutorial.dp2 = panel("dp2"); tutorial.dp3 = panel("dp3"); tutorial.dp4 = panel("dp4");
		tutorial.dp5 = panel("dp5"); tutorial.dp_3_1 = panel("dp_3_1"); tutorial.dp_4_1 = panel("dp_4_1");
		tutorial.dp_5_1 = panel("dp_5_1"); tutorial.dp_5_2 = panel("dp_5_2");
		tutorial.gp = panel("gp"); tutorial.gp_1 = panel("gp_1"); tutorial.gp_2 = panel("gp_2"); tutorial.gp_3 = panel("gp_3");
		tutorial.gp_4 = panel("gp_4"); tutorial.p1 = panel("p1"); tutorial.p2 = panel("p2"); tutorial.infoPanel = panel("infoPanel");
		tutorial.targetMenu = panel("TargetMenu"); tutorial.targetShop = panel("TargetShop"); tutorial.targetField = panel("TargetField");
		tutorial.targetBoost_1 = panel("TargetBoost_1"); tutorial.targetBoost_2 = panel("TargetBoost_2");
		tutorial.targetBoost_3 = panel("TargetBoost_3"); tutorial.targetGun_2 = panel("TargetGun_2");
		tutorial.targetGun_3 = panel("TargetGun_3"); tutorial.targetGun_4 = panel("TargetGun_4");
		// "Next" is not in dp2, which a tap dismisses: the gun arrow's click shows it, its own click hides it
		GameObject next = null;
		next = Btn("Next", panels, () => next.SetActive(false), () => tutorial.Action_3()).gameObject;
		next.SetActive(false);
		// The gun arrow hides itself (tutorial.targetGun is read when clicked), runs Action_2 and
		// shows "Next". Program clicks it first and then "Next".
		tutorial.targetGun = Btn("TargetGun", panels, () => tutorial.targetGun.SetActive(false), () => tutorial.Action_2(), () => next.SetActive(true)).gameObject;
		tutorial.targetGun.SetActive(false);
		tutorial.finishGamePanel = finish;
		tutorial.ShareInSocial = socialMenu;
		tutorial.social = social.gameObject;
		tutorial.textScore = score.gameObject;
		// The finish panel, share menu, Social object and score text are the end-of-game objects
		// built above.
		tutorial.TimeoutForSetSocialText = 3f;
	}

	public static void Bestiary()
	{
		Camera(false);
		Go("EventSystem").AddComponent<EventSystem>();
		GameObject ui = Ui("Bestiary");
		MenuControl menu = Menu(ui, "Settings");
		DialogExit(ui, () => menu.CloseApplication(), null);
		GameObject view = Go("BestiaryView", ui);
		ScrollRect scroll = view.AddComponent<ScrollRect>();
		scroll.content = (RectTransform)Go("Content", view).transform;
		// There are seven pages, one per creep.
		foreach (string n in new[] { "Bes", "Demon", "Fatman", "Harpy", "HellDog", "Boss", "Hunger" })
			Go("Page_" + n, scroll.content.gameObject);
		ScrollBestiary pages = view.AddComponent<ScrollBestiary>();
		// Slide moves the view by this distance for each page.
		pages.delta = 800f;
		// These fields are set through reflection so the range covers page indices 0 to 6, one for
		// each of the seven pages.
		Set(pages, "minPos", 0);
		Set(pages, "maxPos", 6);
		Btn("Left", ui, () => pages.Slide(false));
		Btn("Right", ui, () => pages.Slide(true));
		Btn("Back", ui, () => menu.ReturnToStart());
	}

	// ---- pieces shared by the scenes

	static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		var g = new GameObject(name);
		// With worldPositionStays false, the child keeps its local zero position under the parent.
		if (parent != null) g.transform.SetParent(parent.transform, false);
		if (!active) g.SetActive(false);
		return g;
	}

	static Button Btn(string name, GameObject parent, params UnityAction[] calls)
	{
		GameObject g = Go(name, parent);
		g.AddComponent<Image>();
		Button b = g.AddComponent<Button>();
		// Listeners are added in argument order, so a click runs the actions in the order they
		// were passed.
		foreach (UnityAction call in calls) b.onClick.AddListener(call);
		return b;
	}

	// a text; with vocs >= 0 it is translated by a Vocabulary of that many Voc_ entries (and UIText)
	static Text Label(string name, GameObject parent, string text, int vocs = -1)
	{
		GameObject g = Go(name, parent);
		Text t = g.AddComponent<Text>();
		t.text = text;
		// At the default of -1, no Vocabulary is added and the text stays as given.
		if (vocs >= 0) Voc(g, vocs);
		return t;
	}

	static Vocabulary Voc(GameObject g, int count)
	{
		Vocabulary v = g.AddComponent<Vocabulary>();
		v.location = "common";
		// Every Vocabulary uses location "common". Its text array has `count` null entries, so
		// zero gives an empty array.
		v.text = new string[count];
		return v;
	}

	static void Set(object target, string field, object value)
	{
		// Finds an instance field of any visibility on the object's runtime type. If no such field
		// exists, GetField returns null and the SetValue call throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	static AudioClip Clip(string name, float seconds)
	{
		// Mono, 44100 Hz, not streamed. The sample count is truncated, so 0.3 s gives 13230
		// samples.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
	}

	static Sprite BarSprite()
	{
		// The whole 8x4 texture is used, with the pivot at its centre.
		return Sprite.Create(new Texture2D(8, 4), new Rect(0, 0, 8, 4), new Vector2(0.5f, 0.5f));
	}

	// a top-down orthographic camera over the 15x9 field
	static Camera Camera(bool game)
	{
		GameObject g = Go("Main Camera");
		// The MainCamera tag is what lets Camera.main find this camera, for example in
		// AppState.TakeScreenshot.
		g.tag = "MainCamera";
		// It sits 10 units above the field centre (7.5, 4.5) and is turned 90° about x so it looks
		// straight down. A size of 4.5 is half of the 9 rows.
		g.transform.position = new Vector3(7.5f, 10f, 4.5f);
		g.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Camera c = g.AddComponent<Camera>();
		c.orthographicSize = 4.5f;
		g.AddComponent<AudioSource>();
		g.AddComponent<AudioListener>();
		return c;
	}

	static GameObject Ui(string screen)
	{
		GameObject ui = Go("UI");
		// Each screen's UI root carries its screen code for Screen_CodeSender.
		ui.AddComponent<Screen_CodeSender>().ScreenCode = screen;
		ui.AddComponent<ForceNormalText>();
		return ui;
	}

	static MenuControl Menu(GameObject ui, string panel)
	{
		MenuControl menu = Go("MenuControl").AddComponent<MenuControl>();
		// MenuControl lives on its own root object. Its panel is a new inactive child of the UI,
		// named by the caller.
		menu.PauseMenuPanel = Go(panel, ui, false);
		return menu;
	}

	// the back key's exit dialog, found by its tag; its children are what Show/Hide switch
	static ShowHideOne DialogExit(GameObject ui, UnityAction yes, UnityAction no)
	{
		GameObject d = Go("DialogExit", ui);
		// The exit dialog carries the "DialogExit" tag.
		d.tag = "DialogExit";
		ShowHideOne dialog = d.AddComponent<ShowHideOne>();
		GameObject p = Go("ExitPanel", d, false);
		Label("ExitText", p, "", 0);
		Btn("Yes", p, yes);
		// `no ?? (() => { })` replaces a missing action with an empty one, so the listener added
		// is never null.
		Btn("No", p, () => dialog.Hide(), no ?? (() => { }));
		return dialog;
	}

	// the Social script with its texts, the message editor and the "sent" note
	static Social SocialObject(GameObject ui, GameObject parent)
	{
		GameObject s = Go("Social", parent);
		// Three text slots for the Social script.
		Voc(s, 3);
		GameObject editor = Go("MessageEditor", ui, false);
		MsgEditorBtns msg = editor.AddComponent<MsgEditorBtns>();
		// The editor's fields are filled before Social is added, and the editor is then handed to
		// Social as its MessageEditor.
		msg.SocNetName = "any";
		msg.mesageTextField = Go("MessageText", editor).AddComponent<InputField>();
		msg.textureField = Go("Picture", editor).AddComponent<RawImage>();
		msg.title = Label("Title", editor, "");
		Btn("Post", editor, () => msg.SendMessageBtn());
		Btn("Cancel", editor, () => msg.CancelBtn());
		Social social = s.AddComponent<Social>();
		social.MessageEditor = msg;
		// The "sent" note is a hidden child of the UI root.
		social.messageSentInfo = Go("MessageSent", ui, false).AddComponent<UserMesage>();
		return social;
	}

	static void ShareButton(string name, GameObject parent, UnityAction share)
	{
		// The share button gets an empty "NanoIcon" child.
		Go("NanoIcon", Btn(name, parent, share).gameObject);
	}

	static Wave Wave(float prizeMin, float prizeMax, params string[] creeps)
	{
		return new Wave { creeps = creeps, prizeMin = prizeMin, prizeMax = prizeMax };
	}

	static Pool Pool(string name, GameObject parent, GameObject sample)
	{
		Pool p = Go(name, parent).AddComponent<Pool>();
		p.sample = sample;
		// Every pool is sized at four instances of its sample.
		p.count = 4;
		return p;
	}

	// prefabs are assets: made once, kept across scene loads (until EngineHost.Reset drops them)
	static GameObject Prefab(string name, Action<GameObject> build)
	{
		GameObject p;
		// Unity's == treats a destroyed object as null, so a destroyed cache entry is rebuilt.
		// Otherwise `build` runs only once per name, and later arguments for that name are
		// ignored.
		if (prefabs.TryGetValue(name, out p) && p != null) return p;
		p = EngineHost.CreatePrefab(name);
		// The prefab is moved off the field before `build` adds its children.
		p.transform.position = Offstage;
		build(p);
		return prefabs[name] = p;
	}

	static ParticleSystem Fx(string name, GameObject parent)
	{
		return Go(name, parent).AddComponent<ParticleSystem>();
	}

	// a creep: collider, body stages named after BaseName, a health bar that ShowHide switches, a death effect
	static GameObject Creep<T>(string name, float health, float speed, float power) where T : BaseMonster
	{
		return Prefab(name, m =>
		{
			m.AddComponent<SphereCollider>().radius = 0.3f;
			Go("Head", m);
			GameObject body = Go("Body", m);
			Go(name, body);
			// The body's first child is named after the creep. Three inactive stages follow, for
			// example "Bes_01" to "Bes_03".
			for (int i = 1; i <= 3; i++) Go(name + "_0" + i, body, false);
			T monster = m.AddComponent<T>();
			monster.BaseName = name;
			monster.health = health;
			monster.moveSpeed = speed;
			monster.attackPower = power;
			monster.prizeCurrency = Currency.Experience;
			// Creeps target the Base tag, the same tag BaseObject sets on the base.
			monster.targetTags = new[] { UnitTags.Base };
			monster.NumOfWavesBeforeChange = 3;
			monster.TotalNumOfChanges = 3;
			GameObject holder = Go("HealthUI", m);
			monster.showHideUI = holder.AddComponent<ShowHide>();
			ProgressBar bar = Go("HealthBar", holder).AddComponent<ProgressBar>();
			bar._targetUnit = monster;
			bar.sprite = BarSprite();
			bar._color = Color.red;
			FXController fx = m.AddComponent<FXController>();
			// DeathFX fires on destroy with a 0.5 value.
			fx.fxList = new[] { new FXSet(FXEvents.OnDestroy, Fx("DeathFX", m), 0.5f) };
		});
	}

	// the reward star a kill shows (PoolCreeps.StarsPool)
	static GameObject StarPrefab()
	{
		return Prefab("Star", s =>
		{
			MonsterBonusScript star = s.AddComponent<MonsterBonusScript>();
			star.Holder = Go("Holder", s);
			star.StarRoot = Go("StarRoot", star.Holder);
			star.Stars = star.StarRoot.AddComponent<Image>();
			star.Digits = Label("Digits", star.Holder, "");
		});
	}

	static AudioController Sounds(GameObject g, AudioEvent ev, float seconds, AudioEvent ev2, float seconds2)
	{
		// The AudioSource is added before AudioController. Each event gets a single silent clip
		// named after that event.
		g.AddComponent<AudioSource>();
		AudioController a = g.AddComponent<AudioController>();
		a.audioList = new[] {
			new AudioSet { ev = ev, clips = new[] { Clip(ev.ToString(), seconds) } },
			new AudioSet { ev = ev2, clips = new[] { Clip(ev2.ToString(), seconds2) } } };
		return a;
	}

	// a gun: level looks (TowerView), a head that turns, support indicators, its ShopItem
	static GameObject TowerPrefab(string name, float power, float interval, float radius, float cost, bool locked)
	{
		return Prefab(name, t =>
		{
			t.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
			Go("Head", t);
			Go("Body", t);
			// There are three level looks, for example "PvoTower_L1" to "PvoTower_L3", with
			// initLevel 1 to 3.
			for (int l = 1; l <= 3; l++) Go(name + "_L" + l, t).AddComponent<TowerView>().initLevel = l;
			Sounds(t, AudioEvent.OnPlace, 0.5f, AudioEvent.OnAttack, 0.25f);
			BaseTower tower = t.AddComponent<BaseTower>();
			tower.attackPower = power;
			tower.attackInterval = interval;
			tower.viewRadius = radius;
			ShopItem item = t.AddComponent<ShopItem>();
			item.cost = cost;
			item.locked = locked;
			BoostIndicator ind = t.AddComponent<BoostIndicator>();
			ind.tower = tower;
			// One indicator renderer each for power support, speed support and both.
			ind.power = Go("PowerSupport", t).AddComponent<Renderer>();
			ind.phase = Go("SpeedSupport", t).AddComponent<Renderer>();
			ind.both = Go("BothSupport", t).AddComponent<Renderer>();
		});
	}

	static GameObject BoostPrefab(string name, float power, float interval, float cost)
	{
		return Prefab(name, t =>
		{
			t.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
			Go("Head", t);
			Go("Body", t);
			Sounds(t, AudioEvent.OnPlace, 0.5f, AudioEvent.OnDestroy, 0.5f);
			Boost boost = t.AddComponent<Boost>();
			boost.attackPower = power;
			boost.attackInterval = interval;
			// Every boost has the same view radius of 2.5 and a lifetime of 30, whatever its
			// power.
			boost.viewRadius = 2.5f;
			boost.lifeTime = 30f;
			t.AddComponent<ShopItem>().cost = cost;
		});
	}

	// a gun standing on the field when the scene opens sends itself "Place" once it is running
	static void Place(GameObject tower)
	{
		tower.AddComponent<PlaceOnStart>();
	}

	class PlaceOnStart : MonoBehaviour
	{
		/// <summary>
		/// Start runs on the first frame after the tower is instantiated. SendMessage then calls
		/// "Place" on every component of the tower's object.
		/// </summary>
		void Start() { SendMessage("Place"); }
	}

	// the base: tagged as the monsters' target, its health stages (TowerView), hit effects and lights
	static Base BaseObject()
	{
		GameObject b = Go("Base");
		// The enum name becomes the tag string the creeps look for.
		b.tag = UnitTags.Base.ToString();
		b.transform.position = BasePos;
		BoxCollider box = b.AddComponent<BoxCollider>();
		// The collider is a trigger, raised half a unit so it sits above the ground.
		box.isTrigger = true;
		box.center = new Vector3(0f, 0.5f, 0f);
		b.AddComponent<AudioSource>().clip = Clip("BaseBreaks", 1f);
		// Three health-stage looks, with initLevel 100, 60 and 30.
		foreach (int stage in new[] { 100, 60, 30 })
			Go("Base_" + stage, b).AddComponent<TowerView>().initLevel = stage;
		Go("Light_1", b).AddComponent<BunkerLight_anim_01>();
		Go("Light_2", b).AddComponent<BunkerLight_anim_02>();
		b.AddComponent<ShadowController>();
		Base home = b.AddComponent<Base>();
		home.health = 100;
		// Starts at full health. Program's main loop stops once health reaches 0 or below.
		home._baseHealth = 100;
		home.hitLose = Fx("HitFX", b);
		home.changeFX = Fx("ChangeFX", b);
		ProgressBar bar = Go("HealthBar", b).AddComponent<ProgressBar>();
		bar._targetUnit = home;
		bar._isNumbersNeed = true;
		bar.sprite = BarSprite();
		bar._color = new Color(0f, 1f, 0f);
		return home;
	}
}
