/*
 * Collects a nickname, checks it locally for length and allowed characters, then sends it to the
 * server for registration. When the server returns code 0, the nickname is stored and saved, the
 * callback receives "0" and the window destroys itself. Any rejection, local or from the server,
 * clears the input and shows the same notice text.
 */
using UnityEngine;

public class WindowNickname : CWindow
{
	public UIInput Name_input;
	public GameObject OK_button;
	public UILabel Notice_label;
	public UILabel top_title_label;

    public override void Show(GameObject _root, System.Action<string> _callback, string _param = "")
    {
        base.Show(_root, _callback, _param);

        Notice_label.text = CGame.Instance.GetText(20020);
        top_title_label.text = CGame.Instance.GetText(20022);
    }

	void Awake()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	bool IsNameOk()
    {
        // Both limits are inclusive, so a name may have 4 to 16 UTF-16 chars: "abc" fails and
        // "abcd" passes.
        if (Name_input.label.text.Length < 4)
            return false;

		if(Name_input.label.text.Length > 16)
			return false;

		if(IsValidName_nick(Name_input.label.text)==false)
			return false;

		return true;
	
	}

	/// <summary>
	/// Rejects every ASCII character that is not a digit or a letter, because the four ranges cover
	/// controls, space and the punctuation around the digit and letter blocks. For example, "ab_1"
	/// fails on '_' (0x5F) while "ab12" passes; characters above 0x7F are not checked.
	/// </summary>
	bool IsValidName_nick(string _nick){
		for(int i=0;i<_nick.Length;i++){
			if(_nick[i]>='\x00' && _nick[i]<='\x2f')
				return false;
			if(_nick[i]>='\x3a' && _nick[i]<='\x40')
				return false;
			if(_nick[i]>='\x5b' && _nick[i]<='\x60')
				return false;
			if(_nick[i]>='\x7b' && _nick[i]<='\x7f')
				return false;
		}

		return true;
	}

	public void OnOk_nickname(GameObject _obj){
		print("OnOk_nickname");
		// Cleared first so an old message does not stay on screen once validation passes and the
		// request goes out.
		Notice_label.text = string.Empty; 
        if(IsNameOk() == false)
        {
            Name_input.label.text = string.Empty;
            Notice_label.text = CGame.Instance.GetText(20019);
            return;
        }

        // The window stays open until the reply reaches on_user_regplayerid.
        rq_user_regplayerid(Name_input.label.text);

    }

    public void rq_user_checkregplayerid(string _id)
    {
        JSONObject _sendjson = new JSONObject();
        _sendjson.AddField("userid", _id);
        CServer.instance.Rq_Packet("user:checkregplayerid:req", _sendjson, "user:checkregplayerid:res", on_user_checkregplayerid);

    }

	public void on_user_checkregplayerid(JSONObject json){
		Debug.Log("user:checkregplayerid:res " + json.ToString());
		
		int _code = -1;
		json.GetField(ref _code,"code");
		if(_code == 0){         
		 
		}

	}
	
	public void rq_user_regplayerid(string _nick)
	{
		JSONObject _sendjson = new JSONObject(); 
		_sendjson.AddField("nickname", _nick);
		CServer.instance.Rq_Packet("user:regplayerid:req",_sendjson, "user:regplayerid:res",on_user_regplayerid);
	}

	public void on_user_regplayerid(JSONObject json)
	{
		Debug.Log("user:regplayerid:res " + json.ToString());
		
		// Starts at -1 so only a response that supplies code 0 counts as success.
		int _code = -1;
		json.GetField(ref _code,"code");
		if(_code == 0)
		{
			// The label is read again when the reply arrives, so the saved nickname is whatever
			// the label shows at that moment.
			CGame.Instance.kDef.kMyInfo.nickname = Name_input.label.text;
			CGame.Instance.kDef.Database_save();
			if(callback_func != null)
				callback_func("0");
            NGUITools.Destroy(gameObject);
		}
		else{

			print("Error : user:regplayerid:res : " + _code);
			Name_input.label.text = string.Empty;
			Notice_label.text = CGame.Instance.GetText(20019);
		}


	}

}
