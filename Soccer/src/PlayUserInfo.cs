/*
 * Shows one player's slot during play: score, an active highlight and a chat bubble. Init stores
 * the player id, resets the score to 0 and hides the highlight and chat. The score is private and
 * changes only through SetScore and AddScore, which also refresh the label.
 */
using UnityEngine;
using System.Collections;

public class PlayUserInfo : MonoBehaviour {
	public GameObject active_sprite;

	public UITexture m_face_texture;
	public UITexture m_country;
	public UILabel m_nickname_label;			//유저 닉네임
	
	public UILabel m_level_label;				//레벨
	public UITexture m_rank_texture;			// 랭킹 이미지

	public UILabel m_score_label;				//득점
	public TimerProgress m_timer;				//타이머

	public UILabel m_chat_label;				//대화창


	private int User_puid;					// 유저 id
	private int Score;						// 점수

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// These null checks make the highlight and chat label optional here, but Active_on, Active_off
	/// and Chat_on have no such check.
	/// </summary>
	public void Init( int puid, int lct ) {
		User_puid = puid;

		SetScore( 0 );

		if (active_sprite != null) {
			active_sprite.SetActive( false );
		}
		if (m_chat_label != null) {
			m_chat_label.gameObject.SetActive( false );
		}
		
	}

	public int GetScore() { 
		
		return Score;
	}



	public void SetScore( int _point ) {

		Score = _point;
		
		if ( m_score_label != null)
		{
			m_score_label.text = Score.ToString();
		}
		
	}

	public void AddScore( int _point) {

		Score += _point;
		
		if ( m_score_label != null)
		{
			m_score_label.text = Score.ToString();
		}
	}

	public void Active_on() { 
		active_sprite.SetActive(true);
	}

	public void Active_off() { 
		active_sprite.SetActive(false);
	}

	public void Chat_on( string _text ) { 
		m_chat_label.gameObject.SetActive (true);
		m_chat_label.text = _text;

		// Stopping before starting restarts the 4-second timer, so the newest message gets the
		// full time.
		StopCoroutine ("Chat_off");
		StartCoroutine ("Chat_off");
	}

	/// <summary>
	/// Hides the chat label 4 seconds after the last Chat_on.
	/// </summary>
	IEnumerator Chat_off() {
		yield return new WaitForSeconds(4f);

		m_chat_label.gameObject.SetActive (false);
	}

}
