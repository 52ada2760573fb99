/*
 * Drives the lobby settings panel: it fills localized labels, mirrors sound volumes into toggles,
 * and handles social login, logout, country, language and sound changes. Start syncs the sound
 * toggles and hides the language popup once; Show redraws the texts before activating the panel,
 * and Close asks the lobby to refresh its player info. Most changes are persisted through
 * kDef.Database_save, and a country change is also sent to the server.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
	public SceneLobby kLobby ;	

	public UILabel m_label_1 ;
	public UILabel m_label_1_btn ;
	public UILabel m_label_2 ;
	public UILabel m_label_2_btn ;
	public UILabel m_label_3 ;
	public UILabel m_label_3_btn ;
	public UILabel m_label_4 ;
	public UILabel m_label_5 ;
	public UILabel m_label_6 ;
	public UILabel m_label_6_btn ;
	public UILabel m_label_7 ;
	public UILabel m_label_7_btn ;


	public UIToggle m_toggle_1 ;
	public UIToggle m_toggle_2 ;
	public UIToggle m_toggle_3 ;
	public UIToggle m_toggle_4 ;
	public UIToggle m_toggle_5 ;
	public UIToggle m_toggle_6 ;
	public UIToggle m_sound_fx ;
	public UIToggle m_sound_bgm ;
	
	public GameObject m_language ;	

	public UILabel top_title_label;	

	void Start()
	{
		// The comparison is exact, so any volume other than 1.0 shows as off; OnToggle_sound only
		// ever writes 1.0 or 0.0.
		if( CGameSnd.instance.fVolume_fx == 1.0f ) m_sound_fx.Set(true, true) ;
		else m_sound_fx.Set(false, true) ;

		if( CGameSnd.instance.fVolume_bgm == 1.0f ) m_sound_bgm.Set(true, true) ;
		else m_sound_bgm.Set(false, true) ;
		
		m_language.SetActive (false);
	}
	
	/// <summary>
	/// _type is not read; the texts are rebuilt before activation so the panel never shows stale
	/// labels.
	/// </summary>
	public void Show(int _type)
	{
		Reset_text() ;		
		gameObject.SetActive(true) ;		
	}
	
	public void Close()
	{		
		// The lobby refreshes its player info so changes made here, such as a country or social
		// login, appear there.
		kLobby.Update_myinfo() ;	
		gameObject.SetActive(false) ;
	}
	
	void Reset_text()
	{
		top_title_label.text = CGame.Instance.GetText(10001) ;
		
		// An empty social_id selects the not-linked texts; any other value selects the linked
		// pair.
		if (CGame.Instance.kDef.kMyInfo.social_id == string.Empty) {
			m_label_1.text = CGame.Instance.GetText(30001) ;		
			m_label_1_btn.text = CGame.Instance.GetText(30007) ;		
		} else {
			m_label_1.text = CGame.Instance.GetText(30008) ;		
			m_label_1_btn.text = CGame.Instance.GetText(30022) ;		
		}
				
		m_label_2.text = CGame.Instance.GetText(30002) ;		
		m_label_2_btn.text = CGame.Instance.GetText(30021) ;		
		m_label_3.text = CGame.Instance.GetText(30003) ;		
		m_label_3_btn.text = CGame.Instance.GetText(30009) ;		
		m_label_4.text = CGame.Instance.GetText(30004) ;		
		m_label_5.text = CGame.Instance.GetText(30005) ;				
		m_label_6.text = CGame.Instance.GetText(30006) ;		
		m_label_6_btn.text = CGame.Instance.GetText(30010) ;		
		m_label_7.text = CGame.Instance.GetText(30025) ;		
		m_label_7_btn.text = CGame.Instance.GetText(30009) ;		
	}
	
	#region button_function
	public void onClick_close(GameObject _obj)
	{
		Close() ;
	}
	
	
	public void onClick_login_facebook(GameObject _obj)
	{
		print("onClick_login_facebook") ;
		
		// Login starts only when no social_id is stored; CheckFBInit is polled at 2 and 4 seconds
		// instead of waiting on a callback.
		if (CGame.Instance.kDef.kMyInfo.social_id == string.Empty) {
			CGame.Instance.kMyFacebook.FB_init();
			
			Invoke("CheckFBInit", 2.0f);
			Invoke("CheckFBInit", 4.0f);
		}
	}
	
	public void CheckFBInit() {
		// Either check can pass independently, so one poll may refresh the texts, the lobby info,
		// both or neither.
		if (CGame.Instance.kDef.kMyInfo.social_id != string.Empty) {
			Reset_text() ;
		}
		if (CGame.Instance.kDef.kMyInfo.social_image != null) {
			kLobby.Update_myinfo() ;
		}
	}
	
	public void onClick_logout(GameObject _obj)
	{			
		// The confirm callback passes "0" for acceptance; local data is reset to defaults, saved,
		// and the app quits.
		CGame.Instance.Show_Confirm("Notice", CGame.Instance.GetText(20004), delegate(string rt) {
			if( rt == "0" ) {
				CGame.Instance.kDef.Database_init() ;
				CGame.Instance.kDef.Database_save() ;
				Application.Quit() ;
			}	
		}) ;		
	}	
		
	public void onClick_country(GameObject _obj)
	{			
		CGame.Instance.Show_Window("Prefab/WindowCountry", delegate(string rt2) {	
			// "1" from the country window means no choice; any other string is taken as the
			// country code, stored locally, sent to the server and saved.
			if( rt2 != "1" ) {
				print("set Country : " + rt2) ;
				CGame.Instance.kDef.kMyInfo.country = rt2;
				CServer.instance.rq_user_setnationcode(rt2) ;
				CGame.Instance.sCountry = rt2 ;
				CGame.Instance.kDef.Database_save() ;
			}
		}, string.Empty) ;
	}	
	
	public void onClick_language(GameObject _obj)
	{				
		m_language.SetActive(true) ;		
		
		// Every language toggle is cleared on opening, so none marks the current language.
		m_toggle_1.value = false;
		m_toggle_2.value = false;
		m_toggle_3.value = false;
		m_toggle_4.value = false;
		m_toggle_5.value = false;
		m_toggle_6.value = false;
	}	
	
	public void onClick_language_ok(GameObject _obj)
	{	
		m_language.SetActive(false) ;		
	}
	
	public void onClick_language_close(GameObject _obj)
	{	
		m_language.SetActive(false) ;		
	}
	
	public void onClick_language_select(GameObject _obj)
	{	
		UIToggle kBtn = _obj.GetComponent<UIToggle>() ;
		// Toggle events fire when a toggle is turned off as well, so only the one switched on
		// acts; switching from 2 to 3 applies only "Spanish".
		if( kBtn.value == false ) return ;	
		
		if( _obj.name == "1_toggle" ) {
			print(_obj.name) ;
			CGame.Instance.sLanguage = "Korean" ;
		}
		if( _obj.name == "2_toggle" ) {
			print(_obj.name) ;
			CGame.Instance.sLanguage = "English" ;
		}
		if( _obj.name == "3_toggle" ) {
			print(_obj.name) ;
			CGame.Instance.sLanguage = "Spanish" ;
		}
		if( _obj.name == "4_toggle" ) {
			print(_obj.name) ;
		    CGame.Instance.sLanguage = "Portuguese" ;
		}
		if( _obj.name == "5_toggle" ) {
			print(_obj.name) ;
			CGame.Instance.sLanguage = "Turkish" ;
		}
		if( _obj.name == "6_toggle" ) {
			print(_obj.name) ;
			CGame.Instance.sLanguage = "Arabic" ;
		}
		// The choice is saved and the labels are fetched again with the new sLanguage set.
		CGame.Instance.kDef.Database_save() ;
		Reset_text() ;
	}
	
	public void onClick_news(GameObject _obj)
	{
		print("onClick_news") ;

		Application.OpenURL("https://www.facebook.com/examplegamepage") ;
	}	
	
	public void OnToggle_sound( GameObject _obj )
	{
		if( _obj.name == "sound_fx_toggle" ) {
			UIToggle kBtn = _obj.GetComponent<UIToggle>() ;
			if( kBtn.value == true ) {			
				CGameSnd.instance.fVolume_fx = 1.0f ;
			} else {
				CGameSnd.instance.fVolume_fx = 0.0f ;
			}
		}
		
		if( _obj.name == "sound_bgm_toggle" ) {
			UIToggle kBtn = _obj.GetComponent<UIToggle>() ;
			if( kBtn.value == true ) {			
				CGameSnd.instance.fVolume_bgm = 1.0f ;
			} else {
				CGameSnd.instance.fVolume_bgm = 0.0f ;
			}
			// The music change takes effect immediately through SetVolume_bgm and is then saved.
			CGameSnd.instance.SetVolume_bgm() ;	
			CGame.Instance.kDef.Database_save() ;
		}
	}
	
	#endregion
}
