/*
 * Keeps a second ranking list as its own component, using the same steps: 100 slots where rank 0
 * means empty, ListClear, ListAdd, optionally Rank_reset, then InitItem to clone item rows under
 * this grid. Ranking uses it for the nation tab and calls Rank_reset so that equal win rates share
 * a rank. For Type 0 rows, InitItem sends one user info request per row. on_user_info_rank matches
 * each reply back to its row through ListGet.
 */
using UnityEngine;

public class RankGrid2 : MonoBehaviour {

	public int 			Type;			// 0 : league : 1 : country
	public GameObject 	item;			// 생성시킬 node
	UIPanel panel;
	/// <summary>
	/// Fixed capacity of 100. A rank of 0 marks an unused slot, and both InitItem and Rank_reset
	/// skip such slots.
	/// </summary>
	RankingInfo[] kRankList = new RankingInfo[100];
	string tap_country_winrate = "winning rate";
	
	/// <summary>
	/// The slot objects are created here, so ListClear, ListAdd and the rest depend on Start having
	/// run. panel is kept for the refresh in ResetGrid.
	/// </summary>
	void Start()
	{
		panel = NGUITools.FindInParents<UIPanel>(gameObject);

		for(int i=0 ; i<kRankList.Length ; i++)
		{
			kRankList[i] = new RankingInfo();
		}
	}
	
	public void ListClear()
	{
		for(int i=0 ; i<kRankList.Length ; i++)
		{
			kRankList[i].rank = 0;
			kRankList[i].id	  = string.Empty;
		}
		
		// NGUITools.Destroy unparents each child at once, so childCount reaches zero and the loop
		// exits.
		for(;;)
		{
			if(this.transform.childCount <= 0) break;
			else NGUITools.Destroy(this.transform.GetChild(0).gameObject);
		}
		
		// Text 10029 becomes the caption that InitItem writes into each country row.
		tap_country_winrate = CGame.Instance.GetText(10029);
	}
	
	/// <summary>
	/// The caller must keep i under 100. nickname and score survive ListClear, so ListAdd is what
	/// sets them for the new list.
	/// </summary>
	public void ListAdd(int i, int rank, string id, string nickname, int score)
	{
		kRankList[i].rank = rank;
		kRankList[i].id   = id;
		kRankList[i].nickname = nickname;
		kRankList[i].score = score;
	}
	
	public GameObject ListGet(string id)
	{
		for(int i=0 ; i<kRankList.Length ; i++)
		{
			// The first slot with a matching id wins, so a duplicate id resolves to the earlier
			// row.
			if(kRankList[i].id == id)
			{
				return kRankList[i].go;
			}
		}
		
		return null;
	}
	
	public void Rank_reset()
	{		
		// Each slot copies the rank of the slot before it when their scores are equal, going
		// forward, so ties cascade. Win rates 60,60,40,40 with ranks 1,2,3,4 become 1,1,3,3.
		for(int i=1 ; i<kRankList.Length ; i++)
		{
			if(kRankList[i].rank == 0) continue;	// 빈칸
			
			if(kRankList[i].score == kRankList[i-1].score)
			{
				kRankList[i].rank = kRankList[i-1].rank;
			}
		}
	}
	
