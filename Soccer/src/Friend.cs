/*
 * Friend panel for sending presents to Facebook friends. Show fetches the friend list, then asks
 * the server which friends were already given a present and marks them with reward "ok". The
 * marked list is copied into FriendGrid, which builds the rows. A row click sends a present
 * request, and a reply with code 0 hides that row's button. send_snsid carries the clicked id from
 * the request to its reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Friend : MonoBehaviour {

    public FriendGrid kGrid;

    public SceneLobby kLobby;
    
    public UILabel top_title_label;
    public UILabel top_text_label;
    public UILabel invite_label;

    private ArrayList kFriendList = new ArrayList();

    /// <summary>
    /// Shared between onClick_item and on_sns_presentfriend; a second click before the first reply
    /// arrives replaces it, so the reply then updates the later row.
    /// </summary>
    private string send_snsid = string.Empty;

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {

    }
    
    public void Show()
    {
        // Without a social id the panel is not opened and no request is made.
        if (CGame.Instance.kDef.kMyInfo.social_id == string.Empty) return;

        gameObject.SetActive(true);

        send_snsid = string.Empty;

        FB_friend_list();

        top_title_label.text = CGame.Instance.GetText(10016);
        top_text_label.text = string.Empty;
        invite_label.text = CGame.Instance.GetText(10026);
    }

    public void Close()
    {
        kGrid.ClearItem();

        gameObject.SetActive(false);
    }

    public void onClick_item(GameObject _obj)
    {
        CGameSnd.instance.PlaySound(eSound.button);
        // FriendGrid names each row after the friend's social id, so the parent's name is the id
        // to send.
        send_snsid = _obj.transform.parent.name;

        rq_sns_presentfriend(send_snsid);
    }

    public void onClick_invite(GameObject _obj)
    {
        CGameSnd.instance.PlaySound(eSound.button);
        CGame.Instance.kMyFacebook.GameRequest();
    }

    public void rq_sns_presentfriend(string _snsid)
    {
        JSONObject param = new JSONObject();
        param.AddField("friendsnsid", _snsid);

        CServer.instance.Rq_Packet("sns:presentfriend:req" , param , "sns:presentfriend:res"  , on_sns_presentfriend);
    }

    public void on_sns_presentfriend(JSONObject json)
    {
        Debug.Log("sns:presentfriend:res " + json.ToString());

        int _code = -1;
        // _code keeps -1 when the reply has no code field, which leads to the error notice.
        json.GetField(ref _code, "code");

        if (_code == 0)
        {
            CGameSnd.instance.PlaySound(eSound.get_item);

            kGrid.Reset_item(send_snsid);

            CGame.Instance.Show_Notice(CGame.Instance.GetText(20029));
        }
        else
        {
            CGame.Instance.Show_Notice("ERROR : " + _code, null);
        }
    }

    void FB_friend_list()
    {
        // A null result leaves kFriendList and the grid untouched. The server query is made only
        // after the list is rebuilt, so the reward marks land on the current friends.
        CGame.Instance.kMyFacebook.GetFriends(string.Empty, (result) =>
        {
            if (result == null)
            {
                return;
            }

            kFriendList.Clear();

            List<object> friendList = CGame.Instance.kMyFacebook.friendlist;

            if (friendList.Count > 0)
            {
                for (int i = 0; i < friendList.Count; i++)
                {
                    // Each entry is cast to a dictionary and its id and name to strings, so any
                    // other shape throws here.
                    Dictionary<string, object> dict = (Dictionary<string, object>)friendList[i];

                    FriendInfo info = new FriendInfo();
                    info.social_id = (string)dict["id"];
                    info.name = (string)dict["name"];

                    kFriendList.Add( info );
                }
            }

            rq_getpresentfriends();
        });
    }
    

    public void rq_getpresentfriends()
    {
        Debug.Log("sns:getpresentfriends:req ");
        CServer.instance.Rq_Packet("sns:getpresentfriends:req", null, "sns:getpresentfriends:res", on_getpresentfriends);
    }

    public void on_getpresentfriends(JSONObject json)
    {
        Debug.Log("sns:getpresentfriends:res " + json.ToString());
        // friends

        JSONObject list = json.GetField("friends");

        int cnt = list.list.Count;

        for (int i = 0; i < cnt; i++)
        {
            JSONObject item = list.list[i];

            string snsid = string.Empty;
            item.GetField(ref snsid, "snsid");

            // Every friend whose id matches gets reward "ok", which FriendGrid turns into a hidden
            // button; friends not named by the server keep their previous reward value.
            foreach (FriendInfo info in kFriendList)
            {
                if (info.social_id == snsid)
                {
                    info.reward = "ok";
                }
            }
        }

        kGrid.ListClear();

        foreach (FriendInfo _info in kFriendList)
        {
            kGrid.ListAdd(_info);
        }

        // InitItem adds rows without removing old ones; old rows are removed only when Close calls
        // ClearItem.
        kGrid.InitItem();
    }
}
