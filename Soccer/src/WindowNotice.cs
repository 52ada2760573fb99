/*
 * Shows a message with an OK button and reports the user's choice through the callback: "0" for
 * OK, "1" for close. After either choice the window destroys itself.
 */
using UnityEngine;

public class WindowNotice : CWindow
{
    public UILabel m_Text;

    public UILabel m_ok_label;

    public override void Show(GameObject _root, System.Action<string> _callback, string _param = "")
    {
        base.Show(_root, _callback, _param);

        m_ok_label.text = CGame.Instance.GetText(10004);
    }

    public void Show(string _text, System.Action<string> _callback)
    {
        base.Show(null, _callback);
        m_Text.text = _text;
        UIPanel _panel = GetComponent<UIPanel>();
        // Depth 20 draws this panel above panels with lower depth.
        _panel.depth = 20;

    }

    public void OnClose()
    {
        // Only the close path calls Close before the callback; OnOk skips it.
        Close();
        if (callback_func != null)
            callback_func("1");
        NGUITools.Destroy(gameObject);
    }

    public void OnOk()
    {
        if (callback_func != null)
            callback_func("0");
        NGUITools.Destroy(gameObject);
    }
}