	public void InitItem()
	{
		for(;;)
		{
			// Any leftover rows are destroyed before rebuilding, so a repeated InitItem does not
			// duplicate them.
			if(this.transform.childCount <= 0) break;
			else NGUITools.Destroy(this.transform.GetChild(0).gameObject);
		}
		
		for(int i=0 ; i<kRankList.Length ; i++)
		{
			if(kRankList[i].rank == 0) continue;
			
			RankingInfo info = kRankList[i];
			
			GameObject obj = (GameObject)Instantiate(item, new Vector3(0, 0, 0), Quaternion.identity);
			if(obj != null)
			{
				obj.transform.parent = this.transform;
				obj.transform.localScale = new Vector3(1, 1, 1);
				// Naming by rank means tied rows share a name.
				obj.transform.name = info.rank.ToString();
				
				// The stored row is what ListGet hands to on_user_info_rank.
				info.go = obj;
				
				if(Type == 0)
				{
					// rank
					UISprite rank_sprite = GetChildObj(obj, "rank_sprite").GetComponent<UISprite>();
					UILabel rank_label = GetChildObj(obj, "rank_label").GetComponent<UILabel>();
					// A rank of 1, 2 or 3 uses the sprite ranking_1, ranking_2 or ranking_3 and
					// hides the label. Anything higher hides the sprite and prints the number.
					if(info.rank <= 3) {
						rank_label.gameObject.SetActive(false);
						rank_sprite.spriteName = "ranking_" + info.rank.ToString();
						
					} else {
						rank_sprite.gameObject.SetActive(false);
						rank_label.text = info.rank.ToString();
					}
					
					UITexture face_texture = GetChildObj(obj, "face_texture").GetComponent<UITexture>();
					string strResName = "Texture/play_user";
					Texture2D png = CGame.Instance.GetResourceImage(strResName);
					face_texture.mainTexture = png;
					
					// nickname
					UILabel nickname_label = GetChildObj(obj, "nickname_label").GetComponent<UILabel>();
					nickname_label.text = info.nickname.ToString();
					
					// coin
					UILabel coin_label = GetChildObj(obj, "coin_label").GetComponent<UILabel>();
					coin_label.text = info.score.ToString();
					
					// Each league row triggers its own request, and the reply finds the row again
					// by id.
					rq_user_info_rank(info.id);
					
				} 
				
				else if(Type == 1)
				{
					// rank
					UISprite rank_sprite = GetChildObj(obj, "rank_sprite").GetComponent<UISprite>();
					UILabel rank_label = GetChildObj(obj, "rank_label").GetComponent<UILabel>();
					if(info.rank <= 3) {
						rank_label.gameObject.SetActive(false);
						rank_sprite.spriteName = "ranking_" + info.rank.ToString();
						
					} else {
						rank_sprite.gameObject.SetActive(false);
						rank_label.text = info.rank.ToString();
					}
					
					TableInfo_country info2 = CGame.Instance.kTable.GetTableInfo_country_by_code(info.id);
					// An unknown country code leaves that row with only its rank shown.
					if(info2 == null) continue;
					
					// flag
					UITexture country_texture = CGame.Instance.GetChildObj(obj, "country_texture").GetComponent<UITexture>();
					Texture2D png = CGame.Instance.GetResourceImage("Country/" + info2.image);
					country_texture.mainTexture = png;
					
					// country
					UILabel countryname_label = GetChildObj(obj, "countryname_label").GetComponent<UILabel>();
					countryname_label.text = info2.name.ToString();
					
					// winrate
					UILabel value_label	 = GetChildObj(obj, "value_label").GetComponent<UILabel>();
					// For country rows score holds a whole-percent win rate, shown with a trailing
					// "  %".
					value_label.text = info.score + "  %";
					
					UILabel value_text_label = GetChildObj(obj, "value_text_label").GetComponent<UILabel>();
					value_text_label.text = tap_country_winrate; 
					
				}
			}
		}
		
		ResetGrid();
	}
	
	void ResetGrid()
	{
		// Needs a UIGrid here and a UIScrollView on the parent. The grid is laid out immediately
		// and flagged to lay out again on its next update.
		UIGrid grid = GetComponent<UIGrid>();
		grid.Reposition();	
		grid.repositionNow = true;
		panel.Refresh();
		
		UIScrollView sv = transform.parent.GetComponent<UIScrollView>();
		// The scroll view is reset so the rebuilt list starts at the top.
		sv.ResetPosition();
		sv.UpdatePosition();
	}
	
	GameObject GetChildObj(GameObject source, string strName)
	{
		// Only active objects are searched, source included. The result is null when the name is
		// absent, and every caller immediately calls GetComponent on it.
		Transform[]  lst = source.GetComponentsInChildren<Transform>();
		
		GameObject target = null;
		
		foreach(Transform child in lst)
		{
			if(child.name == strName)
			{
				target = child.gameObject;
				break;
			}
		}
		
		return target;
	}	
	
	public void rq_user_info_rank(string _userid)
	{
		JSONObject indata = new JSONObject();
		indata.AddField("userid", _userid);
		
		CServer.instance.Rq_Packet("user:gameinfo:req", indata, "user:gameinfo:res", new CServer.CallbackFunction(on_user_info_rank));		
	}
	
	public void on_user_info_rank(JSONObject json)
	{
		int code = -1;
		// A missing code stays -1 and is treated as a failure.
		json.GetField(ref code, "code");				
		if(code != 0)
		{
			print("Error : user:gameinfo:res : " + code);
			return ;
		}
		
		string user_id	   = string.Empty;
		string user_country  = string.Empty;
		string user_snsid	   = string.Empty;
		
		json.GetField(ref user_id,	 "userid");
		json.GetField(ref user_country,	 "nationcode");
		json.GetField(ref user_snsid,	 "snsid");
		
		GameObject obj = ListGet(user_id);
		// The reply is ignored when no row with that user id remains.
		if(obj == null) return ;
		
		if(user_snsid != string.Empty)
		{
			CGame.Instance.kMyFacebook.ProfileImage(user_snsid, (Texture2D tex)=>{ 
				// The texture arrives later, and a destroyed row compares equal to null in Unity,
				// so it is skipped.
				if(tex != null && obj != null)
				{
					UITexture face_texture = GetChildObj(obj, "face_texture").GetComponent<UITexture>();
					face_texture.mainTexture = tex;
				}});	
		}
		
		// Sets the flag on league rows from the nation code in the reply.
		TableInfo_country kInfo_country = CGame.Instance.kTable.GetTableInfo_country_by_code(user_country);
		if(kInfo_country != null)
		{
			// flag
			UITexture country_texture = GetChildObj(obj, "country_texture").GetComponent<UITexture>();
			
			Texture2D png = CGame.Instance.GetResourceImage("Country/" + kInfo_country.image);
			country_texture.mainTexture = png;
		}
	}
	
}
