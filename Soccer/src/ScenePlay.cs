/*
 * Runs one match of a turn-based flick soccer game, either against a remote client or, in offline
 * practice, with both sides played on this device. Updata_PlayState steps once per frame through
 * Ready, Control, Show, Goal, Turn and Result, and timers, coroutines and server callbacks move it
 * between those states. Every network message is one '@'-joined record built by rq_match_data and
 * read by on_match_data_broad. Each client draws its own team on the left, so incoming x values
 * are negated and left and right names swapped. The shooter records its shot's motion and streams
 * it, and the other client replays it on a shifted clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

/// <summary>
/// Scene : Play
/// </summary>
public class ScenePlay : MonoBehaviour {
	// Object
	public Indicator indicator;
	public UILabel score_1;
	public UILabel score_2;
	/// <summary>
	/// Filled with the frame rate only when the server type is "test"; otherwise Awake leaves it
	/// empty.
	/// </summary>
	public UILabel fps;
	/// <summary>
	/// Its renderer's main texture is replaced in Start with the field image of the current match
	/// type.
	/// </summary>
	public GameObject	kField;
	/// <summary>
	/// Found by name in Awake; the l set is always the local team on this screen and the r set is
	/// the other side, in both online and practice play.
	/// </summary>
	private GameObject	player_l_1, player_l_2, player_l_3, player_l_4, player_l_5;
	private GameObject	player_r_1, player_r_2, player_r_3, player_r_4, player_r_5;
	/// <summary>
	/// Turn rings are the "player_turn" children; PlayerTurnMark shows the five rings of whichever
	/// side holds the turn.
	/// </summary>
	private GameObject	player_l_1_turn, player_l_2_turn, player_l_3_turn, player_l_4_turn, player_l_5_turn;
	private GameObject	player_r_1_turn, player_r_2_turn, player_r_3_turn, player_r_4_turn, player_r_5_turn;
	/// <summary>
	/// Marks are the "player_mark" children of the right side, shown by PlayerPosition_reset only
	/// when both teams end up with the same team item.
	/// </summary>
	private GameObject	player_r_1_mark, player_r_2_mark, player_r_3_mark, player_r_4_mark, player_r_5_mark;
	/// <summary>
	/// Moved onto the pressed player in the Control state and hidden again by PlayerTurnMark.
	/// </summary>
	public GameObject	player_select;
	public CheckGoal kCheckGoal;
	public GameObject ball;
	public TrailRenderer	trail;

	public GameObject player_dummy;
	
	public WindowPlayMatch kPlayMatch = null;
	public WindowPlayResult kPlayResult = null;
	public GameObject	kMessage;
	public Formation	kFormation;
	
	public UILabel	bottom_menu_1_label;
	public UILabel	bottom_menu_2_label;
	public UILabel	bottom_menu_3_label;
	public UILabel	bottom_menu_4_label;

	// Member variable
	private IndicatorInfo kIndicator = new IndicatorInfo();
	/// <summary>
	/// Holds the values last sent by SendActControl, so the next tick can compare against
	/// kIndicator and send only when something changed.
	/// </summary>
	private IndicatorInfo kIndicator_old = new IndicatorInfo();
	/// <summary>
	/// Slot 0 is always the local player and slot 1 the opponent, whatever their puids are;
	/// Update_userinfo fills both slots.
	/// </summary>
	public PlayUserInfo[] kPlayUserInfo = new PlayUserInfo[2] ;				// 유저정보
	private int			iFrameCount = 0;
	/// <summary>
	/// "Practice" offline, otherwise the server match id; it goes into every match:data:req packet.
	/// </summary>
	private string		Match_id = string.Empty;
	/// <summary>
	/// Puid credited with the last goal, or -1; the Turn state uses it to pick the next side, and
	/// it is cleared in Ready and after an online turn change.
	/// </summary>
	private int			Goal_puid = -1;
	/// <summary>
	/// Stays -1 until a goal target is reached, the local player leaves, or the echo check runs
	/// out.
	/// </summary>
	private int			Winner_puid = -1;
	private int			Winner_state = -1;				// 승리조건 : 0: goal승리, 1: 탈주, 2: 무응답
	/// <summary>
	/// Blocks repeated rematch presses until ReStartGame clears it.
	/// </summary>
	private bool		bOnRematchButton = false;

	/// <summary>
	/// Half of the match prize, charged when game:start:broad succeeds.
	/// </summary>
	public int			game_entry_money = 0;
	public string		My_id = string.Empty;
	public string		Ot_id = string.Empty;

	/// <summary>
	/// Each is 0 or 1 and indexes the kMyMatch arrays; Start chooses them from the order of the two
	/// user IDs.
	/// </summary>
	public int			My_puid = 0;
	public int			Ot_puid = 0;

	/// <summary>
	/// Wait does nothing in Updata_PlayState; every other state runs its case once and then moves
	/// on, except Control, which keeps polling input.
	/// </summary>
	private enum PlayState
	{
		Wait,
		Ready,
		Control,
		Show,
		Turn,
		Goal,
		Result,
	}
	private PlayState	kPlayState = PlayState.Wait;

	/// <summary>
	/// The number goes out as the second field of each record, so both clients must share this
	/// numbering.
	/// </summary>
	private enum PlayAct
	{
		PlayStart = 0,
		PlayLeave = 1,
		PlayEnd = 2,
		Turn = 3,
		Target = 4,
		Position = 5,
		Control = 6,
		Shoot = 7,
		MoveData = 8,
		Goal = 9,
		Result = 10,
		Rematch = 11,
		OK = 12,
		Chat = 13,
		Formation = 14,
		Levelup = 15,
		PreInfo = 1000,
	}

	private PlayAct		kPlayAct = PlayAct.PlayStart;
	/// <summary>
	/// Match_s is rebuilt by every rq_match_data call and Match_r by every accepted broadcast, so
	/// each holds only the latest record.
	/// </summary>
	private	MatchData	Match_s;
	private	MatchData	Match_r;
	
	/// <summary>
	/// The puid that opens the start handshake in CheckPlayStart; it starts at 0 and, once a game
	/// is decided, becomes the loser's puid.
	/// </summary>
	private int			First_puid = 0;
	
	/// <summary>
	/// Counts shots since the last kickoff; a goal while it is still 1 is treated as a foul in
	/// GoalProcess_move.
	/// </summary>
	private int			Turn_cur = 0;			// 현재 턴
	private int			Turn_player = 0;		// 현재 플레이어
	private GameObject	targetPlayer = null;	// 선택된 플레이어.
	private	string		shooter = string.Empty;	// 기준이 되는 플레이어 이름
	/// <summary>
	/// Only the client that shot locally has it true, which decides whether CheckMoveStop runs and
	/// who passes the turn in the online Turn case.
	/// </summary>
	private bool		bShoot = false;			// 슈팅중 이면 true
	private float		fShoot_time = 0f;		// 슈팅 시작시간
	/// <summary>
	/// Lets only one GoalProcess call count per shot; Ready sets it back to true.
	/// </summary>
	private bool		score_check = true;
	/// <summary>
	/// Rounded copies of the indicator's direction and distance that drive the local shot.
	/// </summary>
	private Vector3		shoot_directon = Vector3.zero;
	private float		shoot_distance = 0f;

	// score
	private int			score1 = 0;				// 왼쪽
	private int			score2 = 0;				// 오른쪽

	/// <summary>
	/// m_Rematch_s records this side's rematch request and m_Rematch_r the opponent's; the game
	/// restarts only when both are set, in either order.
	/// </summary>
	private bool		m_Rematch_s = false;
	private bool		m_Rematch_r = false;

	/// <summary>
	/// Counts pings sent by CheckEcho; a reply cancels the pending check, and after four unanswered
	/// pings the match ends.
	/// </summary>
	private int			checkecho_count = 0;	// 연결안된 횟수
	
	void Awake()
	{
		// Sets the camera half-height so the visible width is always 19.2 world units; for
		// example, a 16:9 screen gives 1920 / 1.7778 = 1080, and 1080 / 200 = 5.4.
		Camera.main.orthographicSize = (1920f / Camera.main.aspect) / 200f;
		
		fps.text = string.Empty;
		
		// Reused buffers for outgoing and incoming records; they must exist before Start sends the
		// first message.
		Match_s = new MatchData();
		Match_r = new MatchData();
		
		// Every lookup here assumes the scene holds objects with these exact names and children; a
		// missing one leaves a null that fails at the next FindChild.
		player_l_1		= GameObject.Find("player_l_1");
		player_l_2		= GameObject.Find("player_l_2");
		player_l_3		= GameObject.Find("player_l_3");
		player_l_4		= GameObject.Find("player_l_4");
		player_l_5		= GameObject.Find("player_l_5");
		
		player_r_1		= GameObject.Find("player_r_1");
		player_r_2		= GameObject.Find("player_r_2");
		player_r_3		= GameObject.Find("player_r_3");
		player_r_4		= GameObject.Find("player_r_4");
		player_r_5		= GameObject.Find("player_r_5");
		
		player_l_1_turn	= player_l_1.transform.FindChild ("player_turn").gameObject;
		player_l_2_turn	= player_l_2.transform.FindChild ("player_turn").gameObject;
		player_l_3_turn	= player_l_3.transform.FindChild ("player_turn").gameObject;
		player_l_4_turn	= player_l_4.transform.FindChild ("player_turn").gameObject;
		player_l_5_turn	= player_l_5.transform.FindChild ("player_turn").gameObject;
		
		player_r_1_turn	= player_r_1.transform.FindChild ("player_turn").gameObject;
		player_r_2_turn	= player_r_2.transform.FindChild ("player_turn").gameObject;
		player_r_3_turn	= player_r_3.transform.FindChild ("player_turn").gameObject;
		player_r_4_turn	= player_r_4.transform.FindChild ("player_turn").gameObject;
		player_r_5_turn	= player_r_5.transform.FindChild ("player_turn").gameObject;
		
		player_r_1_mark	= player_r_1.transform.FindChild ("player_mark").gameObject;
		player_r_2_mark	= player_r_2.transform.FindChild ("player_mark").gameObject;
		player_r_3_mark	= player_r_3.transform.FindChild ("player_mark").gameObject;
		player_r_4_mark	= player_r_4.transform.FindChild ("player_mark").gameObject;
		player_r_5_mark	= player_r_5.transform.FindChild ("player_mark").gameObject;
		
		if(CGame.Instance.bOfflinePractice == false)
		{
			// 연습모드가 아닐때 상대방의 indicator를 희미하게 해준다.
			CGame.Instance.SetMaterialAlpha (player_r_1_turn, 0.3f);
			CGame.Instance.SetMaterialAlpha (player_r_2_turn, 0.3f);
			CGame.Instance.SetMaterialAlpha (player_r_3_turn, 0.3f);
			CGame.Instance.SetMaterialAlpha (player_r_4_turn, 0.3f);
			CGame.Instance.SetMaterialAlpha (player_r_5_turn, 0.3f);
		}
		
		// All rings and marks start hidden; PlayerTurnMark and PlayerPosition_reset turn the right
		// ones on later.
		player_l_1_turn.SetActive(false);
		player_l_2_turn.SetActive(false);
		player_l_3_turn.SetActive(false);
		player_l_4_turn.SetActive(false);
		player_l_5_turn.SetActive(false);
		
		player_r_1_turn.SetActive(false);
		player_r_2_turn.SetActive(false);
		player_r_3_turn.SetActive(false);
		player_r_4_turn.SetActive(false);
		player_r_5_turn.SetActive(false);
		
		player_r_1_mark.SetActive(false);
		player_r_2_mark.SetActive(false);
		player_r_3_mark.SetActive(false);
		player_r_4_mark.SetActive(false);
		player_r_5_mark.SetActive(false);

		// The aiming indicator stays hidden until a player is pressed or a Target message arrives.
		indicator.gameObject.SetActive(false);
	}

	void Start () 
	{
		// Stored on the shared CGame instance for later UI lookups.
		CGame.Instance.Root_ui = GameObject.Find("UI Root (3D)");
		
	    // effect
		CGameFx.Instance.RemoveAll();
		CGameFx.Instance.PlayFx(eFx.fx_ball, new Vector3(100f, 100f, 100f), 1f);
		
		// music
	    CGameSnd.instance.RemoveAllClone();
        CGameSnd.instance.PlayBGM(eSound.bgm_play);
        
        // The four bottom menu captions come from the text table.
        bottom_menu_1_label.text = CGame.Instance.GetText(10000);
        bottom_menu_2_label.text = CGame.Instance.GetText(10001);
        bottom_menu_3_label.text = CGame.Instance.GetText(10002);
        bottom_menu_4_label.text = CGame.Instance.GetText(10003);
    
		// ID
	    if(CGame.Instance.bOfflinePractice == true)
        {
			// Practice mode fixes both teams and formations and writes them into the shared kDef,
			// so table lookups later in this scene see these values.
			Match_id = "Practice";
			My_id = CGame.Instance.kDef.sUserID;
			Ot_id = "Guest";
			
			// offline용 카드 : 연습모드 고정
			CGame.Instance.kDef.kMyMatch.match_type = (int)eMatchType.cpu;
			
			// my
			CGame.Instance.kDef.kMyInfo.use_team = (int)eItemCode.san;
			CGame.Instance.kDef.kMyInfo.use_formation = 40000;
			
			// ot
			CGame.Instance.kDef.kOtInfo.level = 1;
			CGame.Instance.kDef.kOtInfo.nickname = "guest";
			CGame.Instance.kDef.kOtInfo.use_team = (int)eItemCode.lany;
			CGame.Instance.kDef.kOtInfo.use_formation = 40001;
        }
        else
        {
			// Online, the opponent's ID comes from the match the lobby set up.
			Match_id = CGame.Instance.kDef.kMyMatch.match_id;
			My_id = CGame.Instance.kDef.sUserID;
			Ot_id = CGame.Instance.kDef.kMyMatch.other_userid;
        }
        
        // The match type row gives the field image here and, in GoalProcess_move, the number of
        // goals needed to win.
        int type = CGame.Instance.kDef.kMyMatch.match_type;
        TableInfo_matchtype kInfo = CGame.Instance.kTable.GetTableInfo_matchtype(type);        
        // field
		Texture2D field_tex = CGame.Instance.GetResourceImage (kInfo.image);
		kField.GetComponent<MeshRenderer>().material.mainTexture = field_tex;
        
        My_puid = 0;
        Ot_puid = 0;
		// Both clients run this comparison with the IDs swapped, so two different IDs give them
		// opposite puids; for example, with "aaa" against "bbb", the "aaa" client gets 0 and the
		// "bbb" client gets 1. String.CompareTo compares using the current culture.
		if(My_id.CompareTo(Ot_id) <= 0)
		{
			My_puid = 0;
			Ot_puid = 1;

			// This turn owner is provisional; CheckPlayStart or the PlayStart message sets the
			// real one.
			Turn_player = My_puid;
		}
		else
		{
			My_puid = 1;
			Ot_puid = 0;
			
			Turn_player = Ot_puid;
		}
		
		// The handlers are registered before any request goes out, so no broadcast for this match
		// arrives unhandled.
		CServer.instance.Rq_Callback("match:data:broad", new CServer.CallbackFunction(on_match_data_broad));
		CServer.instance.Rq_Callback("game:end:broad", new CServer.CallbackFunction(on_game_end_broad));
		CServer.instance.Rq_Callback("match:end:broad", new CServer.CallbackFunction(on_match_end_broad));
		CServer.instance.Rq_Callback("match:wait:res", new CServer.CallbackFunction(on_match_wait_res));
		
		// Connection errors from the server object are routed to OnError.
		CServer.instance.dl_error = new CServer.delegate_connect(OnError);

		if (CServer.instance.IsConnect() == false)
		{
			print ("IsConnect false");
		}
		
		// Must run before PlayStart, because it may switch the opponent's team item, and
		// PlayerPosition_reset then reads that item for body textures and marks.
		Matchinfo_init();
		
		PlayStart(false);
	}
	
	private void Check_network()
	{
		if(CServer.instance.IsConnect() == true)
		{
			CGame.Instance.Show_Notice(CGame.Instance.GetText(Const.TEXT_OTHER_20006), delegate(string rt1) {
				if (rt1 == "0")
				{
					Application.Quit();
					return;
				}
			});
		}
	}
	
	private void OnError(string _rt)
	{
		// Only "disconnect" is acted on; any other error text is just logged.
		print ("OnError " + _rt);
		if (_rt == "disconnect")
		{
			// Once the result window is up, a disconnect no longer raises a notice.
			if(kPlayResult.bActive == true)
			{
				return;
			}
			
			// Choosing "0" on the notice ends the match as "socket_close", which sends
			// match:end:req and leaves without a leave or end record.
			CGame.Instance.Show_Notice(CGame.Instance.GetText(Const.TEXT_OTHER_20015), delegate (string rt1) {
				if (rt1 == "0")
				{
					PlayEnd("socket_close");
				}
			});
		}
	}
	
	private void CheckEcho_start()
	{
		// Restarting the count gives every check a full set of pings, even after an earlier check.
		checkecho_count = 0;
		
		CheckEcho();
	}
	
	private void CheckEcho()
	{
		// Sends a "?" ping every 5 seconds. The counter goes 1, 2, 3, 4 on the first four calls,
		// and a "!" reply cancels the next call. Without a reply, the fifth call, about 20 seconds
		// after the start, finds the count at 4 and ends the match.
		if(checkecho_count <= 3)
		{
			rq_match_data((int)PlayAct.OK, "?");
			Invoke ("CheckEcho", 5f);
			checkecho_count++;
			
			if(checkecho_count == 2)
			{
				// Shown once, on the second ping, about 5 seconds into an unanswered check.
				CGame.Instance.Show_Notice2(CGame.Instance.GetText(Const.TEXT_OTHER_20023), new Vector3(0f, -400f, 0f), null);
			}
			
			return;
		}

		print ("CheckEcho timeover");
		// An opponent who never answers forfeits: the local player wins with state 2.
		Winner_puid = My_puid;
		Winner_state = 2;
		SetPlayState(PlayState.Result);
	}
	
	private void PlayStart(bool restart)
	{
		print ("PlayStart " );
	    
		// Clears scores, goal and winner state for a fresh game; the entry money is charged again
		// only when game:start:broad arrives.
		bShoot = false;
		score1 = 0;
		score2 = 0;
		score_check = true;
		Goal_puid = -1;
		Winner_puid = -1;
		Winner_state = -1;
		game_entry_money = 0;
		
		m_Rematch_s = false;
		m_Rematch_r = false;
	    
		// The collision record is cleared before the pieces are put back into formation.
		CGame.Instance.Collision_clear();
		PlayerPosition_reset();
		
	    Update_userinfo();
	    
	    // A first start asks the server to start the game and waits 2 seconds; a rematch shows the
	    // match window and waits 3 seconds without asking again.
	    if(restart == false)
        {
			int type = CGame.Instance.kDef.kMyMatch.match_type;
			rq_game_start(CGame.Instance.kDef.kMyMatch.match_id, type, 0);
        	Invoke("CheckPlayStart", 2.0f);
        }
        else
        {
			kPlayMatch.Show(null, null, string.Empty);
        	Invoke("CheckPlayStart", 3.0f);
        }
    
        // Wait blocks all input until CheckPlayStart or the start handshake hands out the first
        // turn.
        SetPlayState(PlayState.Wait);
	}

	private void CheckPlayStart()
	{
		print ("CheckPlayStart");

		// The start sound plays on both paths, before the practice shortcut returns.
		CGameSnd.instance.PlaySound(eSound.start);

		// In practice the local side always moves first and no handshake or echo check runs.
		if(CGame.Instance.bOfflinePractice == true)
		{
			Turn_cur = 1;
			Turn_player = My_puid;
			PlayerTurnMark(true);
			SetPlayState(PlayState.Ready);
			return;
		}

		// Only the first player sends PlayStart; the other side answers it from
		// on_match_data_broad, which completes the handshake.
		if(My_puid == First_puid)
		{
			rq_match_data((int)PlayAct.PlayStart);
		}
		
		// Both sides also start an echo check, so a peer that never answers ends the match after
		// the pings run out.
		CheckEcho_start();
	}

	private void PlayEnd(string _info)
	{
		// "socket_close" only skips the two records below; the match end, leave and scene change
		// still run.
		if (_info == "socket_close")
		{
			// 경기 도중 서버와의 통신 문제가 생겨 튕겨 나올 경우
			// 경기 결과를 보여 주지 않고 바로 Lobby로
		}
		
		// "leave" tells the opponent the player quit mid-game, and "end" tells them the player
		// left from the result screen.
		if (_info == "leave")
		{
			rq_match_data((int)PlayAct.PlayLeave);
		}
		if (_info == "end")
		{
			rq_match_data((int)PlayAct.PlayEnd);
		}
		
		// Every path sends match:end:req, leaves the match on the server and switches to scene 2.
		rq_match_end();
		CServer.instance.rq_match_leave();
		
		CGame.Instance.SceneChange(2);
	}


	/**
	 *  Update
	 */
	private void Update()
	{
	    // The Escape key runs the same confirm-and-forfeit flow as the leave button.
	    if(Input.GetKeyDown(KeyCode.Escape) == true)
	    {
			OnClick_leave_button();
	    }
	    
	    if(CServer.sServerType == "test")
	    {
	    	fps.text = string.Empty + CGame.Instance.kFPS.FramesPerSec;
	    }
	    
	    // The state machine runs before the replay step, so a state set by the replay takes effect
	    // on the next frame.
	    Updata_PlayState();
	    
	    MoveInfo_smulate_process();
	}
	
	/****************************************************
	 *
	 * UI (Front)
	 *
	 ****************************************************/

	public void Update_userinfo()
	{
		// 1p
		kPlayUserInfo[0] = GameObject.Find ("user_0").GetComponent<PlayUserInfo>();
		// The panels are looked up by name on every call, and each one gets its puid and slot
		// index.
		kPlayUserInfo[0].Init(My_puid, 0);
		
		kPlayUserInfo[0].m_nickname_label.text	= CGame.Instance.kDef.kMyInfo.nickname;
		kPlayUserInfo[0].m_level_label.text		= CGame.Instance.kDef.kMyInfo.level.ToString();
		
		// The rank icon is chosen from the level, and the country image is set only when the table
		// knows the country code.
		Texture2D rank_t	= CGame.Instance.GetResourceImage("Texture/" + CGame.Instance.kDef.GetRankIcon( CGame.Instance.kDef.kMyInfo.level));
		kPlayUserInfo[0].m_rank_texture.mainTexture = rank_t;
		
		TableInfo_country kInfo = CGame.Instance.kTable.GetTableInfo_country_by_code(CGame.Instance.kDef.kMyInfo.country);
		if (kInfo != null)
		{
			Texture2D country_t	= CGame.Instance.GetResourceImage("Country/" + kInfo.image);
			kPlayUserInfo[0].m_country.mainTexture = country_t;
		}
		
		// Without a social image, the default "play_user" texture is shown.
		if (CGame.Instance.kDef.kMyInfo.social_image != null)
		{
			kPlayUserInfo[0].m_face_texture.mainTexture = CGame.Instance.kDef.kMyInfo.social_image;
		}
		else
		{
			kPlayUserInfo[0].m_face_texture.mainTexture = CGame.Instance.GetResourceImage("Texture/play_user");
		}
		
		// 2p
		kPlayUserInfo[1] = GameObject.Find ("user_1").GetComponent<PlayUserInfo>();
		// Slot 1 always shows the opponent from kOtInfo, which may have been changed by practice
		// setup or Matchinfo_init.
		kPlayUserInfo[1].Init(Ot_puid, 1);
		
		kPlayUserInfo[1].m_nickname_label.text	= CGame.Instance.kDef.kOtInfo.nickname;
		kPlayUserInfo[1].m_level_label.text		= CGame.Instance.kDef.kOtInfo.level.ToString();
		
		Texture2D rank_t1	= CGame.Instance.GetResourceImage("Texture/" + CGame.Instance.kDef.GetRankIcon( CGame.Instance.kDef.kOtInfo.level));
		kPlayUserInfo[1].m_rank_texture.mainTexture = rank_t1;
		
		TableInfo_country kInfo1 = CGame.Instance.kTable.GetTableInfo_country_by_code(CGame.Instance.kDef.kOtInfo.country);
		if (kInfo1 != null)
		{
			Texture2D country_t1	= CGame.Instance.GetResourceImage("Country/" + kInfo1.image);
			kPlayUserInfo[1].m_country.mainTexture = country_t1;
		}
		
		if (CGame.Instance.kDef.kOtInfo.social_image != null)
		{
			kPlayUserInfo[1].m_face_texture.mainTexture = CGame.Instance.kDef.kOtInfo.social_image;
		}
		else
		{
			kPlayUserInfo[1].m_face_texture.mainTexture = CGame.Instance.GetResourceImage("Texture/play_user");
		}
	}
	
	private void SetPlayState(PlayState _s)
	{
		// Only the stored value changes here; the new state's case runs on the next Update.
		kPlayState = _s;
	}
	
	private void Updata_PlayState()
	{
		switch(kPlayState)
		{
		// Ready prepares a turn: it clears any selection, re-arms goal detection and clears the
		// last goal. It also starts sending the aim every 0.2 seconds, then hands over to Control
		// in the same frame.
		case PlayState.Ready:
			targetPlayer = null;
			shooter = string.Empty;
			bShoot = false;
			
			indicator.gameObject.SetActive(false);
			indicator.bControl = true;
			
			score_check = true;
			kCheckGoal.bActive = true;
			Goal_puid = -1;

			// The repeat keeps running until the Show state cancels it, so the opponent sees the
			// aim while the player drags.
			InvokeRepeating("SendActControl", 0.2f, 0.2f);
			SetPlayState(PlayState.Control);
			break;
			
		case PlayState.Control:
			// Online, input is read only on the local turn; in practice both sides are played on
			// this device.
			if(CGame.Instance.bOfflinePractice == false)
			{
				// offline practice가 아닐때는 내가 아니면 조작이 안된다.
				if(IsMyTurn() == false)
				{
					break;
				}
			}
	
			if(Input.GetMouseButtonDown(0) == true)
			{
				GameObject obj = CGame.Instance.GetRaycastObject();
	
				bool bCollider = false;
	
				// In practice, only the side that holds the turn can be picked. Online, only
				// player_l objects can be picked, since the local team is always drawn on the
				// left.
				if(CGame.Instance.bOfflinePractice == true)
				{
					// offline
					if((obj != null && Turn_player == My_puid && obj.name.Contains("player_l")) ||
					   (obj != null && Turn_player == Ot_puid && obj.name.Contains("player_r")))
					{
							bCollider = true;
					}
				}
				else
				{
					// online
					if((obj != null && obj.name.Contains("player_l")))
					{
							bCollider = true;
					}
				}
					
				// player를 건드려야 한다.
				if(bCollider == true)
				{
					targetPlayer = obj;
	
					// Turns the hit collider's name into the canonical player name used by Shoot
					// and by the network records.
					if(targetPlayer.name.Contains("player_l_1"))
						shooter = "player_l_1";
					if(targetPlayer.name.Contains("player_l_2"))
						shooter = "player_l_2";
					if(targetPlayer.name.Contains("player_l_3"))
						shooter = "player_l_3";
					if(targetPlayer.name.Contains("player_l_4"))
						shooter = "player_l_4";
					if(targetPlayer.name.Contains("player_l_5"))
						shooter = "player_l_5";
					if(targetPlayer.name.Contains("player_r_1"))
						shooter = "player_r_1";
					if(targetPlayer.name.Contains("player_r_2"))
						shooter = "player_r_2";
					if(targetPlayer.name.Contains("player_r_3"))
						shooter = "player_r_3";
					if(targetPlayer.name.Contains("player_r_4"))
						shooter = "player_r_4";
					if(targetPlayer.name.Contains("player_r_5"))
						shooter = "player_r_5";
					
					// Distance starts at 0, so a press followed by an immediate release does not
					// shoot.
					indicator.distance = 0f;
					indicator.SetPosition(obj);
					indicator.SetDummyPosition(obj.transform.position);
	
					indicator.gameObject.SetActive(true);
	
					player_select.SetActive(true);
					player_select.transform.position = obj.transform.position;
					
					
					// The Target record lets the opponent show the indicator on its mirrored
					// player; the receiver reads only the name field.
					if(CGame.Instance.bOfflinePractice == false)
					{
						string target_name = shooter;
						string targetpos_x = indicator.dummy.transform.position.x.ToString();
						string targetpos_y = indicator.dummy.transform.position.y.ToString();
						string targetpos_z = indicator.dummy.transform.position.z.ToString();
						string direc_x = indicator.directon.x.ToString();
						string direc_y = indicator.directon.y.ToString();
						string direc_z = indicator.directon.z.ToString();
						string distance = indicator.distance.ToString();
						rq_match_data((int)PlayAct.Target, target_name, targetpos_x, targetpos_y, targetpos_z, direc_x, direc_y, direc_z, distance, string.Empty);
					}
				}
				else
				{
					// player가 아니면 시선이 더미쪽을 바라보게한다. 이때는 distance는 0으로 고정시킨다.
					indicator.distance = 0f;
					
					// A press off the players only turns the indicator toward the ground point
					// under the cursor.
					Vector3 mPos  = CGame.Instance.GetScreenPosition();
					mPos.y = 0;
					indicator.SetDummyPosition(mPos);
				}
			}
			
			if(Input.GetMouseButtonUp(0) == true)
			{
				// A shot needs a picked player and a drag distance over 1; a shorter release keeps
				// the selection and the Control state.
				if(targetPlayer != null && indicator.distance > 1f)
				{
					// Rounding to four decimals and zeroing y means the shot starts from values
					// that a four-decimal text form can carry.
					shoot_directon = GetFixedVector(indicator.directon);
					shoot_distance = GetFixedFloat(indicator.distance);
					
					// Recording starts before Shoot, so the shooter's first movement is captured.
					MoveInfo_record_start();
					Shoot(shooter, shoot_directon, shoot_distance);
					bShoot = true;
					
					if(CGame.Instance.bOfflinePractice == false)
					{
						// The Shoot record carries the motion recorded so far;
						// MoveInfo_data_send_init then streams the remaining entries one by one.
						string send_data = CGame.Instance.kDef.kMoveInfo.ToString();
						rq_match_data((int)PlayAct.Shoot, send_data, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						MoveInfo_data_send_init();
					}
					
					shooter = string.Empty;
					targetPlayer = null;
					
					indicator.Close();
					
					SetPlayState(PlayState.Show);
				}
			}
			break;
		
		case PlayState.Show:
			// Aim updates stop once the shot is taken or replayed.
			CancelInvoke("SendActControl");
			
			// Only the shooter polls for the pieces to stop. The watching client reaches the Goal
			// state when its replay hits "record_end".
			if(bShoot == true)
			{
				fShoot_time = Time.time;
				StartCoroutine("CheckMoveStop");
			}
			
			SetPlayState(PlayState.Wait);
			break;
		
		case PlayState.Goal:
			// After a goal, the effect runs for 3.5 seconds before the turn changes; without a
			// goal, the turn changes at once.
			if(Goal_puid != -1)
			{
				StartCoroutine("CheckGoalEffect");
				SetPlayState(PlayState.Wait);
			}
			else
			{
				SetPlayState(PlayState.Turn);
			}
			
			break;
		
		case PlayState.Turn:
			
			// Pieces are snapped to legal, non-overlapping spots before the next turn starts.
			PlayerPosition_check();
	
			if(CGame.Instance.bOfflinePractice == true)
			{
				// 연습모드는 다르다. 어차피 네가 정하니깐
				
				// 다음 턴 계산
				if(Goal_puid != -1)
				{
					// A goal resets the shot count to 1 for the kickoff; otherwise the count grows
					// by one.
					Turn_cur = 1;
				}
				else
				{
					Turn_cur ++;
				}
				
				// In practice the side that conceded kicks off; without a goal, the turn
				// alternates.
				if(Goal_puid == My_puid)
				{
					Turn_player = Ot_puid;
				}
				else if(Goal_puid == Ot_puid)
				{
					Turn_player = My_puid;
				}
				else
				{
					if(Turn_player == My_puid)
					{
						Turn_player = Ot_puid;
					}
					else
					{
						Turn_player = My_puid;
					}
				}
				
				PlayerTurnMark(true);
	
				SetPlayState(PlayState.Ready);
			}
			else
			{
				// 다음 턴 계산
				if(Goal_puid != -1)
				{
					Turn_cur = 1;
				}
				else
				{
					Turn_cur ++;
				}
				
				// After my goal, the opponent kicks off and this client waits for their Turn or
				// Shoot; after their goal, this client takes the turn at once.
				if(Goal_puid == My_puid)
				{
					Turn_player = Ot_puid;
					
					PlayerTurnMark(true);
					SetPlayState(PlayState.Wait);
				}
				else if(Goal_puid == Ot_puid)
				{
					Turn_player = My_puid;

					PlayerTurnMark(true);
					SetPlayState(PlayState.Ready);
				}
				else
				{
					// Without a goal, the client that just shot gives up the turn and waits, while
					// the watching client, whose bShoot was cleared by the Shoot record, takes it.
					// Both sides end up agreeing without a Turn record.
					if(IsMyTurn() == true && bShoot == true)
					{
						Turn_player = Ot_puid;
						
						PlayerTurnMark(true);
						SetPlayState(PlayState.Wait);
					}
					else
					{
						Turn_player = My_puid;
						
						PlayerTurnMark(true);
						SetPlayState(PlayState.Ready);
					}
				}	
		
				// Online the goal marker is cleared here; in practice it is cleared when the next
				// Ready runs.
				Goal_puid = -1;
			}
			break;
		
		case PlayState.Result:
			print ("PlayState.Result");
			
			// Both turn timers stop, so no timeout fires while the result is shown.
			kPlayUserInfo[0].m_timer.Timer_stop();
			kPlayUserInfo[1].m_timer.Timer_stop();
			
			string winner_nickname = string.Empty;
			// If Winner_puid matches neither puid, the nickname stays empty and the scores below
			// stay 0.
			if(Winner_puid == My_puid)
				winner_nickname = CGame.Instance.kDef.kMyInfo.nickname;
			else if(Winner_puid == Ot_puid)
				winner_nickname = CGame.Instance.kDef.kOtInfo.nickname;

			
			string match_id1 = CGame.Instance.kDef.kMyMatch.match_id;
			string winner_userid = string.Empty;
			int iScore_1 = 0;
			int iScore_2 = 0;
			
			// The scores are ordered winner first; for example, if the opponent won 3 to 1,
			// iScore_1 is 3 and iScore_2 is 1.
			if(winner_nickname == CGame.Instance.kDef.kMyInfo.nickname)
			{
				winner_userid = My_id;
				iScore_1 = kPlayUserInfo[0].GetScore();
				iScore_2 = kPlayUserInfo[1].GetScore();
			}
			else if(winner_nickname == CGame.Instance.kDef.kOtInfo.nickname)			
			{
				winner_userid = Ot_id;
				iScore_1 = kPlayUserInfo[1].GetScore();
				iScore_2 = kPlayUserInfo[0].GetScore();
			}

			print ("rq_game_end    winner:" + winner_userid);
			
			// Practice shows the result at once, using the local level and experience.
			if(CGame.Instance.bOfflinePractice == true)
			{
				kPlayResult.Show(winner_nickname, winner_userid, CGame.Instance.kDef.kMyInfo.level,  CGame.Instance.kDef.kMyInfo.exp);
				
				SetPlayState(PlayState.Wait);
			}
			else
			{
				// An unset win state (-1) is sent as 0.
				int winner_state_1 = 0;
				if(Winner_state != -1)
				{
					winner_state_1 = Winner_state;
				}

				// The server's reply goes to on_game_end_broad, which opens the result window. The
				// Result record only makes the opponent log it.
				CServer.instance.rq_game_end(match_id1, winner_state_1, new CServer.CallbackFunction(on_game_end_broad));
				rq_match_data((int)PlayAct.Result, Winner_puid.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
				
				SetPlayState(PlayState.Wait);
			}
			break;
		}
	}

	private IEnumerator CheckGoalEffect()
	{
		// The 3.5-second wait lets the goal effect and sound play out before the reset.
		yield return new WaitForSeconds(3.5f);
		
		// A decided winner ends the match with state 0; otherwise the pieces return to formation
		// and the Turn state hands out the kickoff.
		if(Winner_puid != -1)
		{
			CGameSnd.instance.PlaySound(eSound.goalwin);
			
			Winner_state = 0;
			SetPlayState(PlayState.Result);
		}
		else
		{
			PlayerPosition_reset();
			print ("kickoff    turn: " + Turn_cur + "  player: " + Turn_player);
			
			CGameSnd.instance.PlaySound(eSound.whistle);
			SetPlayState(PlayState.Turn);
		}
	}


	/**
	 *   data 전송
	 */
	private void SendActControl()
	{
		// Runs every 0.2 seconds during Control, but only while a player is picked. It fills
		// kIndicator from the indicator's dummy position, direction and distance.
		if(targetPlayer != null)
		{
			kIndicator.shooter		= shooter;
			kIndicator.x			= indicator.dummy.transform.position.x;
			kIndicator.y			= indicator.dummy.transform.position.y;
			kIndicator.z			= indicator.dummy.transform.position.z;
			kIndicator.direc_x		= indicator.directon.x;
			kIndicator.direc_y		= indicator.directon.y;
			kIndicator.direc_z		= indicator.directon.z;
			kIndicator.distance		= indicator.distance;
			
			// 변화가 있는 경우만 전송
			if(	kIndicator_old.shooter	!= kIndicator.shooter ||
				kIndicator_old.x		!= kIndicator.x ||
				kIndicator_old.y		!= kIndicator.y ||
				kIndicator_old.z		!= kIndicator.z ||
				kIndicator_old.direc_x	!= kIndicator.direc_x ||
				kIndicator_old.direc_y	!= kIndicator.direc_y ||
				kIndicator_old.direc_z	!= kIndicator.direc_z ||
				kIndicator_old.distance	!= kIndicator.distance)
			{
				string target_name = kIndicator.shooter;
				string targetpos_x = kIndicator.x.ToString(CultureInfo.InvariantCulture);
				string targetpos_y = kIndicator.y.ToString(CultureInfo.InvariantCulture);
				string targetpos_z = kIndicator.z.ToString(CultureInfo.InvariantCulture);
				string direc_x = kIndicator.direc_x.ToString(CultureInfo.InvariantCulture);
				string direc_y = kIndicator.direc_y.ToString(CultureInfo.InvariantCulture);
				string direc_z = kIndicator.direc_z.ToString(CultureInfo.InvariantCulture);
				string distance = kIndicator.distance.ToString(CultureInfo.InvariantCulture);
				rq_match_data((int)PlayAct.Control, target_name, targetpos_x, targetpos_y, targetpos_z, direc_x, direc_y, direc_z, distance, string.Empty);
			}
			
			// The old copy is refreshed on every tick, whether or not anything was sent.
			kIndicator_old.shooter		= kIndicator.shooter;
			kIndicator_old.x			= kIndicator.x;
			kIndicator_old.y			= kIndicator.y;
			kIndicator_old.z			= kIndicator.z;
			kIndicator_old.direc_x		= kIndicator.direc_x;
			kIndicator_old.direc_y		= kIndicator.direc_y;
			kIndicator_old.direc_z		= kIndicator.direc_z;
			kIndicator_old.distance		= kIndicator.distance;
		}
	}
	
	private IEnumerator CheckMoveStop()
	{
		// Polls once a second. For a shot at time 10, it keeps rescheduling itself until
		// everything stops or time reaches 30, then goes on as if stopped.
		yield return new WaitForSeconds(1f);
	    
	    // stop check 20초까지만 확인 후 강제로 Goal 을 체크한다.
	    if (IsMoveStop() == false && Time.time < fShoot_time + 20f)
	    {
	    	// The check restarts as a new coroutine each second instead of looping.
	    	StartCoroutine("CheckMoveStop");
	    }
	    else
	    {
			print ("move stop");
			
	    	// Online, only the shooter finishes the shot: it fixes every piece's motion, writes
	    	// "record_end" and goes to Goal. The watcher ends through its replay instead.
	    	if(CGame.Instance.bOfflinePractice == false)
	    	{
		    	// goal에서 처리되어 이곳으로 올 필요가 없는 경우
		    	if(bShoot == true)
		    	{
					// fix 처리
					Move_record_Fix();
					MoveInfo_record_stop();
					
					SetPlayState(PlayState.Goal);
		    	}
	    	}
	    	else
	    	{
	    		// In practice no recording exists, so stopping leads straight to the Goal state.
	    		SetPlayState(PlayState.Goal);
	    	}
		}
	}
	
	private void Move_record_Fix()
	{
		// Calls MoveFix on the ball and all ten players, which marks the end of the shot's
		// recorded motion before "record_end" is written.
		CMove kMove = null;
		kMove = ball.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_l_1.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_l_2.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_l_3.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_l_4.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_l_5.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_r_1.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_r_2.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_r_3.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_r_4.GetComponent<CMove>();		kMove.MoveFix();
		kMove = player_r_5.GetComponent<CMove>();		kMove.MoveFix();
	}

	private bool IsMoveStop()
	{
		// Returns false as soon as the ball or any player still has its bMove flag set; it returns
		// true only when all eleven have stopped.
		CMove kMove = null;
		
		kMove = ball.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_l_1.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_l_2.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_l_3.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_l_4.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_l_5.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_r_1.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_r_2.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_r_3.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_r_4.GetComponent<CMove>();		if(kMove.bMove)		return false;
		kMove = player_r_5.GetComponent<CMove>();		if(kMove.bMove)		return false;
		
		return true;
	}
	
	
	/**
	 *   Goal
	 */
	public void GoalProcess(int _player)
	{
		// The first goal signal of a shot wins, and later calls return until Ready re-arms the
		// check.
		if(score_check == false)
		{
			return;
		}

		score_check = false;
		
		print ("GoalProcess ");
		
		// A _player of 1 credits the local side and 2 the opponent; any other value passes -1.
		if(CGame.Instance.bOfflinePractice == true)
		{
			int goal_id = -1;
			if(_player == 1)
			{
				goal_id = My_puid;
			}
			else if(_player == 2)
			{
				goal_id = Ot_puid;
			}
			
			GoalProcess_move(goal_id);
		}
		else
		{
			// Online, goals are detected only while recording, that is, on the shooter's client.
			// The watcher learns of them from the "record_goal" entry during replay.
			if (CGame.Instance.kDef.kMoveInfo.bRecord == false)
				return;

			int goal_id = -1;
			if(_player == 1)
			{
				goal_id = My_puid;
			}
			else if(_player == 2)
			{
				goal_id = Ot_puid;
			}
			
			GoalProcess_move(goal_id);
			
			// The goal is written into the recording with the credited puid as text, and the
			// watcher's replay feeds it back into GoalProcess_move.
			MoveInfo_record_goal(goal_id.ToString());
		}
	}
	
	public	void GoalProcess_move(int _goal_puid)
	{
		Goal_puid = _goal_puid;
			
		// A goal on the first shot after a kickoff scores nothing, but Goal_puid is still set, so
		// the pieces reset and the turn goes to the other side.
		if(Turn_cur == 1)
		{
			print ("foul");
			CGameFx.Instance.PlayFx(eFx.fx_foul, new Vector3(0f, 3f, 0f), 4f);
			CGameSnd.instance.PlaySound(eSound.foul);
		}
		else
		{
			//goal
			if(Goal_puid == My_puid)
			{
				// score1 belongs to the local side. Only the client whose own puid is credited
				// sends game:update, so each goal is reported once.
				score1 ++;
				kPlayUserInfo[0].SetScore(score1);
				
				rq_game_update();
			}
			else
			{
				score2 ++;
				kPlayUserInfo[1].SetScore(score2);
			}
			// The win check uses the match type's goal target. For example, with a target of 3, a
			// local score going from 2 to 3 against 1 makes the local player the winner.
			TableInfo_matchtype kInfo = CGame.Instance.kTable.GetTableInfo_matchtype(CGame.Instance.kDef.kMyMatch.match_type);
			int win_goal = kInfo.iWinGoal;
			
			if(score1 >= win_goal || score2 >= win_goal)
			{
				// Ties go to the local player.
				if(kPlayUserInfo[0].GetScore() >= kPlayUserInfo[1].GetScore())
				{
					Winner_puid = My_puid;
					// The loser becomes First_puid, so it opens the handshake and moves first
					// after a rematch.
					First_puid = Ot_puid;
				}
				else
				{
					Winner_puid = Ot_puid;
					First_puid = My_puid;
				}
			}
			
			// A win or loss plays its own effect; an ordinary goal plays the goal effect for
			// either side.
			if(Winner_puid != -1)
			{
				if(Winner_puid == My_puid)
				{
					// win
					CGameFx.Instance.PlayFx(eFx.fx_win, new Vector3(0f, 3f, 0f), 4f);
					CGameSnd.instance.PlaySound(eSound.goal);
				}
				else
				{
					// lose
					CGameFx.Instance.PlayFx(eFx.fx_lose, new Vector3(0f, 3f, 0f), 4f);
					CGameSnd.instance.PlaySound(eSound.goal);
				}
			}
			else
			{
				if(Goal_puid == My_puid)
				{
					// my
					CGameFx.Instance.PlayFx(eFx.fx_goal, new Vector3(0f, 3f, 0f), 4f);
					CGameSnd.instance.PlaySound(eSound.goal);
				}
				else
				{
					// goal
					CGameFx.Instance.PlayFx(eFx.fx_goal, new Vector3(0f, 3f, 0f), 4f);
					CGameSnd.instance.PlaySound(eSound.goal);
				}
			}
		}

		// 골인 후 모두 정지
		Rigidbody kRigid = ball.GetComponent<Rigidbody>();
		// The ball is stopped at once, and 0.1 seconds later CMove's MoveSlow runs on it.
		kRigid.velocity = Vector3.zero;
		Invoke("BallMoveSlow", 0.1f);
	}
	
	private void BallMoveSlow()
	{
		CMove ball_move = ball.GetComponent<CMove>();
		ball_move.MoveSlow (); 
	}
	
	
	/**
	 *   PlayerPosition_reset
	 */
	private void PlayerPosition_reset()
	{
		// Places both teams from their formation rows and skins them with their team icons.
		// Formation X is used as world x and Y as world z. The right side uses its X negated, so
		// the same row with X_1 = -3 and Y_1 = 1 puts the left player at (-3, 0, 1) and the right
		// player at (3, 0, 1).
		print ("PlayerPosition_reset");
		int my_team = CGame.Instance.kDef.kMyInfo.use_team;
		int my_formation = CGame.Instance.kDef.kMyInfo.use_formation;
		
		int ot_team = CGame.Instance.kDef.kOtInfo.use_team;
		int ot_formation = CGame.Instance.kDef.kOtInfo.use_formation;
		
		TableInfo_item kItemInfo_my = CGame.Instance.kTable.GetTableInfo_item(my_team);
		string filename_my = kItemInfo_my.sIcon;
		Texture2D team_my = CGame.Instance.GetResourceImage (filename_my);
		
		TableInfo_item kItemInfo_ot = CGame.Instance.kTable.GetTableInfo_item(ot_team);
		string filename_ot = kItemInfo_ot.sIcon;
		Texture2D	team_ot = CGame.Instance.GetResourceImage (filename_ot);
		
		TableInfo_formation kInfo = CGame.Instance.kTable.GetTableInfo_formation(my_formation);
		TableInfo_formation kInfo1 = CGame.Instance.kTable.GetTableInfo_formation(ot_formation);
		
		Vector3 center = new Vector3 (0f, 0f, 0f);
		
		player_l_1.transform.position = center + new Vector3(kInfo.X_1, 0f, kInfo.Y_1);
		player_l_2.transform.position = center + new Vector3(kInfo.X_2, 0f, kInfo.Y_2);
		player_l_3.transform.position = center + new Vector3(kInfo.X_3, 0f, kInfo.Y_3);
		player_l_4.transform.position = center + new Vector3(kInfo.X_4, 0f, kInfo.Y_4);
		player_l_5.transform.position = center + new Vector3(kInfo.X_5, 0f, kInfo.Y_5);
		
		player_r_1.transform.position = center + new Vector3(-kInfo1.X_1, 0f, kInfo1.Y_1);
		player_r_2.transform.position = center + new Vector3(-kInfo1.X_2, 0f, kInfo1.Y_2);
		player_r_3.transform.position = center + new Vector3(-kInfo1.X_3, 0f, kInfo1.Y_3);
		player_r_4.transform.position = center + new Vector3(-kInfo1.X_4, 0f, kInfo1.Y_4);
		player_r_5.transform.position = center + new Vector3(-kInfo1.X_5, 0f, kInfo1.Y_5);
		
		player_l_1.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_my;
		player_l_2.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_my;
		player_l_3.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_my;
		player_l_4.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_my;
		player_l_5.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_my;
		
		player_r_1.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_ot;
		player_r_2.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_ot;
		player_r_3.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_ot;
		player_r_4.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_ot;
		player_r_5.transform.FindChild ("user_body").GetComponent<Renderer>().material.mainTexture = team_ot;
		
		// Identical team items would look the same on both sides, so the right side's marks are
		// shown only in that case.
		if(my_team == ot_team)
		{
			player_r_1_mark.SetActive(true);
			player_r_2_mark.SetActive(true);
			player_r_3_mark.SetActive(true);
			player_r_4_mark.SetActive(true);
			player_r_5_mark.SetActive(true);
		}
		else
		{
			player_r_1_mark.SetActive(false);
			player_r_2_mark.SetActive(false);
			player_r_3_mark.SetActive(false);
			player_r_4_mark.SetActive(false);
			player_r_5_mark.SetActive(false);
		}

		// Every piece loses its velocity and rotation, and its CMove state is re-initialised, so
		// nothing carries over from the last shot.
		ResetRigidbody(player_l_1);
		ResetRigidbody(player_l_2);
		ResetRigidbody(player_l_3);
		ResetRigidbody(player_l_4);
		ResetRigidbody(player_l_5);

		ResetRigidbody(player_r_1);
		ResetRigidbody(player_r_2);
		ResetRigidbody(player_r_3);
		ResetRigidbody(player_r_4);
		ResetRigidbody(player_r_5);
		
		// The trail stays off until the next Shoot turns it on.
		trail.enabled = false;

		// The ball goes back to the centre, slightly below the players' height.
		ball.transform.position = center + new Vector3(0f, -0.24f, 0f);
		ResetRigidbody(ball);
	}
	private void ResetRigidbody(GameObject go)
	{
		// Zeroes velocity, sets an identity rotation, and re-initialises CMove when the object has
		// one; the ball and players all go through here.
		Rigidbody kRigid = go.GetComponent<Rigidbody>();
		kRigid.velocity = Vector3.zero;
	    
	    kRigid.MoveRotation(Quaternion.identity);
	    
		CMove kMove = go.GetComponent<CMove>();
		if(kMove != null)
			kMove.Move_init();
	}
	
	private void SetColli(bool _va)
	{
		// Sets isKinematic on all ten players, not on the ball, and zeroes their velocity.
		StopColli_obj(player_l_1, _va);
		StopColli_obj(player_l_2, _va);
		StopColli_obj(player_l_3, _va);
		StopColli_obj(player_l_4, _va);
		StopColli_obj(player_l_5, _va);

		StopColli_obj(player_r_1, _va);
		StopColli_obj(player_r_2, _va);
		StopColli_obj(player_r_3, _va);
		StopColli_obj(player_r_4, _va);
		StopColli_obj(player_r_5, _va);
	}
	
	private void StopColli_obj(GameObject go, bool _va)
	{
		Rigidbody kRigid = go.GetComponent<Rigidbody>();
		kRigid.velocity = Vector3.zero;
	    
	    kRigid.isKinematic = _va;
	}
	
	
	
	/**
	 *   Shooting
	 */
	private void Shoot(string shooter, Vector3 _direct, float _dist)
	{
		// Team power comes from the shooting side's team item: a player_l name uses the local puid
		// and anything else uses the opponent's.
		float team_power = 1f;
		if(shooter.Contains ("player_l"))
		{
			team_power = Matchinfo_power_get(My_puid);
		}
		else
		{
			team_power = Matchinfo_power_get(Ot_puid);
		}
		
		GameObject shootObj = null;
		
		// Picks the shooter's object from its canonical name; an unknown name leaves it null.
		if(shooter.Contains("player_l_1"))
			shootObj = player_l_1;
		if(shooter.Contains("player_l_2"))
			shootObj = player_l_2;
		if(shooter.Contains("player_l_3"))
			shootObj = player_l_3;
		if(shooter.Contains("player_l_4"))
			shootObj = player_l_4;
		if(shooter.Contains("player_l_5"))
			shootObj = player_l_5;
		if(shooter.Contains("player_r_1"))
			shootObj = player_r_1;
		if(shooter.Contains("player_r_2"))
			shootObj = player_r_2;
		if(shooter.Contains("player_r_3"))
			shootObj = player_r_3;
		if(shooter.Contains("player_r_4"))
			shootObj = player_r_4;
		if(shooter.Contains("player_r_5"))
			shootObj = player_r_5;
		
		
		Vector3 direct = _direct.normalized;
		// Power scales with how far the indicator was dragged. For example, a drag of 3 with
		// distance_max 6 and a team power P gives 0.5 × P.
		float power = _dist / indicator.distance_max * team_power;
		
		CMove kMove = shootObj.GetComponent<CMove>();
		kMove.MoveStart (shootObj.transform.position, direct, power, null, string.Empty);
		
		// The trail and turn rings change only after the shot has started moving.
		trail.enabled = true;
		
		PlayerTurnMark(false);
		
		//timer
		if(IsMyTurn () == true)
		{
			// The shooter's timer stops so it cannot expire during the shot. In practice, the
			// opponent side's shots stop slot 1.
			kPlayUserInfo[0].m_timer.Timer_stop();
		}
		else
		{
			kPlayUserInfo[1].m_timer.Timer_stop();
		}
	}
	
	private Vector3 GetFixedVector(Vector3 _v)
	{
		// The "N4" format rounds to four decimals in the current culture, and Convert.ToSingle
		// reads it back in that same culture. For example, 0.123456 becomes 0.1235. The y part is
		// forced to 0.
		float x = System.Convert.ToSingle(_v.x.ToString("N4"));
		float y = 0;
		float z = System.Convert.ToSingle(_v.z.ToString("N4"));
		
		return new Vector3(x, y, z);
	}
	
	private float GetFixedFloat(float _f)
	{
		// Same four-decimal rounding for one value; for example, 2.71828 becomes 2.7183.
		return System.Convert.ToSingle(_f.ToString("N4"));
	}
	
	/**
	 *   Check
	 */
	private void PlayerPosition_check()
	{
		// Players are placed first and the ball last, so the ball is checked against the players'
		// final spots.
		SetPosFix_play(player_l_1);
		SetPosFix_play(player_l_2);
		SetPosFix_play(player_l_3);
		SetPosFix_play(player_l_4);
		SetPosFix_play(player_l_5);
		
		SetPosFix_play(player_r_1);
		SetPosFix_play(player_r_2);
		SetPosFix_play(player_r_3);
		SetPosFix_play(player_r_4);
		SetPosFix_play(player_r_5);
		
		SetPosFix_play(ball);
	}

	private bool SetPosFix_play(GameObject go)
	{
		// player 라인을 벗어나면 라인에 붙인다.
		Vector3 pos_old = Vector3.zero;
		// The ball keeps its position and goes straight to SetPosFix.
		Vector3 pos_new = go.transform.position;

		// ball인 경우
		if(go == ball)
		{
			pos_new = go.transform.position;
		}
		else{
			// - player	
			pos_old = go.transform.position;
			
			// A player inside a goal pocket is pulled out to x = ±5.3 with z unchanged; for
			// example, (9, 0, 0.5) becomes (5.3, 0, 0.5).
			if (IsPosGround_player_goal(pos_old) == true)
			{
				// 골대 가장자리
				float rc = 0f;
				if(pos_old.x < -8f + rc)
				{
					pos_old = new Vector3 (-5.3f + rc, 0f, pos_old.z);
				}
				if(pos_old.x > 8f - rc)
				{
					pos_old = new Vector3 (5.3f - rc, 0f, pos_old.z);
				}
			}
			// Goal-pocket players are also dropped to y = 0 here before the spacing search.
			go.transform.position = pos_old;
			pos_new = go.transform.position;
		}

		SetPosFix (go, pos_new);
		
		return true;
	}

	private bool SetPosFix(GameObject go, Vector3 pos_old)
	{
		// Tries the given spot first, then searches nearby. The loop ends only when the placement
		// check accepts a spot and writes it to the object.
		int pos_try = 0;
		Vector3 pos = pos_old;
		
		while (true)
		{
			// ball 처럼 골대 밖에 있을 수 있는 object
			if(go == ball )
			{
				if(IsCanSetPos_ball(go, pos) == true)
				{
					break;
				}
			}
			else
			{
				// player
				if(IsCanSetPos_player(go, pos) == true)
				{
					break;
				}
			}
			
			// Each retry starts from the object's current position, which changes only when a
			// check succeeds, so offsets do not build up from one try to the next.
			pos = go.transform.position;	//원래 좌표에서....
			
			// Retries cycle through eight directions, and every full cycle doubles, then triples,
			// the step. Try 0 moves (+0.01, 0, +0.01), try 8 moves (+0.02, 0, +0.02), and try 13
			// (13 % 8 = 5, weight 2) moves (-0.02, 0, +0.02).
			int weight = pos_try / 8 + 1;
			if (pos_try % 8 == 0)		pos += new Vector3(0.01f * weight, 0f, 0.01f * weight);
			if (pos_try % 8 == 1)		pos += new Vector3(0.01f * weight, 0f, 0f * weight);
			if (pos_try % 8 == 2)		pos += new Vector3(0.01f * weight, 0f, -0.01f * weight);
			if (pos_try % 8 == 3)		pos += new Vector3(0f * weight, 0f, 0.01f * weight);
			if (pos_try % 8 == 4)		pos += new Vector3(0f * weight, 0f, -0.01f * weight);
			if (pos_try % 8 == 5)		pos += new Vector3(-0.01f * weight, 0f, 0.01f * weight);
			if (pos_try % 8 == 6)		pos += new Vector3(-0.01f * weight, 0f, 0f * weight);
			if (pos_try % 8 == 7)		pos += new Vector3(-0.01f * weight, 0f, -0.01f * weight);
			
			pos_try ++;
		}
		
		return true;
	}

	private bool IsPosGround_player(Vector3 pos)
	{
		// 볼의 class 크기 : 0.521
		float rc = 0.521f;
		
		// The field and both goal pockets are shrunk on every side by rc. The field becomes x in
		// [-7.479, 7.479] and z in [-4.079, 4.079], and the left pocket becomes x in [-8.979,
		// -6.521] and z in [-1.079, 1.079].
		Rect ground_rect = Rect.MinMaxRect( -8f + rc, -4.6f + rc, 8f - rc, 4.6f - rc);
		Rect ground_left = Rect.MinMaxRect( -9.5f + rc, -1.6f + rc, -6f - rc, 1.6f - rc);
		Rect ground_right = Rect.MinMaxRect( 6f + rc, -1.6f + rc, 9.5f - rc, 1.6f - rc);
		
		Vector2 pos_xz = new Vector2(pos.x, pos.z);
		
		// A point counts as on the ground if it lies in the field or in either pocket; only the x
		// and z values are tested.
		if(ground_rect.Contains (pos_xz))
		{
			return true;
		}
		else if(ground_left.Contains(pos_xz))
		{
			return true;
		}
		else if(ground_right.Contains(pos_xz))
		{
			return true;
		}

		return false;
	}
	
	private bool IsPosGround_player_goal(Vector3 pos)
	{
		float rc = 0f;
		
		// With rc at 0, the pockets span x from -9.9 to -8 and 8 to 9.9, with z from -1.6 to 1.6.
		// Only positions beyond the field's end line match.
		Rect ground_left = Rect.MinMaxRect( -9.9f + rc, -1.6f + rc, -8f - rc, 1.6f - rc);
		Rect ground_right = Rect.MinMaxRect( 8f + rc, -1.6f + rc, 9.9f - rc, 1.6f - rc);

		Vector2 pos_xz = new Vector2(pos.x, pos.z);
		
		if(ground_left.Contains(pos_xz))
		{
			return true;
		}
		else if(ground_right.Contains(pos_xz))
		{
			return true;
		}

		return false;
	}


	private bool IsPosGround_ball(Vector3 pos)
	{
		float rc = 0.271f;
		
		// The ball uses the smaller margin, so its field is x in [-7.729, 7.729] and z in [-4.329,
		// 4.329].
		Rect ground_rect = Rect.MinMaxRect( -8f + rc, -4.6f + rc, 8f - rc, 4.6f - rc);
		Rect ground_left = Rect.MinMaxRect( -9.5f + rc, -1.6f + rc, -6f - rc, 1.6f - rc);
		Rect ground_right = Rect.MinMaxRect( 6f + rc, -1.6f + rc, 9.5f - rc, 1.6f - rc);
		
		Vector2 pos_xz = new Vector2(pos.x, pos.z);
		
		if(ground_rect.Contains (pos_xz))
		{
			return true;
		}
		else if(ground_left.Contains(pos_xz))
		{
			return true;
		}
		else if(ground_right.Contains(pos_xz))
		{
			return true;
		}

		return false;
	}
	
	private bool IsCanSetPos_player(GameObject go, Vector3 pos)
	{
		// Clamping happens only when the point is outside the field and both pockets, so a point
		// inside a pocket keeps its x. For example, (8.5, 0, -5) becomes (7.479, 0, -4.079).
		if(IsPosGround_player(pos) == false)
		{
			// 볼의 class 크기 : 0.521
			float rc = 0.521f;
			if(pos.x < -8f + rc)
			{
				pos = new Vector3 (-8f + rc, 0f, pos.z);
			}
			if(pos.x > 8f - rc)
			{
				pos = new Vector3 (8f - rc, 0f, pos.z);
			}
			if(pos.z < -4.6f + rc)
			{
				pos = new Vector3 (pos.x, 0f, -4.6f + rc);
			}
			if(pos.z > 4.6f - rc)
			{
				pos = new Vector3 (pos.x, 0f, 4.6f - rc);
			}
		}
		
		//ball검사
		if(CheckPlayerColl(pos, ball, 0.77f) == true)
		{
			// A spot fails if it is within 0.77 of the ball or within 1.02 of any other player,
			// using full 3D distance.
			return false;
		}
		
		if(go != player_l_1 && CheckPlayerColl(pos, player_l_1, 1.02f) == true)
		{
			return false;
		}
		if(go != player_l_2 && CheckPlayerColl(pos, player_l_2, 1.02f) == true)
		{
			return false;
		}
		if(go != player_l_3 && CheckPlayerColl(pos, player_l_3, 1.02f) == true)
		{
			return false;
		}
		if(go != player_l_4 && CheckPlayerColl(pos, player_l_4, 1.02f) == true)
		{
			return false;
		}
		if(go != player_l_5 && CheckPlayerColl(pos, player_l_5, 1.02f) == true)
		{
			return false;
		}

		if(go != player_r_1 && CheckPlayerColl(pos, player_r_1, 1.02f) == true)
		{
			return false;
		}
		if(go != player_r_2 && CheckPlayerColl(pos, player_r_2, 1.02f) == true)
		{
			return false;
		}
		if(go != player_r_3 && CheckPlayerColl(pos, player_r_3, 1.02f) == true)
		{
			return false;
		}
		if(go != player_r_4 && CheckPlayerColl(pos, player_r_4, 1.02f) == true)
		{
			return false;
		}
		if(go != player_r_5 && CheckPlayerColl(pos, player_r_5, 1.02f) == true)
		{
			return false;
		}
		
		// On success the object is moved to the clamped spot, and SetPosFix's loop ends.
		go.transform.position = pos;
		
		return true;
	}
	
	private bool IsCanSetPos_ball(GameObject go, Vector3 pos)
	{
		//ground
		if(IsPosGround_ball(pos) == false)
		{
			// 볼의 class 크기 : 0.271
			float rc = 0.271f;
			if(pos.x < -8f + rc)
			{
				pos = new Vector3 (-8f + rc, 0f, pos.z);
			}
			if(pos.x > 8f - rc)
			{
				pos = new Vector3 (8f - rc, 0f, pos.z);
			}
			if(pos.z < -4.6f + rc)
			{
				pos = new Vector3 (pos.x, 0f, -4.6f + rc);
			}
			if(pos.z > 4.6f - rc)
			{
				pos = new Vector3 (pos.x, 0f, 4.6f - rc);
			}
		}
		
		//player검사
		if(CheckPlayerColl(pos, player_l_1, 0.77f) == true)
		{
			return false;
		}
		if(CheckPlayerColl(pos, player_l_2, 0.77f) == true)
		{
			return false;
		}
		if(CheckPlayerColl(pos, player_l_3, 0.77f) == true)
		{
			return false;
		}
		if(CheckPlayerColl(pos, player_l_4, 0.77f) == true)
		{
			return false;
		}
		if(CheckPlayerColl(pos, player_l_5, 0.77f) == true)
		{
			return false;
		}
		
		if(CheckPlayerColl(pos, player_r_1, 0.77f) == true)
		{
			return false;
		}
		if(CheckPlayerColl(pos, player_r_2, 0.77f) == true)
		{
			return false;
		}
		if(CheckPlayerColl(pos, player_r_3, 0.77f) == true)
		{
			return false;
		}
		if(CheckPlayerColl(pos, player_r_4, 0.77f) == true)
		{
			return false;
		}
		if(CheckPlayerColl(pos, player_r_5, 0.77f) == true)
		{
			return false;
		}
		
		go.transform.position = pos;
		
		return true;
	}

	private bool CheckPlayerColl(Vector3 pos, GameObject go, float dist)
	{
		// Inclusive test: a distance exactly equal to dist counts as touching.
		if(Vector3.Distance(pos, go.transform.position) <= dist)
		{
			return true;
		}
		
		return false;
	}
	private void PlayStart_action()
	{
		
	}
	
	
	/**
	 *   Turn맡은 player 표시
	 */
	private void PlayerTurnMark(bool _v)
	{
		// Hides the selection and all ten rings first, so calling it with false just clears the
		// turn display.
		player_select.SetActive(false);

		player_l_1_turn.SetActive(false);
		player_l_2_turn.SetActive(false);
		player_l_3_turn.SetActive(false);
		player_l_4_turn.SetActive(false);
		player_l_5_turn.SetActive(false);
		
		player_r_1_turn.SetActive(false);
		player_r_2_turn.SetActive(false);
		player_r_3_turn.SetActive(false);
		player_r_4_turn.SetActive(false);
		player_r_5_turn.SetActive(false);

		if(_v == false)
			return;
		
		// In practice, the side shown and the timer started follow Turn_player. Starting one
		// side's timer always stops the other's.
		if(CGame.Instance.bOfflinePractice == true)
		{
			if(Turn_player == My_puid)
			{
				player_l_1_turn.SetActive(true);
				player_l_2_turn.SetActive(true);
				player_l_3_turn.SetActive(true);
				player_l_4_turn.SetActive(true);
				player_l_5_turn.SetActive(true);
				
				// The time limit and the expiry callback both come from the side that holds the
				// turn.
				float _time = Matchinfo_time_get(My_puid);
				kPlayUserInfo[0].m_timer.Timer_start(_time, dl_TimeOver_0);
				kPlayUserInfo[1].m_timer.Timer_stop();
			}
			else
			{
				player_r_1_turn.SetActive(true);
				player_r_2_turn.SetActive(true);
				player_r_3_turn.SetActive(true);
				player_r_4_turn.SetActive(true);
				player_r_5_turn.SetActive(true);
				
				float _time = Matchinfo_time_get(Ot_puid);
				kPlayUserInfo[1].m_timer.Timer_start(_time, dl_TimeOver_1);
				kPlayUserInfo[0].m_timer.Timer_stop();
			}
		}
		else
		{
			// Online, the rings and timer follow IsMyTurn: the local team's rings mean it is the
			// local player's turn.
			if(IsMyTurn () == true)
			{
				player_l_1_turn.SetActive(true);
				player_l_2_turn.SetActive(true);
				player_l_3_turn.SetActive(true);
				player_l_4_turn.SetActive(true);
				player_l_5_turn.SetActive(true);
				
				float _time = Matchinfo_time_get(My_puid);
				// Once a winner is set, no new turn timer starts, though the other timer is still
				// stopped.
				if(Winner_puid == -1)
				{
					kPlayUserInfo[0].m_timer.Timer_start(_time, dl_TimeOver_0);
				}
				kPlayUserInfo[1].m_timer.Timer_stop();
			}
			else
			{
				player_r_1_turn.SetActive(true);
				player_r_2_turn.SetActive(true);
				player_r_3_turn.SetActive(true);
				player_r_4_turn.SetActive(true);
				player_r_5_turn.SetActive(true);

				float _time = Matchinfo_time_get(Ot_puid);
				if(Winner_puid == -1)
				{
					kPlayUserInfo[1].m_timer.Timer_start(_time, dl_TimeOver_1);
				}
				kPlayUserInfo[0].m_timer.Timer_stop();
			}
		}
	}
	
	/// <summary>
	/// Slot 0's timer reports through here, so expiry handling knows which side ran out.
	/// </summary>
	private void dl_TimeOver_0(string _rt)
	{
		dl_TimeOver(_rt, 0);
	}
	private void dl_TimeOver_1(string _rt)
	{
		dl_TimeOver(_rt, 1);
	}
	private void dl_TimeOver(string _rt, int _index)
	{
		// Only a result of "0" counts as an expiry; it clears the pick and closes the indicator.
		if(_rt == "0")
		{
			// turn 변경
			shooter = string.Empty;
			targetPlayer = null;
			indicator.Close();
			
			// In practice an expired turn simply passes to the other side.
			if(CGame.Instance.bOfflinePractice == true)
			{
				if(Turn_player == My_puid)
				{
					Turn_player = Ot_puid;
				}
				else
				{
					Turn_player = My_puid;
				}
				
				PlayerTurnMark(true);
	
				SetPlayState(PlayState.Ready);
				return;
			}
			
			// Online the turn is marked as the opponent's whichever timer ran out.
			Turn_player = Ot_puid;
			// If the local timer expired, TurnPass hands the turn over after a second. If the
			// opponent's timer expired here, an echo check starts instead, unless the result
			// window is showing. A live opponent's "!" reply cancels that check, and its own
			// TurnPass record hands the turn back.
			if(_index == 0)
			{
				StartCoroutine("TurnPass");
				SetPlayState(PlayState.Wait);
			}
			else if(kPlayResult.bActive == false)
			{
				CheckEcho_start();
			}
		}
	}
	
	private IEnumerator TurnPass()
	{
		// After a one-second pause, the shot count goes up and the new count is sent in a Turn
		// record. The receiver adopts that count and takes the turn.
		yield return new WaitForSeconds(1f);
		
		Turn_cur ++;
		Turn_player = Ot_puid;
		
		PlayerTurnMark(true);
		
		rq_match_data((int)PlayAct.Turn, Turn_cur.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}

	public void OnClick_message_button()
	{
		print ("OnClick_message_button");
		
		// Fills the ten chat lines; each child's name carries the text ID it shows.
		UILabel kLabel1 = CGame.Instance.GetChildObj(kMessage, "txt_label_21000").GetComponent<UILabel>();
		kLabel1.text = CGame.Instance.GetText(Const.TEXT_CHAT_21000);
		UILabel kLabel2 = CGame.Instance.GetChildObj(kMessage, "txt_label_21001").GetComponent<UILabel>();
		kLabel2.text = CGame.Instance.GetText(Const.TEXT_CHAT_21001);
		UILabel kLabel3 = CGame.Instance.GetChildObj(kMessage, "txt_label_21002").GetComponent<UILabel>();
		kLabel3.text = CGame.Instance.GetText(Const.TEXT_CHAT_21002);
		UILabel kLabel4 = CGame.Instance.GetChildObj(kMessage, "txt_label_21003").GetComponent<UILabel>();
		kLabel4.text = CGame.Instance.GetText(Const.TEXT_CHAT_21003);
		UILabel kLabel5 = CGame.Instance.GetChildObj(kMessage, "txt_label_21004").GetComponent<UILabel>();
		kLabel5.text = CGame.Instance.GetText(Const.TEXT_CHAT_21004);
		UILabel kLabel6 = CGame.Instance.GetChildObj(kMessage, "txt_label_21005").GetComponent<UILabel>();
		kLabel6.text = CGame.Instance.GetText(Const.TEXT_CHAT_21005);
		UILabel kLabel7 = CGame.Instance.GetChildObj(kMessage, "txt_label_21006").GetComponent<UILabel>();
		kLabel7.text = CGame.Instance.GetText(Const.TEXT_CHAT_21006);
		UILabel kLabel8 = CGame.Instance.GetChildObj(kMessage, "txt_label_21007").GetComponent<UILabel>();
		kLabel8.text = CGame.Instance.GetText(Const.TEXT_CHAT_21007);
		UILabel kLabel9 = CGame.Instance.GetChildObj(kMessage, "txt_label_21008").GetComponent<UILabel>();
		kLabel9.text = CGame.Instance.GetText(Const.TEXT_CHAT_21008);
		UILabel kLabel10 = CGame.Instance.GetChildObj(kMessage, "txt_label_21009").GetComponent<UILabel>();
		kLabel10.text = CGame.Instance.GetText(Const.TEXT_CHAT_21009);
		
		kMessage.SetActive(true);	
	}
	
	public void OnClick_message_button_close()
	{
		kMessage.SetActive(false);	
	}

	public void onClick_message_item(GameObject _obj)
	{
		CGameSnd.instance.PlaySound(eSound.button);
		
		// The clicked item's object name is read as the text ID, so the item names must be
		// numeric. Convert.ToInt32 throws a FormatException on anything else.
		int idx = System.Convert.ToInt32(_obj.transform.name);
		print ("onClick_item " + idx);
		
		// The message shows in the local bubble and goes to the opponent as a text ID, which the
		// receiver shows in slot 1.
		kPlayUserInfo[0].Chat_on (CGame.Instance.GetText (idx));
		rq_match_data((int)PlayAct.Chat, idx.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		
		kMessage.SetActive(false);
	}
	
	public void OnClick_option_button()
	{
		CGameSnd.instance.PlaySound(eSound.button);
		print ("OnClick_option_button");
	}

	public void OnClick_formation_button()
	{
		CGameSnd.instance.PlaySound(eSound.button);
		print ("OnClick_formation_button");
		
		kFormation.Show();
	}

	public void FormationChange(int _index)
	{
		// The choice is saved locally, reported to the server and sent to the opponent. Either
		// side sees the new layout at the next PlayerPosition_reset.
		CGame.Instance.kDef.kMyInfo.use_formation = _index;
		CGame.Instance.kDef.Database_save();
		
		CServer.instance.rq_player_useitem(_index, 1);
		
		rq_match_data((int)PlayAct.Formation, _index.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}

	public void OnClick_otherinfo_button()
	{
		CGameSnd.instance.PlaySound(eSound.button);
		print ("OnClick_otherinfo_button");
		
		if(CGame.Instance.bOfflinePractice == true)
		{
			// Only practice mode requests user info here, and the request uses the local user's
			// ID.
			rq_user_info_play(CGame.Instance.kDef.sUserID);
			return;
		}
	}

	public void rq_user_info_play(string _userid)
	{
		JSONObject json = new JSONObject();
		// The reply arrives on "user:gameinfo:res" and is handled by on_user_info_play.
		json.AddField("userid", _userid);

		CServer.instance.Rq_Packet("user:gameinfo:req", json, "user:gameinfo:res", new CServer.CallbackFunction(on_user_info_play));
	}
	
	public void on_user_info_play(JSONObject json)
	{
		Debug.Log ("user:gameinfo:res " + json.ToString());

		int code = -1;
		json.GetField(ref code, "code");
		
		// Any non-zero code stops here and leaves kOtInfo unchanged.
		if(code != 0)
		{
			print ("Error : on_user_info ");
			return ;
		}
		
		
		string field = string.Empty;
		
		// The reply's fields are written straight into kOtInfo, then copied into a PlayerInfo
		// whose text form feeds the player info window.
		json.GetField(ref CGame.Instance.kDef.kOtInfo.nickname, "nickname");
		json.GetField(ref CGame.Instance.kDef.kOtInfo.level, "level");
		json.GetField(ref CGame.Instance.kDef.kOtInfo.use_team, "use_team");
		json.GetField(ref CGame.Instance.kDef.kOtInfo.use_formation, "use_formation");
		
		json.GetField(ref field, "snstype");
		CGame.Instance.kDef.kOtInfo.social_type = field;
		
		json.GetField(ref field, "snsid");
		CGame.Instance.kDef.kOtInfo.social_id = field;

		json.GetField(ref field, "nationcode");
		CGame.Instance.kDef.kOtInfo.country = field;
		
		
		PlayerInfo kInfo = new PlayerInfo();
		kInfo.nickname	= CGame.Instance.kDef.kOtInfo.nickname;
		kInfo.level		= CGame.Instance.kDef.kOtInfo.level;
		kInfo.country	= CGame.Instance.kDef.kOtInfo.country;
		kInfo.social_image	= CGame.Instance.kDef.kOtInfo.social_image;
		kInfo.win		= CGame.Instance.kDef.kOtInfo.win;
		kInfo.lose		= CGame.Instance.kDef.kOtInfo.lose;
		kInfo.win_streak		= CGame.Instance.kDef.kOtInfo.win_streak;
		kInfo.goal		= CGame.Instance.kDef.kOtInfo.goal;
		CGame.Instance.Show_Window("Prefab/WindowPlayerInfo", null, kInfo.ToString());
	}
	
	public void OnClick_leave_button()
	{
		CGameSnd.instance.PlaySound(eSound.button);
		print ("OnClick_leave_button");
		
		// Leaving is ignored once the result window is up; the lobby button covers that case.
		if(kPlayResult.bActive == true)
		{
			return;
		}
		
		System.Action<string> callback = delegate(string rt) {
			// Confirming with "0" tells the opponent the player left and gives the win to the
			// opponent with state 1, which the Result state then reports.
			if (rt == "0")
			{
				rq_match_data((int)PlayAct.PlayLeave);
				
				Winner_puid = Ot_puid;
				Winner_state = 1;
				SetPlayState(PlayState.Result);
			}
			return;
		};

		CGame.Instance.Show_Confirm("Notice", CGame.Instance.GetText(Const.TEXT_OTHER_20007), callback);
	}

	// 로비로
	public void OnLobbyButton()
	{
		// Slot 4 of the retry delay is shared with the rematch button, so pressing either one
		// blocks both for 3 seconds.
		if(CGame.Instance.kTime.RetryDelay_is(4))
		{
			return;
		}
		CGame.Instance.kTime.RetryDelay_set(4, 3f);
		
		CGameSnd.instance.PlaySound(eSound.button);
		
		PlayEnd("end");
	}
	

	// 리매치
	public void OnRematchButton()
	{
		if(CGame.Instance.kTime.RetryDelay_is(4))
		{
			return;
		}
		CGame.Instance.kTime.RetryDelay_set(4, 3f);
		
		// A second press is ignored until ReStartGame clears the flag.
		if(bOnRematchButton == true)
		{
			return;
		}
		
		bOnRematchButton = true;
		
		CGameSnd.instance.PlaySound(eSound.button);
		
		//raise_count
		if(CGame.Instance.kDef.kMyMatch.match_type == (int)eMatchType.friend)
		{
			// Each friend-match rematch raises the count by one, capped at 8; a count already at 8
			// stays at 8.
			CGame.Instance.kDef.kMyMatch.raise_count++;
			
			if(CGame.Instance.kDef.kMyMatch.raise_count > 8)
			{
				CGame.Instance.kDef.kMyMatch.raise_count = 8;
			}
		}
		
		// coin 체크
		if(CGame.Instance.kDef.IsCanMatch() != (int)eError_ID.none)
		{
			CGame.Instance.Show_Notice(CGame.Instance.GetText(Const.TEXT_OTHER_20003), null);
			return;
		}

		if(CGame.Instance.bOfflinePractice == true)
		{
			StartCoroutine("ReStartGame", 0.5f);
		}
		else
		{
			// The Rematch record comes before Levelup, and Levelup lets the opponent update its
			// copy of this player's level.
			rq_match_data((int)PlayAct.Rematch);
			
			// Send
			int level = CGame.Instance.kDef.kMyInfo.level;
			rq_match_data((int)PlayAct.Levelup, level.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			
			
			m_Rematch_s = true;
			kPlayResult.kPlayUserInfo[0].Chat_on(CGame.Instance.GetText(Const.TEXT_OTHER_20000));

			// If the opponent's Rematch already arrived, the restart begins here; otherwise the
			// Rematch case in on_match_data_broad starts it.
			if(m_Rematch_s == true && m_Rematch_r == true)
			{
				StartCoroutine("ReStartGame", 0.5f);
			}
		}
	}
	
	private IEnumerator ReStartGame(float _time)
	{
		// The flag is cleared before the wait, so the button works again during the restart.
		bOnRematchButton = false;
		
		yield return new WaitForSeconds(_time);
		
		// The result window closes first, then after 0.2 seconds the game restarts through the
		// rematch path of PlayStart.
		kPlayResult.Close();

		// 0.2초 기다렸다가
		yield return new WaitForSeconds(0.2f);
		
		PlayStart(true);
	}
	
	private bool IsMyTurn()
	{
		// Online, this decides who may act and whose timer runs; in practice, Turn_player alone
		// decides the side.
		if(Turn_player == My_puid)
		{
			return true;
		}
		
		return false;
	}
	
	
	/**
	 *   데이터 Encode
	 */
	private string GetPlayData()
	{
		// Builds eleven '@'-separated fields: sender puid, action number, then param1 to param9.
		// For example, a Turn record with param1 "4" from puid 1 becomes "1@3@4@@@@@@@@".
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("{0}@{1}@{2}@{3}@{4}@{5}@{6}@{7}@{8}@{9}@{10}", My_puid.ToString(), Match_s.act.ToString(), Match_s.param1.ToString(), Match_s.param2.ToString(), Match_s.param3.ToString(), Match_s.param4.ToString(), Match_s.param5.ToString(), Match_s.param6.ToString(), Match_s.param7.ToString(), Match_s.param8.ToString(), Match_s.param9.ToString());
		
		return sb.ToString();
	}
	/**
	 *   데이터 Decode
	 */
	private void SetPlayData(string kStr)
	{
		// Reads the eleven fields in order; IsPlayData must have passed first. Fields beyond the
		// eleventh are ignored.
		string[] strs = kStr.Split('@');
		
		int idx = 0;
		Match_r.sender = System.Convert.ToInt32(strs[idx ++]);
		Match_r.act  = System.Convert.ToInt32(strs[idx ++]);
		Match_r.param1 = strs[idx ++];
		Match_r.param2  = strs[idx ++];
		Match_r.param3  = strs[idx ++];
		Match_r.param4 = strs[idx ++];
		Match_r.param5  = strs[idx ++];
		Match_r.param6  = strs[idx ++];
		Match_r.param7  = strs[idx ++];
		Match_r.param8  = strs[idx ++];
		Match_r.param9 = strs[idx ++];
	}		

	private bool IsPlayData(string kStr)
	{
		// A record is accepted only if it splits into at least eleven fields and the first two are
		// integers, which protects the Convert calls in SetPlayData.
		if(string.IsNullOrEmpty(kStr))
			return false;

		string[] strs = kStr.Split('@');
		int value;
		return strs.Length >= 11 && int.TryParse(strs[0], out value) && int.TryParse(strs[1], out value);
	}

	/**
	 *   Match 정보 Encode
	 */
	public void rq_match_data(int act, string param1 = "", string param2 = "", string param3 = "", string param4 = "", string param5 = "", string param6 = "", string param7 = "", string param8 = "", string param9 = "")
	{
		// Unused parameters default to empty strings, so every record keeps eleven fields.
		Match_s.sender	= My_puid; 
		Match_s.act		= act;
		Match_s.param1	= param1;
		Match_s.param2	= param2;
		Match_s.param3	= param3;
		Match_s.param4	= param4;
		Match_s.param5	= param5;
		Match_s.param6	= param6;
		Match_s.param7	= param7;
		Match_s.param8	= param8;
		Match_s.param9 	= param9;
		
		JSONObject json = new JSONObject();
		json.AddField("matchid", Match_id);
		json.AddField("data", GetPlayData());
		
		// Sent without a reply handler; the opponent receives it through the match:data:broad
		// callback registered in Start.
		CServer.instance.Rq_Packet("match:data:req", json);
	}
	
	/**
	 *   Match 정보 Decode
	 */
	public void on_match_data_broad(JSONObject json)
	{
		// Incoming records are checked and decoded into Match_r, then handled by action number.
		string data = string.Empty;
		json.GetField(ref data, "data");
		
		if(IsPlayData(data) == false)
		{
			return;
		}
		
		SetPlayData(data);
		
		// Records that carry this client's own puid are dropped.
		if(Match_r.sender == My_puid)
		{
			return;	//echo
		}
	
		switch(Match_r.act)
		{
		// 첫턴
		case (int) PlayAct.PlayStart :	// 상대방이 게임이 시작되었음을 알림.
			print ("------------------ PlayAct.PlayStart");
			// The first player receiving PlayStart means the other side answered: the first player
			// gets turn 1 and becomes ready.
			if(My_puid == First_puid)
			{
				Turn_cur = 1;
				Turn_player = My_puid;
				 
				PlayerTurnMark(true);
				SetPlayState(PlayState.Ready);
				
				print ("PlayAct.PlayStart First " + My_puid + " Turn: " + Turn_player);
			}
			else
			{
				// The second player answers with its own PlayStart, which completes the handshake,
				// and then waits for the first shot.
				rq_match_data((int)PlayAct.PlayStart);
				
				Turn_cur = 1;
				Turn_player = Ot_puid;
				
				PlayerTurnMark(true);
				SetPlayState(PlayState.Wait);
				
				print ("PlayAct.PlayStart Second " + My_puid + " Turn: " + Turn_player);
			}
			break;
		
		case (int) PlayAct.Target :
			{
				// Only the opponent's left-side names are accepted, and each maps to the
				// right-side copy on this screen.
				string shooter = Match_r.param1;
				
				GameObject go = null;
				if(shooter == "player_l_1")				go = player_r_1;
				if(shooter == "player_l_2")				go = player_r_2;
				if(shooter == "player_l_3")				go = player_r_3;
				if(shooter == "player_l_4")				go = player_r_4;
				if(shooter == "player_l_5")				go = player_r_5;
				
				// An unknown name leaves the indicator untouched.
				if(go == null)
					break;
				
				indicator.SetDummyPosition(go.transform.position);
				indicator.SetPosition(go);
				indicator.distance = 0f;
				indicator.SetDisplay_target(0f, Vector3.zero);
				
				indicator.gameObject.SetActive(true);
			}
			
			break;
		
		case (int) PlayAct.Position :
			{
				// 서로 볼을 보고 있으므로 float 값은 (-)처리하여 동기시킴
				string target = Match_r.param1;
				// Names are swapped because each client draws its own team on the left, and "Ball"
				// maps to the ball.
				GameObject go = null;
				if(target == "Ball")					go = ball;
				if(target == "player_l_1")				go = player_r_1;
				if(target == "player_l_2")				go = player_r_2;
				if(target == "player_l_3")				go = player_r_3;
				if(target == "player_l_4")				go = player_r_4;
				if(target == "player_l_5")				go = player_r_5;
				if(target == "player_r_1")				go = player_l_1;
				if(target == "player_r_2")				go = player_l_2;
				if(target == "player_r_3")				go = player_l_3;
				if(target == "player_r_4")				go = player_l_4;
				if(target == "player_r_5")				go = player_l_5;
			
				// Parsed with the current culture; a field that fails to parse drops the whole
				// record.
				float pos_x, pos_y, pos_z;
				if(float.TryParse(Match_r.param2, out pos_x) == false ||
				   float.TryParse(Match_r.param3, out pos_y) == false ||
				   float.TryParse(Match_r.param4, out pos_z) == false)
					break;
				
				// Only x is negated; for example, a sent position of (2.5, 0, 1) lands at (-2.5,
				// 0, 1).
				Vector3 pos = new Vector3(-pos_x, pos_y, pos_z);
				
				if(go != null)
					go.transform.position = pos;
			}
			break;
		
		case (int) PlayAct.Control :
			{
				// 서로 볼을 보고 있으므로 float 값은 (-)처리하여 동기시킴
				float dir_x, dir_y, dir_z, power;
				// Reads only the direction and distance fields (param5 to param8) with the
				// invariant culture, matching SendActControl; the position fields are not read.
				if(float.TryParse(Match_r.param5, NumberStyles.Float, CultureInfo.InvariantCulture, out dir_x) == false ||
				   float.TryParse(Match_r.param6, NumberStyles.Float, CultureInfo.InvariantCulture, out dir_y) == false ||
				   float.TryParse(Match_r.param7, NumberStyles.Float, CultureInfo.InvariantCulture, out dir_z) == false ||
				   float.TryParse(Match_r.param8, NumberStyles.Float, CultureInfo.InvariantCulture, out power) == false)
					break;
				
				// The x direction is negated to mirror the opponent's aim onto the right side.
				Vector3 direction = new Vector3( -dir_x, dir_y, dir_z );
				
				indicator.SetDisplay_target(power, direction);
			}
			break;
		
		case (int) PlayAct.Shoot :
			print ("------------------ PlayAct.Shoot ");
		{
				// 슈팅
				string move_info = Match_r.param1;	
	
				// The shot's first motion data starts the replay. Clearing bShoot marks this
				// client as the watcher, so the Show state skips CheckMoveStop.
				MoveInfo_smulate_start(move_info);
				
				shooter = string.Empty;
				targetPlayer = null;
				bShoot = false;
				
				Goal_puid = -1;
				
				indicator.Close();
				
				SetPlayState(PlayState.Show);
				
				// The opponent's shot stops their timer on this screen too.
				kPlayUserInfo[1].m_timer.Timer_stop();
			}
			break;
		
		case (int)PlayAct.MoveData:
			{
				// Later motion entries are appended to the same recording that the replay is
				// reading from.
				string move_data = Match_r.param1;
				
				MoveInfo_data_receive(move_data);
				break;
			}
		
		case (int) PlayAct.Turn :
			int turn_recv;
			// An unreadable count drops the record; otherwise the opponent's count is adopted and
			// the local side takes the turn.
			if(int.TryParse(Match_r.param1, out turn_recv) == false)
				break;
			Turn_cur = turn_recv;
			print ("------------------ PlayAct.Turn " + Turn_cur);
	
			Turn_player = My_puid;
			PlayerTurnMark(true);
			 
			SetPlayState(PlayState.Ready);
			
			CGameSnd.instance.PlaySound(eSound.turn);
			
			shooter = string.Empty;
			targetPlayer = null;
			bShoot = false;
			indicator.Close();
			indicator.gameObject.SetActive(false);
     
			break;
		
		case (int) PlayAct.Goal :
			print ("------------------ PlayAct.Goal ");
			break;
		
		case (int) PlayAct.Result :
			print ("------------------ PlayAct.Result ");
			break;

		case (int) PlayAct.Rematch :
			print ("------------------ PlayAct.Rematch ");
			
			// Marks the opponent's rematch request and shows it in their bubble on the result
			// window.
			m_Rematch_r = true;
			kPlayResult.kPlayUserInfo[1].Chat_on(CGame.Instance.GetText(Const.TEXT_OTHER_20000));
			
			if(m_Rematch_s == true && m_Rematch_r == true)
			{
				StartCoroutine("ReStartGame", 0.5f);
			}
			break;

		case (int) PlayAct.PlayEnd :	// 게임이 종료되었음을 알림.
			print ("------------------ PlayAct.PlayEnd");
	
			// The opponent's return to the lobby is shown only while the result window is up.
			if(kPlayResult.bActive == true)
			{
				kPlayResult.kPlayUserInfo[1].Chat_on(CGame.Instance.GetText(Const.TEXT_OTHER_20001));
			}
			break;
		
		case (int) PlayAct.PlayLeave :	// 게임중 나갔음을 알림.
			print ("------------------ PlayAct.PlayLeave");
			break;
		
		case (int) PlayAct.Chat :
			{
				print ("------------------ PlayAct.Chat " + Match_r.param1);
				int chat_index;
				if(int.TryParse(Match_r.param1, out chat_index) == false)
					break;
				// The received number is looked up as a local text ID.
				kPlayUserInfo[1].Chat_on (CGame.Instance.GetText(chat_index));
				break;
			}
			
		case (int) PlayAct.Formation :
			{
				int index;
				if(int.TryParse(Match_r.param1, out index) == false)
					break;
				// An index with no formation row is ignored, so PlayerPosition_reset never
				// receives it.
				if(CGame.Instance.kTable.GetTableInfo_formation(index) == null)
					break;
				CGame.Instance.kDef.kOtInfo.use_formation = index;
				break;
			}
			
		case (int) PlayAct.Levelup :
			{
				int _level;
				if(int.TryParse(Match_r.param1, out _level) == false)
					break;
				// Stores the level that OnRematchButton sends with a rematch.
				CGame.Instance.kDef.kOtInfo.level = _level;
				
				break;
			}
		
		case (int) PlayAct.OK :
			{
				string echo_msg = Match_r.param1;
				// A "?" ping is answered with "!"; a "!" cancels the pending CheckEcho, so an
				// answered check ends there.
				if(echo_msg == "?")
				{
					// ok request
					rq_match_data((int)PlayAct.OK, "!");
				}
				if(echo_msg == "!")
				{
					
					// ok responser
					CancelInvoke("CheckEcho");
				}
				break;
			}
		}
	}

	// end
	public void rq_match_end()
	{
		// Uses the match id from kMyMatch, not Match_id, so in practice it carries whatever that
		// field holds.
		JSONObject json = new JSONObject();
		json.AddField("matchid", CGame.Instance.kDef.kMyMatch.match_id);
		
		CServer.instance.Rq_Packet("match:end:req", json);
	}
	
	// end broad
	public void on_match_end_broad (JSONObject json)
	{
		Debug.Log ("match:end:broad " + json.ToString());
		int state = 0;
		// State 0 is ignored; any other state raises the disconnect notice after 0.9 seconds.
		json.GetField(ref state, "state");
		
		if(state != 0)
		{
			Invoke ("on_match_end_broad_msg", 0.9f);
		}
	}
	
	private void on_match_end_broad_msg ()
	{
		// Skipped when the result window is already up, just as in OnError.
		if(kPlayResult.bActive == true)
		{
			return;
		}
		
		CGame.Instance.Show_Notice(CGame.Instance.GetText(Const.TEXT_OTHER_20015), delegate (string rt1) {
			if (rt1 == "0")
			{
				PlayEnd("socket_close");
			}
		});
	}
	
	/// match wait
	/// 게임 준비 상태에서 대기하는 것
	public void rq_match_wait()
	{
		// Sends only the match id.
		JSONObject json = new JSONObject();
		json.AddField("matchid", CGame.Instance.kDef.kMyMatch.match_id);
		CServer.instance.Rq_Packet("match:wait:req", json);
	}
	
	// match 대기 방송
	public void on_match_wait_res (JSONObject json)
	{
		Debug.Log ("match:wait:res " + json.ToString());
	}

	/// game update
	/// Request : DB gdrecord 게임 기록 추가
	/// match data를 보내지 않고 직접 데이터를 보낸다.
	public void rq_game_update()
	{
		// Reached from GoalProcess_move on the client credited with a goal.
		JSONObject json = new JSONObject();
		json.AddField("matchid", CGame.Instance.kDef.kMyMatch.match_id);
		
		json.AddField("d0", "pass");
		
		CServer.instance.Rq_Packet("game:update:req", json, "game:update:res", new CServer.CallbackFunction(on_game_update_res));
	}
	
	// 게임 기록에 대한 응답
	public void on_game_update_res(JSONObject json)
	{
		Debug.Log ("game:update:res " + json.ToString());
	}

	/// game start
	/// Request : MatchServer 게임 시작 요청
	public void rq_game_start(string matchid, int matchtype, int raisecount)
	{
		print ("game:start:req      matchid:" + matchid + " matchtype: " + matchtype + " matchraise: " + raisecount);
		JSONObject json = new JSONObject();
		json.AddField("matchid", matchid);
		// The raise count argument is sent as "matchraise"; PlayStart always passes 0.
		json.AddField("matchtype", matchtype);
		json.AddField("matchraise", raisecount);
		
		// The server's go-ahead arrives as game:start:broad and is handled by on_game_start_broad.
		CServer.instance.Rq_Packet("game:start:req", json, "game:start:broad", new CServer.CallbackFunction(on_game_start_broad));
	}
	
	// 게임을 시작해도 좋다는 방송이다.
	public void on_game_start_broad(JSONObject json)
	{
		Debug.Log ("game:start:broad " + json.ToString());

		int code = -1;
		json.GetField(ref code, "code");
		
		// Codes 0 and 2 both go ahead; any other code ends the match and returns to the lobby
		// without charging.
		if(code != 0 && code != 2)
		{
			// 0은 처음 게임시작, 2는 rematch용 게임시작.
			PlayEnd("game_start_error");
			return ;
		}
		
		print ("game:start:broad  Success");
		if(code == 2){
			print("rematch");
		}
		int prize = CGame.Instance.kDef.GetMatchPrize();
		// Integer division: a prize of 1001 gives an entry fee of 500, which is taken from the
		// local coin count.
		game_entry_money = (prize / 2);
		CGame.Instance.kDef.kMyInfo.Add_coin(-game_entry_money);
		
		print ("entry_money: " + game_entry_money);
	}

	/// game end
	public void on_game_end_broad (JSONObject json)
	{
		Debug.Log ("game:end:broad " + json.ToString());
		
		string winner = string.Empty;
		// Each value starts at a default and keeps it if the reply lacks that field.
		json.GetField(ref winner, "winner");
		
		int winner_level = 0;
		json.GetField(ref winner_level, "winner_level");

		int winner_exp = 0;
		json.GetField(ref winner_exp, "winner_exp");

		int loser_level = 0;
		json.GetField(ref loser_level, "loser_level");
		
		int loser_exp = 0;
		json.GetField(ref loser_exp, "loser_exp");
		
		string winner_nickname = string.Empty;
		
		int my_new_level = 0;
		int my_new_exp = 0;

		// The local level and experience come from the winner's values or the loser's, depending
		// on which ID won. A winner matching neither ID leaves them at 0 and the nickname empty.
		if(winner == My_id)
		{
			winner_nickname = CGame.Instance.kDef.kMyInfo.nickname;
			
			my_new_level = winner_level;
			my_new_exp = winner_exp;
		}
		else if(winner == Ot_id)
		{
			winner_nickname = CGame.Instance.kDef.kOtInfo.nickname;
			
			my_new_level = loser_level;
			my_new_exp = loser_exp;
		}
		
		// The window opens only once, whichever result path reaches it first.
		if(kPlayResult.bActive == false)
		{
			kPlayResult.Show(winner_nickname, winner, my_new_level, my_new_exp);
		}		
	}
	
	/**
	 *   Match info function
	 */
	// Record : 슈팅시 기록.
	private void MoveInfo_record_start()
	{
		// Clears the shared recording, turns recording on and sets bColli true before clearing the
		// collision record. The shot follows right after.
		CGame.Instance.kDef.kMoveInfo.Init();
		CGame.Instance.kDef.kMoveInfo.bRecord = true;
		MoveColliSet(true);
		
		CGame.Instance.Collision_clear();
	}
	
	private void MoveInfo_record_goal(string param)
	{
		// Goal entries are written only while recording.
		if (CGame.Instance.kDef.kMoveInfo.bRecord == false)
			return;
	
		MoveData kMoveData = new MoveData();
		kMoveData.time = Time.time;
		kMoveData.name = "record_goal";
		kMoveData.collidername = param;
		
		CGame.Instance.kDef.kMoveInfo.Add(kMoveData);
	}
	
	// Record : 기록 멈춤.
	private void MoveInfo_record_stop()
	{
		// Writing "record_end" also ends recording; the stream sender and the replay both stop
		// when they reach this entry.
		if (CGame.Instance.kDef.kMoveInfo.bRecord == false)
			return;

		MoveData kMoveData = new MoveData();
		kMoveData.time = Time.time;
		kMoveData.name = "record_end";
		
		CGame.Instance.kDef.kMoveInfo.Add(kMoveData);
		CGame.Instance.kDef.kMoveInfo.bRecord = false;
	}
	
	// 데이터 송신
	private int move_data_send_count = 0;
	
	private void MoveInfo_data_send_init()
	{
		// Streaming starts from entry 1, because the Shoot record already carried the motion
		// recorded before this call. It then sends every 0.02 seconds.
		move_data_send_count = 1;
		InvokeRepeating("MoveInfo_data_send", 0.0001f, 0.02f);
	}
	
	private void MoveInfo_data_send()
	{
		// Sends at most one entry per tick. A null result means the entry is not recorded yet, so
		// the index stays and the next tick tries again.
		MoveData kMoveData = CGame.Instance.kDef.kMoveInfo.Get(move_data_send_count);
		if(kMoveData == null)
		{
			return;
		}
		
		if(kMoveData.name == "record_end")
		{
			// The repeat is cancelled on "record_end", but that entry itself is still sent below.
			CancelInvoke ("MoveInfo_data_send");
		}
		
		rq_match_data((int)PlayAct.MoveData, kMoveData.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		move_data_send_count ++;
	}
	
	// 데이터 수신
	private void MoveInfo_data_receive(string _data)
	{
		// Each streamed entry is decoded and appended to the shared recording for the replay.
		MoveData kMoveData = new MoveData();
		kMoveData.SetString(_data);
		
		CGame.Instance.kDef.kMoveInfo.Add(kMoveData);
	}
	
	// 시뮬레이션
	private float move_simulate_time_delay = 1.6f;
	/// <summary>
	/// Clock offset that maps recorded times onto local time; it is set once when the replay
	/// begins.
	/// </summary>
	private float move_simulate_time = 0;
	/// <summary>
	/// The entry waiting to be played; null means the replay is waiting for more data.
	/// </summary>
	private MoveData move_data_cur = null;
	
	private void MoveInfo_smulate_start(string move_data)
	{
		// The Shoot payload replaces the shared recording, and bColli is set false for the replay.
		CGame.Instance.kDef.kMoveInfo.Init();
		CGame.Instance.kDef.kMoveInfo.SetString(move_data);
		StartCoroutine("coMoveInfo_smulate_start");
		MoveColliSet(false);
	}
	
	private IEnumerator coMoveInfo_smulate_start()
	{
		// The 1.6-second delay lets streamed entries arrive before playback starts.
		yield return new WaitForSeconds(move_simulate_time_delay);

		move_data_cur = CGame.Instance.kDef.kMoveInfo.Get_first();
		if(move_data_cur == null)
		{
			print ("first error");
			yield break;
		}
		
		// If the first entry was recorded at 3.0 and the replay starts at local time 20.0, the
		// offset is 17.0, so an entry recorded at 3.5 plays at 20.5.
		move_simulate_time = Time.time - move_data_cur.time;	// 기록당시 첫 시간이 3.7376 초였다면, 기록이 끝났을때 Time.time은 13.36552가 넘는다. 반드시 보정해줘야 한다.
		CGame.Instance.kDef.kMoveInfo.bSimulate = true;
	}
	
	private void MoveInfo_smulate_process()
	{
		// Runs every frame but does nothing until coMoveInfo_smulate_start turns simulation on.
		if(CGame.Instance.kDef.kMoveInfo.bSimulate == false)
		{
			return;
		}

		if(move_data_cur == null)
		{
			move_data_cur = CGame.Instance.kDef.kMoveInfo.Get();
			if(move_data_cur == null)
			{
				return;
			}
		}
		
		// At most one entry plays per frame, once local time reaches its recorded time plus the
		// offset.
		if(Time.time >= move_simulate_time + move_data_cur.time)
		{
			// "record_end" stops the replay and moves the state machine to Goal.
			if(move_data_cur.name == "record_end")
			{
				MoveInfo_smulate_stop();
				return;
			}

			GameObject moveObj = null;
			
			// Names are mirrored just as in the Position record. The "Ball" check comes first, and
			// "record_goal" is reached only when no piece name matches.
			if(move_data_cur.name.Contains("Ball"))
				moveObj = ball;
			else if(move_data_cur.name.Contains("player_l_1"))
				moveObj = player_r_1;
			else if(move_data_cur.name.Contains("player_l_2"))
				moveObj = player_r_2;
			else if(move_data_cur.name.Contains("player_l_3"))
				moveObj = player_r_3;
			else if(move_data_cur.name.Contains("player_l_4"))
				moveObj = player_r_4;
			else if(move_data_cur.name.Contains("player_l_5"))
				moveObj = player_r_5;
			else if(move_data_cur.name.Contains("player_r_1"))
				moveObj = player_l_1;
			else if(move_data_cur.name.Contains("player_r_2"))
				moveObj = player_l_2;
			else if(move_data_cur.name.Contains("player_r_3"))
				moveObj = player_l_3;
			else if(move_data_cur.name.Contains("player_r_4"))
				moveObj = player_l_4;
			else if(move_data_cur.name.Contains("player_r_5"))
				moveObj = player_l_5;
			
			// goal 기록이 오면
			else if(move_data_cur.name == "record_goal")
			{
				string goal_puid_str = move_data_cur.collidername;
				int goal_puid;
				// Only a readable puid belonging to one of the two players is passed on as a goal.
				if(int.TryParse(goal_puid_str, out goal_puid) == true &&
				   (goal_puid == My_puid || goal_puid == Ot_puid))
				{
					GoalProcess_move(goal_puid);
				}
			}
			
			// 진행
			if(moveObj != null)
			{
				CMove kMove = moveObj.transform.GetComponent<CMove>();
				
				// move data (-) 처리
				Vector3 pos_		= new Vector3(-move_data_cur.pos_x, move_data_cur.pos_y, move_data_cur.pos_z);
				// The x values of both position and direction are negated to mirror the shooter's
				// field.
				Vector3 direction	= new Vector3(-move_data_cur.dir_x, move_data_cur.dir_y, move_data_cur.dir_z);
				float	power		= move_data_cur.speed;
				string  cols		= move_data_cur.collidername;
				
				// speed 가 0이면 위치이동
				if(power == 0f)
				{
					// A speed of 0 only teleports the piece; otherwise CMove restarts its motion
					// from that spot, with the recorded collider name.
					moveObj.transform.position = pos_;
				}
				else
				{
					kMove.MoveStart(pos_, direction, power, null, cols);
				}
			}
			
			// 다음것으로		
			move_data_cur = CGame.Instance.kDef.kMoveInfo.Get();
			// If the next entry has not arrived yet, the next frame asks for it again.
			if(move_data_cur == null)
			{
				return;
			}
		}
	}
	
	private void MoveInfo_smulate_stop()
	{
		// The read index goes back to 0 and simulation turns off before the Goal state takes over.
		CGame.Instance.kDef.kMoveInfo.get_count = 0;
		CGame.Instance.kDef.kMoveInfo.bSimulate = false;
		
		SetPlayState(PlayState.Goal);
	}
	
	
	/**
	 *   Collider Set
	 */
	private void MoveColliSet(bool _value)
	{
		// Recording sets the shared bColli to true and replay sets it to false.
		CGame.Instance.bColli = _value;
	}
	
	
	/**
	 *   Matchinfo
	 */
	private void Matchinfo_init()
	{	
		// Both puid slots of kMyMatch are filled: the local slot from kMyInfo and the other from
		// kOtInfo. Each slot then gets its team's time, force and aim values.
		CGame.Instance.kDef.kMyMatch.puid[My_puid] = My_puid;
		CGame.Instance.kDef.kMyMatch.userid[My_puid] = CGame.Instance.kDef.sUserID;
		CGame.Instance.kDef.kMyMatch.nickname[My_puid] = CGame.Instance.kDef.kMyInfo.nickname;
		CGame.Instance.kDef.kMyMatch.level[My_puid] = CGame.Instance.kDef.kMyInfo.level;
		CGame.Instance.kDef.kMyMatch.formation[My_puid] = CGame.Instance.kDef.kMyInfo.use_formation;
		CGame.Instance.kDef.kMyMatch.team[My_puid] = CGame.Instance.kDef.kMyInfo.use_team;
		
		// my status
		Matchinfo_team_set(My_puid);
		
		
		CGame.Instance.kDef.kMyMatch.puid[Ot_puid] = Ot_puid;
		CGame.Instance.kDef.kMyMatch.userid[Ot_puid] = CGame.Instance.kDef.kMyMatch.other_userid;
		CGame.Instance.kDef.kMyMatch.nickname[Ot_puid] = CGame.Instance.kDef.kOtInfo.nickname;
		CGame.Instance.kDef.kMyMatch.level[Ot_puid] = CGame.Instance.kDef.kOtInfo.level;
		CGame.Instance.kDef.kMyMatch.formation[Ot_puid] = CGame.Instance.kDef.kOtInfo.use_formation;
		
		// The opponent's team is read after the local slot is done, so a swap below affects only
		// the opponent's slot.
		int other_team = CGame.Instance.kDef.kOtInfo.use_team;
		int my_team = CGame.Instance.kDef.kMyInfo.use_team;

		// When both players chose the same of the two team items san and lany, the opponent is
		// switched to the other one. For example, san against san becomes san against lany, and
		// kOtInfo is updated too.
		if(my_team == (int)eItemCode.san || my_team == (int)eItemCode.lany)
		{
			if(other_team == my_team)
			{
				if(my_team == (int)eItemCode.san)
				{
					other_team = (int)eItemCode.lany;
					CGame.Instance.kDef.kOtInfo.use_team = (int)eItemCode.lany;
				}	
				if(my_team == (int)eItemCode.lany)
				{
					other_team = (int)eItemCode.san;
					CGame.Instance.kDef.kOtInfo.use_team = (int)eItemCode.san;
				}
			}
		}
		
		CGame.Instance.kDef.kMyMatch.team[Ot_puid] = other_team;
		
		// other status
		Matchinfo_team_set(Ot_puid);
	}
	
	// set team skill
	private void Matchinfo_team_set(int _puid)
	{
		//my
		int team = CGame.Instance.kDef.kMyMatch.team[_puid];
		// Copies the team item's three parameters into the time, force and aim slots for that
		// puid.
		TableInfo_item kItemInfo = CGame.Instance.kTable.GetTableInfo_item(team);
		CGame.Instance.kDef.kMyMatch.time[_puid] = kItemInfo.iParam1;
		CGame.Instance.kDef.kMyMatch.force[_puid] = kItemInfo.iParam2;
		CGame.Instance.kDef.kMyMatch.aim[_puid] = kItemInfo.iParam3;
		
		// my team skill
		if(_puid == My_puid)
		{
			// Only the local team shows aim guides. With iParam3 equal to 3, aim_1 to aim_3 are
			// shown and aim_4 to aim_7 are hidden.
			GameObject aim_1 = indicator.transform.FindChild("aim_1").gameObject;
			GameObject aim_2 = indicator.transform.FindChild("aim_2").gameObject;
			GameObject aim_3 = indicator.transform.FindChild("aim_3").gameObject;
			GameObject aim_4 = indicator.transform.FindChild("aim_4").gameObject;
			GameObject aim_5 = indicator.transform.FindChild("aim_5").gameObject;
			GameObject aim_6 = indicator.transform.FindChild("aim_6").gameObject;
			GameObject aim_7 = indicator.transform.FindChild("aim_7").gameObject;
			
			if(kItemInfo.iParam3 >= 1)
			{
				aim_1.SetActive(true);
			}
			else
			{
				aim_1.SetActive(false);
			}
			
			if(kItemInfo.iParam3 >= 2)
			{
				aim_2.SetActive(true);
			}
			else
			{
				aim_2.SetActive(false);
			}
			
			if(kItemInfo.iParam3 >= 3)
			{
				aim_3.SetActive(true);
			}
			else
			{
				aim_3.SetActive(false);
			}
			
			if(kItemInfo.iParam3 >= 4)
			{
				aim_4.SetActive(true);
			}
			else
			{
				aim_4.SetActive(false);
			}
			
			if(kItemInfo.iParam3 >= 5)
			{
				aim_5.SetActive(true);
			}
			else
			{
				aim_5.SetActive(false);
			}
			
			if(kItemInfo.iParam3 >= 6)
			{
				aim_6.SetActive(true);
			}
			else
			{
				aim_6.SetActive(false);
			}
			
			if(kItemInfo.iParam3 >= 7)
			{
				aim_7.SetActive(true);
			}
			else
			{
				aim_7.SetActive(false);
			}
		}
	}
	
	private float Matchinfo_time_get(int _puid)
	{
		// The value returned to PlayerTurnMark's turn timer is 10 seconds for every team.
		int item_code = CGame.Instance.kDef.kMyMatch.team[_puid];
		TableInfo_item kItemInfo = CGame.Instance.kTable.GetTableInfo_item(item_code);
		
		float base_time = 10f;
		float level_time = (float)kItemInfo.iParam1 * 1f;
		
		return 10f;
	}
	
	private float Matchinfo_power_get(int _puid)
	{
		// For example, a team item whose iParam2 is 2 gives CMove.Power_max + 2 × CMove.Power_add;
		// Shoot then scales that by the drag fraction.
		float power = CMove.Power_max;	// for kick_val
		
		int team = CGame.Instance.kDef.kMyMatch.team[_puid];
		TableInfo_item kItemInfo = CGame.Instance.kTable.GetTableInfo_item(team);
		power = power + (kItemInfo.iParam2 * CMove.Power_add);
		
		return power;
	}
	
	private void Matchinfo_aim_get(int _puid)
	{
		
	}
}
