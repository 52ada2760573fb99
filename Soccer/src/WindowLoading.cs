/*
 * Loading window whose Show only forwards the root, callback and parameter to CWindow.
 */
using UnityEngine;

public class WindowLoading : CWindow 
{
	public override void Show (GameObject _root, System.Action<string> _callback, string _param="")
	{
		base.Show(_root, _callback, _param);
	}

	// Use this for initialization
	void Start ()
	{
	}

	public void OnCancel()
	{
	}

	public void OnOk()
	{
	}
}
