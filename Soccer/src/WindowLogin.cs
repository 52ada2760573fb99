/*
 * Login window with ID and password inputs; Show forwards to CWindow, and Start logs "Login" and
 * empties both input labels.
 */
using UnityEngine;

public class WindowLogin : CWindow
{
	public UIInput m_ID_input;
	public UIInput m_PW_input;

	public override void Show(GameObject _root, System.Action<string> _callback, string _param="")
	{
		base.Show(_root, _callback, _param);
	}

	void Start ()
	{
		print("Login");

		m_ID_input.label.text = string.Empty;
		m_PW_input.label.text = string.Empty;
	}

	public void OnCancel()
	{
	}

	public void OnOk()
	{
	}
}
