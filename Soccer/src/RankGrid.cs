/*
 * Builds one scrollable NGUI ranking list from a table of 100 slots. A caller empties the table
 * with ListClear, fills slots with ListAdd, can merge tied ranks with Rank_reset, then calls
 * InitItem. InitItem clones the item prefab for each slot whose rank is nonzero and fills the
 * clone according to Type. In league mode (Type 0) each row also sends a user info request.
 * on_user_info_rank later finds that row by id through ListGet and sets its picture and flag.
 */
using System;
using UnityEngine;

public class RankGrid : MonoBehaviour {

	public int 			Type;			// 0 : league : 1 : country
	public GameObject 	item;			// 생성시킬 node
	UIPanel panel;
	/// <summary>
	/// The slot index is the list position, and a rank of 0 marks the slot as empty; InitItem and
	/// Rank_reset use that to skip unused entries.
	/// </summary>
	RankingInfo[] kRankList = new RankingInfo[100];
	/// <summary>
	/// Caption for country rows. ListClear replaces it with text 10029, so this default shows only
	/// if rows are built without a prior ListClear.
	/// </summary>
	string tap_country_winrate = "winning rate";

	/// <summary>
	/// Finds the nearest parent UIPanel for ResetGrid to refresh and creates the slot objects that
	/// every other method writes to, so this must have run before the list is used.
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

		// The loop ends because NGUITools.Destroy detaches the child from this transform before
		// destroying it, so childCount drops by one on each pass.
		for(;;)
		{
			if(this.transform.childCount <= 0) break;
			else NGUITools.Destroy(this.transform.GetChild(0).gameObject);
		}

		// The caption is loaded here, so country rows built afterwards by InitItem show it.
		tap_country_winrate = CGame.Instance.GetText(10029);
	}

	/// <summary>
	/// i is the slot index and must be below 100. ListClear does not reset nickname or score, but
	/// this call overwrites both.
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
			// Only the first matching slot is returned, so a duplicate id resolves to the earlier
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
		// Starts at slot 1 so each slot can be compared with the slot before it. Ties are fixed in
		// order, so a run of equal scores all take the first rank: scores 70,70,70,50 with ranks
		// 1,2,3,4 become 1,1,1,4.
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
		// Old rows are removed again here, so calling InitItem twice does not stack rows.
		for(;;)
		{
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
				// Rows are named by rank, so tied ranks give several children with the same name.
				obj.transform.name = info.rank.ToString();

				// ListGet returns this field, which is how a later server reply finds its row.
				info.go = obj;
				
				if(Type == 0)
				{
					// rank
					UISprite rank_sprite = GetChildObj(obj, "rank_sprite").GetComponent<UISprite>();
					UILabel rank_label = GetChildObj(obj, "rank_label").GetComponent<UILabel>();
					// Ranks 1 to 3 show the sprite named ranking_N and hide the number label; rank
					// 2, for example, uses ranking_2. Higher ranks show the number instead.
					if(info.rank <= 3) {
						rank_label.gameObject.SetActive(false);
						rank_sprite.spriteName = "ranking_" + info.rank.ToString();
						
					} else {
						rank_sprite.gameObject.SetActive(false);
						rank_label.text = info.rank.ToString();
					}
					
					UITexture face_texture = GetChildObj(obj, "face_texture").GetComponent<UITexture>();
					// A placeholder face, which on_user_info_rank may replace when the reply
					// arrives.
					string strResName = "Texture/play_user";
					Texture2D png = CGame.Instance.GetResourceImage(strResName);
					face_texture.mainTexture = png;
					
					// nickname
					UILabel nickname_label = GetChildObj(obj, "nickname_label").GetComponent<UILabel>();
					nickname_label.text = info.nickname.ToString();
					
					// coin
					UILabel coin_label = GetChildObj(obj, "coin_label").GetComponent<UILabel>();
					coin_label.text = info.score.ToString();

					// One request goes out per row. Replies come back later and are matched to
					// their row by user id.
					rq_user_info_rank(info.id);
					
				} else
				if(Type == 1)
				{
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
					// With no country table entry, the row keeps its rank display and its other
					// fields stay as they are in the prefab.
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
					// score holds a whole percent here, so 70 shows as "70  %".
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
		// Expects a UIGrid on this object and a UIScrollView on the parent. Reposition lays the
		// rows out now, and repositionNow asks for another pass on the grid's next update.
		UIGrid grid = GetComponent<UIGrid>();
		grid.Reposition();
		grid.repositionNow = true;
		panel.Refresh();
		
		UIScrollView sv = transform.parent.GetComponent<UIScrollView>();
		// Scrolls the view back to its start so the new list is shown from the top.
		sv.ResetPosition();
		sv.UpdatePosition();
	}

	GameObject GetChildObj(GameObject source, string strName)
	{
		// GetComponentsInChildren without includeInactive returns source and its active
		// descendants only, so hidden children are not found. The result is null when no name
		// matches, and the callers' GetComponent call needs the named child to exist and be
		// active.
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
		// code starts at -1, so a reply without a code field counts as an error.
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
		// A reply whose id is no longer in the list, for example after ListClear, is dropped.
		if(obj == null) return ;

		if(user_snsid != string.Empty)
		{
			CGame.Instance.kMyFacebook.ProfileImage(user_snsid, (Texture2D tex)=>{ 
				// The picture arrives later. Unity makes a destroyed object compare equal to null,
				// so a row removed in the meantime is skipped.
				if(tex != null && obj != null)
				{
					UITexture face_texture = GetChildObj(obj, "face_texture").GetComponent<UITexture>();
					face_texture.mainTexture = tex;
				}
			});	
		}
		
		// The flag is set here for league rows; InitItem sets a flag directly only for country
		// rows.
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
