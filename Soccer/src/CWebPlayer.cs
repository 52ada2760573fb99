/*
 * Links the hosting web page with the game. CallWebPage calls a JavaScript function on the page,
 * and UnityFunction receives an "id:token" string from the page, stores both parts in CGame and
 * logs in with them.
 */
using UnityEngine;

public class CWebPlayer : MonoBehaviour {

	private static CWebPlayer s_instance = null;
	public static CWebPlayer instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(CWebPlayer)) as CWebPlayer;
			}
			return s_instance;
		}
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.W))
		{
		}
	}

	public void CallWebPage()
	{
		// 자바스크립트쪽 함수 호출
		Application.ExternalCall("SaySomethingToUnity",string.Empty);
	}

	public void UnityFunction(string _param)
	{
		Debug.Log("UnityFunction : " + _param);

		string[] Items = _param.Split(":"[0]);
		int idx = 0;
		CGame.Instance.sMarket_id = Items[idx++];
		CGame.Instance.sMarket_token = Items[idx++];

		CServer.instance.rq_user_login_req(CGame.Instance.sMarket_id, CGame.Instance.sMarket_token);
	}
}
