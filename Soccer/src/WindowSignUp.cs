/*
 * Registers a new account. Start clears the three inputs. OnConfirmID asks the server whether the
 * typed id is free and clears the id field on any non-zero code. OnOk requires the two passwords
 * to match and then sends a registration request. On code 0, the returned userid and skey replace
 * the stored credentials if they are non-empty, the callback gets "0", and the window is
 * destroyed; other codes go to the callback as text and the window stays open. OnCancel reports
 * "-1".
 */
using System;
using UnityEngine;

public class WindowSignUp : CWindow
{
  public UIInput m_ID_input;
  public UIInput m_PW_input;
  public UIInput m_PW2_input;

  public override void Show (GameObject _root, Action<string> _callback, string _param = "")
  {
    base.Show (_root, _callback, _param);
  }

  // Use this for initialization
  void Start ()
  {	
    Debug.Log ("SignUp");
    m_ID_input.label.text = string.Empty;
    m_PW_input.label.text = string.Empty;
    m_PW2_input.label.text = string.Empty;
  }

  public void OnConfirmID()
  {
    rq_user_checkregaccount (m_ID_input.label.text);
  }

  public void OnCancel ()
  {			
    if (callback_func != null) 
    {
      callback_func ("-1");
    }

    NGUITools.Destroy (gameObject);
  }

  public void OnOk()
  {			
    // When the passwords differ, the mismatch is only logged and no request is sent.
    if (m_PW_input.label.text.CompareTo (m_PW2_input.label.text) != 0)
    {
      Debug.Log("no same pw");
      return;
    }		

    // The auto flag is always sent as 0 from this form.
    rq_user_reg_account (m_ID_input.label.text, m_PW_input.label.text, 0);
  }	

  ////////////////////////////////////////
  //user:checkregaccount
  public void rq_user_checkregaccount (string _id)
  {
    JSONObject jsonrq = new JSONObject ();
    jsonrq.AddField ("userid", _id);

    CServer.instance.Rq_Packet ("user:checkregaccount:req", jsonrq, "user:checkregaccount:res", on_user_checkregaccount);
  }

  public void on_user_checkregaccount (JSONObject json)
  {
    Debug.Log ("user:checkregaccount:res " + json.ToString ());

    int code = -1;
    json.GetField (ref code, "code");

    if (code == 0)
    {
    }
    else
    {
      m_ID_input.label.text = string.Empty;
    }
  }

  //user:regaccount
  public void rq_user_reg_account (string _id, string _pw, int _auto)
  {
    JSONObject jsonrq = new JSONObject ();
    jsonrq.AddField ("userid", _id);
    jsonrq.AddField ("passwd", _pw);
    jsonrq.AddField ("auto", _auto);

    CServer.instance.Rq_Packet ("user:regaccount:req", jsonrq, "user:regaccount:res", on_user_reg_account);
  }

  public void on_user_reg_account (JSONObject json)
  {
    int code = -1;
    json.GetField (ref code, "code");

    Debug.Log ("user:regaccount:res code " + code);

    if (code == 0) 
    {
      string id = string.Empty;
      json.GetField (ref id, "userid");	

      // Empty values keep the credentials already stored.
      if (id != string.Empty) {
        CGame.Instance.kDef.sUserID = id;
      }

      // The same local string is reused to read the skey, which is stored as the password.
      json.GetField(ref id, "skey");

      if (id != string.Empty) {
        CGame.Instance.kDef.sUserPW = id;
      }

      if (callback_func != null) 
      {
        callback_func ("0");
      }

      NGUITools.Destroy (gameObject);
    }
    else
    {			
      if (callback_func != null) 
      {
        // Passes the server's code as text and leaves the window open.
        callback_func (code.ToString());
      }
    }
  }
}
