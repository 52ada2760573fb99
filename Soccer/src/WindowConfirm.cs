/*
 * Yes/no dialog: Show sets the title, the text and the button labels looked up through GetText.
 * Each button passes its choice to the callback as "0" for yes, "1" for no or "2" for close, then
 * destroys the window.
 */
using UnityEngine;

public class WindowConfirm : CWindow
{
	public UILabel m_title_label;
	public UILabel m_text_label;

	public UILabel m_yes_label;
	public UILabel m_no_label;

	public void Show(string _title, string _text, System.Action<string> _callback)
	{
		// No root object is passed to the base Show.
		base.Show(null, _callback);

		m_title_label.text = _title;
		m_text_label.text = _text;

		// depth 설정
		UIPanel panel = GetComponent<UIPanel>();
		panel.depth = 20;

		// lang
		m_yes_label.text = CGame.Instance.GetText(10006);
		m_no_label.text = CGame.Instance.GetText(10007);
	}

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void OnClose()
	{
		base.Close();

		if (callback_func != null)
			callback_func.Invoke("2");

		NGUITools.Destroy(gameObject);
	}

	public void OnYes()
	{
		if (callback_func != null)
			callback_func.Invoke("0");

		NGUITools.Destroy(gameObject);
	}

	public void OnNo()
	{
		if (callback_func != null)
			callback_func.Invoke("1");

		NGUITools.Destroy(gameObject);
	}
}
