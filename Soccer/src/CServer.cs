/*
 * Manages the game's single Socket.IO connection. Awake picks the server address, Start registers
 * event handlers, and Update lets the socket component process network events every frame.
 * Rq_Packet emits a request and stores a callback under the name of the expected response event.
 * On_Packet later looks that name up in CallbackFunctions and passes the response data to the
 * callback. Login is a handshake: the server's user:login:ready sets IsLoginReady, which
 * rq_user_login_req needs before it sends anything. Results reach the rest of the game through
 * public delegates that callers assign.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using OneTimePassNet;
using SocketIO;

public class CServer : MonoBehaviour
{
#region Network-Variable
	/// <summary>
	/// Awake replaces this default for the test and live server types, and again when the
	/// SOCCER_SERVER environment variable is set.
	/// </summary>
	private string SERVER_URL = "ws://203.0.113.10:5000/socket.io/?EIO=4&transport=websocket";
	/// <summary>
	/// Host-only form of the address, used for the socket policy prefetch in Connect.
	/// </summary>
	private string SERVER_URL_WEB = "203.0.113.10";

	//단순 통신
	public static string sServerType = "live";

	//유저 승인 타입
	public bool IsConnecting = false;
	public bool IsConnectTimeOut = false;
	/// <summary>
	/// Set when the server sends user:login:ready; until then rq_user_login_req returns without
	/// sending.
	/// </summary>
	public bool IsLoginReady = false;
	/// <summary>
	/// Cleared at each login attempt and on a logout response; set only by a login response with
	/// code 0.
	/// </summary>
	public bool IsLogined = false;

	//카테고리 분류 콜백
	public delegate void delegate_connect(string _rt);
	/// <summary>
	/// Handlers get the raw response JSON so they can read its code themselves.
	/// </summary>
	public delegate void delegate_login(JSONObject _data);	
	/// <summary>
	/// dl_connect receives "connect" or "connect_timeout", dl_error receives "disconnect" or
	/// "error", and dl_notice receives "time#message".
	/// </summary>
	public delegate_connect dl_connect;
	public delegate_connect dl_error;
	public delegate_connect dl_notice;

	public delegate_login dl_user_login;
	public delegate_login dl_user_signup;
	/// <summary>
	/// Each of these holds only the callback of the latest request, so a second request sent before
	/// the first response replaces the first callback.
	/// </summary>
	public System.Action<string> dl_database_load;
	public System.Action<string> dl_database_save;

	private OneTimePassNet.OneTimePass otp = new OneTimePass(); //Random timeProvider = null

	//세션
	public SocketIO.SharpSocketIO socket;
	public string sessionId;
#endregion
#region Singleton
	private static CServer s_instance;
	/// <summary>
	/// Found with FindObjectOfType on first access and then cached; this is null while no CServer
	/// exists in the scene.
	/// </summary>
	public static CServer instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(CServer)) as CServer;
			}
			return s_instance;
		}
	}
#endregion
#region Unity System
	public void Awake()
	{
		// Only logs; setup continues either way.
		if (Application.internetReachability == NetworkReachability.NotReachable)
			print("internetReachability Not");

		// Keeps Update running when the app loses focus, so socket events are still processed.
		Application.runInBackground = true;

		GameObject go;
		// Needs a GameObject named SceneBase in the scene; if it is absent, go is null and
		// GetComponent throws.
		go = GameObject.Find("SceneBase");
		socket = go.GetComponent<SharpSocketIO>();

		if (sServerType == "test")
		{
			SERVER_URL = "ws://203.0.113.10:5000/socket.io/?EIO=4&transport=websocket";
			SERVER_URL_WEB = "203.0.113.10";
		}
		else
		if (sServerType == "live")
		{
			SERVER_URL = "ws://203.0.113.20:5000/socket.io/?EIO=4&transport=websocket";
			SERVER_URL_WEB = "203.0.113.20";
		}

		string sServer = Environment.GetEnvironmentVariable("SOCCER_SERVER");
		if (!string.IsNullOrEmpty(sServer))
		{
			SERVER_URL = "ws://" + sServer + "/socket.io/?EIO=4&transport=websocket";
			SERVER_URL_WEB = sServer.Split(':')[0];
		}
	}

	// Use this for initialization
	public void Start()
	{
		// Connection lifecycle events go to their own handlers, not to the callback table.
		socket.On("connect", OnOpen);
		socket.On("disconnect", OnClose);
		socket.On("error", OnError);
		socket.On("connect_timeout", OnConnectTimeout);

		// Login and logout events are also handled directly, outside On_Packet.
		socket.On("user:login:ready", on_user_login_ready);
		socket.On("user:logout:ready", on_user_logout_ready);
		socket.On("user:login:res", on_user_login_res);
		socket.On("user:logout:res", on_user_logout_res);

		// Every name registered here is routed to On_Packet. A new response type needs a line here
		// as well as an entry in CallbackFunctions, or it is never delivered.
		socket.On("user:checkregaccount:res", On_Packet);
		socket.On("user:checkregplayerid:res", On_Packet);
		socket.On("user:regaccount:res", On_Packet);
		socket.On("user:regplayerid:res", On_Packet);

		socket.On("user:setplayer:res", On_Packet);

		socket.On("user:infoupdate:res", On_Packet);
		socket.On("user:infoupdate:notice", On_Packet);
		socket.On("user:gameinfo:res", On_Packet);
		socket.On("user:gameinfosns:res", On_Packet);
		socket.On("user:setsns:res", On_Packet);
		socket.On("user:setsns:res", On_Packet);
		socket.On("user:setconf:res", On_Packet);
		socket.On("user:getconf:res", On_Packet);

		socket.On("user:setnationcode:res", On_Packet);
		socket.On("user:getsnsids:res", On_Packet);
		socket.On("user:snsrecover:res", On_Packet);


		socket.On("match:join:res", On_Packet);
		socket.On("match:leave:res", On_Packet); 
		socket.On("match:ready:broad", On_Packet);
		socket.On("match:start:broad", On_Packet);
		socket.On("match:end:broad", On_Packet);
		socket.On("match:data:broad", On_Packet);

		socket.On("shop:listitem:res", On_Packet);
		socket.On("shop:buyitem_real:res", On_Packet);
		socket.On("shop:buyitem:res", On_Packet);

		socket.On("inven:listitem:res", On_Packet);
		socket.On("inven:useitem:res", On_Packet);
		socket.On("inven:delitem:res", On_Packet);

		socket.On("game:start:broad", On_Packet);
		socket.On("game:end:broad", On_Packet);
		socket.On("game:update:res", On_Packet);

		socket.On("mail:count:res", On_Packet);
		socket.On("mail:list:res", On_Packet);
		socket.On("mail:receipt:res", On_Packet);
		socket.On("mail:add:res", On_Packet);

		socket.On("eventday:rewardinfo:res", On_Packet);

		socket.On("league:info:res", On_Packet);

		socket.On("rank:nation:res", On_Packet);

		socket.On("sns:presentfriend:res", On_Packet);
		socket.On("sns:getpresentfriends:res", On_Packet);

		socket.On("coupon:list:res", On_Packet);
		socket.On("system:notice:broad", On_Packet);

		// These are fixed callbacks for events that no request registers. rq_match_leave registers
		// no callback, so this is the only handler for its response.
		Rq_Callback("user:infoupdate:notice", on_player_infoupdate_notice);
		Rq_Callback("match:leave:res", on_match_leave);
		Rq_Callback("system:notice:broad", on_system_notice);
	}
	
	// Update is called once per frame
	public void Update()
	{
		// The handlers registered in Start depend on this per-frame call into the socket
		// component.
		socket.ProcessNetworkEvent();
	}

	public void OnDestroy()
	{
		Debug.Log("CServer Close");
	}
#endregion
#region connect
	public void Connect()
	{
		// Connects only if the Unity socket policy fetch on port 843 succeeds; otherwise nothing
		// happens and IsConnecting is left as it was.
		if (Security.PrefetchSocketPolicy(SERVER_URL_WEB, 843) == true)
		{
			socket.Connect(SERVER_URL, 25);
			IsConnecting = true;
		}
	}

	//끊어졌거나 연결 실패했을때만 호출하자
	public void Reconnect()
	{
		print("[SocketIO] request Reconnect");
		socket.Reconnect();
		// Setting this again means the next logout response starts a fresh login with the stored
		// credentials.
		IsConnecting = true;
	}

	public bool IsConnect()
	{
		return socket.IsConnected;
	}

	public void OnOpen(SocketIOEvent e)
	{
		// Login does not start here; it waits for the server's user:login:ready.
		if (dl_connect != null) { dl_connect("connect"); }
	}

	public void OnClose(SocketIOEvent e)
	{
		Debug.Log("[SocketIO] Close received: " + e.name);
		if (dl_error != null) { dl_error("disconnect"); }
	}

	public void OnError(SocketIOEvent e)
	{
		Debug.Log("[SocketIO] Error received: " + e.name + " " + e.data);
		if (dl_error != null) { dl_error("error"); }
	}

	public void OnConnectTimeout(SocketIOEvent e)
	{
		Debug.Log("[SocketIO] OnConnectTimeout : " + e.name + " " + e.data);
		// A timeout is reported through dl_connect, not dl_error, so that handler must tell
		// "connect" apart from "connect_timeout".
		if (dl_connect != null) { dl_connect("connect_timeout"); }
	}
#endregion
#region user join / signup
	public void rq_user_regaccount(string _id, string _pw, int _auto)
	{
		Debug.Log("user:regaccount:req " + _id);
		JSONObject _json = new JSONObject();
		_json.AddField("userid", _id);
		_json.AddField("passwd", _pw);
		_json.AddField("auto", _auto);
		_json.AddField("markettype", CGame.Instance.sMarket);

		// The response comes back through On_Packet to on_user_regaccount.
		instance.Rq_Packet("user:regaccount:req", _json, "user:regaccount:res", on_user_regaccount);
	}

	/// <summary>
	/// On code 0, stores the returned userid and skey as the saved ID and password, which automatic
	/// login in on_user_login_ready later uses. dl_user_signup receives the raw response whether or
	/// not the code is 0.
	/// </summary>
	public void on_user_regaccount(JSONObject json)
	{
		int _code = -1;
		json.GetField(out _code, "code");

		if (_code != 0)
		{
			print("Error : user:regaccount:res : " + _code);
			dl_user_signup(json);
			return;
		}

		string _id = string.Empty;
		json.GetField(out _id, "userid");
		CGame.Instance.kDef.sUserID = _id;

		json.GetField(out _id, "skey");
		CGame.Instance.kDef.sUserPW = _id;

		print("on_user_regaccount   id:" + CGame.Instance.kDef.sUserID);
		dl_user_signup(json);
	}

	//====== 로그인 준비 ======//	
	public void on_user_login_ready(SocketIOEvent e)
	{
		Debug.Log(string.Format("[event: {0}] data: {1}", e.name, e.data));
		IsLoginReady = true;

		// Outside scene 0, logs in at once with the stored credentials; in scene 0, login waits
		// for an explicit rq_user_login_req call.
		if (CGame.Instance.CurrentSceneNumber != 0)
		{
			rq_user_login_req (CGame.Instance.kDef.sUserID, CGame.Instance.kDef.sUserPW);
		}
	}

	public void rq_user_login_req(string UserID, string UserPW)
	{
		if (IsLoginReady == false) { return; }
		IsLogined = false;

		// An empty ID shows a notice instead of sending, and the app quits if the notice returns
		// "0".
		if (UserID == string.Empty)
		{
			CGame.Instance.Show_Notice("ERROR : UserID null", delegate(string rt)
			{
				if (rt == "0")
				{
					Application.Quit();
				}
				return;
			}); 
			return;
		}

		JSONObject o = new JSONObject();		
		// v1 is the client version and v2 is the socket protocol version.
		o.AddField("v1", CGame.Instance.kDef.sVersion);
		o.AddField("v2", socket.GetProtocolVersion());
		o.AddField("userid", UserID);
		o.AddField("passwd", UserPW);
		o.AddField("auto", 0);
		o.AddField("markettype", CGame.Instance.sMarket);

		if (sServerType == "test")
		{
			socket.Emit("user:login_test:req", o);	
		}
		else if (sServerType == "live")
		{
			socket.Emit("user:login:req", o);		
		}
		Debug.Log("user:login:req : " + UserID + " " + CGame.Instance.sMarket);
	}

	public void on_user_login_res(SocketIOEvent e)
	{
		// Starts at 1, so a response without a code field counts as a failure.
		int _code = 1;
		if (e.data.HasField("code"))
		{
			e.data.GetField(out _code, "code");
		}
		if (_code != 0)
		{			
			dl_user_login(e.data);
			return;
		}

		// Only a successful login ends the connecting phase; dl_user_login runs on both paths.
		IsConnecting = false;
		IsLogined = true;
		dl_user_login(e.data);
	}
	public void on_user_logout_ready(SocketIOEvent e)
	{
		// A logout requested by the server is answered at once.
		rq_user_logout_req();
	}
	public void rq_user_logout_req()
	{
		socket.Emit("user:logout:req");
	}
	public void on_user_logout_res(SocketIOEvent e)
	{
		Debug.Log(string.Format("[event: {0}] data: {1}", e.name, e.data));
		IsLogined = false;

		// While a connection attempt is still marked as in progress, a confirmed logout leads
		// straight into a new login with the stored credentials.
		if (IsConnecting)
		{
			rq_user_login_req(CGame.Instance.kDef.sUserID, CGame.Instance.kDef.sUserPW);
		}
	}
	#endregion
#region database
	/// <summary>
	/// The callback receives "0" on success or "error" on failure.
	/// </summary>
	public void rq_database_save(string data, System.Action<string> _func)
	{
		dl_database_save = _func;
		JSONObject _json = new JSONObject();
		_json.AddField("data", data);
		instance.Rq_Packet("user:setconf:req", _json, "user:setconf:res", on_database_save);
	}
	public void on_database_save(JSONObject json)
	{
		int _code = -1;
		json.GetField(out _code, "code");
		if (_code != 0)
		{
			print("Error : on_database_save " + _code);
			if (dl_database_save != null) { dl_database_save("error"); }
			return;
		}
		print("Success : on_database_save");
		if (dl_database_save != null) { dl_database_save("0"); }
	}

	public void rq_database_load(string UserID, System.Action<string> _func)
	{
		dl_database_load = _func;
		// A null payload makes Rq_Packet emit the event with no data. The callback receives the
		// stored data string, or "error".
		instance.Rq_Packet("user:getconf:req", null, "user:getconf:res", on_database_load);
	}

	public void on_database_load(JSONObject json)
	{
		int _code = -1;
		json.GetField(out _code, "code");

		if (_code != 0)
		{
			print("Error : on_database_load " + _code);
			dl_database_load("error");
			return;
		}

		string _data = string.Empty;
		json.GetField(out _data, "data");
		dl_database_load(_data);
	}
#endregion
	public delegate void CallbackFunction(JSONObject _data);
	/// <summary>
	/// The table is keyed by response event name and holds one entry per name. A later registration
	/// replaces an earlier one, and entries are never removed. For example, after two rq_game_end
	/// calls with different callbacks, every game:end:broad goes to the second callback.
	/// </summary>
	public Dictionary<string, CallbackFunction> CallbackFunctions = new Dictionary<string, CallbackFunction>();

    /// <summary>
    /// Emits first, then registers the callback; always returns true.
    /// </summary>
    public bool Rq_Packet(string _packet, JSONObject _json, string _packet_res, CallbackFunction _func)
	{
		if (_json == null)
		{
			socket.Emit(_packet);
		}
		else 
		{
			socket.Emit(_packet, _json);
		}
		CallbackFunctions[_packet_res] = _func;

		return true;
	}
	/// <summary>
	/// Registers no callback, so the response goes to whatever entry the table already holds for
	/// that name.
	/// </summary>
	public bool Rq_Packet(string _packet, JSONObject _json) 
	{
		if (_json == null)
		{
			socket.Emit(_packet);
		}
		else 
		{
			socket.Emit(_packet, _json);
		}
		return true;
	}

	/// <summary>
	/// Registers a callback without sending anything; used for events the server pushes.
	/// </summary>
	public bool Rq_Callback(string _packet_res, CallbackFunction _func)
	{
		CallbackFunctions[_packet_res] = _func;
		return true;
	}
	
	/// <summary>
	/// Event names with no entry are logged and dropped; a stored null callback is skipped without
	/// a message.
	/// </summary>
	void On_Packet(SocketIOEvent _e)
	{
		string _packet = _e.name;

		if (!CallbackFunctions.ContainsKey(_packet))
		{
			print("On_Packet none : " + _e.name);
			return;
		}

		CallbackFunction _func = CallbackFunctions[_packet];
		if (_func != null) { _func(_e.data); }
	}

	void On_Packet_test(SocketIOEvent _e)
	{
		print("On_Packet_test");
	}

	#region PLayer Data
	/// <summary>
	/// Sends the full local stat snapshot from kMyInfo, not only the fields that changed.
	/// </summary>
	public void rq_player_infoupdate()
	{
		JSONObject _json = new JSONObject();

		_json.AddField("coin", CGame.Instance.kDef.kMyInfo.coin);
		_json.AddField("cash", CGame.Instance.kDef.kMyInfo.cash);
		_json.AddField("level", CGame.Instance.kDef.kMyInfo.level);
		_json.AddField("exp", CGame.Instance.kDef.kMyInfo.exp);
		_json.AddField("rank", CGame.Instance.kDef.kMyInfo.rank);
		_json.AddField("win", CGame.Instance.kDef.kMyInfo.win);
		_json.AddField("lose", CGame.Instance.kDef.kMyInfo.lose);
		_json.AddField("goal", CGame.Instance.kDef.kMyInfo.goal);
		_json.AddField("use_team", CGame.Instance.kDef.kMyInfo.use_team);
		_json.AddField("use_formation", CGame.Instance.kDef.kMyInfo.use_formation);

		_json.AddField("win_money", CGame.Instance.kDef.kMyInfo.win_money);
		_json.AddField("win_streak", CGame.Instance.kDef.kMyInfo.win_streak);

		Rq_Packet("user:infoupdate:req", _json, "user:infoupdate:res", on_player_infoupdate);
	}

	public void on_player_infoupdate(JSONObject json)
	{
		Debug.Log("user:infoupdate:res " + json.ToString());
		int _code = -1;
		json.GetField(out _code, "code");
		if (_code != 0)
		{
			print("ERROR : on_player_infoupdate");
		}
	}

	/// <summary>
	/// Registered in Start for updates the server pushes; it only logs them.
	/// </summary>
	public void on_player_infoupdate_notice(JSONObject json)
	{
		Debug.Log("user:infoupdate:notice " + json.ToString());
	}

	public void rq_user_setsns(string type, string snsid, string snsname)
	{
		JSONObject _json = new JSONObject();

		_json.AddField("type", type);
		_json.AddField("id", snsid);
		// The SNS display name is sent as avatarname.
		_json.AddField("avatarname", snsname);

		Rq_Packet("user:setsns:req", _json, "user:setsns:res", on_user_setsns);
	}
	
	public void on_user_setsns(JSONObject json)
	{
		Debug.Log("user:setsns:res " + json.ToString());
		int _code = -1;
		json.GetField(out _code, "code");
		if (_code != 0)
		{
			print("ERROR : on_user_setsns");
		}
	}
	#endregion
	#region Item
	public void rq_player_useitem(int _item_index, int _item_count)
	{
		JSONObject _json = new JSONObject();		
		// The item index is sent as itemcode.
		_json.AddField("itemcode", _item_index);
		_json.AddField("count", _item_count);

		instance.Rq_Packet("inven:useitem:req", _json, "inven:useitem:res", on_player_useitem);
	}

	public void on_player_useitem(JSONObject json)
	{
		Debug.Log("inven:useitem:res " + json.ToString());
		int _code = -1;
		json.GetField(out _code, "code");

		if (_code != 0)
		{
			print("ERROR : on_player_useitem");
			return;
		}
	}
	#endregion
#region Match
	public void rq_match_leave()
	{
		// Its response is handled by on_match_leave, registered in Start.
		instance.Rq_Packet("match:leave:req", null);
	}
	public void on_match_leave(JSONObject json)
	{
	}
#endregion
#region game

	public void rq_game_end(string matchid, int state, CallbackFunction _func)
	{
		JSONObject _json = new JSONObject();
		_json.AddField("matchid", matchid);
		_json.AddField("state", state);

		// The result comes as the game:end:broad broadcast, so the callback stays registered under
		// that name and also receives later game:end broadcasts that this request did not cause.
		instance.Rq_Packet("game:end:req", _json, "game:end:broad", _func);
	}

	public void rq_mail_add(string comment, int itemcode, int itemcount)
	{
		JSONObject _json = new JSONObject();
		_json.AddField("comment", comment);
		_json.AddField("itemcode", itemcode);
		_json.AddField("itemcount", itemcount);

		instance.Rq_Packet("mail:add:req", _json, "mail:add:res", on_mail_add);
	}

	public void on_mail_add(JSONObject json)
	{
		Debug.Log("mail:add:res " + json.ToString());
		int _code = -1;
		json.GetField(out _code, "code");

		if (_code != 0)
		{
			print("ERROR : on_mail_add " + _code);
			return;
		}
	}

	public void rq_user_setnationcode(string _code)
	{
		JSONObject _json = new JSONObject();
		_json.AddField("nationcode", _code);

		instance.Rq_Packet("user:setnationcode:req", _json, "user:setnationcode:res", on_user_setnationcode);
	}
	public void on_user_setnationcode(JSONObject json)
	{
		Debug.Log("user:setnationcode:res " + json.ToString());
		int _code = -1;
		json.GetField(out _code, "code");

		if (_code != 0)
		{
			print("ERROR : on_user_setnationcode " + _code);
			return;
		}
	}
#endregion
#region notice
	public void on_system_notice(JSONObject json)
	{
		Debug.Log("system:notice:res " + json.ToString());
		string _msg = string.Empty;
		json.GetField(out _msg, "msg");

		string stime = string.Empty;
		json.GetField(out stime, "time");

		// For example, time "12:00" and msg "Maintenance" give "12:00#Maintenance".
		if (dl_notice!=null) {dl_notice(stime + "#" + _msg);}
	}
	#endregion	
}
