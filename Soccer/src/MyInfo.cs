/*
 * Shows the local player's profile panel. Each Show reactivates the panel and refills it from the
 * current player data, so the values are only as fresh as the last call. Update_MyInfo sets the
 * picture and country flag when they are available, and the level, experience bar, rank name and
 * icon, and game stats including a whole-number win percentage. The user id label can show the
 * stored password when the server type is "test".
 */
using UnityEngine;

public class MyInfo : MonoBehaviour {
	public UITexture m_face;
	public UILabel m_nickname;						//닉네임
	public UILabel m_userid;						//아이디
	public UITexture m_country;						//국기
	public UILabel m_level;							//레벨
	public UIProgressBar m_exp;						//경험치
	public UILabel m_rank;							//계급
	public UITexture m_rank_texture;				//계급 이미지
	public UILabel m_win;							//승/패
	public UILabel m_win_per;						//승률
	public UILabel m_win_streak;					//연승
	public UILabel m_goal; 							//골

	//타이틀
	public UILabel m_text_1;
	public UILabel m_text_2;
	public UILabel m_text_3;
	public UILabel m_text_4;
	public UILabel m_text_5;

	void Start () {

	}

	public void Show(int _type) {
		gameObject.SetActive(true);
		Update_MyInfo();
}

	public void Close() {
		gameObject.SetActive(false);
	}

	private void Update_MyInfo() { 
		PlayerInfo m_info = CGame.Instance.kDef.kMyInfo;
		
		m_nickname.text = m_info.nickname;
		// There is no else branch here, so without a social image the face keeps whatever texture
		// it had before.
		if (CGame.Instance.kDef.kMyInfo.social_image != null) {
            m_face.mainTexture = CGame.Instance.kDef.kMyInfo.social_image;
		}

        
        //국기국가
		TableInfo_country tCountry = CGame.Instance.kTable.GetTableInfo_country_by_code( CGame.Instance.kDef.kMyInfo.country );
		// The flag is set only when the country code is found in the table; otherwise the previous
		// texture stays.
		if (tCountry != null) {
			Texture2D tex_flag = CGame.Instance.GetResourceImage( "Country/" + tCountry.image );						
			m_country.mainTexture = tex_flag;
		}


		m_userid.text = "user id: " + CGame.Instance.kDef.sUserID;

		m_level.text = m_info.level.ToString();
		// The cast forces float division: 30 exp of 120 gives 0.25.
		m_exp.value = (float)m_info.exp / m_info.exp_max;
		m_rank.text = CGame.Instance.kDef.GetRankName( m_info.level );

		Texture2D tex_rank = CGame.Instance.GetResourceImage("Texture/" + CGame.Instance.kDef.GetRankIcon( m_info.level ));
		m_rank_texture.mainTexture = tex_rank;


		int game_count = m_info.win + m_info.lose;
		int win_per = 0;
		// Integer division truncates: 2 wins and 1 loss give 200 / 3 = 66. With no games played,
		// the rate stays 0.
		if (game_count > 0)
			win_per = (m_info.win * 100) / game_count;

		// For example, 2 wins and 1 loss read "2 of 3".
		m_win.text = m_info.win.ToString() + " of " + game_count.ToString();
		m_win_per.text = win_per.ToString() + " %";
		m_win_streak.text = m_info.win_streak.ToString();
		m_goal.text = m_info.goal.ToString();

		m_text_1.text = CGame.Instance.GetText(30013);
		m_text_2.text = CGame.Instance.GetText(30014);
		m_text_3.text = CGame.Instance.GetText(30015);
		m_text_4.text = CGame.Instance.GetText(30016);
		m_text_5.text = CGame.Instance.GetText(30017);
	}


	public void onClick_country() { 
	}

	public void onClick_uiserid() { 
        // Outside the "test" server type the click does nothing.
        if (CServer.sServerType == "test")
        {
            CGame.Instance.Show_Notice(CGame.Instance.kDef.sUserPW, null);
        }
	}


}
