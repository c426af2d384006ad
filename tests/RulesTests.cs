/*
 * Checks the field rules and the save-scrambling helpers directly: path finding over
 * Const.GroundArray toward a base, the blocking check for a new obstacle, the random bridge walk,
 * UnCrack's prefs encoding and the scrambled XML world state. Path tests first load the scene from
 * PlaceBase, so FindWay has a base cell to head for.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Source.Scripts.HelpTools;
using Assets.Source.Scripts.MoveTools;
using UnityEngine;
using Xunit;

public class RulesTests : TestBase
{
	// A base at cell (14, 4) on an empty 15x9 field.
	private static void PlaceBase()
	{
		EngineHost.RegisterScene(90, "rules", () => {
			var go = new GameObject("Base");
			go.transform.position = PositionTools.PositionToWorld(new Position2(14, 4), Const.Height);
			go.AddComponent<Base>();
		});
		EngineHost.LoadScene("rules");
	}

	[Fact]
	public void FindWayTakesTheShortestFreePathAndCheckOnBlockRefusesAWall()
	{
		PlaceBase();
		List<Vector3> way = new FindWay().GetWay(new Position2(0, 4));
		// Straight along row 4 from x = 0 to x = 14 is 14 steps, and the list holds the start cell
		// too: 15 points, the last one at the base.
		Assert.Equal(15, way.Count);
		Assert.Equal(PositionTools.PositionToWorld(new Position2(14, 4), Const.Height), way[way.Count - 1]);

		// A wall at x = 7 with a gap at y = 0: the way goes round it.
		for (int y = 1; y < Const.Width; y++) Const.GroundArray[7, y] = true;
		way = new FindWay().GetWay(new Position2(0, 4));
		// The detour is 14 steps across, plus 4 down to the gap at y = 0 and 4 back up: 22 steps,
		// 23 points.
		Assert.Equal(23, way.Count);
		// Check allows a cell that leaves a way open and refuses (7, 0), the only passage; the
		// assert below shows the trial leaves that cell free.
		Assert.True(CheckOnBlock.Check(new Position2(0, 4), new Position2(6, 6)));
		Assert.False(CheckOnBlock.Check(new Position2(0, 4), new Position2(7, 0)));
		Assert.False(Const.GroundArray[7, 0]);
		Assert.Empty(new FindWay().GetWay(new Position2(7, 4)));
	}

	[Fact]
	public void BrownianBridgeEndsAtTheBaseOverFreeNeighbours()
	{
		PlaceBase();
		List<Vector3> way = new FindWay().GetBrownianBridge(new Position2(0, 0));
		Assert.Equal(PositionTools.PositionToWorld(new Position2(14, 4), Const.Height), way[way.Count - 1]);
		for (int i = 1; i < way.Count; i++)
			Assert.Equal(1f, Vector3.Distance(way[i - 1], way[i]), 3);
	}

	[Fact]
	public void UnCrackRoundTripsIntsAndFloatsAndReadsOldPlainValues()
	{
		UnCrack.SetInt("Experiance", 1234);
		UnCrack.SetFloat("PointPowerWave", 2.5f);
		Assert.Equal(1234, UnCrack.GetInt("Experiance"));
		Assert.Equal(2.5f, UnCrack.GetFloat("PointPowerWave"), 3);
		// The value is not stored as plain text under that raw prefs key.
		Assert.NotEqual("1234", PlayerPrefs.GetString("value1907778574"));

		PlayerPrefs.SetInt("MonstersKilled", 77);
		// A plain PlayerPrefs int is read when no scrambled value exists; an unknown key gives the
		// supplied default.
		Assert.Equal(77, UnCrack.GetInt("MonstersKilled"));
		Assert.Equal(5, UnCrack.GetInt("NeverWritten", 5));

		PlayerPrefs.SetInt("Experiance", 9); // an old plain value beside the scrambled one
		// DeleteKey clears the plain key and both raw keys, so GetInt then falls back to 0.
		UnCrack.DeleteKey("Experiance");
		Assert.False(PlayerPrefs.HasKey("Experiance"));
		Assert.False(PlayerPrefs.HasKey("value1907778574"));
		Assert.False(PlayerPrefs.HasKey("value19077785741857393595"));
		Assert.Equal(0, UnCrack.GetInt("Experiance"));
	}

	[Fact]
	public void ScrambledWorldStateComesBackFromXmlWithTheSameValues()
	{
		var state = new WorldStateUnCrack();
		state.AddTower(new TowerObf(3, "Gun", new Vector3(2.5f, 0.01f, 4.5f), 12.5f, 0.75f, new ShopItemSavedObf(true, 40f),
			true, false, 1.5f, 0f, 10f, 1f, 0f, 2f, false, true));
		state.AddShopTower(new TowerObf { name = "RocketTower", shopItem = new ShopItemSavedObf(false, 55f) });
		state.AddBoostButton(new BoostButtonSavedObf("BoostPower", true, 30f, 12.5f, 3f));
		state.AddSkillButton(new SkillButtonSavedObf("HealUp", 4));
		state.BaseHP = 85f;
		string path = Path.Combine(Application.persistentDataPath, "SavedDataObf.xml");
		Serializator.SaveXmlObf(state, path);
		// After "nameBase" is stripped, the file must not show the tower name as plain text.
		Assert.DoesNotContain("Gun", File.ReadAllText(path).Replace("nameBase", ""));

		WorldStateUnCrack back = Serializator.DeXmlObf(path);
		TowerObf t = back.towers[0];
		Assert.Equal((3, "Gun", 12.5f, 0.75f), (t.level, t.name, t.power, t.speed));
		Assert.Equal(new Vector3(2.5f, 0.01f, 4.5f), t.position);
		Assert.True(t.shopItem.locked);
		Assert.Equal(40f, t.shopItem.cost);
		Assert.True(t.powerSupportOn);
		Assert.False(t.speedSupportOn);
		Assert.Equal((1.5f, 10f, 1f, 2f, true), (t.powerSupportEffect, t.baseAttackPower, t.baseAttackInterval, t.nanoSpeedSupportEffect, t.nanoSpeedSupportOn));
		TowerObf shop = back.shopTowers[0];
		Assert.Equal(("RocketTower", 0, false, 55f), (shop.name, shop.level, shop.shopItem.locked, shop.shopItem.cost));
		BoostButtonSavedObf b = back.boostButtons[0];
		Assert.Equal(("BoostPower", true, 30f, 12.5f, 3f), (b.name, b.locked, b.lockTime, b.remainUnlockTime, b.unlockPassed));
		Assert.Equal(("HealUp", 4), (back.skillButtons[0].name, back.skillButtons[0].buyCount));
		Assert.Equal(85f, back.BaseHP);
	}
}
