/*
 * Holds the player's account, profile, match and timing state, and keeps the settings part of it
 * in PlayerPrefs. Database_init resets to defaults and picks a language from the system language.
 * Database_save joins the fields with tabs and encodes them into one PlayerPrefs string, and
 * Database_load decodes that string and reads the fields back in the same order, choosing a layout
 * from the saved version. The match helpers derive the prize and the entry check from table data.
 */
using System;

using System.Text;
using UnityEngine;
using System.Security.Cryptography;

public class CGameDef : MonoBehaviour
{
	/// <summary>
	/// Written first in every save; the part after the dot selects the layout when a save is read
	/// back.
	/// </summary>
	public string sVersion = "0.37";
	public string sUserID = string.Empty;
	public string sUserPW = string.Empty;
	public PlayerInfo kMyInfo = new PlayerInfo();
	public PlayerInfo kOtInfo = new PlayerInfo();
	public MatchInfo kMyMatch = new MatchInfo();
	public MoveInfo kMoveInfo = new MoveInfo();

	public DateTime RankingTime;
	public DateTime RewardVideoTime;

	public bool bLogin = false;
	public bool bLoginFirst = false;

	public string sGuide = "off";
	public string sTerms = "off";

	public static string ReadTextAsset(string path)
	{
		// Returns null when the path holds no TextAsset.
		TextAsset textAsset = Resources.Load(path) as TextAsset;
		if (textAsset != null)
			return textAsset.text;
		return null;
	}

	public void Database_init()
	{
		PlayerPrefs.SetString("project_soccer_160518", "on");
		sUserID = string.Empty;
		sUserPW = string.Empty;
		kMyInfo.Init();
		CGameSnd.instance.fVolume_bgm = 1f;
		CGameSnd.instance.fVolume_fx = 1f;	
		CGame.Instance.sCountry = "A1";
		CGame.Instance.sLanguage = "English";
		// System languages not listed here get English, which GetText also falls back to.
		if (Application.systemLanguage == SystemLanguage.Korean) { // 23
			CGame.Instance.sLanguage = "Korean";
		}
		else if (Application.systemLanguage == SystemLanguage.Spanish) { // 34
			CGame.Instance.sLanguage = "Spanish";
		}
		else if (Application.systemLanguage == SystemLanguage.Portuguese) { // 28
			CGame.Instance.sLanguage = "Portuguese";
		}
		else if (Application.systemLanguage == SystemLanguage.Turkish) { // 37
			CGame.Instance.sLanguage = "Turkish";
		}
		else if (Application.systemLanguage == SystemLanguage.Arabic) { // 1
			CGame.Instance.sLanguage = "Arabic";
		}
		else if (Application.systemLanguage == SystemLanguage.Chinese) { // 6
			CGame.Instance.sLanguage = "Chinese";
		}
		else if (Application.systemLanguage == SystemLanguage.Japanese) { // 22
			CGame.Instance.sLanguage = "Japanese";
		}
		else {
			CGame.Instance.sLanguage = "English";
		}
		sGuide = "off";
		sTerms = "off";
	}

	public void Database_save()
	{
		// The field order must match Database_load; the record ends with four single-space fields
		// that the loader does not read.
		string fdata = sVersion + "\t" + sUserID + "\t" + sUserPW + "\t"
		     + kMyInfo.ToString() + "\t"
		     + CGameSnd.instance.fVolume_bgm + "\t" + CGameSnd.instance.fVolume_fx + "\t" + CGame.Instance.sCountry + "\t" + CGame.Instance.sLanguage + "\t"
		     + sGuide + "\t" + sTerms + "\t"
		    	+ CGame.Instance.kTime.DateToString(CGame.Instance.kDef.RewardVideoTime) + "\t"
		     + " " + "\t" + " " + "\t" + " " + "\t" + " " + "\t";
		// The encoded text is kept under one PlayerPrefs key, so each save replaces the previous
		// one whole.
		string sdata = CGameUtil.EncodeTo64(fdata);
		PlayerPrefs.SetString("db_sdata", sdata);
	}
	
