/*
 * Base for popup windows: Show stores the root and callback, plays the open sound and sets the
 * active flag; Close plays the close sound and clears it.
 */
using UnityEngine;

public class CWindow : MonoBehaviour
{
	public System.Action<string> callback_func;
	WINDOW_TYPE m_Type = WINDOW_TYPE.None;
	GameObject m_Root;
	bool m_Active = false;

	public virtual void Show(GameObject _root, System.Action<string> _callback, string _param="")
	{
		m_Root = _root;
		callback_func = _callback;

		CGameSnd.instance.PlaySound(eSound.popupon);
		m_Active = true;
	}

	public virtual void Close()
	{
		CGameSnd.instance.PlaySound(eSound.popupoff);
		m_Active = false;
	}

	public bool IsActive()
	{
		return m_Active;
	}
}
