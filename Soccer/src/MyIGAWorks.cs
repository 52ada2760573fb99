/*
 * Drives the IGAWorks Android plugin. Init starts the plugin, opens an app session tagged with the
 * device id, sets up LiveOps popups and the Adpopcorn offerwall, and hooks local handlers that
 * only log popup and offerwall events. Notify shows the "eventpop" LiveOps popup and Offerwall
 * opens the offerwall. OnApplicationPause ends the session and pauses LiveOps when the app is
 * paused, and starts both again on resume.
 */
using UnityEngine;

public class MyIGAWorks : MonoBehaviour {
  private string BANNER_SPOTKEY = "YOUR_BANNER_SPOTKEY";
  private string INTERSTITIAL_SPOTKEY = "YOUR_INTERSTITIAL_SPOTKEY";
  private string POPUP_SPOTKEY = "YOUR_POPUP_SPOTKEY";
  private string ENDING_SPOTKEY = "YOUR_ENDING_SPOTKEY";
  private string NATIVE_SPOTKEY = "YOUR_NATIVE_SPOTKEY";

	// Use this for initialization
	public void Init () {
    // Init must run before Notify or Offerwall. InitPlugin comes first because every later call
    // goes through the plugin it sets up.
    IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
    IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();
    IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
    // The user id is CGame's device string, the same value MySupersonic.Start uses.
    IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setUserId(CGame.Instance.sDevice);

    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.setSensorLandscapeEnable(true);

    IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.initialize();
    IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
    IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.setLiveOpsPopupEventListener();
    // The listener is registered first; then the delegates for popup cancel and popup click are
    // assigned.
    IgaworksUnityAOS.IgaworksUnityPluginAOS.OnLiveOpsCancelPopupBtnClick = new IgaworksUnityAOS.IgaworksUnityPluginAOS.onLiveOpsCancelPopupBtnClick(
        mOnLiveOpsPopupCancel);
    IgaworksUnityAOS.IgaworksUnityPluginAOS.OnLiveOpsPopupClick = new IgaworksUnityAOS.IgaworksUnityPluginAOS.onLiveOpsPopupClick(
        mOnLiveOpsPopupClick);

    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener();
    // Only the closed-page event of the offerwall gets a handler here.
    IgaworksUnityAOS.IgaworksUnityPluginAOS.OnClosedOfferwallPage = new IgaworksUnityAOS.IgaworksUnityPluginAOS.onClosedOfferwallPage(mOnClosedOfferwallPage);
  }

  private void mOnReceiveDeferredLink(string deeplink) {
    Debug.Log(string.Format("mOnReceiveDeferredLink deeplink: {0}", deeplink));
  }

  public void Notify() {
    IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp("eventpop");
  }

  private void mOnLiveOpsPopupCancel() {
    Debug.Log("PopupCancel :::: call");
  }

  private void mOnLiveOpsPopupClick() {
    Debug.Log("PopupClick :::: call");
  }

  public void Offerwall() {
    IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
  }

  private void mOnClosedOfferwallPage() {
    Debug.Log("OnClosedOfferwallPage");

  }

  // Update is called once per frame
  void Update () {
	if (Input.GetKeyDown(KeyCode.Escape))
    {
     
    }
	}
  
  

  /// <summary>
  /// Unity passes true when the app is paused and false when it resumes, so each resume's
  /// startSession pairs with the endSession of the pause before it.
  /// </summary>
  void OnApplicationPause(bool pauseStatus)
  {
    if (pauseStatus == true)
    {
      IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
      IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.pause();      
    }
    else {
      IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
      IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.resume();      
    }
  }


  void OnDestroy() {
  }
}
