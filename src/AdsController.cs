using UnityEngine;

/// <summary>
/// House ads over SeldatraInterstitial, a component of the first scene: shows an interstitial when
/// the player comes back to the lobby from a game, and tells Game whether one is on screen.
/// </summary>
public class AdsController : MonoBehaviour, IAdsPlatform
{
	public static AdsController current;

	private bool isLoading = false;
	private bool isShowing = false;
	private bool wasShown = false;
	private string previousLevel = string.Empty;

	void Awake()
	{
		current = this;
		// Kept across scenes so it sees every level load.
		DontDestroyOnLoad(gameObject);
		previousLevel = Application.loadedLevelName;

		SeldatraInterstitial.onInterstitialShow += OnInterstitialShow;
		SeldatraInterstitial.onInterstitialClosed += OnInterstitialClosed;
		SeldatraInterstitial.onInterstitialLoadFiled += OnInterstitialLoadFiled;
	}

	void OnDestroy()
	{
		SeldatraInterstitial.onInterstitialShow -= OnInterstitialShow;
		SeldatraInterstitial.onInterstitialClosed -= OnInterstitialClosed;
		SeldatraInterstitial.onInterstitialLoadFiled -= OnInterstitialLoadFiled;
	}

	/// <summary>
	/// Only a lobby reached from a game shows an ad: not the first lobby load, not a return from
	/// the daily bonus wheel.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		string levelName = Application.loadedLevelName;
		if (levelName == "lobby" && !string.IsNullOrEmpty(previousLevel)
			&& previousLevel != "lobby" && previousLevel != "daily_bonus_wheel")
		{
			ShowInterstitial();
		}
		previousLevel = levelName;
	}

	/// <summary>
	/// Ignored while another ad is loading or on screen.
	/// </summary>
	public void ShowInterstitial()
	{
		if (isLoading || isShowing)
			return;
		isLoading = true;
		wasShown = false;
		SeldatraInterstitial.CreateInterstitial();
	}

	public bool StillShow()
	{
		return isShowing;
	}

	public bool WasShow()
	{
		return wasShown;
	}

	public bool adIsShowed()
	{
		return StillShow();
	}

	void OnInterstitialShow()
	{
		isLoading = false;
		isShowing = true;
		wasShown = true;
	}

	void OnInterstitialClosed()
	{
		isLoading = false;
		isShowing = false;
	}

	void OnInterstitialLoadFiled()
	{
		isLoading = false;
		isShowing = false;
	}
}
