using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Source.Scripts.HelpTools;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset engine, empty PlayerPrefs, an empty save folder and empty game stores.
public abstract class TestBase : IDisposable
{
	static readonly Dictionary<FieldInfo, object> appStateDefaults = new Dictionary<FieldInfo, object>();

	protected TestBase()
	{
		EngineHost.Reset();
		// AppState's plain statics go back to the values they start with
		foreach (FieldInfo f in typeof(AppState).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (f.IsLiteral || f.IsInitOnly) continue;
			if (!appStateDefaults.ContainsKey(f)) appStateDefaults[f] = f.GetValue(null);
			f.SetValue(null, appStateDefaults[f]);
			if (f.GetValue(null) is IList list) list.Clear();
		}
		EngineHost.LogToConsole = false;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		Const.GroundArray = new bool[Const.Length, Const.Width];
		TowersStore.Towers.Clear();
		CreepsStore.Creeps.Clear();
		BoostsStore.boosts.Clear();
		CamController.active = true;
		typeof(StoreManager).GetProperty("isInitialized").SetValue(null, false);
		((IList)typeof(Shop).GetField("_totalBuyCounters", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		Scenes.Register();
		// no test reaches outside: the time server and the VK API are on this machine, where only a test's own stand-ins answer
		TimeFunctions.NtpHost = "127.0.0.1";
		TimeFunctions.NtpPort = 9;
		VkSocial.ApiAddress = "http://127.0.0.1:9/method/";
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}

	// The start as the program runs it: first scene, start menu, Play; a returning player has done the tutorial.
	protected static void StartGame(bool tutorialDone = true)
	{
		if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
		Program.OpenMenu();
		Program.OpenGame();
	}

	// A game where no wave comes out: the tests that need no creeps hold them as the tutorial does.
	protected static void StartQuietGame()
	{
		AppState.tutorLetNextWave = false;
		StartGame();
	}

	protected static gPlayer Player { get { return GameObject.Find("gPlayer").GetComponent<gPlayer>(); } }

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
