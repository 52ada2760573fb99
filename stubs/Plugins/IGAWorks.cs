// Stand-in for the IGAWorks Unity plugin (Android): each call prints one line; no popup or offerwall ever shows, no delegate is called.
using UnityEngine;

namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public delegate void onLiveOpsCancelPopupBtnClick();
		public delegate void onLiveOpsPopupClick();
		public delegate void onClosedOfferwallPage();

		public static onLiveOpsCancelPopupBtnClick OnLiveOpsCancelPopupBtnClick;
		public static onLiveOpsPopupClick OnLiveOpsPopupClick;
		public static onClosedOfferwallPage OnClosedOfferwallPage;

		static void Log(string call)
		{
			Debug.Log("IGAWorks (stand-in): " + call);
		}

		public static void InitPlugin() { Log("InitPlugin"); }

		public static class Common
		{
			public static void startApplication() { Log("startApplication"); }
			public static void startSession() { Log("startSession"); }
			public static void endSession() { Log("endSession"); }
			/// <summary>
			/// The id only goes to the log here, unlike the plugin, which passes it to the IGAWorks
			/// SDK.
			/// </summary>
			public static void setUserId(string userId) { Log("setUserId " + userId); }
		}

		public static class LiveOps
		{
			public static void initialize() { Log("LiveOps.initialize"); }
			public static void requestPopupResource() { Log("LiveOps.requestPopupResource"); }
			public static void setLiveOpsPopupEventListener() { Log("LiveOps.setLiveOpsPopupEventListener"); }
			public static void showPopUp(string spaceKey) { Log("LiveOps.showPopUp " + spaceKey); }
			public static void pause() { Log("LiveOps.pause"); }
			public static void resume() { Log("LiveOps.resume"); }
		}

		public static class Adpopcorn
		{
			public static void setSensorLandscapeEnable(bool enable) { Log("Adpopcorn.setSensorLandscapeEnable " + enable); }
			public static void setAdpopcornOfferwallEventListener() { Log("Adpopcorn.setAdpopcornOfferwallEventListener"); }
			public static void openOfferwall() { Log("Adpopcorn.openOfferwall"); }
		}

		public static class Adbrix
		{
			public static void firstTimeExperience(string name) { Log("Adbrix.firstTimeExperience " + name); }
		}
	}
}
