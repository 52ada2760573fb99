/*
 * Shows a player's profile decoded from the Show parameter by PlayerInfo.SetString. It fills the
 * nickname, face, country flag, level, rank name and icon, win record, win streak and goals, plus
 * five caption labels taken from the text table. OnOk closes the window, reports "0" to the
 * callback if one was given, and then destroys the window.
 */
using System;
using UnityEngine;

public class WindowPlayerInfo : CWindow
{
  public UITexture m_face = null;
  public UILabel m_nickname = null;
  public UITexture m_country = null;

  public UILabel m_level = null;
  public UILabel m_rank = null;
  public UITexture m_rank_texture = null;
  public UILabel m_win = null;
  public UILabel m_win_per = null;
  public UILabel m_win_streak = null;
  public UILabel m_goal = null;

  public UILabel m_text_1 = null;
  public UILabel m_text_2 = null;
  public UILabel m_text_3 = null;
  public UILabel m_text_4 = null;
  public UILabel m_text_5 = null;

  public override void Show (GameObject _root, Action<string> _callback, string _param = "")
  {
    base.Show (_root, _callback, _param);

    PlayerInfo info = new PlayerInfo ();
    info.SetString(_param);

    Update_Info (info);
  }

  void Update_Info (PlayerInfo info)
  {
    m_nickname.text = info.nickname;

    // Without a social image, the face keeps the texture set on the prefab.
    if (info.social_image != null) 
    {
      m_face.mainTexture = info.social_image;
    }

    TableInfo_country ti = CGame.Instance.kTable.GetTableInfo_country_by_code (info.country);
    // An unknown country code leaves the flag texture unchanged.
    if (ti != null) 
    {
      Texture2D tex_country = CGame.Instance.GetResourceImage ("Country/" + ti.image);
      m_country.mainTexture = tex_country;
    }

    m_level.text = info.level.ToString();
    // The rank name and the rank icon are both derived from the level alone.
    m_rank.text = CGame.Instance.kDef.GetRankName(info.level);
    Texture2D tex_rank = CGame.Instance.GetResourceImage ("Texture/" + CGame.Instance.kDef.GetRankIcon(info.level));
    m_rank_texture.mainTexture = tex_rank;

    int game_count = info.win + info.lose;
    int win_per = 0;
    // The win rate is truncated: 2 wins in 3 games gives 66 %. With zero games it stays 0, so
    // there is no division by zero.
    if (game_count > 0) win_per = (int)(info.win * 100.0f / game_count);

    m_win.text = info.win.ToString() + " of " + game_count.ToString();
    m_win_per.text = win_per.ToString() + " %";
    m_win_streak.text = info.win_streak.ToString();
    m_goal.text = info.goal.ToString();

    // Five consecutive text ids fill the static captions.
    m_text_1.text = CGame.Instance.GetText (30001 + 12);
    m_text_2.text = CGame.Instance.GetText (30001 + 13);
    m_text_3.text = CGame.Instance.GetText (30001 + 14);
    m_text_4.text = CGame.Instance.GetText (30001 + 15);
    m_text_5.text = CGame.Instance.GetText (30001 + 16);
  }

  public void OnOk()
  {		
    base.Close();

    if (callback_func != null) 
    {
      callback_func ("0");
    }

    // The object is destroyed after the callback, so the callback runs while the window still
    // exists.
    NGUITools.Destroy (gameObject);
  }
}
