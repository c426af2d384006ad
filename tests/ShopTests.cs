using System.Linq;
using Assets.Source.Scripts.HelpTools;
using Assets.Source.Scripts.TowerTools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Buying and placing a tower, boosts and skills, and the shop's rules, in the game scene the start builds.
// Shop's purchase totals are static and live across tests, so they are compared before and after.
public class ShopTests : TestBase
{
	// the player's click on a field cell, through the top-down camera
	static void ClickCell(int x, int y)
	{
		Click(Camera.main.WorldToScreenPoint(PositionTools.PositionToWorld(new Position2(x, y), Const.Height)));
	}

	// the shop popup is opened from the HUD (the game pauses) and shows a frame
	static void OpenShop()
	{
		Program.Press("MenuButton");
		EngineHost.Step();
	}

	static void CloseShop()
	{
		Program.Press("CloseShop");
		EngineHost.Step();
	}

	// a tower's shop button is its child "Button"
	static ShopButton PressTower(string button)
	{
		GameObject b = GameObject.Find(button);
		b.transform.FindChild(LockIcons.UNLOCK_NAME).GetComponent<Button>().onClick.Invoke();
		return b.GetComponent<ShopButton>();
	}

	[Fact]
	public void J3_BoughtTowerLandsOnAFreeCellThatKeepsThePathOpenAndShoots()
	{
		UnCrack.SetFloat("Experiance", 30f);
		// a returning player whose wave 1 is saved: it is replayed with no after-wave save
		UnCrack.SetInt("WaveNumberSave", 1);
		StartGame();
		OpenShop();
		// this gun comes with no sounds of its own: it shoots all the same
		Object.DestroyImmediate(GameObject.Find("PvoButton").GetComponent<ShopButton>().tower.GetComponent<AudioController>());
		PressTower("PvoButton");
		Assert.Equal(20f, Player.experience.balance);
		GameObject tower = CreateTower.HoldTower;
		Assert.True(tower != null);
		CloseShop();

		// with (0, 3) and (0, 5) taken beside the spawn (0, 4), a tower on (1, 4) would shut the creeps in: refused, still held
		Const.GroundArray[0, 3] = Const.GroundArray[0, 5] = true;
		ClickCell(1, 4);
		Assert.False(Const.GroundArray[1, 4]);
		Assert.Same(tower, CreateTower.HoldTower);

		ClickCell(1, 2);
		Assert.True(CreateTower.HoldTower == null);
		Assert.True(Const.GroundArray[1, 2]);
		Assert.Contains(tower, TowersStore.Towers);
		Assert.Equal(PositionTools.PositionToWorld(new Position2(1, 2), Const.Height), tower.transform.position);
		// of all towers only the new one has the spawn's cell in its lattice field: a creep hurt there was shot by it
		Assert.True(EngineHost.RunUntil(() => CreepsStore.Creeps.Any(c =>
			c.Go.transform.position.x < 1f && c.Go.GetComponent<Unit>().health < 20f), 1200));
	}

