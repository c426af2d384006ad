using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Sharing, the rate invitation, the daily entry banner and the push reminder.
public class SocialTests : TestBase
{
	// receives what ObtainTime sends to its own object, in every start menu opened after SpyOnBanner
	class BannerSpy : MonoBehaviour
	{
		public static readonly List<int> counts = new List<int>();
		void ShowBanner(int entries) { counts.Add(entries); }
	}

	static void SpyOnBanner()
	{
		BannerSpy.counts.Clear();
		EngineHost.RegisterScene(1, "start_menu", () => { Scenes.StartMenu(); GameObject.Find("ObtainTime").AddComponent<BannerSpy>(); });
	}

	// the player comes back to the start menu (as Home or the bestiary's Back take it)
	static void BackToMenu()
	{
		Application.LoadLevel("start_menu");
		EngineHost.Step(2);
	}

	static int Nano() { return AppState.storeManager.getNanometalBalance(); }

	static string Editor() { return GameObject.Find("MessageText").GetComponent<InputField>().text; }

	// a port where no time server answers
	static int SilentPort()
	{
		using (var gone = new NtpServer()) return gone.Port;
	}

	// the base falls; after a player's first defeat the share panel is the first one shown
	static void Defeat()
	{
		AppState.NumOfDefeats = 1;
		Base.instance.health = 0;
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("SocialMenu") != null, 300));
	}

	[Fact]
	public void ShareButtonsPostOnVkFacebookAndTwitterAndPayANanometalEach()
	{
		using var vk = new VkApiServer();
		using var ntp = new NtpServer();
		VkSocial.ApiAddress = vk.Address;
		TimeFunctions.NtpPort = ntp.Port;
		StartQuietGame();
		int nano = Nano();
		foreach (string net in new[] { "VK", "Facebook", "Twitter" })
		{
			Defeat();
			Assert.Equal("Share your result and get 1 nanometal!", GameObject.Find("Description").GetComponent<Text>().text);
			Program.Press(net);
			string text = Editor();
			Assert.StartsWith("I held out for ", text);
			Program.Press("Post");
			Assert.True(EngineHost.RunUntil(() => Nano() == nano + 1, 300));
			nano++;
			Assert.NotNull(GameObject.Find("MessageSent"));
			if (net == "VK")
			{
				Assert.Equal(text, vk.posts.Single().message);
				Assert.Equal("YOUR_VK_PHOTO_ATTACHMENT", vk.posts.Single().attachments);
			}
			else
				Assert.Contains((net == "Facebook" ? "&description=" : "?text=") + WWW.EscapeURL(text), Application.openedUrls.Last());
			// the player taps through the finish panel; the game starts anew
			Base home = Base.instance;
			for (int i = 0; i < 20 && Base.instance == home; i++) Program.Tap();
			EngineHost.Step();
		}
		Assert.StartsWith("https://www.facebook.com/dialog/feed?", Application.openedUrls[0]);
		Assert.StartsWith("http://twitter.com/intent/tweet?", Application.openedUrls[1]);

		// ScreenshotUI: the screenshot goes up to VK's upload server, is saved, and the post carries it
		Program.Press("PauseButton");
		Program.Press("ScreenshotVK");
		Assert.Equal("Post to VK", GameObject.Find("Title").GetComponent<Text>().text);
		GameObject.Find("MessageText").GetComponent<InputField>().text = "My base";
		Program.Press("Post");
		Assert.True(EngineHost.RunUntil(() => vk.posts.Count == 2, 300));
		VkApiServer.Photo photo = vk.photos.Single();
		Assert.Equal(AppState.screenShot.EncodeToPNG(), photo.data);
		Assert.Equal("My base", vk.posts[1].message);
		Assert.Equal(photo.id.ToString(), vk.posts[1].attachments);
		// a VK dialog closed unposted leaves no post behind for the next one
		Program.Press("ScreenshotVK");
		Program.Press("Cancel");
		Program.Press("ScreenshotFB");
		Assert.Equal("Post to Facebook", GameObject.Find("Title").GetComponent<Text>().text);
		Program.Press("Post");
		Assert.Contains("&description=My+base&", Application.openedUrls.Last());
		EngineHost.Step(60);
		Assert.Equal(2, vk.posts.Count);
	}

	[Fact]
	public void RateInvitationShowsFromTheWaveOnlineUntilDeniedOrRatedAndAfterTheReminderDate()
	{
		Func<bool> invited = () =>
		{
			EngineHost.LoadScene("start_menu");
			EngineHost.Step();
			return GameObject.Find("ScoreInvitator_Google") != null;
		};
		Program.OpenMenu();
		Assert.Null(GameObject.Find("ScoreInvitator_Google"));
		UnCrack.SetInt("WaveNumberSave", 65);
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.False(invited());
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Assert.True(invited());

		Program.Press("Later");
		Assert.Null(GameObject.Find("ScoreInvitator_Google"));
		DateTime remind = DateTime.Parse(PlayerPrefs.GetString("NextReminderDate"), DateTimeFormatInfo.InvariantInfo);
		Assert.Equal(DateTime.Now.Date.AddDays(3), remind.Date);
		Assert.False(invited());
		PlayerPrefs.SetString("NextReminderDate", DateTime.Now.ToString("G", DateTimeFormatInfo.InvariantInfo));
		Assert.True(invited());

		Program.Press("Go");
		Assert.Equal("https://play.google.com/store/apps/details?id=com.example.towerdefense", Application.openedUrls.Single());
		Assert.False(invited());

		// an earlier wave with the invitation's wave once passed; Deny ends it too
		PlayerPrefs.DeleteKey("ScoreInvitationPassed");
		PlayerPrefs.DeleteKey("NextReminderDate");
		UnCrack.SetInt("WaveNumberSave", 10);
		Assert.False(invited());
		PlayerPrefs.SetInt("WaveToAskForStarsPassed", 1);
		Assert.True(invited());
		Program.Press("Deny");
		Assert.False(invited());
	}

	[Fact]
	public void DailyEntryBannerCountsTheFirstEntryAndEachNewDayOnce()
	{
		using var ntp = new NtpServer();
		TimeFunctions.NtpPort = ntp.Port;
		SpyOnBanner();
		string today = DateTime.UtcNow.ToString("d"), yesterday = DateTime.UtcNow.AddDays(-1).ToString("d");

		Program.OpenMenu();
		Assert.Equal(new[] { 1 }, BannerSpy.counts);
		Assert.Equal(today, PlayerPrefs.GetString("LastEntry"));
		Assert.Equal(today, PlayerPrefs.GetString("Entries"));
		BackToMenu();
		Assert.Equal(new[] { 1 }, BannerSpy.counts);
		Assert.Equal(today, PlayerPrefs.GetString("Entries"));

		PlayerPrefs.SetString("LastEntry", yesterday);
		PlayerPrefs.SetString("Entries", yesterday);
		BackToMenu();
		Assert.Equal(new[] { 1, 2 }, BannerSpy.counts);
		Assert.Equal(yesterday + ";" + today, PlayerPrefs.GetString("Entries"));
	}

	[Fact]
	public void PushReminderIsScheduledForTheConfiguredDayAndTimeWithTheLocalisedMessage()
	{
		AndroidJavaObject.staticCalls.Clear();
		Program.OpenMenu();
		KeyValuePair<string, object[]> call = AndroidJavaObject.staticCalls.Single();
		Assert.Equal("com.zeljkosassets.notifications.Notifier.sendNotification", call.Key);
		Assert.Equal(new object[] { "", "The monsters are back! Defend the base!" }, new[] { call.Value[0], call.Value[2] });
		Assert.False(string.IsNullOrEmpty((string)call.Value[1]));
		int seconds = (int)call.Value[3];
		Assert.InRange(seconds, 1, 7 * 24 * 3600);
		// the default day and time: Friday, 00:00:00
		DateTime due = DateTime.Now.AddSeconds(seconds + 30);
		Assert.Equal(DayOfWeek.Friday, due.DayOfWeek);
		Assert.InRange(due.TimeOfDay, TimeSpan.Zero, TimeSpan.FromMinutes(1));

		// set for a minute from now and enabled again: due in a minute, not a week later
		EngineHost.LoadScene(0);
		PushNotify push = UnityEngine.Object.FindObjectOfType<PushNotify>();
		object message = typeof(PushNotify).GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(push);
		DateTime at = DateTime.Now.AddMinutes(1);
		foreach (var (field, value) in new (string, object)[] { ("_dayOfWeek", at.DayOfWeek), ("_hours", at.Hour), ("_minutes", at.Minute), ("_seconds", at.Second) })
			message.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(message, value);
		push.enabled = false;
		push.enabled = true;
		Assert.InRange((int)AndroidJavaObject.staticCalls.Last().Value[3], 55, 60);
	}

	// rules ---------------------------------------------------------------

	[Fact]
	public void CheckNanoPaysThreeADayHidesTheIconsAndStartsAgainADayLater()
	{
		StartQuietGame();
		GameObject panel = UnityEngine.Object.FindObjectOfType<Tutorial>().ShareInSocial;
		panel.SetActive(true);   // as the defeat shows it
		GameObject[] icons = new[] { "VK", "Facebook", "Twitter" }.Select(n => GameObject.Find(n).transform.Find("NanoIcon").gameObject).ToArray();
		int nano = Nano();
		for (int i = 0; i < 4; i++)
		{
			Program.Press(i % 2 == 0 ? "Twitter" : "Facebook");
			Program.Press("Post");
		}
		Assert.Equal(nano + 3, Nano());
		Assert.Equal(3, AppState.nAwards);
		Assert.True(AppState.bNanoWait);
		Assert.All(icons, icon => Assert.False(icon.activeSelf));

		// the last paid post 23 hours back: still nothing; 25 hours back: a new day's count
		AppState.LastNano = DateTime.Now.AddHours(-23).ToString("G", DateTimeFormatInfo.InvariantInfo);
		Program.Press("Facebook");
		Program.Press("Post");
		Assert.Equal(nano + 3, Nano());
		AppState.LastNano = DateTime.Now.AddHours(-25).ToString("G", DateTimeFormatInfo.InvariantInfo);
		Program.Press("Twitter");
		Program.Press("Post");
		Assert.Equal(nano + 4, Nano());
		Assert.Equal(1, AppState.nAwards);
		Assert.False(AppState.bNanoWait);
		Assert.All(icons, icon => Assert.True(icon.activeSelf));

		// a device with day-first dates reads the invariant stamps alike: 23 hours on, the same day's count goes on
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("en-GB");
		try
		{
			DateTime stamp = new DateTime(2025, 1, 13, 12, 0, 0);
			AppState.TimeStamp = stamp.ToString("G", DateTimeFormatInfo.InvariantInfo);
			AppState.LastNano = stamp.AddHours(-23).ToString("G", DateTimeFormatInfo.InvariantInfo);
			Program.Press("Facebook");
			Program.Press("Post");
		}
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(2, AppState.nAwards);
	}

	[Fact]
	public void NetTimeIsWrongWithoutAnAnswerAndTheSharePanelAsksAgainUntilItAnswers()
	{
		int port = SilentPort();
		TimeFunctions.NtpPort = port;
		Assert.Equal("_WRONG", TimeFunctions.NetTime);
		StartQuietGame();
		// the base falls: the first read gets no answer, a read 0.3 s later does
		AppState.NumOfDefeats = 1;
		Base.instance.health = 0;
		EngineHost.Step();
		using (new NtpServer(port))
			Assert.True(EngineHost.RunUntil(() => GameObject.Find("SocialMenu") != null, 300));
		Assert.Equal("Share your result and get 1 nanometal!", GameObject.Find("Description").GetComponent<Text>().text);
		Assert.True(DateTime.UtcNow - DateTime.Parse(AppState.TimeStamp, DateTimeFormatInfo.InvariantInfo) < TimeSpan.FromMinutes(1));
		Assert.True(AppState.bShowNano);
	}

	[Fact]
	public void ObtainTimeStartsTheListAgainWhenFullAndRetriesUntilTheTimeServerAnswers()
	{
		int port = SilentPort();
		TimeFunctions.NtpPort = port;
		SpyOnBanner();

		// offline: retried every WaitBeforeNewAttempt, nothing recorded meanwhile
		Program.OpenMenu();
		EngineHost.Step(60 * 7);
		Assert.Empty(BannerSpy.counts);
		Assert.Equal("", PlayerPrefs.GetString("Entries"));
		using (new NtpServer(port))
		{
			EngineHost.Step(60 * 3);
			Assert.Equal(new[] { 1 }, BannerSpy.counts);
		}

		// a full list (MaxNumOfEntries) starts again with today's entry
		string[] week = Enumerable.Range(1, 7).Select(d => DateTime.UtcNow.AddDays(-d).ToString("d")).Reverse().ToArray();
		PlayerPrefs.SetString("Entries", string.Join(";", week));
		PlayerPrefs.SetString("LastEntry", week[6]);
		using (new NtpServer(port))
			BackToMenu();
		Assert.Equal(new[] { 1, 1 }, BannerSpy.counts);
		Assert.Equal(DateTime.UtcNow.ToString("d"), PlayerPrefs.GetString("Entries"));

		// after MaxNumOfAttempts failures it gives up with nothing recorded
		PlayerPrefs.SetString("LastEntry", week[5]);
		BackToMenu();
		EngineHost.Step(60 * 3 * 21);
		using (new NtpServer(port))
			EngineHost.Step(60 * 4);
		Assert.Equal(new[] { 1, 1 }, BannerSpy.counts);
		Assert.Equal(week[5], PlayerPrefs.GetString("LastEntry"));
	}
}
