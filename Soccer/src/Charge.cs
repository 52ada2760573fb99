/*
 * Fills a charge panel's labels from CGame's text table and shows a video button that reads as
 * ready or as a countdown to kDef.RewardVideoTime. Update refreshes that label and bVideoActive
 * every frame while the panel is active.
 */
using UnityEngine;

public class Charge : MonoBehaviour {
	public SceneLobby kLobby;

	public UILabel top_title_label;
	public UILabel shop_btn_label;

	public UIButton offer_btn;
	public UILabel offer_btn_label;
	public UILabel view1_1_btn_label;
	public UILabel view1_2_btn_label;
	public UILabel view1_3_btn_label;
	bool bVideoActive;

	void Start () {
		
	}

	public void Show() {
		gameObject.SetActive(true);

		top_title_label.text = CGame.Instance.GetText(40001);
		shop_btn_label.text = CGame.Instance.GetText(40002);
		offer_btn_label.text = CGame.Instance.GetText(40003);
		view1_1_btn_label.text = CGame.Instance.GetText(40004);

		// Ready once the stored reward time is now or in the past; otherwise the label shows the
		// remaining time.
		if( (CGame.Instance.kDef.RewardVideoTime - System.DateTime.Now).TotalSeconds <= 0 ) {
			view1_3_btn_label.text = CGame.Instance.GetText(40005);
			bVideoActive = true;
		}
		else {
			view1_3_btn_label.text = CGame.Instance.kTime.GetRemainTime(CGame.Instance.kDef.RewardVideoTime);
			bVideoActive = false;
		}
	}

	void Update () {
		if( (CGame.Instance.kDef.RewardVideoTime - System.DateTime.Now).TotalSeconds <= 0 ) {
			view1_3_btn_label.text = CGame.Instance.GetText(40005);
			bVideoActive = true;
		}
		else {
			view1_3_btn_label.text = CGame.Instance.kTime.GetRemainTime(CGame.Instance.kDef.RewardVideoTime);
			bVideoActive = false;
		}
	}

	public void Close() {
		gameObject.SetActive(false);
	}

	public void onClick_shop_button() {
		// Closes this panel before opening the shop with argument 1.
		Close();
		kLobby.kShop.Show(1);
	}

	public void onClick_offer_button() {
		
	}

	public void onClick_view1_button() {
		// Retry slot 6 throttles taps; the 1.5 s delay is set before the availability check, so a
		// tap while unavailable still blocks the next 1.5 s.
		if (CGame.Instance.kTime.RetryDelay_is(6) ){
			return;
		}
		CGame.Instance.kTime.RetryDelay_set( 6, 1.5f );
		if(bVideoActive == false) return;

		// The next allowed time is pushed 300 s ahead and saved before the video is shown.
		CGame.Instance.kDef.RewardVideoTime = System.DateTime.Now.AddSeconds(300);
		CGame.Instance.kDef.Database_save();

		CGame.Instance.kMySupersonic.eventname = "video1";
		CGame.Instance.kMySupersonic.ShowRewardedVideo();
	}

	public void onClick_view2_button() {
	}
}