	[Fact]
	public void J4_BoostSupportsTowersInItsRadiusUntilItDiesAndItsButtonStaysLocked()
	{
		StartQuietGame();
		AppState.storeManager.giveNanometals(7);
		OpenShop();
		int bought = 0;
		BuySkillButton.OnPurchase = () => bought++;
		Program.Press("BoostResetButton");
		Assert.Equal(1, bought);
		Assert.Equal(5f, Player.nanometals.balance);
		BuyAndHoldButton button = GameObject.Find("NanoBoostButton").GetComponent<BuyAndHoldButton>();
		Assert.Equal(55f, button.lockTime);
		Assert.Equal(25f, GameObject.Find("PowerBoostButton").GetComponent<BuyAndHoldButton>().lockTime);

		float boughtAt = Time.time;
		Program.Press("NanoBoostButton");
		Assert.Equal(3, AppState.storeManager.getNanometalBalance());
		GameObject boost = CreateTower.HoldTower;
		Assert.Equal("NanoBoost(Clone)", boost.name);
		Assert.True(button.locked);
		Program.Press("NanoBoostButton");
		Assert.Equal(3, AppState.storeManager.getNanometalBalance());
		Assert.Same(boost, CreateTower.HoldTower);
		CloseShop();

		// next to the gun at (3, 3); the gun at (6, 5) is out of its 2.5 radius
		ClickCell(4, 3);
		Assert.Contains(boost, BoostsStore.boosts);
		EngineHost.Step(2);
		BaseTower near = TowersStore.Towers.Find(t => t.transform.position.x == 3.5f).GetComponent<BaseTower>();
		BaseTower far = TowersStore.Towers.Find(t => t.transform.position.x == 6.5f).GetComponent<BaseTower>();
		Assert.Equal(9f, (float)near.attackPower);
		Assert.Equal(0.5f, (float)near.attackInterval);
		Assert.True(near._powerSupportOn && near._speedSupportOn);
		Assert.True(near.GetComponent<BoostIndicator>().both.enabled);
		Assert.False(far._powerSupportOn || far._speedSupportOn);

		Assert.True(EngineHost.RunUntil(() => boost == null, 40 * 60));
		Assert.InRange(Time.time - boughtAt, 30f, 31f);
		Assert.Empty(BoostsStore.boosts);
		Assert.False(Const.GroundArray[4, 3]);
		Assert.Equal(4f, (float)near.attackPower);
		Assert.Equal(1f, (float)near.attackInterval);
		Assert.False(near._powerSupportOn || near._speedSupportOn);
		Assert.False(near.GetComponent<BoostIndicator>().both.enabled);

		// locked for the shortened 55 s (the button, shown only in the shop, checks its lock while shown)
		OpenShop();
		Assert.True(button.locked);
		CloseShop();
		EngineHost.RunUntil(() => Time.time >= boughtAt + 55f, 30 * 60);
		OpenShop();
		Assert.False(button.locked);
	}

	[Fact]
	public void J4_HealUpRaisesTheBaseAndItsViewAndTheWaveBonusPaysFiveToFourteen()
	{
		UnCrack.SetFloat("Experiance", 20f);
		StartQuietGame();
		Base home = Base.instance;
		home.gameObject.SendMessage("SetDamage", new Message(null, new Damage(75f)));
		Assert.True(home.transform.FindChild("Base_30").gameObject.activeSelf);
		OpenShop();
		Program.Press("HealUpButton");
		CloseShop();
		Assert.Equal(0f, Player.experience.balance);
		Assert.Equal(75f, (float)home.health);
		Assert.True(home.transform.FindChild("Base_100").gameObject.activeSelf);
		Assert.False(home.transform.FindChild("Base_30").gameObject.activeSelf);

		float before = Player.experience.balance;
		Program.Press("BonusButton");
		float bonus = Player.experience.balance - before;
		Assert.InRange(bonus, 5f, 14f);
		Assert.Equal(bonus.ToString(), GameObject.Find("BonusText").GetComponent<Text>().text);
		Assert.NotNull(GameObject.Find("ExperienceFX"));
	}

