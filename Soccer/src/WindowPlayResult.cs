/*
 * Shows the end-of-match screen and applies the outcome to the local profile. Show fills both
 * player slots with names, live scores and faces, and picks a button set by match type. An empty
 * winner name or a zero new level counts as a draw: the entry money is refunded and Show returns.
 * Otherwise level and exp are updated, the winner effect is placed on the winner's side, coins and
 * win/lose counts change, goals are added and the profile is saved. Close only hides the window so
 * it can be shown again.
 */
using UnityEngine;

public class WindowPlayResult : CWindow
{
  // Self Data--------
  public bool bActive = false;
  public ScenePlay kScenePlay = null;

  public UILabel m_prize_label = null;

  public GameObject p1 = null;
  public GameObject p2 = null;

  public GameObject winner_fx = null;
  public GameObject winner_fx_draw = null;

  public GameObject button_lobby = null;
  public GameObject button_rematch = null;

  public GameObject button_lobby_x2 = null;
  public GameObject button_rematch_x2 = null;

  public PlayUserInfo[] kPlayUserInfo = new PlayUserInfo[2];

  void Start ()
  {		

  }

  public void Show (string winner_name, string winner, int my_new_level, int my_new_exp)
  {		
    base.Show (null, null, winner_name);

    UIPanel uipans = GetComponent<UIPanel> ();
    uipans.depth = 10;

    gameObject.SetActive (true);

    bActive = true;
    // 우승상금
    int match_type = CGame.Instance.kDef.kMyMatch.match_type;
    int win_prize = CGame.Instance.kDef.GetMatchPrize ();
    m_prize_label.text = win_prize.ToString ();

    // Friend matches hide the plain lobby/rematch buttons and keep the x2 ones; every other match
    // type does the reverse.
    if (match_type == (int)eMatchType.friend) 
    {
      button_lobby.SetActive (false);
      button_rematch.SetActive (false);
    }
    else 
    {
      button_lobby_x2.SetActive (false);
      button_rematch_x2.SetActive (false);			
    }

    // mydata
    int puid = kScenePlay.My_puid;
    kPlayUserInfo[0].Init (puid, 0);
    kPlayUserInfo[0].m_nickname_label.text = CGame.Instance.kDef.kMyInfo.nickname;
    // Scores come from the play scene's own slots, whose index 0 is the local player and index 1
    // the opponent.
    kPlayUserInfo[0].m_score_label.text = kScenePlay.kPlayUserInfo[0].GetScore().ToString();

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
    kPlayUserInfo[1].m_score_label.text = kScenePlay.kPlayUserInfo[1].GetScore().ToString();

    if (CGame.Instance.kDef.kOtInfo.social_image != null) 
    {
      kPlayUserInfo[1].m_face_texture.mainTexture = CGame.Instance.kDef.kOtInfo.social_image;
    }
    else 
    {
      kPlayUserInfo[1].m_face_texture.mainTexture = CGame.Instance.GetResourceImage("Texture/play_user");
    }

    // This is the draw path: it shows the draw effect instead of the winner effect, refunds
    // game_entry_money, and skips the level, exp, record and goal updates.
    if (winner_name == string.Empty || my_new_level == 0)
    {
      Debug.Log("winner null");
      winner_fx.gameObject.SetActive(false);
      winner_fx_draw.gameObject.SetActive(true);
      CGame.Instance.kDef.kMyInfo.Add_coin(kScenePlay.game_entry_money);

      return;
    }

    int is_levelup = 0;

    // Any change of level, up or down, counts as a level-up. It opens the level-up window, and
    // is_levelup then suppresses the prize effects below.
    if (CGame.Instance.kDef.kMyInfo.level != my_new_level)
    {
      CGame.Instance.kDef.kMyInfo.level = my_new_level;
      is_levelup = 1;

      print ("levelup " + my_new_level);
      CGame.Instance.Show_Window("Prefab/WindowLevelup", null, string.Empty + my_new_level);
    }

    int exp_old = CGame.Instance.kDef.kMyInfo.exp;
    CGame.Instance.kDef.kMyInfo.exp = my_new_exp;
    // Example: stored exp 40 and new exp 65 show "Exp +25"; a gain of zero or less shows nothing.
    int add_exp = my_new_exp - exp_old;
    if (add_exp > 0) CGame.Instance.Show_DisplayPoint("Exp +", add_exp, 
                                                      new Vector3(-680f, 0, -2), 2f, Color.green);

    // The winner is matched by nickname, so a name equal to neither player's gets no winner effect
    // and no change to the win/lose record.
    if (winner_name == CGame.Instance.kDef.kMyInfo.nickname)
    {
      winner_fx.gameObject.SetActive(true);
      winner_fx.transform.position = p1.transform.position;
      winner_fx_draw.gameObject.SetActive(false);
      if (is_levelup == 0) CGameFx.Instance.PlayFx(eFx.fx_prize_l, new Vector3(-194*0.01f, 0, 0), 4);
      CGameSnd.instance.PlaySound(eSound.get_gold);
      CGameSnd.instance.PlaySound(eSound.firework);
    }
    else if (winner_name == CGame.Instance.kDef.kOtInfo.nickname)
    {
      winner_fx.gameObject.SetActive(true);
      winner_fx.transform.position = p2.transform.position;
      winner_fx_draw.gameObject.SetActive(false);
      if (is_levelup == 0) CGameFx.Instance.PlayFx(eFx.fx_prize_r, new Vector3(0, 0, 0), 4);
    }

    if (winner_name == CGame.Instance.kDef.kMyInfo.nickname)
    { 
      // The winner keeps 90% of the prize, and the cut is truncated to an int: a prize of 1000
      // pays 900, and a prize of 15 loses 1 and pays 14.
      win_prize = win_prize - (int)(win_prize*0.1f); // salary
      CGame.Instance.kDef.kMyInfo.Add_coin(win_prize);
      // Display_salary is invoked by name 1.2 seconds later to show the fee note.
      Invoke("Display_salary", 1.2f);

      CGame.Instance.kDef.kMyInfo.win_streak ++;
      CGame.Instance.kDef.kMyInfo.win ++;
    }
    else if (winner_name == CGame.Instance.kDef.kOtInfo.nickname)
    { 
      CGame.Instance.kDef.kMyInfo.win_streak = 0;
      CGame.Instance.kDef.kMyInfo.lose ++;
    }

    // The local player's scene score is added to the goal total on a win or a loss alike.
    CGame.Instance.kDef.kMyInfo.goal += kScenePlay.kPlayUserInfo[0].GetScore();

    CGame.Instance.kDef.Database_save ();	
  }

  void Display_salary ()
  {
    CGame.Instance.Show_DisplayPoint("Fee -10% ", -1,
                                     new Vector3(-680f, 0, -2), 2f, Color.cyan);
  }

public override void Close ()
{
  // The window is hidden, not destroyed, so the same instance can be reused.
  gameObject.SetActive (false);		
  bActive = false;
}
}
