/*
 * Drives the game scenes frame by frame through Program and EngineHost and checks what the player
 * sees and hears: translated texts and language flags, menu and battle music, UI and unit sounds,
 * reward numbers, death effects and spinning lights. The later tests build bare objects, or a
 * scene holding only a camera, to check the pieces on their own: the English fallback of
 * LanguageManager and Vocabulary, FXController's queue and counts, and the effect objects run
 * while an EngineScript is present. Frame counts passed to Step and RunUntil are the time the
 * assertions measure, so a changed duration in the game shifts these numbers. The chosen language
 * outlives a test, which is why Dispose resets it.
 */
using System;
using System.Collections.Generic;
using Assets.Source.Scripts.HelpTools;
using EngineObjects;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Languages, music and sounds, visual effects; then the rules they rest on.
public class LookAndSoundTests : TestBase, IDisposable
{
	// LanguageManager keeps its current language across tests: each test leaves English behind
	public new void Dispose()
	{
		// Runs TestBase's cleanup first; because the class names IDisposable again in its base
		// list, a call through that interface reaches this method, not only the hidden base one.
		base.Dispose();
		LanguageManager.GetInstance().ChoseLang("English");
	}

	static string UiText(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	/// <summary>
	/// Transform.Find also finds inactive children, unlike GameObject.Find, so this can report a
	/// language flag that is switched off.
	/// </summary>
	static bool Shown(string parent, string child) { return GameObject.Find(parent).transform.Find(child).gameObject.activeSelf; }

	[Fact]
	public void J9_SystemLanguageThenTheButtonAndChoseLangRetranslateEveryVocabulary()
	{
		// Set before the menu opens so the starting language is taken from it: Russian here, whose
		// texts the next checks read.
		Application.systemLanguage = SystemLanguage.Russian;
		Program.OpenMenu();
		Assert.Equal("Russian", AppState.activeLang);
		Assert.Equal("Играть", UiText("PlayText"));
		Assert.StartsWith("Я дошёл до волны", GameObject.Find("Social").GetComponent<Vocabulary>().text[1]);
		// The Language object holds one child per language and shows only the active one's.
		Assert.True(Shown("Language", "Russian"));
		Assert.False(Shown("Language", "English"));

		// The button switches Russian to English, and every Vocabulary in the scene is translated
		// again, not only the button's own label.
		Program.Press("Language");
		Assert.Equal("Play", UiText("PlayText"));
		Assert.Equal("Bestiary", UiText("BestiaryText"));
		Assert.StartsWith("I reached wave", GameObject.Find("Social").GetComponent<Vocabulary>().text[1]);
		Assert.True(Shown("Language", "English"));
		Assert.False(Shown("Language", "Russian"));

		// from the game scene, by name
		Program.OpenGame();
		LanguageManager.GetInstance().ChoseLang("Russian");
		Vocabulary shot = GameObject.Find("UI").transform.Find("ScreenshotUI").GetComponent<Vocabulary>();
		Assert.Equal("Опубликовать ВКонтакте", shot.text[1]);
	}

	[Fact]
	public void J10_MenuMusicLoopsPlaylistAdvancesBossMusicFadesUiAndUnitSounds()
	{
		// Set before any scene loads; the 0.5 and 0.25 checked below on music, UI and unit sources
		// come from here.
		AppState.musicVolume = 0.5f;
		AppState.soundVolume = 0.25f;
		Program.OpenMenu();
		AudioSource menu = Camera.main.GetComponent<AudioSource>();
		Assert.Equal("MainMenu", menu.clip.name);
		Assert.Equal(0.5f, menu.volume);
		// After 61*60 frames the menu clip still plays with its time within 0.5..1.5, so it looped
		// rather than ended.
		EngineHost.Step(61 * 60);
		Assert.True(menu.isPlaying);
		Assert.InRange(menu.time, 0.5f, 1.5f);

		// the game: its playlist moves on when a clip stops, the boss music fades in and out
		PlayerPrefs.SetInt("Tutorial", 1);
		Program.OpenGame();
		AudioSource music = Camera.main.GetComponent<AudioSource>();
		Assert.Equal("Battle_1", music.clip.name);
		Assert.Equal(0.5f, music.volume);
		// Each pass sends the boss in and out once and the playlist moves on after each boss clip,
		// so two passes go to Battle_2, then back to Battle_1.
		foreach (string next in new[] { "Battle_2", "Battle_1" })
		{
			Camera.main.gameObject.SendMessage("BossInScene");
			EngineHost.Step(30);
			// Thirty frames into the fade the volume lies between its 0.5 start and silence; once
			// Boss starts it is back at the full music volume.
			Assert.InRange(music.volume, 0.02f, 0.4f);
			Assert.True(EngineHost.RunUntil(() => music.clip.name == "Boss", 300));
			Assert.Equal(0.5f, music.volume);
			Camera.main.gameObject.SendMessage("BossOutScene");
			Assert.True(EngineHost.RunUntil(() => music.clip.name == next, 300));
			Assert.True(music.isPlaying);
		}

		// a shop button's click
		Program.Press("MenuButton");
		Program.Press("Button");
		// The shop's Button plays its click on the UI object's source at the sound volume set at
		// the start.
		AudioSource ui = GameObject.Find("UI").GetComponent<AudioSource>();
		Assert.Equal("Shop", ui.clip.name);
		Assert.Equal(0.25f, ui.volume);
		Assert.True(ui.isPlaying);
		Program.Press("CloseShop");

		// SoundObject on the camera: a sound under Resources/Sounds (the tests' own 0.05 s WAV) lives on a child of it until
		// its end, fades, stops; a name with no file is no sound
		Assert.True(SoundObject.bSoundExists("Click"));
		Assert.False(SoundObject.bSoundExists("Hit"));
		// Two plays of one clip give two separate sound objects, so a fade or a stop can reach one
		// without the other.
		SoundObject.SoundInfo hit = SoundObject.PlaySound_ReturnInfo("Click", 0.8f, 1, false, true);
		SoundObject.SoundInfo twin = SoundObject.PlaySound_ReturnInfo("Click", 0.5f, 1, false, true);
		Assert.Same(Camera.main.transform, hit.gObj.transform.parent);
		Assert.True(hit.source.isPlaying);
		// Fades hit to 0.2 over 0.5 s: reached by frame 33 and still 0.2 at frame 60.
		SoundObject.FadeSound(hit, 0.2f, 0.5f);
		EngineHost.Step(33);
		Assert.Equal(0.2f, hit.source.volume, 3);
		EngineHost.Step(27);
		Assert.Equal(0.2f, hit.source.volume, 3);
		// a later fade holds; stopping the unfaded twin of its clip stops that one alone
		SoundObject.FadeSound(hit, 0.6f, 0.5f);
		// twin, never faded, is stopped alone; hit, faded again to 0.6, is still alive 100 frames
		// in, well past the 35 frames a plain play lasts below.
		SoundObject.StopSound(twin);
		EngineHost.Step(40);
		// Compared with == rather than Assert.Null: a destroyed UnityEngine.Object compares equal
		// to null while the reference itself stays set.
		Assert.True(twin.gObj == null);
		Assert.Equal(0.6f, hit.source.volume, 3);
		SoundObject.StopSound(hit);
		EngineHost.Step();
		Assert.True(hit.gObj == null);
		// A plain play returns no info; its child is named Audio:Click, is still there after 30
		// frames and gone by 35.
		SoundObject.PlaySound("Click", 1f);
		Transform click = Camera.main.transform.Find("Audio:Click");
		Assert.NotNull(click);
		EngineHost.Step(30);
		Assert.NotNull(Camera.main.transform.Find("Audio:Click"));
		EngineHost.Step(5);
		Assert.Null(Camera.main.transform.Find("Audio:Click"));

		// the guns on the field: the placing sound first, then their shots once the waves come
		AudioController gun = GameObject.Find("PvoTower(Clone)").GetComponent<AudioController>();
		// Towers standing at the game's start have already played their OnPlace sound before any
		// wave.
		Assert.True(gun.GetEverPlayed(AudioEvent.OnPlace));
		List<AudioController> guns = TowersStore.Towers.ConvertAll(t => t.GetComponent<AudioController>());
		// Up to 60*60 frames for any tower to start its attack sound; its source then holds the
		// OnAttack clip at the 0.25 sound volume.
		Assert.True(EngineHost.RunUntil(() => guns.Exists(g => g.CheckForPlaying(AudioEvent.OnAttack)), 60 * 60));
		AudioController shooter = guns.Find(g => g.CheckForPlaying(AudioEvent.OnAttack));
		Assert.Equal("OnAttack", shooter.GetComponent<AudioSource>().clip.name);
		Assert.Equal(0.25f, shooter.GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void J11_RewardNumbersFloatUpFadeAndHideDeathEffectsPlayLightsSpin()
	{
		Program.OpenMenu();
		PlayerPrefs.SetInt("Tutorial", 1);
		Program.OpenGame();
		Transform light1 = GameObject.Find("Light_1").transform, light2 = GameObject.Find("Light_2").transform;
		Vector3 ahead = light1.forward;
		// BonusButton shows ExperienceFX with its BonusText number, whose starting height is kept
		// to measure the rise.
		Program.Press("BonusButton");
		GameObject bonus = GameObject.Find("ExperienceFX");
		Text number = GameObject.Find("BonusText").GetComponent<Text>();
		float low = number.transform.position.y;
		EngineHost.Step(15);
		// These checks fit one full turn of Light_1 every 60 frames: at frame 15 it faces across
		// its start (dot 0), at frame 60 back along it (dot 1); at frame 15 Light_2's forward.y
		// mirrors Light_1's.
		Assert.Equal(0f, Vector3.Dot(ahead, light1.forward), 3);
		Assert.Equal(-light1.forward.y, light2.forward.y, 3);
		EngineHost.Step(45);
		Assert.Equal(1f, Vector3.Dot(ahead, light1.forward), 3);
		EngineHost.Step(45);
		// At frame 105 the number is still fully opaque; by frame 300 it has risen 70 units and
		// faded to 0, and 10 frames later the effect is hidden.
		Assert.Equal(1f, number.canvasRenderer.GetAlpha(), 3);
		EngineHost.Step(195);
		Assert.Equal(low + 70f, number.transform.position.y, 3);
		Assert.Equal(0f, number.canvasRenderer.GetAlpha(), 3);
		EngineHost.Step(10);
		Assert.False(bonus.activeSelf);

		// a kill: the creep's own death effect plays, a star with the prize floats up from it
		Assert.True(EngineHost.RunUntil(() => AppState.killedMonsters > 0, 60 * 60));
		// The DeathFX found belongs to the killed creep, a pooled object whose grandparent is
		// PoolCreeps.
		GameObject death = GameObject.Find("DeathFX");
		BaseMonster creep = death.transform.parent.GetComponent<BaseMonster>();
		Assert.Equal("PoolCreeps", creep.transform.parent.parent.name);
		MonsterBonusScript star = GameObject.Find("Star(Clone)").GetComponent<MonsterBonusScript>();
		// The star's digits show the prize, a whole number within the creep's prizeMin..prizeMax.
		Assert.InRange(int.Parse(star.Digits.text), (int)creep.prizeMin, (int)creep.prizeMax);
		low = star.Holder.transform.position.y;
		EngineHost.Step(40);
		// Death effect and creep are hidden by frame 40; the star, like the bonus number, has
		// risen 70 by frame 300 and is hidden 10 frames later.
		Assert.False(death.activeSelf);
		Assert.False(creep.gameObject.activeSelf);
		EngineHost.Step(260);
		Assert.Equal(low + 70f, star.Holder.transform.position.y, 2);
		EngineHost.Step(10);
		Assert.False(star.gameObject.activeSelf);
	}

	// ---- the rules the jobs rest on

	[Fact]
	public void LanguageFallsBackToEnglishForAMissingLanguageKeyOrFlag()
	{
		// There is no German vocabulary, so the starting language falls back to English.
		Application.systemLanguage = SystemLanguage.German;
		StartGame(false);
		Assert.Equal("English", AppState.activeLang);
		LanguageManager.GetInstance().ChoseLang("Russian");
		GameObject.Find("UI").transform.Find("FinishGame").gameObject.SetActive(true);
		Assert.Equal("The base has fallen", UiText("FinishText"));
		// Russian's Voc_9 entry for FinishText is the empty string, and the label shows the
		// English text instead of a blank.
		Assert.Equal("", LanguageManager.currentLang.GetText("FinishText", "Voc_9"));

		// a switched object with no child for the language shows the English one
		var flags = new GameObject("Flags");
		// Kept inactive while children and Vocabulary are set up, then checked right after
		// activation, with Russian still active and no Russian child present.
		flags.SetActive(false);
		GameObject english = new GameObject("English"), german = new GameObject("German");
		english.transform.SetParent(flags.transform);
		german.transform.SetParent(flags.transform);
		Vocabulary voc = flags.AddComponent<Vocabulary>();
		voc.switchObject = true;
		voc.text = new string[0];
		flags.SetActive(true);
		Assert.True(english.activeSelf);
		Assert.False(german.activeSelf);
	}

	static GameObject Fx(string name, GameObject parent)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent.transform);
		g.AddComponent<ParticleSystem>();
		return g;
	}

	[Fact]
	public void FXControllerPlaysItsQueueInOrderForEachSetsTimeAndCountsIt()
	{
		var unit = new GameObject("Unit");
		// The unit is inactive while FXController and its list are set, so activation sees the
		// list; the effects start hidden.
		unit.SetActive(false);
		GameObject place = Fx("PlaceFX", unit), death = Fx("DeathFX", unit);
		FXController fx = unit.AddComponent<FXController>();
		// OnPlace lasts 0.5 s and OnDestroy 0.25 s; these times set the frame counts checked
		// below.
		fx.fxList = new[] { new FXSet(FXEvents.OnPlace, place, 0.5f), new FXSet(FXEvents.OnDestroy, death, 0.25f) };
		unit.SetActive(true);
		Assert.False(place.activeSelf);

		// The asserts expect the OnDestroy queued with false neither to play nor to count: after
		// the first OnDestroy, OnPlace plays again, and the counts end at 2 and 1.
		fx.AddToQueue(FXEvents.OnPlace);
		fx.AddToQueue(FXEvents.OnDestroy);
		fx.AddToQueue(FXEvents.OnDestroy, false);
		fx.AddToQueue(FXEvents.OnPlace);
		EngineHost.Step(2);
		Assert.True(fx.CheckForPlaying(FXEvents.OnPlace));
		Assert.True(place.activeSelf);
		// place stays on through frame 31 and goes off at 32, when the queued OnDestroy turns
		// death on at once.
		EngineHost.Step(29);
		Assert.True(place.activeSelf);
		EngineHost.Step();
		Assert.False(place.activeSelf);
		Assert.True(death.activeSelf);
		Assert.Equal(1, fx.GetPlayedCount(FXEvents.OnPlace));
		EngineHost.Step(16);
		Assert.True(fx.CheckForPlaying(FXEvents.OnPlace));
		Assert.True(fx.CheckForLastPlayed(FXEvents.OnDestroy));
		EngineHost.Step(60);
		Assert.Null(fx.playing);
		Assert.Equal(2, fx.GetPlayedCount(FXEvents.OnPlace));
		Assert.Equal(1, fx.GetPlayedCount(FXEvents.OnDestroy));

		// played at a place after the queue ran out, an effect still lasts its time
		fx.PlayEventAtPosition(FXEvents.OnDestroy, new Vector3(1f, 2f, 3f));
		EngineHost.Step(14);
		Assert.True(death.activeSelf);
		EngineHost.Step(3);
		Assert.False(death.activeSelf);

		// a unit put back in its pool starts its counts anew
		unit.SetActive(false);
		Assert.False(fx.GetEverPlayed(FXEvents.OnPlace));
	}

	static GameObject Faded(string name, GameObject parent = null)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent.transform);
		// Each object gets a material of its own, since the alpha checks read sharedMaterial's
		// colour.
		g.AddComponent<Renderer>().sharedMaterial = new Material();
		return g;
	}

	[Fact]
	public void EffectObjectsReachTheirTargetsWhileEngineScriptRunsAndLeaveTheirLists()
	{
		// Scene 91 holds only the main camera with its EngineScript, under which the effect
		// objects below run.
		EngineHost.RegisterScene(91, "effects", () => {
			var cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<EngineScript>();
		});
		EngineHost.LoadScene("effects");
		GameObject mover = new GameObject("Mover"), turner = new GameObject("Turner"), grower = new GameObject("Grower");
		GameObject fader = Faded("Fader"), shade = Faded("Shade", fader), gone = Faded("Gone"), lost = Faded("Lost");
		GameObject bouncer = new GameObject("Bouncer"), gazer = new GameObject("Gazer"), swinger = new GameObject("Swinger");
		GameObject tall = new GameObject("Tall"), hopper = new GameObject("Hopper");
		// tall's unequal scale shows that a bounce keeps y at twice x and leaves z at 2.
		tall.transform.localScale = new Vector3(1f, 2f, 2f);
		hopper.transform.position = new Vector3(10f, 5f, 0f);
		var target = new GameObject("Target");
		target.transform.position = new Vector3(5f, 0f, 0f);
		// Move, turn, scale and fades all take 0.5 s and are checked complete at frame 35; gone is
		// set to be deleted when its fade ends, fader and lost are not.
		MovingObj.CreateMovingObject(mover, new Vector3(3f, 0f, 4f), false, false, 0.5f);
		RotatingObj.CreateRotatingObject(turner, new Vector3(0f, 90f, 0f), true, 0.5f);
		ScalingObj.CreateScalingObj(grower, new Vector3(2f, 2f, 2f), true, 0.5f);
		AlphaObj.CreateAlphaObj(fader, 0.25f, false, 0.5f);
		AlphaObj.CreateAlphaObj(gone, 0f, true, 0.5f);
		AlphaObj.CreateAlphaObj(lost, 0f, false, 0.5f);
		BouncingObj.CreateStandardBounceObj(bouncer);
		BouncingObj.CreateStandardBounceObj(tall);
		BouncingObj.CreateStandardBounceObj(hopper, BouncingObj.BounceParam.Position);
		GazingObj gaze = GazingObj.CreateGazingObject(gazer, target, 3f);
		PingPongObject.CreatePingPongObject(swinger, new Vector3(0f, 0f, 20f), new Vector3(0f, 0f, 340f), 2, 1f);

		// an object destroyed under its effect leaves the list, and the others go on
		EngineHost.Step(10);
		// lost is destroyed mid-fade; the other effects go on and AlphaObjects still empties by
		// frame 35.
		UnityEngine.Object.Destroy(lost);
		Assert.NotEqual(Vector3.one, bouncer.transform.localScale);
		Vector3 s = tall.transform.localScale;
		Assert.Equal(2f * s.x, s.y, 3);
		Assert.Equal(2f, s.z);
		// hopper, bounced by position, has moved a little from (10,5,0) by frame 10.
		Assert.InRange(Vector3.Distance(hopper.transform.position, new Vector3(10f, 5f, 0f)), 0.001f, 0.2f);
		Assert.NotEqual(Quaternion.identity, swinger.transform.rotation);
		EngineHost.Step(25);
		Assert.Equal(new Vector3(3f, 0f, 4f), mover.transform.position);
		Assert.Equal(1f, Vector3.Dot(Vector3.right, turner.transform.forward), 3);
		Assert.Equal(new Vector3(2f, 2f, 2f), grower.transform.localScale);
		// shade, a child of fader, ends at fader's alpha of 0.25 too.
		Assert.Equal(0.25f, shade.GetComponent<Renderer>().sharedMaterial.color.a, 3);
		Assert.True(fader != null);
		Assert.True(gone == null);
		Assert.Empty(MovingObj.MovObjects.FindAll(o => o.gObj == mover));
		Assert.Empty(RotatingObj.RotatingObjects.FindAll(o => o.gObj == turner));
		Assert.Empty(ScalingObj.ScalingObjects);
		Assert.Empty(AlphaObj.AlphaObjects);

		// finished with no delete asked, a turn and a scale leave their lists too, and stopping one then is harmless
		RotatingObj turn = RotatingObj.CreateRotatingObject(turner, new Vector3(0f, 180f, 0f), false, 0.5f);
		ScalingObj.CreateScalingObj(grower, Vector3.one, false, 0.5f);
		EngineHost.Step(60);
		Assert.Empty(RotatingObj.RotatingObjects);
		Assert.Empty(ScalingObj.ScalingObjects);
		turn.Stop();
		// By frame 95 the standard bounces and the two-cycle ping-pong are back at their start;
		// the gazer at the origin faces Target at (5,0,0) along +x.
		Assert.Equal(Vector3.one, bouncer.transform.localScale);
		Assert.Equal(new Vector3(10f, 5f, 0f), hopper.transform.position);
		Assert.Equal(1f, Vector3.Dot(Vector3.right, gazer.transform.forward), 3);
		Assert.Equal(Quaternion.identity, swinger.transform.rotation);
		Assert.DoesNotContain(PingPongObject.CyclingObjects, p => p.ppObj.gObj == swinger);
		// Destroying the target empties GazingObjects within two frames; the Stop after that is
		// harmless.
		UnityEngine.Object.Destroy(target);
		EngineHost.Step(2);
		Assert.Empty(GazingObj.GazingObjects);
		gaze.Stop();
	}
}
