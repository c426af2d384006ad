/*
 * Drives whole save and restore paths through the engine host: the after-wave save and a relaunch,
 * reading an old unscrambled XML save, Google Play sign-in with cloud saves and leaderboard posts,
 * cloud conflict resolution, and the reset after a defeat. The cloud commit finishes on later
 * frames, so SaveAndWait compares the write time of the "Stats" file before and after and steps
 * the engine until it changes. Relaunch keeps the prefs text across a fresh TestBase setup over
 * the same data folder; Towers gives a sorted text snapshot so worlds can be compared before and
 * after.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Assets.Source.Scripts.HelpTools;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Xunit;

public class SaveTests : TestBase
{
	static string CloudFile { get { return Path.Combine(Application.persistentDataPath, "SavedGames", "Stats.sav"); } }

	// SaveLoad's save ends by asking to commit CloudData to the "Stats" saved game, answered on later frames
	static void WaitForCloud(Func<bool> written)
	{
		// RunUntil steps the engine until the condition holds or the limit of 10000 is reached;
		// each check sleeps 1 ms so the file time can move on.
		Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(1); return written(); }, 10000));
	}

	static void SaveAndWait(Action save)
	{
		// For a missing file this gives a fixed early time, so the first write still counts as
		// newer.
		DateTime before = File.GetLastWriteTimeUtc(CloudFile);
		save();
		WaitForCloud(() => File.GetLastWriteTimeUtc(CloudFile) > before);
	}

	// The player quits (Unity writes the prefs) and starts again: a fresh engine and state, as a new test gets, over the same files.
	// On a new device only the cloud's saved games are there.
	static void Relaunch(bool newDevice = false)
	{
		PlayerPrefs.Save();
		string dir = Application.persistentDataPath, prefs = File.ReadAllText(Path.Combine(dir, "playerprefs.txt"));
		// Building a test object runs the TestBase setup again, which is why the data path is
		// restored right after it.
		new SaveTests();
		Application.persistentDataPath = dir;
		// On a new device every top-level file is deleted, prefs included; Directory.GetFiles does
		// not recurse, so the SavedGames folder holding the cloud file survives.
		if (!newDevice) File.WriteAllText(Path.Combine(dir, "playerprefs.txt"), prefs);
		else foreach (string f in Directory.GetFiles(dir)) File.Delete(f);
	}

	static string Towers()
	{
		// Sorting the entries makes the snapshot independent of the order in TowersStore.
		return string.Join(";", TowersStore.Towers.Select(t => t.GetComponent<BaseTower>())
			.Select(b => b.transform.position + " L" + b.level + " P" + (float)b.attackPower + " " + (bool)b._powerSupportOn + (float)b._powerSupportEffect).OrderBy(s => s));
	}

	[Fact]
	public void SaveAfterAWaveAndRelaunchRestoresTheWorld()
	{
		UnCrack.SetInt("WaveNumberSave", 1); // the first wave's own save is done: the save below is the only one
		UnCrack.SetFloat("Experiance", 100f);
		StartGame();
		AppState.storeManager.giveNanometals(10);
		Program.Press("MenuButton");
		Program.Press("PowerBoostButton");
		Program.Press("HealUpButton");
		Program.Press("BoostResetButton");
		Program.Press("BoostResetButton");
		Program.Press("CloseShop");
		Click(Camera.main.WorldToScreenPoint(new Vector3(4.5f, 0f, 4.5f)));
		EngineHost.Step();
		TowersStore.Towers[0].GetComponent<BaseTower>().level = 3;
		Base.instance.gameObject.SendMessage("SetDamage", new Message(null, 95f)); // 100 + 50 healed - 95
		ShopStore shop = AppState.XmlSerializer.shopStore;
		shop.towers[7].GetComponent<ShopItem>().locked = true;
		shop.towers[7].GetComponent<ShopItem>().cost = 66f;
		Program.Press("PauseButton");
		string towers = Towers();
		// The placed tower at level 3 shows a power of 7 with its power support on, from the
		// bought PowerBoost.
		Assert.Contains("(3.5, 0.0, 3.5) L3 P7 True3", towers);
		SaveAndWait(() =>
		{
			GameObject.Find("GameManager").GetComponent<ParamsSaverAfterWave>().save();
			// made on the game thread: the files are there when the after-wave save returns
			foreach (string f in new[] { SaveLoad.ws_PathObf, SaveLoad.fbWs_PathObf, SaveLoad.iWs_PathObf }) Assert.True(File.Exists(f));
		});

		Relaunch();
		StartGame();
		Assert.Equal(towers, Towers());
		// 100 + 50 healed − 95 leaves 55, which the reloaded base must report.
		Assert.Equal(55f, (float)Base.instance.health);
		// At 55 health the base shows its 60 view and not the full one.
		Assert.True(GameObject.Find("Base_60") != null && GameObject.Find("Base_100") == null);
		shop = AppState.XmlSerializer.shopStore;
		Assert.Equal((true, 66f), ((bool)shop.towers[7].GetComponent<ShopItem>().locked, shop.towers[7].GetComponent<ShopItem>().cost));
		BuyAndHoldButton boost = shop.boostButtons[0].GetComponent<BuyAndHoldButton>();
		// Two BoostResetButton buys each cut 5 from the lock time, so the restored boost button
		// has 20.
		Assert.Equal((true, 20f), (boost.locked, boost.lockTime));
		// Both skill buy counters come back from the save.
		Assert.Equal((1, 2), (shop.skillButtons[0].GetComponent<BuySkillButton>().buyCount, shop.skillButtons[1].GetComponent<BuySkillButton>().buyCount));
	}

	[Fact]
	public void AnOldPlainXmlSaveIsReadTheSameWay()
	{
		var ws = new WorldState();
		ws.AddTower(new Tower(2, "OilTower", new Vector3(5.5f, 0.01f, 2.5f), 9f, 0.5f, 2f, new ShopItemSaved(false, 15f)));
		ws.AddShopTower(new Tower(1, "ToxicTower", Vector3.zero, 0f, 0f, 0f, new ShopItemSaved(true, 66f)));
		ws.AddBoost(new BoostSaved(20f, "SpeedBoost", new Vector3(6.5f, 0.01f, 2.5f), 0f, 0.6f, 2.5f, new ShopItemSaved(false, 15f)));
		ws.AddSkillButton(new SkillButtonSaved("HealUpButton", 2));
		ws.BaseHP = 25f;
		Serializator.SaveXml(ws, SaveLoad.ws_Path);
		// An empty plain state is written to the second path as well, so both old files exist when
		// the game starts.
		Serializator.SaveXml(new WorldState(), SaveLoad.iWs_Path);
		StartGame();

		// An old save has no support fields, so the tower comes back with support off and an
		// effect of 0.
		Assert.Equal("(5.5, 0.0, 2.5) L2 P9 False0", Towers());
		Assert.Single(BoostsStore.boosts);
		Assert.Equal(25f, (float)Base.instance.health);
		// A health of 25 selects the base's 30 view.
		Assert.NotNull(GameObject.Find("Base_30"));
		ShopStore shop = AppState.XmlSerializer.shopStore;
		Assert.Equal((true, 66f), ((bool)shop.towers[7].GetComponent<ShopItem>().locked, shop.towers[7].GetComponent<ShopItem>().cost));
		Assert.Equal(2, shop.skillButtons[0].GetComponent<BuySkillButton>().buyCount);
	}

	[Fact]
	public void GooglePlaySignsInKeepsCloudDataAndPostsLeaderboards()
	{
		UnCrack.SetInt("WaveNumberSave", 1);
		Program.OpenMenu();
		Assert.True(Social.localUser.authenticated);
		Assert.Equal("Stats", AppState.GSScr.metaData.Filename);
		Program.Press("Leaderboard");
		Assert.Equal(1, Social.leaderboardUIShown);
		PlayerPrefs.SetInt("Tutorial", 1);
		Program.OpenGame();
		AppState.storeManager.giveNanometals(12);
		AppState.XmlSerializer.shopStore.towers[5].GetComponent<ShopItem>().locked = false; // RocketTower
		// Both the after-wave save and a direct SaveData commit to the cloud; the balance of 12 +
		// 3 = 15 is checked on the new device.
		SaveAndWait(() => GameObject.Find("GameManager").GetComponent<ParamsSaverAfterWave>().save());
		AppState.storeManager.giveNanometals(3);
		SaveAndWait(() => AppState.GSScr.SaveData());

		// Scores are posted only while this key is 1.
		UnCrack.SetInt("LeaderBoardActive", 1);
		UnCrack.SetInt("WaveNumberSave", 4);
		AppState.killedMonsters = 9;
		AppState.NumOfDefeats = 4;
		AppState.GSScr.PostLeaderbord();
		Assert.Equal(new long[] { 4 }, Social.reportedScores["LEADERBOARD_ID_SURVIVORS_WAVE"]);
		Assert.Equal(new long[] { 9 }, Social.reportedScores["LEADERBOARD_ID_MONSTERSLAYERS_KILLED"]);
		// sqrt(64 / 2) = sqrt(32) ≈ 5.66 is reported as 6.
		Assert.Equal(new long[] { 6 }, Social.reportedScores["LEADERBOARD_ID_LUNATICS_LUNACY"]); // sqrt(4^3 / sqrt(4))
		Program.Press("PauseButton");
		Program.Press("Leaderboard");
		Assert.Equal(new[] { "LEADERBOARD_ID_SURVIVORS_WAVE" }, GooglePlayGames.PlayGamesPlatform.shownLeaderboards);

		Relaunch(newDevice: true);
		StartGame();
		// With only the cloud saves left, the balance and the RocketTower unlock still come back,
		// while towers[4] stays locked.
		Assert.Equal(15, AppState.storeManager.getNanometalBalance());
		Assert.False((bool)AppState.XmlSerializer.shopStore.towers[5].GetComponent<ShopItem>().locked);
		Assert.True((bool)AppState.XmlSerializer.shopStore.towers[4].GetComponent<ShopItem>().locked);
	}

	// The store as a device has it; its cloud data as GoogleServices writes it.
	static byte[] Cloud(int nanometals, bool noAds)
	{
		// Taking the whole balance and then giving the target sets the store to exactly that
		// amount before CloudData is built from it.
		AppState.storeManager.takeNanometals(AppState.storeManager.getNanometalBalance());
		AppState.storeManager.giveNanometals(nanometals);
		if (noAds) Soomla.Store.StoreInventory.GiveItem("NO_ADS", 1); else Soomla.Store.StoreInventory.TakeItem("NO_ADS", 1);
		var ms = new MemoryStream();
		new BinaryFormatter().Serialize(ms, new CloudData());
		return ms.ToArray();
	}

	[Fact]
	public void CloudConflictKeepsTheLongerPlayedVersionAndNoAdsFromEitherSide()
	{
		UnCrack.SetInt("WaveNumberSave", 1);
		StartGame();
		byte[] longer = Cloud(60, false), other = Cloud(40, true);
		// This last call leaves the device itself at 15 nanometals without NO_ADS.
		Cloud(15, false);
		SaveAndWait(() => AppState.GSScr.SaveData());

		// The conflicting version has played no time at all, so the device's balance of 15 stays,
		// but its NO_ADS item is still taken over.
		FileSavedGameClient.LeaveConflictForTests("Stats", other, TimeSpan.Zero);
		AppState.GSScr.Synchronization();
		EngineHost.Step(3);
		Assert.Equal(15, AppState.storeManager.getNanometalBalance());
		Assert.True(AppState.noAds);

		// A version played an hour longer wins, and its 60 nanometals replace the balance.
		FileSavedGameClient.LeaveConflictForTests("Stats", longer, TimeSpan.FromHours(1));
		AppState.GSScr.Synchronization();
		EngineHost.Step(3);
		Assert.Equal(60, AppState.storeManager.getNanometalBalance());
	}

	[Fact]
	public void LetDownRemovesTheSavesResetsTheWaveKeysAndPostsNothingWhileTheBoardIsInactive()
	{
		UnCrack.SetFloat("Experiance", 50f);
		StartGame();
		WaitForCloud(() => File.Exists(CloudFile) && new FileInfo(CloudFile).Length > 8); // the first wave's save
		Base home = Base.instance;
		UnCrack.SetInt("WaveNumberSave", 3);
		UnCrack.SetFloat("PointPowerWave", 0.5f);
		string[] bonuses = { "Demon", "Evil", "Goon", "Harpy", "Boss", "Hunger", "Hell" };
		foreach (string b in bonuses) UnCrack.SetFloat("PointHelth" + b, 1f);
		Program.Press("PauseButton");
		Program.Press("Restart");

		// With the board inactive before the restart, no score is posted.
		Assert.Empty(Social.reportedScores);
		Assert.Equal(1, UnCrack.GetInt("LeaderBoardActive"));
		// The restart deletes the scrambled saves, sets LeaderBoardActive to 1 and clears the wave
		// keys and the experience.
		Assert.False(File.Exists(SaveLoad.ws_PathObf) || File.Exists(SaveLoad.fbWs_PathObf));
		Assert.Equal((0, 0, 0f), (UnCrack.GetInt("WaveNumberSave"), PlayerPrefs.GetInt("WaveNumber"), UnCrack.GetFloat("PointPowerWave")));
		Assert.Equal(0f, UnCrack.GetFloat("Experiance"));
		Assert.NotSame(home, Base.instance); // the game scene reloaded
		Assert.All(bonuses, b => Assert.Equal(0f, UnCrack.GetFloat("PointHelth" + b)));

		// the static reset leaves every creep's health bonus at 0 as well
		foreach (string b in bonuses) UnCrack.SetFloat("PointHelth" + b, 1f);
		ScriptAction.LetDownAndActivateLeaderBoard();
		Assert.All(bonuses, b => Assert.Equal(0f, UnCrack.GetFloat("PointHelth" + b)));
	}
}
