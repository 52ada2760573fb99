/*
 * Runs the intro scene's startup chain: load or create the local save, sign up or log in, fetch
 * the player profile, fetch the inventory, then move to scene 2 after one second. Each step is a
 * server request whose callback starts the next step. An error stops the chain at a notice or
 * confirm dialog. Login and signup replies arrive through delegates set on CServer, and the later
 * steps through Rq_Packet callbacks.
 */
using UnityEngine;
using System.Collections;

public class SceneIntro : MonoBehaviour {

	public UIButton start_button;

	bool bAutoLogin = true;	
	
	void Start()
	{
		// Stored on CGame for shared use; it is looked up by name, so the scene's UI root must
		// carry exactly that name.
		CGame.Instance.Root_ui = GameObject.Find("UI Root (3D)");
		
		CGameSnd.instance.PlayBGM(eSound.bgm_intro);
		
		start_button.gameObject.SetActive(false);

		// The presence of this key decides between loading the saved data and creating a new
		// record, which is saved at once so later runs take the load branch.
		if(PlayerPrefs.HasKey("project_soccer_160518"))
		{
			CGame.Instance.kDef.Database_load();
		} else {
			print(" ----------> sUserID reset");
			// create ID
			CGame.Instance.kDef.Database_init();
			CGame.Instance.kDef.Database_save();
		}			
		
		// For the "snx" market only the login handler is registered and no request is sent from
		// here.
		if(CGame.Instance.sMarket == "snx")
		{
			CServer.instance.dl_user_login = new CServer.delegate_login(OnLogin);			
		} else
		{	
			// An empty stored user ID means no account yet, so a new one is registered first.
			// Otherwise the saved ID and password are used to log in.
			if(CGame.Instance.kDef.sUserID == string.Empty)
			{
				CServer.instance.rq_user_regaccount(string.Empty, string.Empty, 1);			
				CServer.instance.dl_user_signup = new CServer.delegate_login(OnSignup);			
			} 
			else
			{
				CServer.instance.rq_user_login_req(CGame.Instance.kDef.sUserID, CGame.Instance.kDef.sUserPW);			
				CServer.instance.dl_user_login = new CServer.delegate_login(OnLogin);			
			}
		}

	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.T))
		{
		}
	}
	
	IEnumerator GoSceneLobby()
	{	
		yield return new WaitForSeconds(1.0f);
		
		CGame.Instance.SceneChange(2);
	}	
	
	void OnSignup(JSONObject json)
	{
		int code = -1;
		json.GetField(ref code, "code");
		if(code == 0)
		{
			print("OnSignup OK");
			// A success code with the user ID still empty is treated as a failure. The notice
			// shows the code, and the app quits if the dialog returns "0".
			if(CGame.Instance.kDef.sUserID == string.Empty)
			{
				string strMsg = CGame.Instance.GetText(20010) + code;

				CGame.Instance.Show_Notice( strMsg, (string rt)=>{
					if(rt == "0") 
					{
						Application.Quit();
					}
				});
			} else
			{
				// A successful signup goes straight into login with the stored credentials, which
				// then continues through OnLogin.
				CServer.instance.rq_user_login_req( CGame.Instance.kDef.sUserID, CGame.Instance.kDef.sUserPW );			
				CServer.instance.dl_user_login = new CServer.delegate_login(OnLogin);
			}
		} else
		{
			print("Error : OnSignup : " + code);
			// offline
			
			string strMsg = CGame.Instance.GetText(20010) + code;
			
			CGame.Instance.Show_Notice( strMsg, (string rt)=>{
				if(rt == "0") 
				{
					Application.Quit();
				}
			});
		}
	}
	
	
	void OnLogin(JSONObject json)
	{
		int code = -1;
		json.GetField(ref code, "code");
		if(code == 0)
		{
			print("OnLogin OK");
			
			// The user ID is passed to the kMySupersonic component only after a successful login,
			// and the profile request follows.
			CGame.Instance.kMySupersonic.Init(CGame.Instance.kDef.sUserID);
			
			rq_player_info();

		} else
		{
			print("Error : OnLogin : " + code);
			
			// Code 2 shows an error and sends a logout request. Code 3 asks the user to update:
			// "0" opens the store page on the google market, and any other answer quits. Every
			// other code shows text 20009 with the code.
			if(code == 2)
			{
				CGame.Instance.Show_Notice( "ERROR: login : " + code, null );

				// 신규 설치					
				CServer.instance.rq_user_logout_req();
			} else if(code == 3)
			{
				//3-Server Version이 최신 버전이 다를 때
				string strMsg = CGame.Instance.GetText(20018);
				
				CGame.Instance.Show_Confirm("Notice", strMsg, (string rt)=>{
					if(rt == "0") { 
						if(CGame.Instance.sMarket == "google")
						{
							Application.OpenURL("https://play.google.com/store/apps/details?id=com.lanvilix.soccer");	
						}
					} 
					else 
					{
						Application.Quit();						
					}
				});			
			} else
			{
				string strMsg = CGame.Instance.GetText(20009) + " " + code;
				
				CGame.Instance.Show_Notice( strMsg, null );
			}
		}
	}


	public void rq_player_info()
	{
		// With no nickname, the setplayer request waits until the nickname window returns "0". Any
		// other result stops the chain here.
		if(CGame.Instance.kDef.kMyInfo.nickname == string.Empty)
		{
			CGame.Instance.Show_Window("Prefab/WindowNickname", (string rt)=>{
				if(rt == "0")
				{
					CServer.instance.Rq_Packet("user:setplayer:req", null, "user:setplayer:res", new CServer.CallbackFunction(on_player_info));
				}
			}, string.Empty);		
		} else {
			CServer.instance.Rq_Packet("user:setplayer:req", null, "user:setplayer:res", new CServer.CallbackFunction(on_player_info));
		}
	}

	public void on_player_info(JSONObject json)
	{
		UnityEngine.Debug.Log ("user:setplayer:res " + json.ToString());
		int code = -1;
		json.GetField(ref code, "code");
		if(code == 0)
		{
			string temp = string.Empty;
			
			// Each field is written straight into the shared player info; a field missing from the
			// reply keeps its earlier value.
			json.GetField(ref CGame.Instance.kDef.kMyInfo.nickname, "nickname");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.coin, "coin");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.cash, "cash");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.level, "level");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.exp, "exp");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.rank, "rank");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.win, "win");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.lose, "lose");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.goal, "goal");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.use_team, "use_team");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.use_formation, "use_formation");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.win_money, "win_money");
			json.GetField(ref CGame.Instance.kDef.kMyInfo.win_streak, "win_streak");


			// The same temp variable is reused; it is emptied before each field, so a missing field
			// reads as empty.
			json.GetField(ref temp, "snstype");
			CGame.Instance.kDef.kMyInfo.social_type = temp;
			temp = string.Empty;
			json.GetField(ref temp, "snsid");
			CGame.Instance.kDef.kMyInfo.social_id = temp;
			temp = string.Empty;
			json.GetField(ref temp, "nationcode");
			CGame.Instance.kDef.kMyInfo.country = temp;
			
			int loginfirst = 0;
			json.GetField(ref loginfirst, "loginfirst");
			// Only a value of 1 sets bLoginFirst, and nothing here clears it.
			if(loginfirst == 1) CGame.Instance.kDef.bLoginFirst = true;

			// An empty country gets the fallback code "A1", which is stored locally and sent to
			// the server so later logins return it.
			if(CGame.Instance.kDef.kMyInfo.country == string.Empty)
			{
				CGame.Instance.sCountry = "A1";// my country
				print("sCountry : " + CGame.Instance.sCountry);
				
				CGame.Instance.kDef.kMyInfo.country = CGame.Instance.sCountry;
				
				CServer.instance.rq_user_setnationcode(CGame.Instance.sCountry);
			}

			// Saved after the country fallback so the stored data includes it.
			CGame.Instance.kDef.Database_save();
			
			CGame.Instance.kDef.kMyInfo.PlayerInfo_reset();
			
			
			// bLogin is set before the inventory arrives, so other code may treat the player as
			// logged in while items are still loading.
			CGame.Instance.kDef.bLogin = true;
			
			// adbrix
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("LoginComplete");
			
			// facebook
			if(CGame.Instance.kDef.kMyInfo.social_id != string.Empty)
			{
				CGame.Instance.kMyFacebook.FB_init();	//profile image set	
			}
			
			// Cleared before the inventory request, so the counts from on_player_inven are applied
			// to an empty product list.
			CGame.Instance.kDef.kMyInfo.Product_clear();
			
			rq_player_inven();
		} 
		else
		{
			print("Error : user:setplayer:res ");
			
			CGame.Instance.Show_Notice( "ERROR: user:setplayer:res : " + code, null );
		}		
	}

	public void rq_player_inven()
	{
		CServer.instance.Rq_Packet("inven:listitem:req", null, "inven:listitem:res", new CServer.CallbackFunction(on_player_inven));
	}
	
	public void on_player_inven(JSONObject json)
	{
		UnityEngine.Debug.Log ("inven:listitem:res " + json.ToString());
		
		JSONObject itemList = json.GetField("items");
		
		for(int i=0, max=itemList.list.Count ; i<max ; i++)
		{			
			// Each value is turned into JSON text and parsed with Convert.ToInt32, so itemcode and
			// count are expected as plain numbers.
			string temp_itemcode = itemList.list[i].GetField("itemcode").ToString();
			string temp_count = itemList.list[i].GetField("count").ToString();
			int item_code = System.Convert.ToInt32(temp_itemcode);
			int item_count = System.Convert.ToInt32(temp_count);
			
			CGame.Instance.kDef.kMyInfo.Product_add_count(item_code, item_count);
		}
		
		// The lobby is loaded only after every item has been added, with a one-second pause in
		// GoSceneLobby.
		StartCoroutine(GoSceneLobby());		
	}	
}
