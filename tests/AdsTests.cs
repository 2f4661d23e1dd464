/*
 * Checks the interstitial ad that appears when a player comes back to the lobby from a game. The
 * tests cover its banner, full-screen collider and close button, that back is ignored while it
 * shows, and that a banner click opens its link and closes it. They also check that a failed ad is
 * removed without counting as shown. ReturnFromGame is shared by both tests, and it waits on each
 * scene name before going on.
 */
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
	/// <summary>Plays a game, then goes back to the lobby with the back key.</summary>
	static void ReturnFromGame()
	{
		Game.LoadBuildInGame("red_slot");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "red_slot"));
		EngineHost.PressKey(KeyCode.Escape);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "lobby"));
	}

	[Fact]
	public void AdShownOnReturnToTheLobbyIgnoresBackOpensItsUrlAndCloses()
	{
		Boot();
		ReturnFromGame();
		// The ad does not show at once on arrival, so frames run for up to ten seconds until
		// adIsShowed reports it.
		Assert.True(EngineHost.RunUntil(() => AdsController.current.adIsShowed(), 10f));
		GameObject ad = GameObject.Find("SeldatraInterstitial");
		SpriteRenderer banner = ad.GetComponentInChildren<SpriteRenderer>();
		Assert.Equal(480, banner.sprite.texture.width);
		Assert.Equal(new Vector3(2000f, 2000f, 0f), ad.GetComponent<BoxCollider>().size);
		Assert.NotNull(banner.transform.GetChild(0).GetComponent<UIButton>());

		// Back neither closes the ad nor leaves the lobby.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFor(0.5f);
		Assert.True(ad);
		Assert.Equal("lobby", Application.loadedLevelName);

		banner.SendMessage("OnClick");
		// One frame lets the click take effect; Assert.False(ad) then uses Unity's object truth
		// test, which is false once the object is destroyed.
		EngineHost.Step();
		Assert.Equal(new[] { "https://example.com/promo" }, EngineHost.OpenedUrls);
		Assert.False(ad);
		Assert.False(AdsController.current.StillShow());
		Assert.True(AdsController.current.WasShow());

		// The next return shows a new ad; its close button closes it without opening the link.
		ReturnFromGame();
		Assert.True(EngineHost.RunUntil(() => AdsController.current.adIsShowed(), 10f));
		ad = GameObject.Find("SeldatraInterstitial");
		ad.GetComponentInChildren<SpriteRenderer>().transform.GetChild(0).SendMessage("OnClick");
		EngineHost.Step();
		Assert.False(ad);
		Assert.False(AdsController.current.StillShow());
		// Single shows the close button added no URL to the one the banner opened.
		Assert.Single(EngineHost.OpenedUrls);
	}

	[Theory]
	[InlineData("{}")]
	[InlineData("{\"ad\": {\"banner_url\": \"/missing.png\", \"url\": \"https://example.com/promo\"}}")]
	public void FailedAdLeavesNothingOnScreen(string ad)
	{
		// Each case replaces ad.json: the empty object holds no ad, and the other points the
		// banner at a path the test expects to fail. In both, the ad object must appear and then
		// be removed.
		Boot(("ad.json", ad));
		ReturnFromGame();
		Assert.NotNull(GameObject.Find("SeldatraInterstitial"));
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("SeldatraInterstitial") == null, 10f));
		Assert.False(AdsController.current.StillShow());
		Assert.False(AdsController.current.WasShow());
	}
}
