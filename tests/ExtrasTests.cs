using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Source.Scripts.HelpTools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Bestiary pages, analytics hits and debug log capture.
public class ExtrasTests : TestBase
{
	// The start menu's Bestiary button, then the bestiary scene's first frames.
	private static ScrollBestiary OpenBestiary()
	{
		Program.OpenMenu();
		Program.Press("Bestiary");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "bestiary", 600));
		EngineHost.Step(2);
		return GameObject.Find("BestiaryView").GetComponent<ScrollBestiary>();
	}

	// A drag as the event system and the ScrollRect give it: begin, the content follows the finger, end.
	private static void Drag(ScrollBestiary pages, float toX)
	{
		var ev = new PointerEventData(EventSystem.current);
		pages.OnBeginDrag(ev);
		GameObject.Find("Content").transform.localPosition = new Vector3(toX, 0, 0);
		pages.OnEndDrag(ev);
	}

	private static float ContentX { get { return GameObject.Find("Content").transform.localPosition.x; } }

	[Fact]
	public void Bestiary_DragSnapsToPage_SlideStopsAtEnds()
	{
		ScrollBestiary pages = OpenBestiary();
		Drag(pages, -1000f);    // past page 1, leaning right
		EngineHost.Step(2);
		Assert.Equal(-1600f, ContentX);
		for (int i = 0; i < 6; i++) { Program.Press("Right"); EngineHost.Step(2); }
		Assert.Equal(-4800f, ContentX);   // maxPos 6
		for (int i = 0; i < 9; i++) { Program.Press("Left"); EngineHost.Step(2); }
		Assert.Equal(0f, ContentX);       // minPos 0
		Program.Press("Right"); EngineHost.Step(2);
		Assert.Equal(-800f, ContentX);
	}

	// A slow lerp ends exactly on the page, coming from either side; a drag leaning left goes back a page.
	[Fact]
	public void Bestiary_SlowLerpSnapsExactly_FromEitherSide()
	{
		ScrollBestiary pages = OpenBestiary();
		pages.timeLerping = 0.3f;
		Drag(pages, -1000f);
		Assert.True(EngineHost.RunUntil(() => ContentX == -1600f, 120));
		Drag(pages, -1300f);
		Assert.True(EngineHost.RunUntil(() => ContentX == -800f, 120));
		EngineHost.Step(5);
		Assert.Equal(-800f, ContentX);
	}

	[Fact]
	public void Analytics_ScreensGoalsAndSkillSales_ReachScreensFollower()
	{
		Program.OpenMenu();
		List<string> hits = ScreensFollower.ScreensFollowerInstance.hits;
		Assert.Equal(new[] { "screen StartMenu" }, hits);
		Program.OpenGame();
		Assert.Equal(new[] { "screen StartMenu", "goal PlayPressed (TestCategory/TestAction) 0", "screen Game" }, hits);
		hits.Clear();
		Assert.Empty(CreepsStore.Creeps);    // a new player: the tutorial holds the first wave
		Player.SetExperiance(1000);
		Program.Press("MenuButton");    // opens the shop
		EngineHost.Step();
		for (int i = 0; i < 5; i++) Program.Press("HealUpButton");
		Assert.Equal(new[] { "screen Shop", "goal SingleSkillSell (TestCategory/TestAction) 0" }, hits);
		Program.Press("HealUpButton");    // the sixth sends the goal, once
		Assert.Equal("goal MultipleSkillSell (TestCategory/TestAction) 0", hits[2]);
		Program.Press("HealUpButton");
		Assert.Equal(3, hits.Count);
	}

	// A blank screen code sends nothing; a blank goal is an error, not a hit.
	[Fact]
	public void Analytics_BlankCodes_SendNothing()
	{
		Program.OpenMenu();
		List<string> hits = ScreensFollower.ScreensFollowerInstance.hits;
		hits.Clear();
		GameObject.Find("UI").GetComponent<Screen_CodeSender>().SendScreenCode(" \t");
		GameObject.Find("Play").GetComponent<Goal_CodeSender>().SendGoalCode(" ");
		Assert.Empty(hits);
		Assert.Contains(EngineHost.Logs, l => l.type == LogType.Error && l.message == "Attention!! Empty AnalyticsGoal on the object Play");
	}

	// Scene 0 with its DebugLogger switched on, as a developer ticks it in the scene.
	private static GameObject FirstSceneWithLogger(int chunk)
	{
		EngineHost.LoadScene(0);
		var all = (List<GameObject>)typeof(EngineHost).GetField("objects", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		GameObject logger = all.Find(g => g.name == "DebugLogger");
		if (chunk > 0) logger.GetComponent<DebugLogger>().StringBuilderSize = chunk;
		logger.SetActive(true);
		EngineHost.Step(2);
		return logger;
	}

	private static string LogFile(int n) { return Path.Combine(Application.persistentDataPath, "debugfile_" + n + ".txt"); }

	[Fact]
	public void DebugLogger_ShowsLines_WritesChunksAndRestOnDestroy()
	{
		GameObject logger = FirstSceneWithLogger(0);    // the scene's 100 chars: every line with its stack passes it
		EngineHost.LoadScene(1);    // it lives on into the menu
		EngineHost.Step(2);
		Debug.Log("first line");
		Debug.LogWarning("second line");
		string shown = GameObject.Find("DebugText").GetComponent<InputField>().text;
		Assert.StartsWith("\nLogStr = second line\nstackTrace = ", shown);
		Assert.True(File.Exists(LogFile(0)));
		int n = 0;
		while (File.Exists(LogFile(n + 1))) n++;    // files numbered 0..n, the last holding the line before
		Assert.StartsWith("\nLogStr = first line\n", File.ReadAllText(LogFile(n)));
		Object.Destroy(logger);
		EngineHost.Step();
		Assert.Equal(shown, File.ReadAllText(LogFile(n + 1)));
	}

	// Below the chunk size lines gather in one text and no file is written; disabled, it captures nothing.
	[Fact]
	public void DebugLogger_GathersBelowChunk_StopsWhenDisabled()
	{
		GameObject logger = FirstSceneWithLogger(1 << 20);
		Debug.Log("one");
		Debug.Log("two");
		Assert.False(File.Exists(LogFile(0)));
		logger.SetActive(false);
		Debug.Log("three");
		Object.Destroy(logger);
		EngineHost.Step();
		string text = File.ReadAllText(LogFile(0));
		Assert.Contains("LogStr = one\n", text);
		Assert.Contains("LogStr = two\n", text);
		Assert.DoesNotContain("three", text);
	}
}
