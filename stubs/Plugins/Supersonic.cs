// Stand-in for the Supersonic ads SDK: each call prints one line; no ad or offerwall is ever available and no event fires.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Supersonic
{
	public static readonly Supersonic Agent = new Supersonic();

	static void Log(string call)
	{
		Debug.Log("Supersonic (stand-in): " + call);
	}

	public void start() { Log("start"); }
	public void reportAppStarted() { Log("reportAppStarted"); }
	/// <summary>
	/// Always empty here; the real SDK returns the device's advertising id.
	/// </summary>
	public string getAdvertiserId() { Log("getAdvertiserId"); return string.Empty; }
	public void validateIntegration() { Log("validateIntegration"); }
	public void shouldTrackNetworkState(bool track) { Log("shouldTrackNetworkState " + track); }
	public void onPause() { Log("onPause"); }
	public void onResume() { Log("onResume"); }
	public void initRewardedVideo(string appKey, string userId) { Log("initRewardedVideo " + userId); }
	public bool isRewardedVideoAvailable() { Log("isRewardedVideoAvailable: no"); return false; }
	public void showRewardedVideo() { Log("showRewardedVideo"); }
	public void initOfferwall(string appKey, string userId) { Log("initOfferwall " + userId); }
	public bool isOfferwallAvailable() { Log("isOfferwallAvailable: no"); return false; }
	public void showOfferwall() { Log("showOfferwall"); }
	public void initInterstitial(string appKey, string userId) { Log("initInterstitial " + userId); }
	public void loadInterstitial() { Log("loadInterstitial"); }
	public void showInterstitial() { Log("showInterstitial"); }
}

public class SupersonicConfig
{
	public static readonly SupersonicConfig Instance = new SupersonicConfig();

	public void setClientSideCallbacks(bool status)
	{
		Debug.Log("Supersonic (stand-in): setClientSideCallbacks " + status);
	}
}

public class SupersonicError
{
	/// <summary>
	/// Fixed values here; the real SDK's errors carry the failure's code and description.
	/// </summary>
	public int getCode() { return 0; }
	public string getDescription() { return string.Empty; }
}

public class SupersonicPlacement
{
	/// <summary>
	/// Fixed zero and empty name here; the real SDK reports the placement's configured reward.
	/// </summary>
	public int getRewardAmount() { return 0; }
	public string getRewardName() { return string.Empty; }
}

// The game subscribes; the stand-in never raises any of these.
public static class SupersonicEvents
{
	public static Action onRewardedVideoInitSuccessEvent;
	public static Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static Action onRewardedVideoAdOpenedEvent;
	public static Action onRewardedVideoAdClosedEvent;
	public static Action<bool> onVideoAvailabilityChangedEvent;
	public static Action onVideoStartEvent;
	public static Action onVideoEndEvent;
	public static Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static Action onOfferwallInitSuccessEvent;
	public static Action<SupersonicError> onOfferwallInitFailEvent;
	public static Action onOfferwallOpenedEvent;
	public static Action onOfferwallClosedEvent;
	public static Action<SupersonicError> onOfferwallShowFailEvent;
	public static Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
	public static Action<SupersonicError> onGetOfferwallCreditsFailEvent;
	public static Action onInterstitialInitSuccessEvent;
	public static Action<SupersonicError> onInterstitialInitFailedEvent;
	public static Action onInterstitialReadyEvent;
	public static Action<SupersonicError> onInterstitialLoadFailedEvent;
	public static Action onInterstitialShowSuccessEvent;
	public static Action<SupersonicError> onInterstitialShowFailedEvent;
	public static Action onInterstitialClickEvent;
	public static Action onInterstitialOpenEvent;
	public static Action onInterstitialCloseEvent;
}
