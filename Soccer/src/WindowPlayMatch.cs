/*
 * Shows the pre-match screen. Slot 0 is filled with the local player's data and slot 1 with the
 * opponent's, with a default face texture when there is no social image. The window then shows the
 * match prize, plays the match effect and sends the game-start request through the play scene. It
 * hides itself three seconds later through Close, and bActive tracks whether it is visible.
 */
using System;
using UnityEngine;

public class WindowPlayMatch : CWindow
{
  // Self Data--------
  public bool bActive = false;
  public ScenePlay kScenePlay = null;

  public UILabel m_prize_label = null;

  public GameObject p1 = null;
  public GameObject p2 = null;
  public GameObject circle_fx = null;

  public PlayUserInfo[] kPlayUserInfo = new PlayUserInfo[2];

  //-----------------		
  public override void Show (GameObject _root, Action < string > _callback, string _param = "")
  {
    print ("WindowPlayMatch Show");
    base.Show (_root, _callback, _param);

    UIPanel uipans = GetComponent<UIPanel> ();
    // NGUI sorts panels by depth; at 10 this sits below the notice window, which uses 30.
    uipans.depth = 10;
    
    gameObject.SetActive (true);

    // mydata
    int puid = kScenePlay.My_puid;
    kPlayUserInfo[0].Init (puid, 0);
    kPlayUserInfo[0].m_nickname_label.text = CGame.Instance.kDef.kMyInfo.nickname;

    // A missing social image falls back to the bundled default player texture.
    if (CGame.Instance.kDef.kMyInfo.social_image != null) 
    {
      kPlayUserInfo[0].m_face_texture.mainTexture = CGame.Instance.kDef.kMyInfo.social_image;
    }
    else 
    {
      kPlayUserInfo[0].m_face_texture.mainTexture = CGame.Instance.GetResourceImage("Texture/play_user");
    }

    // otdata
    int ot_puid = kScenePlay.Ot_puid;
    kPlayUserInfo[1].Init (ot_puid, 1);
    kPlayUserInfo[1].m_nickname_label.text = CGame.Instance.kDef.kOtInfo.nickname;

    if (CGame.Instance.kDef.kOtInfo.social_image != null) 
    {
      kPlayUserInfo[1].m_face_texture.mainTexture = CGame.Instance.kDef.kOtInfo.social_image;
    }
    else 
    {
      kPlayUserInfo[1].m_face_texture.mainTexture = CGame.Instance.GetResourceImage("Texture/play_user");
    }

    // 우승상금
    int win_prize = CGame.Instance.kDef.GetMatchPrize ();
    m_prize_label.text = win_prize.ToString ();

    CGameFx.Instance.PlayFx(eFx.fx_match, new Vector3(-336*0.01f, 0, -1), 4);
    int match_type = CGame.Instance.kDef.kMyMatch.match_type;
    // The start request goes out while the window is still showing, using the match id, type and
    // raise count stored in kMyMatch.
    kScenePlay.rq_game_start (CGame.Instance.kDef.kMyMatch.match_id, match_type, CGame.Instance.kDef.kMyMatch.raise_count);

    bActive = true;		
    // Invoke looks up Close by name, so renaming that method silently stops the auto-hide.
    Invoke ("Close", 3.0f);
  }

  public override void Close ()
  {
    gameObject.SetActive (false);		
    bActive = false;
  }

  void Start ()
  {

  }

  //////////////////////////////////////////////////////////
}
