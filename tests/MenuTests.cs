// The main menu, the store and the credit packs, tried from the start as a new user would.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test begins from the start scene through Start, on the engine and data path that GameTest
/// resets, so credits and purchases start at zero.
/// </summary>
public class MenuTests : GameTest
{
	static CoreGame Core { get { return CoreGame.Instance; } }
	/// <summary>
	/// Looked up again on every use, so it finds the Menu of whatever scene is loaded at that
	/// moment.
	/// </summary>
	static Menu TheMenu { get { return (Menu)UnityEngine.Object.FindObjectOfType(typeof(Menu)); } }
	/// <summary>
	/// GameObject.Find returning null makes GetComponent throw, so a missing object fails the test
	/// with a null reference.
	/// </summary>
	static T Named<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// The name of the panel the menu's panel manager shows now, compared with names such as
	/// "StorePanel".
	/// </summary>
	static string Panel { get { return TheMenu.panelManager.CurrentPanel.name; } }

	[Fact]
	public void PlayFadesInThenFirstPlayLoadsRegion0Mission0()
	{
		Start(4);
		Assert.Equal("level_select", Application.loadedLevelName);
		// Four seconds in, the Play button is still fading in and refuses the click, so the scene
		// stays put; four seconds more bring its alpha to 1.
		Assert.Contains("does not take input", Play("click PlayButton"));
		Assert.Equal("level_select", Application.loadedLevelName);
		EngineHost.Run(4);
		Assert.Equal(1f, Named<UIButton>("PlayButton").color.a);
		// With no saved progress, Play goes straight into region 0's mission 0; the seven seconds
		// cover the loading.
		Play("click PlayButton", "wait 7");
		Assert.Equal(0, Core.LevelManager.CurrentLevelIndex);
		Assert.Equal(0, Core.LevelManager.CurrentMissionIndex);
		Assert.Equal(Core.LevelManager.Data.Levels[0].LevelName, Application.loadedLevelName);
	}

	[Fact]
	public void PlayAfterProgressOpensLevelSelect()
	{
		Start(8);
		// Progress past mission 0 makes Play open the level select panel instead of launching a
		// mission.
		Core.LevelManager.Data.Levels[0].SetCurrentMission(1);
		Play("click PlayButton", "wait 1.5");
		Assert.Equal("level_select", Application.loadedLevelName);
		Assert.Equal("LevelSelectPanel", Panel);
	}

	[Fact]
	public void BackgroundLogoMapAndRocketsAnimateIn()
	{
		Start(4);
		MapScreen map = (MapScreen)UnityEngine.Object.FindObjectOfType(typeof(MapScreen));
		Transform rocket = GameObject.Find("MenuRocket1").transform;
		// Read before running on, so the next check sees the rocket move right.
		float x = rocket.position.x;
		EngineHost.Run(2.5f);
		Assert.Equal(1f, Named<PackedSprite>("Logo").color.a);
		Assert.Equal(map.EndHeight, map.parts1[0].position.z, 2);
		Assert.True(rocket.position.x > x);
		Play("click MenuRocket1");
		// A clicked rocket is sent back to within one unit of its left edge and leaves an
		// explosion.
		Assert.True(rocket.position.x < rocket.GetComponent<Cloud>().LeftX + 1);
		Assert.NotNull(GameObject.Find("MenuExplosion(Clone)"));
	}

	[Fact]
	public void OptionsFadeInAndSocialButtonsOpenTheirPages()
	{
		Start(4);
		// The social buttons are on the options panel, which does not exist as a control until
		// OptionsButton brings it in.
		Assert.Contains("no control named FacebookButton", Play("click FacebookButton"));
		Play("click OptionsButton", "wait 1.5", "click FacebookButton", "click TwitterButton");
		Assert.Equal(2, EngineHost.OpenedUrls.Count);
		Assert.Contains("facebook", EngineHost.OpenedUrls[0]);
		Assert.Contains("twitter", EngineHost.OpenedUrls[1]);
	}

