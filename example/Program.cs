// The start: does Unity's part (loads the scenes of the build list, steps frames) and prints the game as it plays.
using System;
using UnityEngine;

public static class Program
{
	static void Tap()
	{
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step();
	}

	public static void Main(string[] args)
	{
		int maxFrames = args.Length > 0 ? int.Parse(args[0]) : 60 * 60 * 30;
		EngineHost.LogToConsole = args.Length > 1;
		Scenes.Register();
		EngineHost.LoadScene(0);
		EngineHost.Step(2);
		// nothing in the first scene loads the menu: its loader would
		EngineHost.LoadScene(1);
		EngineHost.Step(2);
		Console.WriteLine("start menu loaded; pressing Play");
		GameObject.Find("Play").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		EngineHost.RunUntil(() => Application.loadedLevelName == "game", 600);
		EngineHost.Step(2);
		Console.WriteLine("game scene loaded");

		// a new player taps through the tutorial's first panels: the gun arrow, then "Next"
		for (int i = 0; i < 200 && !AppState.tutorLetNextWave; i++)
		{
			GameObject gun = GameObject.Find("TargetGun"), next = GameObject.Find("Next");
			if (gun != null) gun.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			else if (next != null) next.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			else Tap();
		}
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
		Console.WriteLine(home == null || home.health <= 0 ? "the base has fallen at wave {0} (frame {1})" : "frame limit reached at wave {0} (frame {1})", wave, frame);
	}
}
