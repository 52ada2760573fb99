/*
 * Controls the ranking popup, which has a league tab and a nations tab. Show or a tab click
 * activates one panel and sends the matching server request. on_league_info_res fills the player's
 * own row, the reward countdown and kRankGrid1. on_rank_nation turns win and loss counts into
 * percentages for kRankGrid2. bRank_league and bRank_country let each request go out once per
 * Show, so switching tabs reuses lists already built.
 */
using UnityEngine;

public class Ranking : MonoBehaviour {
	
	public UILabel top_title_label;
	public UILabel tap_league_label;
	public UILabel tap_country_label;
	
	// category
	public UIToggle tap_1_toogle;
	public UIToggle tap_2_toogle;
	
	public GameObject m_category_1;		// 리그 랭킹
	public GameObject m_category_2;		// 국가 랭킹
	
	public RankGrid kRankGrid1;
	public RankGrid2 kRankGrid2;
	
	// my rank
	public UILabel my_rank_label;
	public UITexture my_face_texture;
	public UITexture my_country;
	public UILabel my_nick_label;
	public UILabel my_score_label;
	
	/// <summary>
	/// Set when a request is sent and cleared only by Show, so each tab's list is fetched once per
	/// opening.
	/// </summary>
	bool bRank_league = false;
	bool bRank_country = false;
	
	string tap_country_winrate = "winning rate"; 
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	public void Show(int _type)
	{
		this.gameObject.SetActive(true);
		
		// Clearing both flags here is what lets reopening the popup fetch fresh lists.
		bRank_league = false;
		bRank_country = false;
		
		top_title_label.text = CGame.Instance.GetText(10015);
		tap_league_label.text = CGame.Instance.GetText(20024);
		tap_country_label.text = CGame.Instance.GetText(10028);
		
		tap_country_winrate = CGame.Instance.GetText(10029); 
		
		// A _type other than 0 or 1 sets the texts and shows the popup, but changes no panel and
		// sends no request.
		if(_type == 0)
		{
			m_category_1.SetActive(true);
			m_category_2.SetActive(false);
			
			tap_1_toogle.Set(true, true);	
			
			UILabel league_name_label = CGame.Instance.GetChildObj(m_category_1, "league_name_label").GetComponent<UILabel>();
			UITexture league_texture = CGame.Instance.GetChildObj(m_category_1, "league_texture").GetComponent<UITexture>();

			PlayerInfo player = CGame.Instance.kDef.kMyInfo;

			// The league name and icon come from the locally stored level, before any server
			// reply.
			league_name_label.text = CGame.Instance.kDef.GetRankName(player.level);
			Texture2D png = CGame.Instance.GetResourceImage("Texture/"+CGame.Instance.kDef.GetRankIcon(player.level));
			league_texture.mainTexture = png;
			
			rq_league_info(CGame.Instance.kDef.kMyInfo.level);
		}
		else if(_type == 1)
		{
			m_category_1.SetActive(false);
			m_category_2.SetActive(true);
			
			tap_2_toogle.Set(true, true);	
			
			rq_rank_nation();
		}
	}
	
	public void Close()
	{
		this.gameObject.SetActive(false);
	}
	
	public void onClick_category(GameObject _obj)
	{
		if(_obj.name == "tap_toggle_1")
		{
			m_category_1.SetActive(true);
			m_category_2.SetActive(false);
			
			// Returns at once through the bRank_league guard if this Show already fetched the
			// league list.
			rq_league_info(CGame.Instance.kDef.kMyInfo.level);
		}
		else if(_obj.name == "tap_toggle_2")
		{
			m_category_1.SetActive(false);
			m_category_2.SetActive(true);
			
			rq_rank_nation();
		}
		
	}
	
	// 리그 정보
	public void rq_league_info(int level)
	{
		if(bRank_league) return;
		
		bRank_league = true;
		
		JSONObject outdata = new JSONObject();
		outdata.AddField("level", level);
		
		CServer.instance.Rq_Packet("league:info:req", outdata, "league:info:res", new CServer.CallbackFunction(on_league_info_res));		
	}
	
