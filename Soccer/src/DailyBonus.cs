/*
 * Fills the daily bonus popup's title and comment with localized texts and its item label with the
 * given comment, then activates it. Close hides it again. The item label is looked up by child
 * name on each Show.
 */
using UnityEngine;

public class DailyBonus : MonoBehaviour {
  public UILabel top_title_label;
  public UILabel top_comment_label;

	// Use this for initialization
	void Start () {
    
	}

  public void Show(int item_code, string _item_comment) {
    top_title_label.text = CGame.Instance.GetText(10018);
    top_comment_label.text = CGame.Instance.GetText(20016);

    UILabel label = CGame.Instance.GetChildObj(gameObject, "item_label").GetComponent<UILabel>();
    label.text = _item_comment;

    gameObject.SetActive(true);
  }

  public void Close() {
    gameObject.SetActive(false);
  }
}
