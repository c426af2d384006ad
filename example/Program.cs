// The start: does Unity's part (loads the scenes of the build list, steps frames) and prints the game as it plays.
using System;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 60 * 60 * 30;
		EngineHost.LogToConsole = args.Length > 1;
		Scenes.Register();
		// the time server (the start menu's daily entry, the defeat's share panel) and the VK API: stand-ins on this machine
		NtpServer ntp = new NtpServer();
		TimeFunctions.NtpHost = "127.0.0.1";
		TimeFunctions.NtpPort = ntp.Port;
		VkApiServer vk = new VkApiServer();
		VkSocial.ApiAddress = vk.Address;
		OpenMenu();
		Console.WriteLine("start menu loaded; pressing Play");
		OpenGame();
		Console.WriteLine("game scene loaded");
		PlayTutorialStart();

		Base home = Base.instance;
		int wave = -1, kills = -1;
		float health = -1;
		int frame = 0;
		for (; frame < maxFrames && home != null && home.health > 0; frame++)
		{
			EngineHost.Step();
			if (AppState.CurrentWave != wave)
				Console.WriteLine("wave {0}", wave = AppState.CurrentWave);
			if (AppState.killedMonsters != kills || home.health != health)
			{
				kills = AppState.killedMonsters;
				health = home.health;
				Console.WriteLine("  kills {0}, experience {1}, base health {2}", kills, GameObject.Find("gPlayer").GetComponent<gPlayer>().experience.balance, health);
			}
		}
		if (home != null && home.health > 0)
		{
			Console.WriteLine("frame limit reached at wave {0} (frame {1})", wave, frame);
			return;
		}
		Console.WriteLine("the base has fallen at wave {0} (frame {1})", wave, frame);
		EngineHost.Step(60);
		Console.WriteLine("finish panel, score: {0}", TapThroughFinishPanels());
		Console.WriteLine(Base.instance != home ? "progress reset, game scene reloaded at wave {0}" : "game scene not reloaded (wave {0})", AppState.CurrentWave);
	}

	// scene 0, then the start menu, which nothing in the first scene loads: its loader would
	public static void OpenMenu()
	{
		EngineHost.LoadScene(0);
		EngineHost.Step(2);
		EngineHost.LoadScene(1);
		EngineHost.Step(2);
	}

	// the menu's Play button, then the game scene's first frames
	public static void OpenGame()
	{
		Press("Play");
		EngineHost.RunUntil(() => Application.loadedLevelName == "game", 600);
		EngineHost.Step(2);
	}

	// the player taps through the finish panels (the share panel closes by its own button) until the game starts anew
	public static string TapThroughFinishPanels()
	{
		Base home = Base.instance;
		string score = null;
		for (int i = 0; i < 100 && Base.instance == home; i++)
		{
			if (GameObject.Find("ScoreText") != null) score = GameObject.Find("ScoreText").GetComponent<Text>().text;
			if (GameObject.Find("SocialMenu") == null) Tap();
			else { Press("Close"); EngineHost.Step(); }
		}
		EngineHost.Step(2);
		return score;
	}

	public static void Press(string button)
	{
		GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
	}

	// a button clicked as the player clicks it: press, a frame, release with the button's onClick, a frame
	public static void Click(string button)
	{
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		Press(button);
		EngineHost.Step();
	}

	public static void Tap()
	{
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step();
	}

	// a new player taps through the tutorial's first panels: the gun arrow, then "Next" lets the waves come
	public static void PlayTutorialStart()
	{
		for (int i = 0; i < 200 && !AppState.tutorLetNextWave; i++)
		{
			if (GameObject.Find("TargetGun") != null) Click("TargetGun");
			else if (GameObject.Find("Next") != null) Click("Next");
			else Tap();
		}
	}
}
