using System;
using System.IO;
using Assets.Source.Scripts.HelpTools;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset engine, empty PlayerPrefs, an empty save folder and empty game stores.
public abstract class TestBase : IDisposable
{
	protected TestBase()
	{
		EngineHost.Reset();
		EngineHost.LogToConsole = false;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		Const.GroundArray = new bool[Const.Length, Const.Width];
		TowersStore.Towers.Clear();
		CreepsStore.Creeps.Clear();
		BoostsStore.boosts.Clear();
		AppState.killedMonsters = 0;
		AppState.CurrentWave = 0;
		AppState.tutorLetNextWave = true;
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}

	// A click as the player gives it: press, a frame, release, a frame.
	protected static void Click(Vector3 screen)
	{
		Input.mousePosition = screen;
		Input.SetMouseButton(0, true);
		EngineHost.Step();
		Input.SetMouseButton(0, false);
		EngineHost.Step();
	}
}