	// The online count: a local server stands for the count's address (SCORES_URL); an error shows offline.
	[Theory]
	[InlineData(200, "1234 online")]
	[InlineData(500, "<<offine>>")]
	public void OnlineCountShowsTheAnswerOrOffline(int status, string shown)
	{
		// Port 0 asks the system for a free port; the listener is stopped again so HttpListener
		// can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		using (HttpListener server = new HttpListener())
		{
			server.Prefixes.Add(url);
			server.Start();
			// Answers one request: the status is set before the body is written, and the body is
			// the same in both cases, so the 500 row shows the error path and not the text.
			server.GetContextAsync().ContinueWith(t => {
				t.Result.Response.StatusCode = status;
				byte[] body = Encoding.UTF8.GetBytes("1234 online");
				t.Result.Response.OutputStream.Write(body, 0, body.Length);
				t.Result.Response.Close(); });
			// The count's address comes from SCORES_URL; it is cleared in finally so no later test
			// sees it.
			Environment.SetEnvironmentVariable("SCORES_URL", url);
			try
			{
				Start(3.5f);
				SpriteText count = TheMenu.missileCountText;
				// The answer comes on another thread, so frames are pumped with 10 ms sleeps, at
				// most 300 times, until the text is no longer "...loading".
				for (int i = 0; i < 300 && count.Text == "...loading"; i++) { System.Threading.Thread.Sleep(10); EngineHost.Frame(); }
				Assert.Equal(shown, count.Text);
			}
			finally { Environment.SetEnvironmentVariable("SCORES_URL", null); }
		}
	}

	[Fact]
	public void QuestionAndInfoBoxShowBlockInputAndClose()
	{
		Start(4);
		Menu menu = TheMenu;
		// The question panel raises an input blocker, so StoreButton behind it refuses the click.
		menu.AskQuestion("Sure?", "Title", false);
		Assert.Contains("StoreButton is behind InputBlocker", Play("click StoreButton"));
		Assert.Contains("QuestionText: Sure?", Play("screen"));
		Play("click NoButton");
		Assert.True(menu.answered);
		Assert.False(menu.answer);
		Assert.False(menu.QuestionPanel.gameObject.active);
		Assert.False(menu.InputBlocker.active);

		// The info box raises the same blocker but has no NoButton; its YesButton sets answer to
		// true and lowers the blocker.
		menu.ShowInfoBox("Done", "Info");
		EngineHost.Frame();
		Assert.True(menu.InputBlocker.active);
		Assert.Contains("no control named NoButton", Play("click NoButton"));
		Play("click YesButton");
		Assert.True(menu.answer);
		Assert.False(menu.InputBlocker.active);
	}

	[Fact]
	public void MoneyButtonSwitchesBetweenStoreAndCredits()
	{
		Start(4);
		// The money button toggles: main to store, store to credits, credits back to store; each
		// wait lets the panel change finish.
		Play("click StoreButton", "wait 1.5");
		Assert.Equal("StorePanel", Panel);
		Play("click StoreButton", "wait 1.5");
		Assert.Equal("CreditsPanel", Panel);
		Play("click StoreButton", "wait 1.5");
		Assert.Equal("StorePanel", Panel);
	}

	// Back to the main panel fades the overlay out; the store brought in again before that ends keeps it on.
	[Fact]
	public void StoreBroughtInDuringTheFadeOutKeepsTheOverlay()
	{
		Start(4);
		// BackButton starts the overlay's fade-out; half a second later the store comes back
		// before the fade ends.
		Play("click StoreButton", "wait 1.5", "click BackButton", "wait 0.5", "click StoreButton", "wait 1.5");
		Assert.Equal("StorePanel", Panel);
		Assert.True(TheMenu.ScreenOverlay.gameObject.active);
	}