	public void on_league_info_res(JSONObject json)
	{
		int league_id = 0;
		// This response is read without a code check, and missing fields keep their zero defaults.
		json.GetField(ref league_id, "league");

		int my_rank = 0;		
		json.GetField(ref my_rank, "rank");		
		
		int my_score = 0;
		json.GetField(ref my_score, "score");		
		
		string my_name = CGame.Instance.kDef.kMyInfo.nickname;
		
		// The player's own row uses the nickname stored locally, not a value from the reply.
		Add_my_rank(my_rank, my_name, my_score);
		
		// point timer
		float rankrewardtime = 0;
		json.GetField(ref rankrewardtime, "rankrewardtime");
		// rankrewardtime is a count of seconds from now, so 3600 puts RankingTime one hour ahead.
		CGame.Instance.kDef.RankingTime = System.DateTime.Now.AddSeconds(rankrewardtime);
		
		UILabel reward_time_label = CGame.Instance.GetChildObj(m_category_1, "reward_time_label").GetComponent<UILabel>();
		reward_time_label.text = CGame.Instance.GetText(30023) + " : " + CGame.Instance.kTime.GetRemainTime(CGame.Instance.kDef.RankingTime);
		
		JSONObject rankList = json.GetField("top");
		
		// Must come before the ListAdd calls: it zeroes every slot so entries from a previous list
		// do not linger.
		kRankGrid1.ListClear();
		
		// i is also the slot index, so the top list can hold at most 100 entries.
		for(int i=0, max=rankList.list.Count ; i<max ; i++)
		{
			JSONObject rank = rankList.list[i];
			
			int user_rank = 0;
			rank.GetField(ref user_rank, "rank");		
			
			int user_score = 0;
			rank.GetField(ref user_score, "score");	
			
			string user_id = string.Empty;
			rank.GetField(ref user_id, "id");
			
			string user_name = string.Empty;
			rank.GetField(ref user_name, "nickname");
			
			// 리스트
			kRankGrid1.ListAdd(i, user_rank, user_id, user_name, user_score);
		}
		
		kRankGrid1.InitItem();
	}
	
	public void Add_my_rank(int rank, string nickname, int score)
	{
		// The face texture is set only when social_image exists, otherwise it stays as it was.
		if(CGame.Instance.kDef.kMyInfo.social_image != null)
		{
			my_face_texture.mainTexture = CGame.Instance.kDef.kMyInfo.social_image;
		}
		
		// A rank or score of 0 shows as "1000~" instead of a number.
		if(rank == 0 || score == 0)
		{
			my_rank_label.text = "1000~";
		}
		else
		{
			my_rank_label.text = rank.ToString();
		}
		
		// The flag is looked up from the player's stored country code, and no flag is set when the
		// code has no table entry.
		TableInfo_country kInfo_country = CGame.Instance.kTable.GetTableInfo_country_by_code(CGame.Instance.kDef.kMyInfo.country);
		if(kInfo_country != null)
		{
			Texture2D png = CGame.Instance.GetResourceImage("Country/" + kInfo_country.image);
			my_country.mainTexture = png;			
		}
		
		
		my_nick_label.text = nickname;
		my_score_label.text = score.ToString();
	}
	
	// 국가 정보
	public void rq_rank_nation()
	{
		if(bRank_country) return;
		bRank_country = true;
		
		print("rq_rank_nation ");
		
		// The nation request has no payload.
		CServer.instance.Rq_Packet("rank:nation:req", null, "rank:nation:res", new CServer.CallbackFunction(on_rank_nation));		
	}
	
	public void on_rank_nation(JSONObject json)
	{
		// The entries are assumed to arrive in ranking order, since each position is numbered by
		// its index.
		JSONObject rankList = json.GetField("ranks");
		
		// reset
		kRankGrid2.ListClear();
		
		for(int i=0, max=rankList.list.Count ; i<max ; i++)
		{
			JSONObject rank = rankList.list[i];
			
			string nation_code = string.Empty;
			rank.GetField(ref nation_code, "nationcode");
			
			int nation_win = 0;
			rank.GetField(ref nation_win, "win");
			
			int nation_lose = 0;
			rank.GetField(ref nation_lose, "lose");
			
			// Win rate is rounded down to a whole percent, e.g. 7 wins and 3 losses gives 70. With
			// 0 wins and 0 losses it is 0.
			int nation_percent = nation_win + nation_lose == 0 ? 0 : (int)(((float)nation_win / ((float)nation_win + (float)nation_lose)) * 100.0f);


			// 순위
			int user_rank = i+1;
			
			// 국가이름
			string nation_name = string.Empty;
			TableInfo_country kInfo_country = CGame.Instance.kTable.GetTableInfo_country_by_code(nation_code);
			// An unknown code leaves the name empty, and RankGrid2 later skips that row's country
			// fields.
			if(kInfo_country != null)
			{
				nation_name = kInfo_country.name;								
			}

			// 리스트
			kRankGrid2.ListAdd(i, user_rank, nation_code, nation_name, nation_percent);
		}
		
		// 같은 순위 정리
		kRankGrid2.Rank_reset();
		
		kRankGrid2.InitItem();
	}

}
