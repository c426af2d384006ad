/*
 * Checks the nanometal store and the rewarded video through the running game. Each test starts the
 * game or opens the menu, presses buttons and steps the engine, then reads balances from the store
 * proxy, the player's wallet, AppState and CloudData. The constructor runs after TestBase's, so
 * each test here starts with market purchases unpaid and no waves. The one test that turns paid
 * purchases on turns them off again in a finally block, because the flag is static and TestBase
 * does not reset it. Video tests run frames until AppState.showingUnityAds drops, and read
 * Time.timeScale to see play paused and resumed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Source.Scripts.StoreTools;
using ChartboostSDK;
using Soomla.Store;
using UnityEngine;
using Xunit;

// The nanometal store and the rewarded video, as the start builds them.
public class StoreTests : TestBase
{
	public StoreTests()
	{
		// With the market unpaid, a buy logs "not paid" and credits nothing, as J12 checks.
		SoomlaStore.MarketPaidForTests = false;
		// no wave comes: these jobs need no creeps
		AppState.tutorLetNextWave = false;
	}

	[Fact]
	public void J12_StoreStartsInTheFirstSceneAndTheShopsBuyAnswersUnpaid()
	{
		// StartGame marks the tutorial done, so the menu leads straight into play.
		StartGame();
		Assert.True(StoreManager.isInitialized);
		Assert.Same(GameObject.Find("StoreManager").GetComponent<StoreManager>(), AppState.storeManager);

		Program.Press("MenuButton");
		EngineHost.Step();
		StoreManagerProxy proxy = GameObject.Find("Shop").GetComponent<StoreManagerProxy>();
		// 3 is given first, then both buys go unpaid: the balance stays 3 in the proxy and in the
		// player's wallet alike, so both read the same store.
		proxy.GiveNanometals(3);
		Program.Press("BuyNano");
		proxy.BuyNoAds();
		EngineHost.Step();
		Assert.Contains(EngineHost.Logs, l => l.message.Contains("nanometals_100 not paid"));
		Assert.Equal(3, proxy.GetNanometalBalance());
		Assert.Equal(3f, Player.nanometals.balance);
		Assert.False(AppState.noAds);
	}

	[Fact]
	public void J13_ChartboostVideoPausesThePlayAndPaysOneNanometal()
	{
		StartGame();
		EngineHost.Step();
		Assert.NotNull(GameObject.Find("Free"));
		Assert.Null(GameObject.Find("FreeLock"));

		Program.Press("Free");
		Assert.True(AppState.showingUnityAds);
		Assert.True(AppState.VideoAdMode);
		EngineHost.Step();
		// Play is frozen while the video shows, and nothing is paid yet; the nanometal comes only
		// once showingUnityAds drops.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, Player.nanometals.balance);

		Assert.True(EngineHost.RunUntil(() => !AppState.showingUnityAds, 60));
		Assert.Equal(1f, Player.nanometals.balance);
		EngineHost.Step();
		Assert.Equal(1f, Time.timeScale);
		Assert.NotNull(GameObject.Find("Free"));

		// the panel is a popup: the back key closes it, and its VideoFlag ends the video mode
		Assert.NotNull(GameObject.Find("VideoPanel"));
		Input.PressKey(KeyCode.Escape);
		EngineHost.Step();
		Assert.Null(GameObject.Find("VideoPanel"));
		Assert.False(AppState.VideoAdMode);

		// the HUD switched off and on (as a menu toggle would) still hears the video; closed before its end, play goes on unpaid
		GameObject hud = GameObject.Find("HUD");
		hud.SetActive(false);
		hud.SetActive(true);
		EngineHost.Step();
		Program.Press("Free");
		Assert.True(EngineHost.RunUntil(() => !AppState.showingUnityAds, 60));
		Assert.Equal(2f, Player.nanometals.balance);
		// The next video closes before its end: showingUnityAds drops within two frames, play
		// resumes, and the balance stays at 2.
		Chartboost.closeNextVideoEarly = true;
		Program.Press("Free");
		EngineHost.Step(2);
		Assert.False(AppState.showingUnityAds);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(2f, Player.nanometals.balance);
	}

	[Fact]
	public void NanometalsAreTheStoresBalanceForGiveTakeWalletsAndInvoices()
	{
		StartGame();
		Program.Press("MenuButton");
		EngineHost.Step();
		StoreManagerProxy proxy = GameObject.Find("Shop").GetComponent<StoreManagerProxy>();
		gPlayer player = Player;

		proxy.GiveNanometals(5);
		proxy.TakeNanometals(2);
		Assert.Equal(3, proxy.GetNanometalBalance());
		// SetBalance adds to the store's balance (3 + 2 = 5) and leaves experience untouched.
		player.SendMessage("SetBalance", new Message(null, new Sum(2f, Currency.Nanometal)));
		Assert.Equal(5, proxy.GetNanometalBalance());
		Assert.Equal(0f, player.experience.balance);

		// an invoice in nanometals is declined when the store's balance is short, else paid from it
		var dear = new Invoice(1, null, 6f, Currency.Nanometal, InvoiceType.Boost);
		var cheap = new Invoice(2, null, 4f, Currency.Nanometal, InvoiceType.Boost);
		GameObject sender = new GameObject("Buyer");
		player.SendMessage("AcceptInvoice", new Message(sender, dear));
		player.SendMessage("AcceptInvoice", new Message(sender, cheap));
		// 5 is short of 6, so the dear invoice is declined; the cheap one is paid, 5 - 4 = 1, and
		// CloudData reads the same 1.
		Assert.False(dear.accepted);
		Assert.True(cheap.accepted);
		Assert.Equal(1, proxy.GetNanometalBalance());
		Assert.Equal(1f, new CloudData().Nanometals);
	}

	[Fact]
	public void PaidMarketCreditsEachMenuPackAndTheNoAdsGoodOnce()
	{
		Program.OpenMenu();
		Program.Press("NanoStoreButton");
		EngineHost.Step();
		SoomlaStore.MarketPaidForTests = true;
		try
		{
			// The three packs add 100 + 200 + 300 = 600; NoAds is pressed twice but counted once.
			foreach (string b in new[] { "Buy100", "Buy200", "Buy300", "NoAds", "NoAds" }) Program.Press(b);
		}
		finally { SoomlaStore.MarketPaidForTests = false; }
		StoreManager sm = AppState.storeManager;
		Assert.Equal(600, sm.getNanometalBalance());
		Assert.Equal(1, sm.getNoAds());
		Assert.True(AppState.noAds);
		Assert.True(new CloudData().NoAds);
	}

	[Fact]
	public void NoCachedVideoKeepsTheLockAndUnityAdsFinishedPaysOneNanometal()
	{
		StartGame();
		UnityAds hud = GameObject.Find("HUD").GetComponent<UnityAds>();
		// the cached video is gone
		((HashSet<CBLocation>)typeof(Chartboost).GetField("cachedRewardedVideos", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		EngineHost.Step();
		Assert.Null(GameObject.Find("Free"));
		Assert.NotNull(GameObject.Find("FreeLock"));
		hud.getNm();
		Assert.False(AppState.showingUnityAds);
		Assert.Equal(0f, Player.nanometals.balance);

		// a scene whose UnityAds has UseChartboost off
		GameObject holder = new GameObject("UnityAdsVideo");
		// The holder stays inactive while its fields are set, so the component's Awake and
		// OnEnable run only once everything is in place.
		holder.SetActive(false);
		UnityAds ads = holder.AddComponent<UnityAds>();
		ads.UseChartboost = false;
		ads.player = Player;
		ads.freeButton = new GameObject("Free2");
		ads.freeButtonLock = new GameObject("FreeLock2");
		holder.SetActive(true);
		EngineHost.Step();
		Assert.True(ads.isReady);
		Assert.Null(GameObject.Find("FreeLock2"));
		ads.getNm();
		Assert.False(AppState.showingUnityAds);
		Assert.Equal(1f, Player.nanometals.balance);
	}
}
