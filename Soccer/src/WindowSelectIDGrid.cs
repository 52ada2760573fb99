/*
 * Holds account rows for WindowSelectID and turns them into NGUI grid items. The window calls
 * ListClear, then ListAdd once per row, then InitItem. InitItem clones the item prefab under this
 * grid, names each clone by userid, fills its labels, wires its ok_button click to the window's
 * onClick_item, and finally repositions the grid. ClearItem destroys every child and resets the
 * parent scroll view.
 */
using System.Collections;
using UnityEngine;

public class WindowSelectIDGrid : MonoBehaviour
{
  /// <summary>
  /// An untyped list of SelectIDInfo; the foreach loops cast each entry back.
  /// </summary>
  ArrayList kList = new ArrayList ();

  public GameObject item = null;

  public WindowSelectID kWindow = null;

  // Use this for initialization
  void Start ()
  {
  }

  public void ListClear()
  {
    kList.Clear ();
  }

  public void ListAdd(int _id, string _userid, string _name, 
                      int level, int cash, int coin)
  {
    SelectIDInfo info = new SelectIDInfo ();
    info.id = _id;
    info.userid = _userid;
    info.name = _name;	
    info.level = level;
    info.cash = cash;
    info.coin = coin;

    kList.Add (info);
  }

  SelectIDInfo GetItem(int _id)
  {
    foreach (SelectIDInfo info in kList) 
    {
      if (info.id == _id)
      {
        return info;
      }
    }
    return null;
  }

  public void InitItem ()
  {
    foreach (SelectIDInfo info in kList) 
    {
      GameObject newItem = Instantiate (item, new UnityEngine.Vector3 (0, 0, 0), UnityEngine.Quaternion.identity) as GameObject;
      if (newItem != null) 
      {
        newItem.transform.parent = transform;
        newItem.transform.localScale = new UnityEngine.Vector3 (1,1,1);	
        // The item name carries the userid that onClick_item later reads from the button's parent.
        newItem.name = info.userid.ToString ();

        UILabel lbname = CGame.Instance.GetChildObj (newItem, "name_label").GetComponent<UILabel> ();
        lbname.text = info.name;

        UILabel lblevel = CGame.Instance.GetChildObj (newItem, "level_label").GetComponent<UILabel> ();
        lblevel.text = "Lv." + info.level;

        UILabel lbcash = CGame.Instance.GetChildObj (newItem, "cash_label").GetComponent<UILabel> ();
        lbcash.text = string.Empty + info.cash;

        UILabel lbcoin = CGame.Instance.GetChildObj (newItem, "coin_label").GetComponent<UILabel> ();
        lbcoin.text = string.Empty + info.coin;

        UIButton ui_button = CGame.Instance.GetChildObj (newItem, "ok_button").GetComponent<UIButton> ();		
        UIEventListener.Get (ui_button.gameObject).onClick += kWindow.onClick_item;
      }
    }
    // Reposition lays out the new children once all of them are parented.
    GetComponent<UIGrid> ().Reposition ();
  }

  public void ClearItem()
  {
    UIGrid grid = GetComponent<UIGrid> ();
    while (grid.transform.childCount > 0) NGUITools.Destroy(grid.transform.GetChild(0).gameObject);
    // The grid's parent object must hold a UIScrollView.
    UIScrollView sview = transform.parent.GetComponent<UIScrollView> ();
    sview.ResetPosition();
    sview.UpdatePosition ();
  }

  public void Reset_item (int _id)
  {
    // Finds a scene object named with the id's text and hides its ok button; if no such object
    // exists, nothing happens.
    GameObject obj = GameObject.Find (_id.ToString ());
    if (obj != null) 
    {
      UIButton bt = CGame.Instance.GetChildObj (obj, "ok_button").GetComponent<UIButton>();
      bt.gameObject.SetActive(false);
    }
  }
}
