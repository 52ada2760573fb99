/*
 * Shows a short message at a given local position, above panels with lower depth, and destroys
 * itself after a fixed delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowNotice2 : CWindow
{
    public UILabel m_Text;
	public void Show(string _text, Vector3 pos, System.Action<string> _callback)
    {
        base.Show(null, _callback);
        m_Text.text = _text;
        transform.localPosition = pos;
        UIPanel _panel = GetComponent<UIPanel>();
        _panel.depth = 20;

        StartCoroutine(CloseAfter());
    }

    IEnumerator CloseAfter()
    {
        // WaitForSeconds uses scaled time, so a lower Time.timeScale delays the close.
        yield return new WaitForSeconds(3.5f);
        NGUITools.Destroy(gameObject);
    }
}
