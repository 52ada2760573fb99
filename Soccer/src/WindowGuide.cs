/*
 * Seven-page guide window. Show loads every label's text by number through GetText and opens page
 * 1. Prev and next step through the pages, and OK or close report "0" or "1" to the callback
 * before the window is destroyed.
 */
using UnityEngine;

public class WindowGuide : CWindow
{
	public GameObject next_btn;
	public GameObject prev_btn;
	public GameObject page_1;
	public GameObject page_2;
	public GameObject page_3;
	public GameObject page_4;
	public GameObject page_5;
	public GameObject page_6;
	public GameObject page_7;

	public UILabel label_0_1;
	public UILabel label_1_1;
	public UILabel label_2_1;
	public UILabel label_2_2;
	public UILabel label_2_3;
	public UILabel label_3_1;
	public UILabel label_3_2;
	public UILabel label_3_3;
	public UILabel label_4_1;
	public UILabel label_4_2;
	public UILabel label_4_3;
	public UILabel label_5_1;
	public UILabel label_5_2;
	public UILabel label_5_3;
	public UILabel label_5_4;
	public UILabel label_6_1;
	public UILabel label_6_2;
	public UILabel label_6_3;
	public UILabel label_6_4;
	public UILabel label_7_1;
	public UILabel label_7_2;
	public UILabel label_7_3;
	public UILabel label_7_4;

	/// <summary>
	/// Ranges from 1 to Page_max; Page_set shows only the page object matching this value.
	/// </summary>
	int Page_cur = 1;
	/// <summary>
	/// Must match the seven page objects and switch cases; a larger value with no matching case
	/// would show no page.
	/// </summary>
	int Page_max = 7;

	public override void Show(GameObject _root, System.Action<string> _callback, string _param="")
	{
		base.Show(_root, _callback, _param);
		
		// depth 설정
		UIPanel panel = GetComponent<UIPanel>();
		panel.depth = 15;

		// lang
		label_0_1.text = CGame.Instance.GetText(22000);
		label_1_1.text = CGame.Instance.GetText(22001);
		label_2_1.text = CGame.Instance.GetText(22002);
		label_2_2.text = CGame.Instance.GetText(22003);
		label_2_3.text = CGame.Instance.GetText(22004);
		label_3_1.text = CGame.Instance.GetText(22005);
		label_3_2.text = CGame.Instance.GetText(22006);
		label_3_3.text = CGame.Instance.GetText(22007);
		// Pages 3 and 4 share their first text, and pages 5 and 6 share their first two.
		label_4_1.text = CGame.Instance.GetText(22005);
		label_4_2.text = CGame.Instance.GetText(22008);
		label_4_3.text = CGame.Instance.GetText(22009);
		label_5_1.text = CGame.Instance.GetText(22010);
		label_5_2.text = CGame.Instance.GetText(22011);
		label_5_3.text = CGame.Instance.GetText(22012);
		label_5_4.text = CGame.Instance.GetText(22013);
		label_6_1.text = CGame.Instance.GetText(22010);
		label_6_2.text = CGame.Instance.GetText(22011);
		label_6_3.text = CGame.Instance.GetText(22014);
		label_6_4.text = CGame.Instance.GetText(22015);
		label_7_1.text = CGame.Instance.GetText(22016);
		label_7_2.text = CGame.Instance.GetText(22017);
		label_7_3.text = CGame.Instance.GetText(22018);
		label_7_4.text = CGame.Instance.GetText(22019);

		Page_cur = 1;
		Page_set();
	}
	
	public void OnClose()
	{
		base.Close();

		if (callback_func != null)
			callback_func.Invoke("1");

		NGUITools.Destroy(gameObject);
	}

	/// <summary>
	/// On page 1 the page stays at 1, and the back button is already hidden there.
	/// </summary>
	public void OnPrev()
	{
		Page_cur--;
		
		if (Page_cur < 1)
			Page_cur = 1;
		
		Page_set();
	}
	
	/// <summary>
	/// From page 7, the value steps to 8 and is clamped back to 7.
	/// </summary>
	public void OnNext()
	{
		Page_cur++;
		
		if (Page_cur > Page_max)
			Page_cur = Page_max;
		
		Page_set();	
	}

	public void OnOK()
	{
		base.Close();

		if (callback_func != null)
			callback_func.Invoke("0");
		
		NGUITools.Destroy(gameObject);
	}	

	/// <summary>
	/// Hides every page and then shows the current one, so exactly one page is visible for values 1
	/// to 7.
	/// </summary>
	void Page_set()
	{
		prev_btn.SetActive(true);
		next_btn.SetActive(true);

		if (Page_cur == 1)
			prev_btn.SetActive(false);

		if (Page_cur == Page_max)
			next_btn.SetActive(false);

		page_1.SetActive(false);
		page_2.SetActive(false);
		page_3.SetActive(false);
		page_4.SetActive(false);
		page_5.SetActive(false);
		page_6.SetActive(false);
		page_7.SetActive(false);

		switch (Page_cur)
		{
		case 1:
			page_1.SetActive(true);
			break;
		case 2:
			page_2.SetActive(true);
			break;
		case 3:
			page_3.SetActive(true);
			break;
		case 4:
			page_4.SetActive(true);
			break;
		case 5:
			page_5.SetActive(true);
			break;
		case 6:
			page_6.SetActive(true);
			break;
		case 7:
			page_7.SetActive(true);
			break;
		}
	}
}