	[Fact]
	public void ShortWalletsLockedGoodsAndSettledTokensBuyNothing()
	{
		UnCrack.SetFloat("Experiance", 15f);
		StartQuietGame();
		OpenShop();
		// short: Toxic costs 45
		ShopButton toxic = PressTower("ToxicButton");
		Assert.Equal(15f, Player.experience.balance);
		Assert.True(CreateTower.HoldTower == null);
		Assert.Equal(0, toxic.buyCount);

		// Portal's ShopItem is locked: nothing, even with its button switched on
		LockIcons locks = GameObject.Find("GameManager").GetComponent<LockIcons>();
		locks.unLockPortal();
		PressTower("PortalButton");
		Assert.True(CreateTower.HoldTower == null);

		// a switched-off button shows its lock and sells nothing
		locks.lockPvo();
		Transform pvo = GameObject.Find("PvoButton").transform;
		Assert.True(pvo.FindChild(LockIcons.LOCK_NAME).gameObject.activeSelf);
		Assert.False(pvo.FindChild(LockIcons.UNLOCK_NAME).gameObject.activeSelf);
		PressTower("PvoButton");
		Assert.Equal(15f, Player.experience.balance);
		Assert.True(CreateTower.HoldTower == null);

		locks.unLockPvo();
		ShopButton button = PressTower("PvoButton");
		Assert.Equal(5f, Player.experience.balance);
		GameObject held = CreateTower.HoldTower;
		Assert.True(held != null);
		Assert.Equal(1, button.buyCount);
		// an answer whose token the button no longer waits for (that invoice is settled) is ignored
		Invoice stray = new Invoice(0, held.GetComponent<ShopItem>(), 10f, Currency.Experience, InvoiceType.Tower);
		stray.accepted = true;
		button.gameObject.SendMessage("CheckInvoice", new Message(Player.gameObject, stray));
		Assert.Same(held, CreateTower.HoldTower);
		Assert.Equal(1, button.buyCount);
	}

	[Fact]
	public void SkillBuysStopAtTheLimitAndBuyCountersAddUpPerKind()
	{
		UnCrack.SetFloat("Experiance", 50f);
		StartQuietGame();
		AppState.storeManager.giveNanometals(10);
		OpenShop();
		int skills = Shop.GetTotalBuyCount("BuySkillButton"), towers = Shop.GetTotalBuyCount("ShopButton");
		for (int i = 0; i < 4; i++) Program.Press("BoostResetButton");
		BuySkillButton reset = GameObject.Find("BoostResetButton").GetComponent<BuySkillButton>();
		Assert.Equal(3, reset.buyCount);
		Assert.Equal(4, AppState.storeManager.getNanometalBalance());
		Assert.Equal(15f, GameObject.Find("PowerBoostButton").GetComponent<BuyAndHoldButton>().lockTime);

		// the heal skill has no limit: two buys of 20
		Program.Press("HealUpButton");
		Program.Press("HealUpButton");
		Assert.Equal(2, GameObject.Find("HealUpButton").GetComponent<BuySkillButton>().buyCount);
		Assert.Equal(10f, Player.experience.balance);
		PressTower("PvoButton");
		Assert.Equal(skills + 5, Shop.GetTotalBuyCount("BuySkillButton"));
		Assert.Equal(towers + 1, Shop.GetTotalBuyCount("ShopButton"));
	}

	[Fact]
	public void WalletsTakeSumsAndTheNanometalWalletIsTheStoreBalance()
	{
		UnCrack.SetFloat("Experiance", 30f);
		PlayerPrefs.SetInt("BonusEx", 20);
		StartQuietGame();
		gPlayer player = Player;
		// a defeat's bonus is added once and saved
		Assert.Equal(50f, player.experience.balance);
		Assert.Equal(0, PlayerPrefs.GetInt("BonusEx"));
		Assert.Equal(50f, UnCrack.GetFloat("Experiance"));

		player.gameObject.SendMessage("SetBalance", new Message(null, new Sum(7f, Currency.Experience)));
		player.gameObject.SendMessage("SetBalance", new Message(null, new Sum(3f, Currency.Nanometal)));
		Assert.Equal(57f, player.experience.balance);
		Assert.Equal(3, AppState.storeManager.getNanometalBalance());
		AppState.storeManager.giveNanometals(2);
		Assert.Equal(5f, player.nanometals.balance);
		player.nanometals.balance -= 4;
		Assert.Equal(1, AppState.storeManager.getNanometalBalance());

		player.SaveBalance();
		Assert.Equal(57f, UnCrack.GetFloat("Experiance"));
		player.ResetExperience();
		Assert.Equal(0f, UnCrack.GetFloat("Experiance"));
	}
}
