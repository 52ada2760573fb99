/*
 * Runs the matchmaking panel. Show fills in the prize for the current match type, the local
 * player's name and picture, and a blank opponent slot, then starts a looping sound. Matched swaps
 * in the opponent's name and picture, stops that loop, plays an effect and schedules Hide. Hide
 * clears the status text, stops the loop and deactivates the panel, whether it is reached through
 * Matched or called directly.
 */
using UnityEngine;

public class Matching : MonoBehaviour {
	public UILabel kMatch_text;
	public UILabel Match_prize_label;					//상금
	public GameObject face_sprite;
	/// <summary>
	/// Handle returned by the looping PlaySound in Show; Matched and Hide pass it to StopSound.
	/// </summary>
	GameObject sound_match;

    /// <summary>
    /// Slot 0 is the local player and slot 1 the opponent; both must be assigned, since Show and
    /// Matched dereference them.
    /// </summary>
    public PlayUserInfo[] kPlayUserInfo = new PlayUserInfo[ 2 ];

    public void Show()
    {
        gameObject.SetActive(true);

        int match_type = CGame.Instance.kDef.kMyMatch.match_type;
        TableInfo_matchtype kMatch = CGame.Instance.kTable.GetTableInfo_matchtype(match_type);
        Match_prize_label.text = kMatch.iPrize.ToString();

        //자신
        kPlayUserInfo[0].m_nickname_label.text = CGame.Instance.kDef.kMyInfo.nickname;

        if (CGame.Instance.kDef.kMyInfo.social_image != null) {
            kPlayUserInfo[0].m_face_texture.mainTexture = CGame.Instance.kDef.kMyInfo.social_image;
        }
        else {
            // With no social image, the default picture is loaded so an image from an earlier
            // showing does not remain.
            kPlayUserInfo[0].m_face_texture.mainTexture = CGame.Instance.GetResourceImage("Texture/play_user");
        }


        //상대
        kPlayUserInfo[1].m_nickname_label.text = "";
        // The opponent is not known yet, so slot 1 gets a blank name and the default picture until
        // Matched runs.
        kPlayUserInfo[1].m_face_texture.mainTexture = CGame.Instance.GetResourceImage("Texture/play_user");

        kMatch_text.text = CGame.Instance.GetText( 30020 );
        face_sprite.SetActive( true );

        //사운드 플레이
        sound_match = CGameSnd.instance.PlaySound( eSound.matching2, Vector3.zero, true, CGameSnd.instance.fVolume_fx );
    }


    public void Matched()
    {
        kMatch_text.text = "";
        face_sprite.SetActive( false );

        //사운드 플레이
        CGameSnd.instance.StopSound(sound_match);
        CGameSnd.instance.PlaySound( eSound.matching3 );

        //상대
        kPlayUserInfo[1].m_nickname_label.text = CGame.Instance.kDef.kOtInfo.nickname;

        if (CGame.Instance.kDef.kOtInfo.social_image != null) {
            kPlayUserInfo[1].m_face_texture.mainTexture = CGame.Instance.kDef.kOtInfo.social_image;
        }
        else {
            kPlayUserInfo[1].m_face_texture.mainTexture = CGame.Instance.GetResourceImage("Texture/play_user");
        }


        //fx
        CGameFx.Instance.PlayFx( eFx.fx_match, new Vector3( -3.36f, 0, -1 ), 4f );

        // Invoke looks the method up by name, so renaming Hide breaks this delayed close.
        Invoke( "Hide", 2.8f );

	}

    public void Hide()
    {
        kMatch_text.text = "";
        
        face_sprite.SetActive( false );

        // Covers the case where Hide is reached without Matched, which would otherwise leave the
        // loop playing.
        CGameSnd.instance.StopSound(sound_match);

        gameObject.SetActive(false);
    }

}
