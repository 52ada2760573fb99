/*
 * Level-up popup that plays the level-up sound on Show and closes itself after 2 s by invoking
 * OnClose by name, reporting "1" to the callback.
 */
using UnityEngine;

public class WindowLevelup : CWindow 
{
	public UILabel m_level_label;
	public UITexture m_rank_texture;

	public override void Show (GameObject _root, System.Action<string> _callback, string _param="")
	{
		base.Show(_root, _callback, _param);

		CGameSnd.instance.PlaySound(eSound.levelup);

		Invoke("OnClose", 2);		
	}

	public void OnClose()
	{
		base.Close();

		if (callback_func != null)
			callback_func.Invoke("1");

		NGUITools.Destroy(gameObject);
	}
}
