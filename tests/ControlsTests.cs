using System.Collections.Generic;
using System.Linq;
using Assets.Source.Scripts.HelpTools;
using Assets.Source.Scripts.TowerTools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorial, the menus, back key and pause, and field input and the HUD, and the rules they rest on.
public class ControlsTests : TestBase
{
	static bool Shown(string name) { return GameObject.Find(name) != null; }

	// a shop button shows its "Button_lock" child while locked
	static bool Locked(string button)
	{
		Transform shop = GameObject.Find("GameManager").GetComponent<LockIcons>().pvo.transform.parent;
		return shop.FindChild(button).FindChild(LockIcons.LOCK_NAME).gameObject.activeSelf;
	}

	static void Escape() { Input.PressKey(KeyCode.Escape); EngineHost.Step(); }

	[Fact]
	public void J7_TutorialQueuesPanelsHoldsTheWaveThenShowsArrowsAndUnlocks()
	{
		StartGame(false);
		Assert.True(Shown("dp1"));
		Assert.False(AppState.tutorLetNextWave);
		foreach (string b in new[] { "Pvo", "Oil", "Grenade", "Toxic", "Nano", "Tank", "Structure", "Rocket" })
			Assert.True(Locked(b + "Button"));
		Escape();
		Assert.Equal(1f, Time.timeScale); // the back key waits while a panel shows
		EngineHost.Step(300);
		Assert.Equal(0, AppState.CurrentWave);

		Program.Tap();
		Assert.True(Shown("p1") && !Shown("dp1"));
		Program.Tap();
		Assert.True(Shown("TargetGun"));
		Program.Click("TargetGun");
		Assert.True(Shown("dp2") && Shown("Next") && !Shown("TargetGun"));
		Assert.Equal(0, AppState.CurrentWave);
		Program.Click("Next"); // its press dismisses dp2
		Assert.True(Shown("infoPanel") && !Shown("dp2") && !Shown("Next"));
		EngineHost.Step();
		Assert.Equal(1, AppState.CurrentWave);

		// dp2 and the gun arrow, their step done, stay gone
		foreach (string p in new[] { "dp3", "dp_3_1", "p2", "dp4", "dp_4_1" })
		{
			Program.Tap();
			Assert.True(Shown(p) && !Shown("dp2") && !Shown("TargetGun"));
		}
		Program.Tap();
		Assert.True(Shown("TargetMenu") && Shown("TargetShop") && !Shown("TargetGun"));

		Program.Press("MenuButton");
		Assert.False(Shown("TargetMenu") || Shown("TargetShop"));
		Program.Press("CloseShop"); // the shop's close brings Action_4
		Assert.False(Shown("Shop"));
		Assert.True(Shown("dp5"));
		Program.Tap();
		Program.Tap();
		Assert.True(Shown("dp_5_2"));
		Assert.True(Locked("PvoButton"));
		Program.Tap(); // Action_5
		Assert.True(Shown("TargetBoost_1") && Shown("TargetGun_4"));
		foreach (string b in new[] { "Pvo", "Oil", "Grenade", "Toxic", "Nano", "Tank" })
			Assert.False(Locked(b + "Button"));
		Program.Tap();
		Assert.False(Shown("TargetBoost_1") || Shown("TargetGun") || Shown("dp2"));
	}