	public void Database_load()
	{
		string db = PlayerPrefs.GetString("db_sdata");
		string sdata = CGameUtil.DecodeFrom64(db);
		Database_load(sdata);
	}

	public void Database_load(string db)
	{
		string[] datas = db.Split(new Char [] {'\t'});

		int di = 0;
		string sSaveVersion = datas[di++];
		string[] ver_parts = sSaveVersion.Split(new Char[]{'.'});
		// The part after the dot picks the layout: "0.37" gives 37, which takes the last branch
		// and also restores the reward-video time, while below 36 that time stays as set in Awake.
		int save_minor = Convert.ToInt32(ver_parts[1]);
		if (save_minor < 4) {
			sUserID = datas[di++];
			sUserPW = datas[di++];
			kMyInfo.SetString(datas[di++]);
			CGameSnd.instance.fVolume_bgm = Convert.ToSingle(datas[di++]);
			CGameSnd.instance.fVolume_fx = Convert.ToSingle(datas[di++]);
			CGame.Instance.sCountry = datas[di++];
			CGame.Instance.sLanguage = datas[di++];
			sGuide = datas[di++];
			sTerms = datas[di++];
		}
    else if (save_minor < 36) {
      sUserID = datas[di++];
      sUserPW = datas[di++];
      kMyInfo.SetString(datas[di++]);
      CGameSnd.instance.fVolume_bgm = Convert.ToSingle(datas[di++]);
      CGameSnd.instance.fVolume_fx = Convert.ToSingle(datas[di++]);
      CGame.Instance.sCountry = datas[di++];
      CGame.Instance.sLanguage = datas[di++];
      sGuide = datas[di++];
      sTerms = datas[di++];
    }
		else {
			sUserID = datas[di++];
			sUserPW = datas[di++];
			kMyInfo.SetString(datas[di++]);
			CGameSnd.instance.fVolume_bgm = Convert.ToSingle(datas[di++]);
			// Applies the loaded music volume at once; the older layouts only store it.
			CGameSnd.instance.SetVolume_bgm();
			CGameSnd.instance.fVolume_fx = Convert.ToSingle(datas[di++]);
			string country = datas[di++];
			CGame.Instance.sLanguage = datas[di++];
			sGuide = datas[di++];
			sTerms = datas[di++];


			string sRewardVideoTime = datas[di++];
			CGame.Instance.kDef.RewardVideoTime = CGame.Instance.kTime.StringToDate (sRewardVideoTime);

		}
	}

	public int GetMatchPrize()
	{
	  int type = CGame.Instance.kDef.kMyMatch.match_type;
	  TableInfo_matchtype rt = CGame.Instance.kTable.GetTableInfo_matchtype(type);
	  int prize = rt.iPrize;
	  // Friend matches double the table prize for each raise, so a raise_count of 3 turns 100 into
	  // 800.
	  if (CGame.Instance.kDef.kMyMatch.match_type == (int)eMatchType.friend) {
	    prize *= (int)Mathf.Pow(2, CGame.Instance.kDef.kMyMatch.raise_count);
	  }
	  return prize;
	}

  public int IsCanMatch()
  {
		int prize = GetMatchPrize();
		// Entry needs half the prize in gold, for example 500 gold for a prize of 1000.
		if (CGame.Instance.kDef.kMyInfo.IsCanMoney("gold", prize/2) == false) {
			// 골드가 부족하십니다.
			return -1;
		}
	  return (int)eError_ID.none;
  }

	public string GetRankName(int _level)
	{
		TableInfo_levelup info = CGame.Instance.kTable.GetTableInfo_levelup(_level);
		if (info == null) return string.Empty;
		// The level row's title holds a text-table index as a string, which is turned into
		// localized text through GetText.
		int index = Convert.ToInt32(info.stitle);
		return CGame.Instance.GetText(index);
	}

	public string GetRankIcon(int _level)
	{
		TableInfo_levelup info = CGame.Instance.kTable.GetTableInfo_levelup(_level);
		if (info == null) return string.Empty;
		return info.icon;
	}
}
