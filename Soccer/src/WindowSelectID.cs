/*
 * Links a Facebook login to an account. Show reads the sns id and name from the parameter and asks
 * the server which accounts already use that id. If there are none, or the user declines the
 * prompt, Success stores the social identity, saves it, tells the server, fetches the profile
 * image and closes. If the user accepts, the grid lists the accounts. Picking one sends a recover
 * request with the signcode from the first response, and on success the returned credentials are
 * saved and the app quits.
 */
using System;
using UnityEngine;

public class WindowSelectID : CWindow
{
  public UILabel Notice_label;

  public WindowSelectIDGrid kGrid = null;

  string sns_type = string.Empty;
  string sns_id = string.Empty;
  string sns_name = string.Empty;

  string signcode = string.Empty;

  public override void Show (GameObject _root, Action<string> _callback, string _param = "")
  {
    base.Show (_root, _callback, _param);

    // The parameter must be "id#name" with at least one '#', because index 1 is read.
    string[] _list = _param.Split ("#"[0]);
    sns_id = _list [0];
    sns_name = _list [1];

    sns_type = "facebook";

    rq_user_getsnsids (sns_type, sns_id);
  }

  public void OnClose()
  {
    if (callback_func != null) 
    {
      callback_func ("1");
    }
    
    kGrid.ClearItem ();
    
    NGUITools.Destroy (gameObject);
  }

  public void onClick_item (GameObject _obj)
  {
    CGameSnd.instance.PlaySound (eSound.button);
    print (_obj.transform.parent.name);

    // The clicked button's parent is the grid item, which InitItem named after its userid.
    string _id = _obj.transform.parent.name;
    //login:snsrecover
    rq_user_snsrecover(signcode, _id, sns_type, sns_id);
  }

  //////////////////////
  //user:getsnsids
  public void rq_user_getsnsids (string _type, string _id)
  {
    Debug.Log ("rq_user_getsnsids " + _type + " " + _id);

    JSONObject jsonrq = new JSONObject ();
    jsonrq.AddField ("type", _type);
    jsonrq.AddField ("id", _id);

    CServer.instance.Rq_Packet ("user:getsnsids:req", jsonrq, "user:getsnsids:res", on_user_getsnsids);
  }

  public void on_user_getsnsids (JSONObject json)
  {
    Debug.Log ("user:getsnsids:res " + json.ToString ());

    //at:
    json.GetField (ref signcode, "at");

    JSONObject jo = json.GetField ("list");
    int count = jo.list.Count;

    if (count <= 0) 
    {
      Success();
    }
    else 
    {				
      // An answer of "0" means the user wants to choose an existing account; any other answer
      // links the id to the current account through Success.
      CGame.Instance.Show_Confirm("Notice", CGame.Instance.GetText(40008), (string rt) => 
                                  {
        if (rt == "0")
        {						
          // on ok
          kGrid.ListClear();

          for (int i = 0; i < count; i++) 
          {
            JSONObject jj = jo.list[i];

            string userid = string.Empty;
            jj.GetField (ref userid, "userid");

            // nickname starts as the userid and stays that way if the row has no nickname field.
            string nickname = userid;
            jj.GetField (ref nickname, "nickname");

            int level = 0;
            jj.GetField (ref level, "level");

            int cash = 0;
            jj.GetField (ref cash, "cash");

            int coin = 0;
            jj.GetField (ref coin, "coin");
            kGrid.ListAdd (i, userid, nickname, level, cash, coin);
          }

          kGrid.InitItem();
        }
        else 
        {
          Success();
        }
      });
    }
  }

  void Success()
  {
    CGame.Instance.kDef.kMyInfo.social_id = sns_id;
    CGame.Instance.kDef.kMyInfo.social_type = sns_type;

    CGame.Instance.kDef.kMyInfo.nickname = sns_name;		
    CGame.Instance.kDef.Database_save ();

    CServer.instance.rq_user_setsns (sns_type, sns_id, sns_name);

    // The image arrives through a callback; a null texture leaves the previous social image in
    // place.
    CGame.Instance.kMyFacebook.ProfileImage(CGame.Instance.kDef.kMyInfo.social_id, (Texture2D tex) => {
      if (tex != null)
      {
        CGame.Instance.kDef.kMyInfo.social_image = tex;
      }});

    // OnClose reports "1" to the caller, clears the grid and destroys the window.
    OnClose ();
  }

  //login:snsrecover
  public void rq_user_snsrecover (string _at, string _userid, string _snstype, string _snsid)
  {
    JSONObject jsonrq = new JSONObject ();
    jsonrq.AddField ("at", _at);
    jsonrq.AddField ("userid", _userid);
    jsonrq.AddField ("snstype", _snstype);
    jsonrq.AddField ("snsid", _snsid);

    CServer.instance.Rq_Packet ("user:snsrecover:req", jsonrq, "user:snsrecover:res", on_user_snsrecover);
  }

  public void on_user_snsrecover (JSONObject json)
  {
    int code = -1;
    json.GetField (ref code, "code");

    Debug.Log ("user:snsrecover:res code " + code);

    // Only code 0 takes effect; any other code is just logged.
    if (code == 0) 
    {
      string id = string.Empty;
      json.GetField (ref id, "userid");
      CGame.Instance.kDef.sUserID = id;

      // The same local string is reused to read the password.
      json.GetField (ref id, "passwd");
      CGame.Instance.kDef.sUserPW = id;

      CGame.Instance.kDef.Database_save ();

      CGame.Instance.Show_Notice(CGame.Instance.GetText(40009), (string rt) => 
                                 {
        if (rt == "0")
        {
          // Confirming the notice quits the application after the recovered credentials have been
          // saved.
          Application.Quit();
        }
      });
    }
  }
}

/// <summary>
/// One account row from the getsnsids list; id is the row's position in that list.
/// </summary>
public class SelectIDInfo
{
  public int id;

  public string userid = string.Empty;
  public string name = string.Empty;

  public int level;
  public int cash;
  public int coin;
}
