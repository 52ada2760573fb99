/*
 * Connects the game to the Supersonic ad agent for rewarded video, offerwall and interstitial ads.
 * Start starts the agent, reports the app start, turns on client-side callbacks, logs the
 * advertiser id, validates the integration and enables network-state tracking. Init then sets the
 * user id and initializes rewarded video and the offerwall; interstitials need a separate
 * InitInterstitial call. Each Init method subscribes this object's handlers to SupersonicEvents
 * before asking the agent to initialize. Most handlers only log; a reward or credit shows notice
 * 40006, and a Show call with nothing available shows notice 40007.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MySupersonic : MonoBehaviour {
  public string eventname = string.Empty;

	// Use this for initialization
	void Start () {
    // Sets the static id from the device string. Init later overwrites it with its argument, and
    // each Init method passes whichever value is current to the agent.
    uniqueUserId = CGame.Instance.sDevice;

    Debug.Log("Supersonic.Agent.start");
    Supersonic.Agent.start();

    Supersonic.Agent.reportAppStarted();
    SupersonicConfig.Instance.setClientSideCallbacks(true);

    string advertisingId = Supersonic.Agent.getAdvertiserId();
    Debug.Log("Supersonic.Agent.getAdvertiserId : " + advertisingId);
    Supersonic.Agent.validateIntegration();

    Debug.Log("Supersonic.Agent.validateIntegration");
    Supersonic.Agent.shouldTrackNetworkState(true);
	}
  /// <summary>
  /// Static, so every instance shares one user id, and the last assignment wins.
  /// </summary>
  public static string uniqueUserId = String.Empty;
  /// <summary>
  /// Passed with the user id to each of the three agent init calls.
  /// </summary>
  public static string appKey = "YOUR_SUPERSONIC_APP_KEY";

  /// <summary>
  /// Run after Start so the agent is already started. Handlers are added with +=, so calling Init
  /// twice subscribes each handler twice and each event then runs it twice.
  /// </summary>
  public void Init(string _uniqueUserId) {
    uniqueUserId = _uniqueUserId;

    InitRewardedVideo();
    InitOfferwall();
  }
  
  /// <summary>
  /// Forwards Unity's pause and resume to the agent so it can suspend and continue.
  /// </summary>
  void OnApplicationPause(bool isPaused) {
    if(isPaused) {
      Supersonic.Agent.onPause();
    }
    else {
      Supersonic.Agent.onResume();
    }
  }

    // 리워드 비디오 광고보기.

    public void InitRewardedVideo() {
      // Subscribing before initRewardedVideo means the handlers are in place when the agent
      // reports the init result.
      SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
      SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
      SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
      SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
      SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
      SupersonicEvents.onVideoStartEvent += VideoStartEvent;
      SupersonicEvents.onVideoEndEvent += VideoEndEvent;
      SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;

      Supersonic.Agent.initRewardedVideo(appKey, uniqueUserId);
    }

    public void ShowRewardedVideo() {
      // Availability is asked of the agent on every call; nothing is cached from
      // VideoAvailabilityChangedEvent. When no video is ready, the player gets notice 40007
      // instead.
      if(Supersonic.Agent.isRewardedVideoAvailable()) {
          Supersonic.Agent.showRewardedVideo();
      }
      else {
        CGame.Instance.Show_Notice(CGame.Instance.GetText(40007), null);
      }
    }

    void RewardedVideoInitSuccessEvent() {
      Debug.Log("I got RewardedVideoInitSuccessEvent");
    }
    
    void VideoAvailabilityChangedEvent(bool canShowAd) {
      Debug.Log("I got VideoAvailabilityChangedEvent, value = " + canShowAd);
      if(canShowAd) {
      
      } else {
      
      }
    }

    void RewardedVideoInitFailEvent(SupersonicError error) {
      Debug.Log("I got RewardedVideoInitFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }
    
    void RewardedVideoAdOpenedEvent() {
      Debug.Log("I got RewardedVideoAdOpenedEvent");
    }

    /// <summary>
    /// The reward amount and name are only logged. The player sees the same notice 40006 as for
    /// offerwall credits.
    /// </summary>
    void RewardedVideoAdRewardedEvent(SupersonicPlacement ssp) {
      Debug.Log("I got RewardedVideoAdRewardedEvent, amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName());
      CGame.Instance.Show_Notice(CGame.Instance.GetText(40006), null);
    }
    
    void RewardedVideoAdClosedEvent() {
      Debug.Log("I got RewardedVideoAdClosedEvent");
    }
    
    void VideoStartEvent() {
      Debug.Log("I got VideoStartEvent");
    }
    
    void VideoEndEvent() {
      Debug.Log("I got VideoEndEvent");
    }
      
    void RewardedVideoShowFailEvent(SupersonicError error) {
      Debug.Log("I got RewardedVideoShowFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }


  // 오퍼월 광고 보기.

    public void InitOfferwall() {
      // Same order as rewarded video: all offerwall handlers are attached, then initOfferwall is
      // called with the shared app key and user id.
      SupersonicEvents.onOfferwallInitSuccessEvent += OfferwallInitSuccessEvent;
      SupersonicEvents.onOfferwallClosedEvent += OfferwallClosedEvent;
      SupersonicEvents.onOfferwallInitFailEvent += OfferwallInitFailEvent;
      SupersonicEvents.onOfferwallOpenedEvent += OfferwallOpenedEvent;
      SupersonicEvents.onOfferwallShowFailEvent += OfferwallShowFailEvent;
      SupersonicEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;
      SupersonicEvents.onGetOfferwallCreditsFailEvent += GetOfferwallCreditsFailEvent;
      
      Supersonic.Agent.initOfferwall(appKey, uniqueUserId);
    }
    
    /// 오퍼월을 보여준다.
    public void ShowOfferwall() {
      // Same check as ShowRewardedVideo, with the same notice 40007 when nothing is available.
      if(Supersonic.Agent.isOfferwallAvailable()) {
          Supersonic.Agent.showOfferwall();
      }
      else {
        CGame.Instance.Show_Notice(CGame.Instance.GetText(40007), null);
      }
    }

    void OfferwallInitSuccessEvent() {
      Debug.Log("I got OfferwallInitSuccessEvent");
    }
    
    void OfferwallInitFailEvent(SupersonicError error) {
      Debug.Log("I got OfferwallInitFailEvent,  code :  " + error.getCode() + ", description : " + error.getDescription());
    }
    
    void OfferwallOpenedEvent() {
      Debug.Log("I got OfferwallOpenedEvent");
    }
    
    void OfferwallClosedEvent() {
      Debug.Log("I got OfferwallClosedEvent");
    }
    
    void OfferwallShowFailEvent(SupersonicError error) {
      Debug.Log("I got OfferwallShowFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }
    
    void OfferwallAdCreditedEvent(Dictionary<string,object> dict) {
      // Reads "credits" and "totalCredits" with the indexer, which throws if either key is missing
      // from the dictionary.
      Debug.Log("I got OfferwallAdCreditedEvent, current credits = " + dict["credits"] + " totalCredits = " + dict["totalCredits"]);
      CGame.Instance.Show_Notice(CGame.Instance.GetText(40006), null);
    }

    void GetOfferwallCreditsFailEvent(SupersonicError error) {
      Debug.Log("I got GetOfferwallCreditsFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }


  // 전면 광고 보기.

    public void InitInterstitial() {
      // Not called from Init, so it must be called on its own before LoadInterstitial or
      // ShowInterstitial.
      SupersonicEvents.onInterstitialInitSuccessEvent += InterstitialInitSuccessEvent;
      SupersonicEvents.onInterstitialInitFailedEvent += InterstitialInitFailEvent;
      SupersonicEvents.onInterstitialReadyEvent += InterstitialReadyEvent;
      SupersonicEvents.onInterstitialLoadFailedEvent += InterstitialLoadFailedEvent;
      SupersonicEvents.onInterstitialShowSuccessEvent += InterstitialShowSuccessEvent;
      SupersonicEvents.onInterstitialShowFailedEvent += InterstitialShowFailEvent;
      SupersonicEvents.onInterstitialClickEvent += InterstitialAdClickedEvent;
      SupersonicEvents.onInterstitialOpenEvent += InterstitialAdOpenedEvent;
      SupersonicEvents.onInterstitialCloseEvent += InterstitialAdClosedEvent;
      
      Supersonic.Agent.initInterstitial(appKey, uniqueUserId);
    }
    
    /// Load an interstitial ad
    public void LoadInterstitial() {
      // The outcome arrives later through the ready or load-failed handlers subscribed in
      // InitInterstitial.
      Supersonic.Agent.loadInterstitial();
    }

    public void ShowInterstitial() {
      // Unlike the other Show methods, it makes no availability check. Success or failure comes
      // back through the show handlers.
      Supersonic.Agent.showInterstitial();
    }

    void InterstitialInitSuccessEvent() {
      Debug.Log("I got InterstitialInitSuccessEvent");
    }
    
    void InterstitialReadyEvent() {
      Debug.Log("I got InterstitialReadyEvent");
    }

    void InterstitialLoadFailedEvent(SupersonicError error) {
      Debug.Log("I got InterstitialLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
    }
    
    void InterstitialInitFailEvent(SupersonicError error) {
      Debug.Log("I got InterstitialInitFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }
    
    void InterstitialShowSuccessEvent() {
      Debug.Log("I got InterstitialShowSuccessEvent");
    }
    
    void InterstitialShowFailEvent(SupersonicError error) {
      Debug.Log("I got InterstitialShowFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }
    
    void InterstitialAdClickedEvent() {
      Debug.Log("I got InterstitialAdClickedEvent");
    }
    
    void InterstitialAdOpenedEvent() {
      Debug.Log("I got InterstitialAdOpenedEvent");
    }
    
    void InterstitialAdClosedEvent() {
      Debug.Log("I got InterstitialAdClosedEvent");
    }

}
