/*
 * Shows the coupon window. Show activates it, sets the title and asks the server for the coupon
 * list. The reply handler refills CouponGrid through ListClear, then ListAdd for each coupon, then
 * InitItem, which builds the rows. Close destroys the rows and hides the window.
 */
using System;
using UnityEngine;

public class Coupon : MonoBehaviour {
  public SceneLobby kLobby;
  public CouponGrid kCouponGrid;

  public UILabel top_title_label;

	// Use this for initialization
	void Start () {
    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  public void Show() {
    gameObject.SetActive(true);

    top_title_label.text = CGame.Instance.GetText(10020);

    rq_coupon_list();
  }

  public void Close() {
    kCouponGrid.ClearItem();
    gameObject.SetActive(false);
  }

  //// rq_coupon_list
  // 쿠폰 목록 확인
  // 클라 -> 서버: coupon:list:req
  // 서버 -> 클라: coupon:list:res
  public void rq_coupon_list() {
    Debug.Log("rq_coupon_list");
    // Sends no payload. The reply arrives later through on_coupon_list.
    CServer.instance.Rq_Packet("coupon:list:req", null, "coupon:list:res", on_coupon_list);
  }

  public void on_coupon_list(JSONObject json) {
    Debug.Log("coupon:list:res " + json.ToString());
    string val = string.Empty;

    // Zeroes slots left from an earlier reply, so InitItem skips them.
    kCouponGrid.ListClear();

    JSONObject items = json.GetField("items");
    int count = items.list.Count;
    for (int i = 0; i < count; i++) {
      JSONObject item_json = items.list[i];
      item_json.GetField(ref val, "num", null);
      string num = val;
      item_json.GetField(ref val, "expire", null);
      int expire = Convert.ToInt32(val);

      // Slot i gets id i + 1, so the first coupon is id 1 and never looks empty.
      kCouponGrid.ListAdd(i, num, expire);
    }

    kCouponGrid.InitItem();
  }
  
}
