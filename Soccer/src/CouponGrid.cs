/*
 * Keeps parsed coupon entries in a slot array and turns them into row objects under this NGUI
 * grid. Coupon calls ListClear, then ListAdd for each coupon, then InitItem. InitItem instantiates
 * the item prefab for each slot with a non-zero id, fills its number and expiry labels, and
 * repositions the grid. ClearItem destroys every row and resets the parent scroll view.
 */
using UnityEngine;

public class CouponGrid : MonoBehaviour {
  public GameObject item;
  public Coupon kCoupon;

  /// <summary>
  /// 10 slots to start; ListAdd adds one for each item past them. id 0 marks an empty slot, which is
  /// why ListAdd stores index + 1.
  /// </summary>
  private CouponInfo[] kList = new CouponInfo[10];
  
	// Use this for initialization
	void Start () {
		// ListClear and ListAdd write into these objects, so they need Start to have run first.
		for (int i = 0; i < kList.Length; i++) {
      kList[i] = new CouponInfo();
    }

  }

  public void ListClear() {
    for (int i = 0; i < kList.Length; i++) {
      kList[i].id = 0;
      kList[i].num = string.Empty;
      kList[i].expire = 0;
    }
  }
  public void ListAdd(int i, string num, int expire) {
    if (i >= kList.Length) {
      // Array.Resize keeps existing entries. With i = 10 the array grows from 10 to 11, and slot
      // 10 gets a fresh CouponInfo with id 11.
      System.Array.Resize(ref kList, i + 1);
      kList[i] = new CouponInfo();
    }
    kList[i].id = i + 1;
    kList[i].num = num;
    kList[i].expire = expire;
  }

  public void InitItem() {
    for (int i = 0; i < kList.Length; i++) {
      if (kList[i].id == 0) {
        continue;
      }

      CouponInfo info = kList[i];

      GameObject obj = Instantiate(item , new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
      if (obj != null) {
        obj.transform.parent = transform;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        obj.transform.name = info.num.ToString();

        // num_label
        UILabel num_label = CGame.Instance.GetChildObj(obj, "num_label").GetComponent<UILabel>();
        num_label.text = info.num;

        // expire_label
        string date = CGame.Instance.kTime.GetTimeFromRemain(info.expire);
        // The label shows text 10022, a colon, and the time string that kTime builds from the
        // expire value.
        UILabel label = CGame.Instance.GetChildObj(obj, "expire_label").GetComponent<UILabel>();
        label.text = CGame.Instance.GetText(10022) + ": " + date;
      }
    }

    // Lays out the newly parented rows. Without it they all stay at the origin they were created
    // at.
    GetComponent<UIGrid>().Reposition();
  }
  public void Reset_item(int _id) {
    GameObject obj = GameObject.Find(_id.ToString());
    if (obj != null) {
    }
  }

  public void ClearItem() {
    UIGrid grid = gameObject.GetComponent<UIGrid>();
    // Always removes child 0. The loop ends only because childCount drops by one on each destroy.
    while (0 < grid.transform.childCount) {
        NGUITools.Destroy(grid.transform.GetChild(0).gameObject);
    }

    // Expects the UIScrollView on the grid's direct parent, and scrolls back to the start after
    // the rows are gone.
    UIScrollView pc = gameObject.transform.parent.GetComponent<UIScrollView>();
    pc.ResetPosition();
    pc.UpdatePosition();
  }


}