	[Fact]
	public void J8_BackKeyPausesWithTheExitDialogPopupsResumeSpeedUpVolumesTooltipAndScenes()
	{
		StartGame();
		Escape();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Shown("ExitPanel"));
		Escape();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("ExitPanel"));

		Program.Press("SpeedUp");
		EngineHost.Step();
		Assert.Equal(2f, Time.timeScale);
		Assert.NotNull(GameObject.Find("SpeedUp").GetComponent<Image>().overrideSprite);
		Program.Press("MenuButton");
		Assert.Equal(0f, Time.timeScale);
		Escape();
		Assert.False(Shown("Shop"));
		Assert.Equal(2f, Time.timeScale);

		Program.Press("TooltipButton");
		Assert.True(Shown("FadePanel"));
		EngineHost.Step(30);
		Assert.True(Shown("FadePanel"));
		Assert.True(EngineHost.RunUntil(() => !Shown("FadePanel"), 60));

		Program.Press("PauseButton");
		Assert.Equal(0f, Time.timeScale);
		Program.Press("MusicOff");
		Program.Press("SoundOff");
		Assert.Equal(0f, Camera.main.GetComponent<AudioSource>().volume);
		Assert.Equal(0f, AppState.soundVolume);
		Program.Press("Resume");
		Assert.Equal(2f, Time.timeScale);
		MenuControl.GetInstance().DisabelTouchAndEsc();
		Escape();
		Assert.Equal(2f, Time.timeScale);

		Program.Press("PauseButton");
		Program.Press("Home");
		EngineHost.Step();
		Assert.Equal("start_menu", Application.loadedLevelName);
		Program.Press("Bestiary");
		EngineHost.Step(3);
		Assert.Equal("bestiary", Application.loadedLevelName);
		Program.Press("Back");
		EngineHost.Step();
		Assert.Equal("start_menu", Application.loadedLevelName);
	}

	// hears what a tower is told: the lattice's messages and a click's "Switch"
	class Heard : MonoBehaviour
	{
		public readonly List<string> log = new List<string>();
		void AppearBackMessage(Message m) { log.Add("+" + m.sender.GetInstanceID()); }
		void DieBackMessage(Message m) { log.Add("-" + m.sender.GetInstanceID()); }
		void Switch() { log.Add("Switch"); }
	}

	static GameObject TowerAt(int x, int y)
	{
		return TowersStore.Towers.Find(t => t.transform.position.x == x + 0.5f && t.transform.position.z == y + 0.5f);
	}

	// five frames of a held pointer moving dx pixels a frame
	static void Drag(float dx)
	{
		Input.mousePosition = new Vector3(400, 200);
		Input.SetMouseButton(0, true);
		for (int i = 1; i <= 5; i++)
		{
			EngineHost.Step();
			Input.mousePosition = new Vector3(400 + dx * i, 200);
		}
		Input.SetMouseButton(0, false);
		EngineHost.Step();
	}

	static Touch Finger(float x, float y, TouchPhase phase) { return new Touch { position = new Vector2(x, y), phase = phase }; }

	// one frame with these fingers on the screen
	static void Fingers(params Touch[] touches)
	{
		Input.SetTouches(touches);
		EngineHost.Step();
	}

	// two fingers on a line through the screen's middle, put down, moved apart to each distance a frame, lifted
	static void Pinch(params float[] distances)
	{
		Fingers(Finger(400 - distances[0] / 2, 200, TouchPhase.Began), Finger(400 + distances[0] / 2, 200, TouchPhase.Began));
		foreach (float d in distances) Fingers(Finger(400 - d / 2, 200, TouchPhase.Moved), Finger(400 + d / 2, 200, TouchPhase.Moved));
		Fingers();
	}

	static void Wheel(float delta)
	{
		Input.SetAxis("Mouse ScrollWheel", delta);
		EngineHost.Step();
		Input.SetAxis("Mouse ScrollWheel", 0f);
	}

	[Fact]
	public void J22_ClicksSwitchDragAndWheelMoveTheCameraBarsIconsAndLatticeFollow()
	{
		StartGame();
		Camera cam = Camera.main;
		GameObject gun = TowerAt(3, 3);
		Heard heard = gun.AddComponent<Heard>();
		// a click sends "Switch" to what it hits: the gun, not the field under it; then a free cell of the field
		CreateTower.HoldTower = Object.Instantiate(GameObject.Find("ShopStore").GetComponent<ShopStore>().boosts[0]) as GameObject;
		Click(cam.WorldToScreenPoint(gun.transform.position));
		Assert.Contains("Switch", heard.log);
		Assert.NotNull(CreateTower.HoldTower);
		Click(cam.WorldToScreenPoint(new Vector3(5.5f, 0f, 7.5f)));
		Assert.Null(CreateTower.HoldTower);
		// the boost placed there supports the gun at (6,5), in its radius: its indicator shows power
		EngineHost.Step();
		Transform near = TowerAt(6, 5).transform;
		Assert.True(near.FindChild("PowerSupport").GetComponent<Renderer>().enabled);
		Assert.False(near.FindChild("BothSupport").GetComponent<Renderer>().enabled || gun.transform.FindChild("PowerSupport").GetComponent<Renderer>().enabled);

		// the wheel zooms in; a drag moves the camera no further than the zoom allows; neither while touch control is off
		Vector3 home = cam.transform.position;
		Wheel(-10f);
		Assert.Equal(4.3f, cam.orthographicSize, 3);
		Drag(10f);
		Assert.Equal(home.x - 0.2f, cam.transform.position.x, 3);
		Assert.Equal(home.z, cam.transform.position.z, 3);
		Program.Press("PauseButton");
		Wheel(-10f);
		Drag(-10f);
		Assert.Equal(4.3f, cam.orthographicSize, 3);
		Assert.Equal(home.x - 0.2f, cam.transform.position.x, 3);
		Program.Press("Resume");

		// on a phone: a tap sends "Switch" to what it hits, a swipe moves the camera within its bounds
		Input.touchSupported = true;
		Vector3 at = cam.WorldToScreenPoint(gun.transform.position);
		heard.log.Clear();
		Fingers(Finger(at.x, at.y, TouchPhase.Began));
		Fingers(Finger(at.x, at.y, TouchPhase.Ended));
		Fingers();
		Assert.Contains("Switch", heard.log);
		for (int i = 0; i < 5; i++) Fingers(Finger(400 - 10 * i, 200, i == 0 ? TouchPhase.Began : TouchPhase.Moved));
		Fingers(Finger(360, 200, TouchPhase.Ended));
		Fingers();
		Assert.Equal(home.x + 0.2f, cam.transform.position.x, 3);

		// the base's bar: the file's own example, 30 of 120 with width 30 gives 5.5
		Base b = Base.instance;
		b._baseHealth = 120;
		b.health = 30;
		EngineHost.Step();
		int box = GUI.calls.FindIndex(c => c.kind == "Box" && c.text == "30");
		GUI.Call inner = GUI.calls.Skip(box).Where(c => c.kind == "BeginGroup").ElementAt(1);
		Assert.Equal(5.5f, inner.rect.width, 3);
		b.health = 100;

		// icons: structure from wave 21, rocket when its shop tower unlocks
		Assert.True(Locked("RocketButton") && Locked("PortalButton") && Locked("StructureButton"));
		GameObject.Find("Spawn").GetComponent<SpawnUnits>().currentWave = 21;
		GameObject.Find("GameManager").GetComponent<LockIcons>().shopTower_1.locked = false;
		EngineHost.Step();
		Assert.False(Locked("StructureButton") || Locked("RocketButton"));
		Assert.True(Locked("PortalButton"));

		// the gun hears a creep of the first wave enter its field, then leave it
		Assert.True(EngineHost.RunUntil(() => heard.log.Any(e => e[0] == '-'), 1200));
		string left = heard.log.First(e => e[0] == '-');
		Assert.Equal("+" + left.Substring(1), heard.log.First(e => e.EndsWith(left.Substring(1))));

		// after the pause menu's Home the next game's camera answers: fingers spreading zoom in, closing zoom out
		Program.Press("PauseButton");
		Program.Press("Home");
		EngineHost.Step();
		Program.OpenGame();
		Pinch(200f, 210f, 220f, 230f);
		Assert.Equal(3.9f, Camera.main.orthographicSize, 3);
		Pinch(230f, 220f, 210f);
		Assert.Equal(4.3f, Camera.main.orthographicSize, 3);
		// a pinch put down wider than the last one ended moves from its own start: out by 10
		Pinch(300f, 290f);
		Assert.Equal(4.5f, Camera.main.orthographicSize, 3);
	}

	[Fact]
	public void TutorialQueuesTheDefeatPanelsInOrderAndTheSharePanelWaitsForItsButton()
	{
		StartGame();
		Tutorial tutorial = GameObject.Find("Tutorial").GetComponent<Tutorial>();
		AppState.nAwards = 3; // no reward to offer: no time asked of the network
		foreach (int defeat in new[] { 0, 1 })
		{
			tutorial.StartCoroutine(tutorial.Action_6());
			EngineHost.Step();
			IEnumerable<string> panels = defeat == 0 ? new[] { "gp", "gp_1", "gp_2", "gp_3", "gp_4", "SocialMenu" } : new[] { "SocialMenu" };
			foreach (string p in panels)
			{
				Assert.True(Shown(p));
				Program.Tap();
			}
			Assert.True(Shown("SocialMenu")); // a tap does not pass the share panel
			Assert.Equal("Share your result with your friends!", GameObject.Find("Description").GetComponent<Text>().text);
			Program.Press("Close");
			EngineHost.Step();
			Assert.True(Shown("FinishGame") && !Shown("SocialMenu"));
			Assert.False(tutorial.endGame);
			Program.Tap();
			Assert.True(tutorial.endGame && !Shown("FinishGame"));
			tutorial.endGame = false;
		}
		Assert.Equal(2, AppState.NumOfDefeats);
	}

	[Fact]
	public void BackKeyClosesPopupsNewestFirstAndResumesOnlyAfterTheLast()
	{
		// start menu (no Controls): popups close newest first, then the key switches the exit dialog
		Program.OpenMenu();
		Program.Press("SettingsButton");
		Program.Press("NanoStoreButton");
		Escape();
		Assert.True(Shown("Settings") && !Shown("NanoStore"));
		Escape();
		Assert.False(Shown("Settings") || Shown("ExitPanel"));
		Escape();
		Assert.True(Shown("ExitPanel"));
		Escape();
		Assert.False(Shown("ExitPanel"));

		// the game: paused with the pause menu and no popup, the key leaves it alone
		PlayerPrefs.SetInt("Tutorial", 1);
		Program.OpenGame();
		Program.Press("PauseButton");
		Escape();
		Assert.True(Shown("PauseMenu") && !Shown("ExitPanel"));
		Assert.Equal(0f, Time.timeScale);
		Program.Press("Resume");

		// paused under two popups: play and the tutorial's step after the shop come with the last one's close
		Tutorial tutorial = GameObject.Find("Tutorial").GetComponent<Tutorial>();
		tutorial.arrowMenu = tutorial.arrowShop = true; // as Action_3 leaves them
		GameObject second = GameObject.Find("DiscFull").transform.FindChild("DiscFullPanel").gameObject;
		Program.Press("MenuButton");
		MenuControl.GetInstance().Switch(second);
		Escape();
		Assert.True(Shown("Shop") && !second.activeSelf && !Shown("dp5"));
		Assert.Equal(0f, Time.timeScale);
		Escape();
		Assert.False(Shown("Shop"));
		Assert.True(Shown("dp5"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LatticeTellsTheTowersWhoseClippedFieldHoldsTheCreepUntilTheyGo()
	{
		EngineHost.RegisterScene(91, "lattice", () =>
		{
			LatticeManager m = new GameObject("GameManager").AddComponent<LatticeManager>();
			m.SquareSize = 1f;
			m.Dimension_X = 15;
			m.Dimension_Y = 9;
			LatticeManager wide = new GameObject("WideLattice").AddComponent<LatticeManager>();
			wide.SquareSize = 2f;
			wide.BottomLeftCorner = new Vector3(-4f, 0f, 0f);
			wide.Dimension_X = 8;
			wide.Dimension_Y = 5;
		});
		EngineHost.LoadScene("lattice");
		LatticeManager lattice = GameObject.Find("GameManager").GetComponent<LatticeManager>();
		var corner = new GameObject("Corner");
		var far = new GameObject("Far");
		corner.transform.position = new Vector3(0.5f, 0f, 0.5f);
		far.transform.position = new Vector3(6.5f, 0f, 0.5f);
		Heard a = corner.AddComponent<Heard>(), b = far.AddComponent<Heard>();
		foreach (GameObject t in new[] { corner, far })
		{
			TowersStore.AddTower(t);
			lattice.AddTower(t, 1f);
		}
		var creep = new GameObject("Creep");
		string id = creep.GetInstanceID().ToString();
		// cells 0..1 are the corner gun's field (clipped at the edge), 5..7 the far one's
		foreach (float x in new[] { -0.5f, 2.5f, 1.5f, 0.5f, 0.5f, 4.5f, 5.5f, 8.5f, 15.5f })
		{
			creep.transform.position = new Vector3(x, 0f, 1.5f);
			lattice.CheckMonster(creep);
		}
		Assert.Equal(new[] { "+" + id, "-" + id, "+" + id, "-" + id }, a.log);
		Assert.Equal(new[] { "+" + id, "-" + id }, b.log);

		// a gun taken off no longer hears anything
		lattice.RemoveTower(corner, 1f);
		creep.transform.position = new Vector3(1.5f, 0f, 0.5f);
		lattice.CheckMonster(creep);
		Assert.Equal(4, a.log.Count);

		// squares of 2 from a corner at x -4: the far gun stands in square 5, its field of radius 2 is squares 4..6 (x 4..10)
		LatticeManager wide = GameObject.Find("WideLattice").GetComponent<LatticeManager>();
		wide.AddTower(far, 2f);
		b.log.Clear();
		foreach (float x in new[] { 3.5f, 4.5f, 10.5f })
		{
			creep.transform.position = new Vector3(x, 0f, 1.5f);
			wide.CheckMonster(creep);
		}
		Assert.Equal(new[] { "+" + id, "-" + id }, b.log);
	}
}
