using Assets.Source.Scripts.HelpTools;
using UnityEngine;
using UnityEngine.UI;
using Utils.Misc;
using Xunit;

// The start and the game loop as the program runs them: scenes built by example/, frames stepped, buttons pressed.
public class GameTests : TestBase
{
	[Fact]
	public void FirstSceneServicesLiveOnAndPlayOpensTheGame()
	{
		Program.OpenMenu();
		Assert.Equal("start_menu", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("GAv3"));
		Assert.NotNull(GameObject.Find("StoreManager"));
		Assert.NotNull(AppState.GSScr);

		Program.OpenGame();
		Assert.Equal("game", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("GAv3"));
		Assert.NotNull(Base.instance);
	}

	[Fact]
	public void WavesOfCreepsAreShotPayExperienceAndHurtTheBase()
	{
		StartGame();
		bool starShown = false;
		Assert.True(EngineHost.RunUntil(() =>
		{
			starShown |= GameObject.Find("Star(Clone)") != null;
			return Base.instance.health < 100 && AppState.CurrentWave >= 3;
		}, 20000));

		Assert.True(AppState.killedMonsters > 0);
		Assert.True(Player.experience.balance > 0);
		Assert.True(starShown);
		Assert.Equal(AppState.CurrentWave, PlayerPrefs.GetInt("WaveNumber"));
		Assert.True(UnCrack.GetInt("WaveNumberSave") >= 2);
		Assert.Equal(4, TowersStore.Towers.Count);
	}

	[Fact]
	public void FromWaveThirtyHungerWalksToTheBaseAndBodiesHaveChanged()
	{
		UnCrack.SetInt("WaveNumberSave", 36);
		StartGame();
		GameObject hunger = null;
		Assert.True(EngineHost.RunUntil(() => (hunger = GameObject.Find("Hunger(Clone)")) != null, 2000));
		Assert.Equal(36, AppState.CurrentWave);
		Assert.True(MiscFunctions.GetChild(GameObject.Find("HellDog(Clone)").transform, "HellDog_03").gameObject.activeSelf);

		Vector3 start = hunger.transform.position;
		Assert.True(EngineHost.RunUntil(() => !hunger.activeSelf || Vector3.Distance(hunger.transform.position, start) > 1f, 2000));

		// set for more body stages (the script's own 5) than it has, a creep shows none it lacks, nor its death effect
		foreach (Transform fat in GameObject.Find("FatmanPool").transform) fat.GetComponent<BaseMonster>().TotalNumOfChanges = 5;
		GameObject fatman = null;
		Assert.True(EngineHost.RunUntil(() => (fatman = GameObject.Find("Fatman(Clone)")) != null, 6000));
		Assert.False(fatman.transform.Find("DeathFX").gameObject.activeSelf);
	}

	[Fact]
	public void DefeatPostsTheScoreShowsThePanelsAndStartsAnew()
	{
		StartGame();
		// the pause menu's Restart starts a new game, with the tutorial, whose defeats go to the leaderboards
		Program.Press("PauseButton");
		Program.Press("Restart");
		EngineHost.Step(2);
		Assert.Equal(1, UnCrack.GetInt("LeaderBoardActive"));
		Assert.True(CamController.active); // the pause took the camera, the restart gives it back
		Program.PlayTutorialStart();
		EngineHost.RunUntil(() => AppState.CurrentWave >= 2, 5000);
		int wave = PlayerPrefs.GetInt("WaveNumber"), saved = UnCrack.GetInt("WaveNumberSave");
		Base home = Base.instance;
		home.SendMessage("SetDamage", new Message(null, new Damage(1000)));
		EngineHost.Step(60);

		Assert.NotNull(AppState.screenShot);
		Assert.All(TowersStore.Towers, t => Assert.False(t.activeSelf));
		var scores = UnityEngine.Social.reportedScores;
		Assert.Equal(new long[] { saved }, scores["LEADERBOARD_ID_SURVIVORS_WAVE"]);
		Assert.Equal(new long[] { AppState.killedMonsters }, scores["LEADERBOARD_ID_MONSTERSLAYERS_KILLED"]);
		Assert.False(scores.ContainsKey("LEADERBOARD_ID_LUNATICS_LUNACY")); // no defeat before this one
		float kept = UnCrack.GetFloat("Experiance");
		Assert.Equal("Your score: " + 10 * wave, Program.TapThroughFinishPanels());

		Assert.NotSame(home, Base.instance);
		Assert.Equal(1, AppState.NumOfDefeats);
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
		Assert.Equal(1, AppState.CurrentWave);
		Assert.Equal(kept + 10f * wave, Player.experience.balance, 2);
		Assert.Equal(0, PlayerPrefs.GetInt("BonusEx"));

		// one defeat behind: the next one at wave 2 also reports lunacy, sqrt(2^3 / sqrt(1)) rounded
		EngineHost.RunUntil(() => UnCrack.GetInt("WaveNumberSave") >= 2, 5000);
		Assert.Equal(2, UnCrack.GetInt("WaveNumberSave"));
		Base.instance.SendMessage("SetDamage", new Message(null, new Damage(1000)));
		EngineHost.Step(60);
		Assert.Equal(new long[] { 3 }, scores["LEADERBOARD_ID_LUNATICS_LUNACY"]);
	}
}
