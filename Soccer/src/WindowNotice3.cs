/*
 * Shows a timed notice: sets the text, places it at the given local position on a panel at depth
 * 30, and destroys itself after a delay clamped to 5–120 seconds.
 */
using UnityEngine;
using System.Collections;

public class WindowNotice3 : CWindow
{
	public UILabel m_Text;

	public WindowNotice3()
	{
	}

	public void Show(string _text, float _time, Vector3 pos, System.Action<string> _callback)
	{
		base.Show (null, _callback, string.Empty);
		m_Text.text = _text;

		// Example: a time of 2 becomes 5, and 300 becomes 120.
		if (_time < 5) {
			_time = 5;
		}
		if (_time > 120) {
			_time = 120;
		}
		transform.localPosition = pos;

		UIPanel pans = GetComponent<UIPanel> ();
		pans.depth = 30;

		StartCoroutine(CloseAfter(_time));
	}

	IEnumerator CloseAfter(float _time){
		yield return new WaitForSeconds (_time);
		NGUITools.Destroy (gameObject);
	}
}