	[Fact]
	public void StoreBuysWithEnoughCreditsOnly()
	{
		Start(4);
		Play("click StoreButton", "wait 1.5");
		StoreItem splitter = Named<StoreItem>("Splitter");
		Assert.StartsWith("Splitter Missile", splitter.DetailText.Text);
		// Without credits the Unlock button still takes input, but nothing is bought.
		Assert.DoesNotContain("does not take input", Play("click Splitter", "click UnlockButton"));
		Assert.Equal(0, Core.GameData.Credits);
		Assert.Equal(0, Core.GameData.GetPurchase(EPurchaseID.MISSILE_2));

		// Cost plus 100 leaves exactly 100 after one purchase, which the next check expects.
		Core.AddCredits(splitter.Cost + 100);
		Play("click BuyButton", "wait 0.1");
		Assert.Equal(100, Core.GameData.Credits);
		Assert.Equal(1, Core.GameData.GetPurchase(EPurchaseID.MISSILE_2));
		Assert.Contains("You already own this item", splitter.DetailText.Text);
		Assert.Equal("PURCHASED", splitter.UnlockLabel.Text);
		// Read back from the file, so the purchase is shown to be saved under the test's data
		// path.
		Assert.Equal(1, SaveGameData.LoadFromFile().GetPurchase(EPurchaseID.MISSILE_2));
	}

	[Fact]
	public void NukeShowsHowManyAreOwned()
	{
		Start(4);
		Core.AddCredits(1000);
		Play("click StoreButton", "wait 1.5");
		StoreItem nuke = Named<StoreItem>("Nuke");
		Play("click Nuke", "click UnlockButton");
		// Clicked directly on the button; the 1000 credits are spent in full.
		nuke.BuyButton.Click();
		Assert.Equal(0, Core.GameData.Credits);
		Assert.Contains("You own 2 of these", nuke.DetailText.Text);
	}

	// Billing answers unpaid: a pack or the region unlock grants nothing and says it failed.
	[Theory]
	[InlineData("SMALL_PACK", true, "Purchase failed")]
	[InlineData("MEGA_PACK", false, "Unavailable")]
	public void CreditPacksGrantNothingUnpaid(string pack, bool billing, string message)
	{
		Start(4);
		// Unavailable billing answers "Unavailable"; available billing sends the request, and the
		// unpaid answer gives "Purchase failed".
		PurchaseEventListener.instance.BillingAvailable = billing;
		// Two clicks on the money button reach the credits panel, where the packs are.
		Play("click StoreButton", "wait 1.5", "click StoreButton", "wait 1.5", "click " + pack, "wait 0.1");
		Assert.Equal(0, Core.GameData.Credits);
		Assert.Equal(message, TheMenu.QuestionPanel.GetComponent<QuestionPanel>().QuestionText.Text);
	}

	[Fact]
	public void RegionUnlockGrantsNothingUnpaid()
	{
		Start(4);
		// Mission() brings up the level select panel directly; 1.5 seconds let it come in.
		TheMenu.Mission();
		EngineHost.Run(1.5f);
		Play("click UnlockAllButton", "wait 0.1");
		Assert.True(Core.GameData.LevelsLocked);
		Assert.Equal("Purchase failed", TheMenu.QuestionPanel.GetComponent<QuestionPanel>().QuestionText.Text);
	}

	[Fact]
	public void PaidPurchasesGrantWhatWasBought()
	{
		Start(4);
		// testPaid is a static flag the GameTest reset does not clear, so finally sets it back for
		// later tests.
		IABAndroid.testPaid = true;
		try
		{
			Play("click StoreButton", "wait 1.5", "click StoreButton", "wait 1.5", "click SMALL_PACK", "wait 0.1");
			Assert.Equal(PurchaseEventListener.instance.SmallPackCredits, Core.GameData.Credits);
			TheMenu.Mission();
			EngineHost.Run(1.5f);
			Play("click UnlockAllButton", "wait 0.1");
			Assert.False(Core.GameData.LevelsLocked);
		}
		finally { IABAndroid.testPaid = false; }
	}

	[Fact]
	public void FreePackAddsFiftyThousandCredits()
	{
		Start(4);
		// The free pack grants its credits at once, with no billing answer and no wait.
		Play("click StoreButton", "wait 1.5", "click StoreButton", "wait 1.5", "click FREE_PACK");
		Assert.Equal(50000, Core.GameData.Credits);
		Assert.Contains("credits: 50000", Play("screen"));
	}
}
