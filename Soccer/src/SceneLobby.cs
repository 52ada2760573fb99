/*
 * Runs the lobby screen: it fills the player header and the four match-type cards from CGame data,
 * routes the lobby buttons to their panels, and drives matchmaking through CServer. A mode pick
 * sets bMatching and sends match:join:req two seconds later. The server's ready broadcast stores
 * the match id and opponent and answers with match:ready:req. The start broadcast fetches the
 * opponent's game info, fills kOtInfo and switches to the Play scene after three seconds. A
 * 30-second timer ends the wait if no start arrives, and while bMatching is set the panel buttons
 * do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLobby : MonoBehaviour {

	public UILabel version_label;
    public UILabel my_nickname_label;
	public UITexture my_face_texture;
	public UILabel my_level_label;
	public UITexture my_rank_texture;
	public UIProgressBar my_exp_bar;
	public UILabel my_cash_label;
	public UILabel my_coin_label;
    public Animation anim1;
    public Animation anim2;
    /// <summary>
    /// Its scale doubles as a readiness gate: OnSelectMode ignores clicks while its x scale is
    /// below 0.9, and Start_fx_logo sets it to 1 half a second after Start.
    /// </summary>
    public GameObject kSelectMatchType;
    public GameObject kMatchType_1;
    public GameObject kMatchType_2;
    public GameObject kMatchType_3;
    public GameObject kMatchType_4;
    public UILabel m_match_type5_top;
	public Matching kMatching;
	/// <summary>
	/// True from a valid mode pick until CancelMatching or Match_Init clears it; the button
	/// handlers and both match broadcasts check it first.
	/// </summary>
	bool bMatching = false;
    /// <summary>
    /// Set by on_match_start_broad so the pending CancelMatching returns without leaving the match.
    /// </summary>
    bool bMatchingSuccess = false;
    /// <summary>
    /// These three flags each block a second click on their button for one second; a matching
    /// Cancel_ method clears each one through Invoke.
    /// </summary>
    bool bMessaging = false;
    bool bRanking = false;
    bool bFriending = false;
	public GameObject start_button;

    public Shop kShop;
    public UILabel kShop_label;
    public Settings kSetting;
    public Ranking kRanking;
    public MyInfo kMyInfo;
    public Message kMessage;
    public GameObject kMessage_notice;
    public Coupon kCoupon;
    public DailyBonus kDailyBonus;
	public Friend kFriend;
	public Charge kCharge;

	// Use this for initialization
	void Start () {

        // Assigned before any window is shown, so later Show_ calls on CGame have this scene's UI
        // root.
        CGame.Instance.Root_ui = GameObject.Find("UI Root (3D)");
        CGameFx.Instance.RemoveAll();

        CGameSnd.instance.PlayBGM(eSound.bgm_intro);
		
		// The += adds this handler to the start button's click listener without replacing other
		// handlers.
		UIEventListener.Get(start_button).onClick += onClick_Start_Button;

        version_label.text = "v." + CGame.Instance.kDef.sVersion;

        // The header and cards are filled before Match_Init hides the matching panel and clears
        // bMatching, so the screen starts idle.
        Update_myinfo();
		Match_Init();
		
		// These four server broadcasts reach the matching handlers below for as long as this scene
		// is open.
		CServer.instance.Rq_Callback("match:ready:broad", on_match_ready_broad);
		CServer.instance.Rq_Callback("match:start:broad", on_match_start_broad);
		CServer.instance.Rq_Callback("match:end:broad", on_match_end_broad_lobby);
		CServer.instance.Rq_Callback("match:data:broad", on_match_data_broad_lobby);
		
		// The login, connect and error hooks are set with =, so they replace any handler another
		// scene set earlier.
		CServer.instance.dl_user_login = OnLogin_lobby;
		
		
		anim1.Play("lobby_top");
		anim2.Play("lobby_bottom");
		
		// The logo effect at 0.5 s also unlocks mode selection; the guide and bonus check follows
		// at 1.5 s.
		Invoke("Start_fx_logo", 0.5f);
        Invoke("Check_LobbyStart", 1.5f);
        
		CServer.instance.dl_connect = OnServer_connect;
		CServer.instance.dl_error = OnServer_error;
        // If there is no connection on entry, the reconnect prompt comes up at once, not after the
        // first failed request.
        if (CServer.instance.IsConnect() == false)
        {
            Start_reconnect();
        }

        kMessage.rq_mail_count();
	}

    void Check_network()
    {
        if (CServer.instance.IsConnect())
        {
            CGame.Instance.Show_Notice(CGame.Instance.GetText(Const.TEXT_OTHER_20006), delegate(string _rt0) {
                if (_rt0 == "0")
                {
                    Application.Quit();
                }
            });
        }
    }

    /// <summary>
    /// Handles connect results from CServer: a plain "connect" only shows a notice, and a timeout
    /// asks the player again whether to reconnect.
    /// </summary>
    void OnServer_connect(string _rt)
    {
        print("OnConnect " + _rt);
        if (_rt == "connect")
        {
            CGame.Instance.Show_Notice(CGame.Instance.GetText(20014));
        }
        else if (_rt == "connect_timeout")
        {
            Start_reconnect();
        }
    }
    
    /// <summary>
    /// Only a "disconnect" error raises the reconnect prompt; other error strings are printed and
    /// otherwise ignored.
    /// </summary>
    void OnServer_error(string _rt)
    {
        print("OnError " + _rt);
        if (_rt == "disconnect")
        {
            Start_reconnect();
        }
    }

    /// <summary>
    /// The prompt loops with OnServer_connect: a "0" answer calls Reconnect, and a timeout there
    /// brings this prompt back.
    /// </summary>
    void Start_reconnect()
    {
        CGame.Instance.Show_Confirm("Notice", CGame.Instance.GetText(Const.TEXT_OTHER_20006), delegate(string _rt0) {
            if (_rt0 == "0")
            {
                CServer.instance.Reconnect();
            }
        });
    }


    /// <summary>
    /// A missing code leaves _code at -1. Code 0 only logs, code 2 asks the server to log the user
    /// out, and any other code is only printed.
    /// </summary>
    void OnLogin_lobby(JSONObject json)
    {
        int _code = -1;
        json.GetField(ref _code, "code");

        if (_code == 0)
        {
            print("OnLogin_lobby OK");
        }
        else
        {
            print("ERROR : OnLogin_lobby " + _code);

            if (_code == 2)
            {
                CServer.instance.rq_user_logout_req();
            }
        }
        
    }
    
	void Start_fx_logo()
	{
        CGameFx.Instance.PlayFx(eFx.fx_logo, new Vector3(0.0f, 1.3f, 3.45f), 0.88f);
		kSelectMatchType.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

    /// <summary>
    /// The guide window appears only while sGuide is "off". Confirming it sets "on" and saves, so
    /// later visits skip it. The daily reward request runs in either case, but only when
    /// bLoginFirst is set.
    /// </summary>
    void Check_LobbyStart()
    {
        CGame.Instance.kMyIGAWorks.Notify();

        if (CGame.Instance.kDef.sGuide == "off")
        {
            CGame.Instance.Show_Window("Prefab/WindowGuide", delegate(string _rt0) {
                if (_rt0 == "0")
                {
                    CGame.Instance.kDef.sGuide = "on";
                    CGame.Instance.kDef.Database_save();

                    
                    if (CGame.Instance.kDef.bLoginFirst)
                    {
                        rq_eventday_rewardinfo();
                    }                    
                }
            }, string.Empty);            
        }
        else
        {
            if (CGame.Instance.kDef.bLoginFirst)
            {
                rq_eventday_rewardinfo();
            }
        }
    }
    public void rq_eventday_rewardinfo()
    {
        CServer.instance.Rq_Packet("eventday:rewardinfo:req", null, "eventday:rewardinfo:res", on_eventday_rewardinfo);
    }
    /// <summary>
    /// An itemcode of 0 shows nothing and leaves bLoginFirst set. Any other value clears
    /// bLoginFirst before showing the bonus, so the same session does not show it twice.
    /// </summary>
    void on_eventday_rewardinfo(JSONObject json)
    {
        string _comment = string.Empty;
        json.GetField(ref _comment, "comment");
        
        int _itemcode = -1;
        json.GetField(ref _itemcode, "itemcode");

        int _itemcount = -1;
        json.GetField(ref _itemcount, "itemcount");

        if (_itemcode != 0)
        {
            CGame.Instance.kDef.bLoginFirst = false;
            kDailyBonus.Show(_itemcode, _comment);
        }
    }

    void Update ()
    {
        // One Escape press closes the first open panel in this fixed order. If none is open it
        // destroys an open confirm window; if there is none, it asks whether to quit, and an
        // answer of "0" quits.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (kMyInfo.gameObject.activeSelf) kMyInfo.Close();
            else if (kSetting.gameObject.activeSelf) kSetting.Close();
            else if (kShop.gameObject.activeSelf) kShop.Close();
            else if (kMessage.gameObject.activeSelf) kMessage.Close();
            else if (kFriend.gameObject.activeSelf) kFriend.Close();
            else if (kRanking.gameObject.activeSelf) kRanking.Close();
            else
            {
                GameObject _window = GameObject.Find("WindowConfirm(Clone)");
                if (_window)
                {
                    Destroy(_window);
                }
                else
                {
                    CGame.Instance.Show_Confirm("Notice", CGame.Instance.GetText(20008), delegate(string _rt) {
                        if (_rt == "0")
                        {
                            Application.Quit();
                        }
                    });
                }
            }
        }
    }
    
    public void Update_myinfo()
    {
        my_nickname_label.text = CGame.Instance.kDef.kMyInfo.nickname;

        // The face texture is replaced only when a social image exists, so the previous texture
        // stays until then.
        if (CGame.Instance.kDef.kMyInfo.social_image != null)
        {
            my_face_texture.mainTexture = CGame.Instance.kDef.kMyInfo.social_image;
        }

        int _level = CGame.Instance.kDef.kMyInfo.level;
		my_level_label.text = _level.ToString();

        CGame.Instance.kDef.kMyInfo.PlayerInfo_reset();
        // The cast keeps the division fractional: exp 50 of exp_max 200 gives 0.25, where integer
        // division would give 0. The values are read after PlayerInfo_reset.
        float _exp = (float)CGame.Instance.kDef.kMyInfo.exp / CGame.Instance.kDef.kMyInfo.exp_max;
        my_exp_bar.value = _exp;
		
		// The rank icon is chosen by level, not by rank data: GetRankIcon maps the level to a
		// name, which is loaded from the Texture folder.
		Texture2D _rank = CGame.Instance.GetResourceImage("Texture/" + CGame.Instance.kDef.GetRankIcon(_level));
		my_rank_texture.mainTexture = _rank;

		my_cash_label.text = CGame.Instance.kDef.kMyInfo.cash.ToString();
		my_coin_label.text = CGame.Instance.kDef.kMyInfo.coin.ToString();
		
        {   GameObject _obj;
            TableInfo_matchtype _info = null;

            // Each of the four cards is filled the same way from its matchtype table row: stage
            // shows iPrize, entry shows half of it by integer division (iPrize 1000 gives 500,
            // 1001 also gives 500), and wingoal shows iWinGoal.
            _obj = kMatchType_1;
            _info = CGame.Instance.kTable.GetTableInfo_matchtype((int)eMatch_ID.Match_1);
            UILabel _top_label = CGame.Instance.GetChildObj(_obj, "top_label").GetComponent<UILabel>();
            _top_label.text = CGame.Instance.GetText(30026);
            UILabel _stage_label = CGame.Instance.GetChildObj(_obj, "stage_label").GetComponent<UILabel>();
            _stage_label.text = "" + _info.iPrize;
            UILabel _entry_label = CGame.Instance.GetChildObj(_obj, "entry_label").GetComponent<UILabel>();
            _entry_label.text = CGame.Instance.GetText(30027) + " " + (_info.iPrize / 2);
            UILabel _wingoal_label = CGame.Instance.GetChildObj(_obj, "wingoal_label").GetComponent<UILabel>();
            _wingoal_label.text = _info.iWinGoal + " " + CGame.Instance.GetText(30028);
            

            _obj = kMatchType_2;
            _info = CGame.Instance.kTable.GetTableInfo_matchtype((int)eMatch_ID.Match_2);
            _top_label = CGame.Instance.GetChildObj(_obj, "top_label").GetComponent<UILabel>();
            _top_label.text = CGame.Instance.GetText(30026);
            _stage_label = CGame.Instance.GetChildObj(_obj, "stage_label").GetComponent<UILabel>();
            _stage_label.text = "" + _info.iPrize;
            _entry_label = CGame.Instance.GetChildObj(_obj, "entry_label").GetComponent<UILabel>();
            _entry_label.text = CGame.Instance.GetText(30027) + " " + (_info.iPrize / 2);
            _wingoal_label = CGame.Instance.GetChildObj(_obj, "wingoal_label").GetComponent<UILabel>();
            _wingoal_label.text = _info.iWinGoal + " " + CGame.Instance.GetText(30028);


            _obj = kMatchType_3;
            _info = CGame.Instance.kTable.GetTableInfo_matchtype((int)eMatch_ID.Match_3);
            _top_label = CGame.Instance.GetChildObj(_obj, "top_label").GetComponent<UILabel>();
            _top_label.text = CGame.Instance.GetText(30026);
            _stage_label = CGame.Instance.GetChildObj(_obj, "stage_label").GetComponent<UILabel>();
            _stage_label.text = "" + _info.iPrize;
            _entry_label = CGame.Instance.GetChildObj(_obj, "entry_label").GetComponent<UILabel>();
            _entry_label.text = CGame.Instance.GetText(30027) + " " + (_info.iPrize / 2);
            _wingoal_label = CGame.Instance.GetChildObj(_obj, "wingoal_label").GetComponent<UILabel>();
            _wingoal_label.text = _info.iWinGoal + " " + CGame.Instance.GetText(30028);


            _obj = kMatchType_4;
            _info = CGame.Instance.kTable.GetTableInfo_matchtype((int)eMatch_ID.Match_4);
            _top_label = CGame.Instance.GetChildObj(_obj, "top_label").GetComponent<UILabel>();
            _top_label.text = CGame.Instance.GetText(30026);
            _stage_label = CGame.Instance.GetChildObj(_obj, "stage_label").GetComponent<UILabel>();
            _stage_label.text = "" + _info.iPrize;
            _entry_label = CGame.Instance.GetChildObj(_obj, "entry_label").GetComponent<UILabel>();
            _entry_label.text = CGame.Instance.GetText(30027) + " " + (_info.iPrize / 2);
            _wingoal_label = CGame.Instance.GetChildObj(_obj, "wingoal_label").GetComponent<UILabel>();
            _wingoal_label.text = _info.iWinGoal + " " + CGame.Instance.GetText(30028);
        }

        m_match_type5_top.text = CGame.Instance.GetText(10027);

        kShop_label.text = CGame.Instance.GetText(10013);
		
    }

    void onClick_Start_Button(GameObject _obj)
    {
    }

    /// <summary>
    /// Button names pick the shop tab: cash_button and any unknown name open tab 0, and coin_button
    /// opens tab 1.
    /// </summary>
    public void onClick_shop_button(GameObject _obj)
    {
        print("onClick_shop_button " + _obj.name);

        if (bMatching) return;

        CGameSnd.instance.PlaySound(eSound.button);

        if (_obj.name == "cash_button")
        {
            kShop.Show(0);
        }
        else if (_obj.name == "coin_button")
        {
            kShop.Show(1);
        }
        else
        {
            kShop.Show(0);
        }
    }

    public void onClick_myinfo_button(GameObject _obj)
    {
        if (bMatching) return;

        CGameSnd.instance.PlaySound(eSound.button);
        kMyInfo.Show(0);
    }
    public void onClick_setting_button(GameObject _obj)
    {
        if (bMatching) return;

        CGameSnd.instance.PlaySound(eSound.button);
        kSetting.Show(0);
    }
    /// <summary>
    /// The formation button opens the shop on tab 4 instead of a separate panel.
    /// </summary>
    public void onClick_formation_button(GameObject _obj)
    {
        if (bMatching) return;

        CGameSnd.instance.PlaySound(eSound.button);
        kShop.Show(4);
    }
    
    public void onClick_friend_button(GameObject _obj)
    {
        if (bMatching) return;
        // The flag plus the one-second Invoke means only the first click in each second gets
        // through.
        if (bFriending) return;
        bFriending = true;
        Invoke("Cancel_bFriending", 1.0f);

        CGameSnd.instance.PlaySound(eSound.button);

        // Without a social id, the player is first asked to link one. On "0", FB_init runs and the
        // header is refreshed at 2 s and 4 s so new profile data shows if it has arrived. The
        // friend panel opens only once an id exists.
        if (CGame.Instance.kDef.kMyInfo.social_id == string.Empty)
        {
            CGame.Instance.Show_Confirm("Notice", CGame.Instance.GetText(20017), delegate(string _rt0) {
                if (_rt0 == "0")
                {
                    CGame.Instance.kMyFacebook.FB_init();
                    Invoke("Update_myinfo", 2.0f);
                    Invoke("Update_myinfo", 4.0f);
                }
            });
        }
        else
        {
            kFriend.Show();
        }
    }
    
    public void onClick_ranking_button(GameObject _obj)
    {
        if (bMatching) return;
        if (bRanking) return;
        bRanking = true;
        Invoke("Cancel_bRanking", 1.0f);

        CGameSnd.instance.PlaySound(eSound.button);
        kRanking.Show(0);
    }

    public void onClick_message_button(GameObject _obj)
    {
        if (bMatching) return;
        if (bMessaging) return;
        bMessaging = true;
        Invoke("Cancel_bMessaging", 1.0f);

        CGameSnd.instance.PlaySound(eSound.button);
        kMessage.Show();
    }

    void Cancel_bMessaging()
    {
        bMessaging = false;
    }

    void Cancel_bRanking()
    {
        bRanking = false;
    }

    void Cancel_bFriending()
    {
        bFriending = false;
    }
    
    public void Message_notice(bool _active)
    {
        kMessage_notice.SetActive(_active);
    }
    
    public void onClick_charge_button(GameObject _obj)
    {
		if (bMatching) return;

		CGameSnd.instance.PlaySound(eSound.button);
		kCharge.Show();
    }
    
	/// <summary>
	/// Checks run in this order: connection, the scale gate set by Start_fx_logo, then bMatching. A
	/// click that fails any of them changes nothing.
	/// </summary>
	public void OnSelectMode(GameObject go)
	{
        if (CServer.instance.IsConnect() == false)
        {
            Start_reconnect();
            return;
        }

		if (kSelectMatchType.transform.localScale.x < 0.9f) 
		{
			return;
		}

		// A click during matching is ignored, so match_type stays as the join request reads it.
		if (bMatching) return;

        // match_type is first set to Match_1 as a default. An unknown item name returns early,
        // but that default has already been written.
        CGame.Instance.kDef.kMyMatch.match_type = (int)eMatch_ID.Match_1;
		if (go.name == "item1") 
		{
            CGame.Instance.kDef.kMyMatch.match_type = (int)eMatch_ID.Match_1;
		}
        else if (go.name == "item2")
        {
            CGame.Instance.kDef.kMyMatch.match_type = (int)eMatch_ID.Match_2;
            // Only the second mode resets raise_count before the join.
            CGame.Instance.kDef.kMyMatch.raise_count = 0;
        }
        else if (go.name == "item3")
        {
            CGame.Instance.kDef.kMyMatch.match_type = (int)eMatch_ID.Match_3;
        }
        else if (go.name == "item4")
        {
            CGame.Instance.kDef.kMyMatch.match_type = (int)eMatch_ID.Match_4;
        }
        else
        {
            return;
        }

        // If IsCanMatch returns any error, only a notice is shown. bMatching stays false, but
        // match_type keeps the value written above.
        if (CGame.Instance.kDef.IsCanMatch() != (int)eError_ID.none)
        {
            CGame.Instance.Show_Notice(CGame.Instance.GetText(Const.TEXT_OTHER_20003));
            return;
        }

		bMatching = true;
        bMatchingSuccess = false;

        Match_Show();
		// The join request goes out two seconds after the matching panel appears and reads
		// match_type at that moment. The 30-second cancel timer starts now and counts from the
		// click, not from the join.
		Invoke("rq_match_join", 2.0f);

        Invoke("CancelMatching", 30.0f);
	}
    
    /// <summary>
    /// Runs from the 30-second Invoke. If the start broadcast has not set bMatchingSuccess, it
    /// clears the matching state, hides the panel, and sends both match end and match leave for the
    /// stored match id.
    /// </summary>
    void CancelMatching()
    {
        if (bMatchingSuccess) return;

        bMatching = false;
        Match_Hide();

        rq_match_end();
        CServer.instance.rq_match_leave();
    }

	
	
	/// <summary>
	/// Resets the matching state on scene entry: bMatching and offline practice are cleared and the
	/// matching panel is hidden.
	/// </summary>
	void Match_Init()
	{
		bMatching = false;

        CGame.Instance.bOfflinePractice = false;
		kMatching.Hide();
	}
	
	void Match_Show()
	{
		kMatching.Show();
        CGameSnd.instance.PlaySound(eSound.matching1);
	}
	
	void Match_Hide()
	{
		kMatching.Hide();
	}
	
	
	
	
	
    public void rq_match_join()
    {
        print("rq_match_join " + CGame.Instance.kDef.kMyMatch.match_type);
        JSONObject json_object = new JSONObject();
        json_object.AddField("matchtype", CGame.Instance.kDef.kMyMatch.match_type);
        CServer.instance.Rq_Packet("match:join:req", json_object, "match:join:res", on_match_join);
    }

    /// <summary>
    /// A reply without code keeps _code at -1. Code 0 needs no action, because the match continues
    /// through the ready and start broadcasts. Code 2 reads matchid into kMyMatch and ends that
    /// match; bMatching is left as it is, so the pending CancelMatching still closes the panel at
    /// 30 s.
    /// </summary>
    public void on_match_join(JSONObject json)
    {
        print("match:join:res " + json.ToString());

        int _code = -1;
        if (json.HasField("code"))
        {
            json.GetField(ref _code, "code");
        }

        if (_code == 0)
        {

        }
        else
        {
            print("Error : on_match_join " + _code);
            
            if (_code == 2)
            {
                json.GetField(ref CGame.Instance.kDef.kMyMatch.match_id, "matchid");
                rq_match_end();
            }
        }
    }

    public void on_match_ready_broad(JSONObject json)
    {
        print("match:ready:broad " + json.ToString());

        // Broadcasts that arrive when this client is not waiting for a match are dropped.
        if (bMatching == false) return;

        string _matchid = string.Empty;
        string _userid = string.Empty;
        string _userid2 = string.Empty;
        json.GetField(ref _matchid, "matchid");
        JSONObject _userids = json.GetField("userids");
        // ToString on a JSON string value keeps its quotes, so they are stripped before comparing
        // ids. Two entries are expected.
        _userid = _userids.list[0].ToString().Replace("\"", string.Empty);
        _userid2 = _userids.list[1].ToString().Replace("\"", string.Empty);

        string _other_userid = string.Empty;
        // The opponent is whichever id is not ours. With userids ["A","B"] and sUserID "A",
        // other_userid is "B"; with any other sUserID it is "A".
        if (CGame.Instance.kDef.sUserID == _userid)
        {
            _other_userid = _userid2;
        }
        else
        {
            _other_userid = _userid;
        }

        CGame.Instance.kDef.kMyMatch.match_id = _matchid;
        CGame.Instance.kDef.kMyMatch.other_userid = _other_userid;
        rq_match_ready();
    }

    /// <summary>
    /// Sent with no response handler; the next step arrives as match:start:broad.
    /// </summary>
    public void rq_match_ready()
    {
        JSONObject json_object = new JSONObject();
        json_object.AddField("matchid", CGame.Instance.kDef.kMyMatch.match_id);
        CServer.instance.Rq_Packet("match:ready:req", json_object);
    }

    public void on_match_start_broad(JSONObject json)
    {
        print("match:start:broad " + json.ToString());

        if (bMatching == false) return;

        string _matchid = string.Empty;
        json.GetField(ref _matchid, "matchid");

        
        // Set here, so a CancelMatching still pending from OnSelectMode does not hide the panel and
        // leave the match before the scene change.
        bMatchingSuccess = true;

        // Clearing the old picture keeps a previous opponent's face from showing before the new
        // profile image loads.
        CGame.Instance.kDef.kOtInfo.social_image = null;
        rq_user_info_match(CGame.Instance.kDef.kMyMatch.other_userid);
    }

    public void rq_match_end()
    {
        print("match:end:req");
        JSONObject json_object = new JSONObject();
        json_object.AddField("matchid", CGame.Instance.kDef.kMyMatch.match_id);
        CServer.instance.Rq_Packet("match:end:req", json_object);
    }
    
    public void on_match_end_broad_lobby(JSONObject json)
    {
        print("match:end:broad " + json.ToString());
    }
	
	
	// Note : lobby 데이터 교환
    // data 형식 : gamemode@step@userid@social_id
    public void rq_match_data_req_lobby(string social_id)
    {
        // Game mode 0 and step 1000 match the only case that on_match_data_broad_lobby handles.
        JSONObject json_object = new JSONObject();
        json_object.AddField("matchid", CGame.Instance.kDef.kMyMatch.match_id);
        json_object.AddField("data", "0@1000@" + CGame.Instance.kDef.sUserID + "@" + social_id);
        CServer.instance.Rq_Packet("match:data:req", json_object);
    }
    public void on_match_data_broad_lobby(JSONObject json)
    {
        string _data = string.Empty;
        json.GetField(ref _data, "data");
        // The data needs at least four '@'-separated parts and numeric first two fields; otherwise
        // the indexing or Convert.ToInt32 throws.
        string[] _data_split = _data.Split('@');

        int i = 0;
        int _game_mode = System.Convert.ToInt32(_data_split[i++]);
        int _step = System.Convert.ToInt32(_data_split[i++]);
        string _userid = _data_split[i++];
        string _social_id = _data_split[i++];

        // Our own data comes back in the broadcast too and is skipped, so only the opponent's
        // social id is stored.
        if (_userid == CGame.Instance.kDef.sUserID)
        {
            return;
        }

        print("ot social_id : " + _social_id);
        switch (_step)
        {
            case 1000:                
                CGame.Instance.kDef.kOtInfo.social_id = _social_id;
                {
                    if (_social_id != string.Empty)
                    {                        
                        // The profile image is loaded asynchronously; kOtInfo.social_image is set
                        // only if a texture comes back.
                        CGame.Instance.kMyFacebook.ProfileImage(_social_id, delegate(Texture2D tex) {
                            if (tex != null)
                            {
                                CGame.Instance.kDef.kOtInfo.social_image = tex;
                            }
                        });
                    }
                }
                break;
            
            default:
                break;
        }

    }

    public void rq_user_info_match(string _userid)
    {
        JSONObject json_object = new JSONObject();
        json_object.AddField("userid", _userid);
        CServer.instance.Rq_Packet("user:gameinfo:req", json_object, "user:gameinfo:res", on_user_info_match);
    }
    public void on_user_info_match(JSONObject json)
    {
        print("user:gameinfo:res " + json.ToString());

        int _code = -1;
        json.GetField(ref _code, "code");
        if (_code == 0)
        {
            string _userid = string.Empty;
            json.GetField(ref _userid, "userid");
            // The reply is checked against the opponent id stored from the ready broadcast.
            if (_userid.CompareTo(CGame.Instance.kDef.kMyMatch.other_userid) != 0)
            {
                print("Error : on_user_info ");
            }

            string _field_string = string.Empty;

            json.GetField(ref CGame.Instance.kDef.kOtInfo.nickname, "nickname");

            json.GetField(ref CGame.Instance.kDef.kOtInfo.level, "level");

            json.GetField(ref CGame.Instance.kDef.kOtInfo.use_team, "use_team");
            json.GetField(ref CGame.Instance.kDef.kOtInfo.use_formation, "use_formation");

            json.GetField(ref _field_string, "snstype");
            CGame.Instance.kDef.kOtInfo.social_type = _field_string;
            json.GetField(ref _field_string, "snsid");
            CGame.Instance.kDef.kOtInfo.social_id = _field_string;
            json.GetField(ref _field_string, "nationcode");
            CGame.Instance.kDef.kOtInfo.country = _field_string;

            // A zero team or formation from the server is replaced by fixed defaults, so the Play
            // scene always gets a nonzero value.
            if (CGame.Instance.kDef.kOtInfo.use_team == 0) CGame.Instance.kDef.kOtInfo.use_team = (int)eItemCode.san;
            if( CGame.Instance.kDef.kOtInfo.use_formation == 0) CGame.Instance.kDef.kOtInfo.use_formation = 40000;

            print("ot level : " + CGame.Instance.kDef.kOtInfo.level);
            print("ot use_team : " + CGame.Instance.kDef.kOtInfo.use_team);

            // With a social id, Matched is called from the image callback only once a texture
            // arrives; without one it is called at once. The scene change below is scheduled in
            // both cases.
            if (CGame.Instance.kDef.kOtInfo.social_id != string.Empty)
            {
                CGame.Instance.kMyFacebook.ProfileImage(CGame.Instance.kDef.kOtInfo.social_id, delegate(Texture2D tex) {
                    if (tex != null)
                    {
                        CGame.Instance.kDef.kOtInfo.social_image = tex;
                        kMatching.Matched();
                    }
                });
            }
            else
            {
                kMatching.Matched();
            }
            
            StartCoroutine(GoScenePlay());
        }
        else
        {
            print("Error : on_user_info ");
        }
    }

    /// <summary>
    /// The three-second wait keeps the matched panel on screen before SceneChange loads the Play
    /// scene.
    /// </summary>
    IEnumerator GoScenePlay()
    {
        yield return new WaitForSeconds(3.0f);
        
        CGame.Instance.SceneChange(eGameScene.Play);
    }

}
