/*
 * Runs the shop panel: four category pages, each backed by a ShopGrid, plus coin and cash
 * balances. Show resets every grid and picks the opening page from a type code. A tap on an item
 * is rate-limited, checked against the balance, and then sent either through a store purchase and
 * receipt request or straight to the server. Both server replies lead to Buy_complete, which
 * updates balances and owned items locally, saves, and redraws the labels; equipping an owned item
 * skips the purchase path.
 */
using UnityEngine;

public class Shop : MonoBehaviour
{
	public SceneLobby kLobby ;
	
	public UILabel m_coin_label ;
	public UILabel m_cash_label ;
	
	public UIToggle m_top_menu_1 ;
	public UIToggle m_top_menu_2 ;
	public UIToggle m_top_menu_3 ;
	public UIToggle m_top_menu_4 ;

	public GameObject m_category_1 ;
	public GameObject m_category_2 ;
	public GameObject m_category_3 ;	
	public GameObject m_category_4 ;	
	
	public ShopGrid kGrid1 ;
	public ShopGrid kGrid2 ;
	public ShopGrid kGrid3 ;	
	public ShopGrid kGrid4 ;	

	public UILabel top_title_label;	
	public UILabel top_menu_3_label;	
	public UILabel top_menu_4_label;	
	public UILabel subtap31_label;	
	public UILabel subtap32_label;	
	public UILabel subtap33_label;	
	public UILabel subtap34_label;	
	public UILabel subtap41_label;	
	public UILabel subtap42_label;	
	
	
	
	
	//---------------------------------------------------------	
	private bool bActive = false ;
	void Start()
	{		
	}
	
	/// <summary>
	/// Runs after Show and after each purchase or equip, so the balances shown follow kMyInfo.
	/// </summary>
	private void ShopInfo_reset()
	{			
		m_coin_label.text = CGame.Instance.kDef.kMyInfo.coin.ToString() ;
		m_cash_label.text = CGame.Instance.kDef.kMyInfo.cash.ToString() ;
		
		top_title_label.text = CGame.Instance.GetText(10013) ;		
		top_menu_3_label.text = CGame.Instance.GetText(10008) ;		
		top_menu_4_label.text = CGame.Instance.GetText(10002) ;		
		
		subtap31_label.text = CGame.Instance.GetText(10009) ;		
		subtap32_label.text = CGame.Instance.GetText(10010) ;		
		subtap33_label.text = CGame.Instance.GetText(10011) ;		
		subtap34_label.text = CGame.Instance.GetText(10012) ;		
		subtap41_label.text = CGame.Instance.GetText(10014) ;		
		subtap42_label.text = CGame.Instance.GetText(10012) ;
	}
	
	#region button_function		
		
	public void Show(int _type)
	{
		bActive = true ;
		gameObject.SetActive(true) ;	
		
		// All pages are shown while the grids reset; only types 0, 1 and 4 then narrow this, so
		// type 2 or 3 leaves all four visible.
		m_category_1.SetActive(true) ;
		m_category_2.SetActive(true) ;
		m_category_3.SetActive(true) ;
		m_category_4.SetActive(true) ;
				
		kGrid1.Reset_item() ;		
		kGrid2.Reset_item() ;		
		kGrid3.Reset_item() ;		
		kGrid4.Reset_item() ;		
		
		if( _type == 0 ) {
			m_category_1.SetActive(true) ;
			m_category_2.SetActive(false) ;
			m_category_3.SetActive(false) ;
			m_category_4.SetActive(false) ;
			
			m_top_menu_1.Set(true, true) ;			
		}		
		else if( _type == 1 ) {
			m_category_1.SetActive(false) ;
			m_category_2.SetActive(true) ;
			m_category_3.SetActive(false) ;
			m_category_4.SetActive(false) ;
			
			m_top_menu_2.Set(true, true) ;			
		} 	
		else if( _type == 4 ) {
			m_category_1.SetActive(false) ;
			m_category_2.SetActive(false) ;
			m_category_3.SetActive(false) ;
			m_category_4.SetActive(true) ;
			
			m_top_menu_4.Set(true, true) ;			
		} 
		
		ShopInfo_reset() ;
	}
	
	public void Close()
	{		
		bActive = false ;
		
		kLobby.Update_myinfo() ;
		
		gameObject.SetActive(false) ;		
	}
	
	public void onClick_shop_close(GameObject _obj)
	{
		Close() ;
	}

	
	public void onClick_category(GameObject _obj)
	{
		CGameSnd.instance.PlaySound(eSound.button) ;
		
		if( _obj.name == "tap1_toggle" ) {
			m_category_1.SetActive(true) ;
			m_category_2.SetActive(false) ;
			m_category_3.SetActive(false) ;
			m_category_4.SetActive(false) ;
		}
		
		if( _obj.name == "tap2_toggle" ) {
			m_category_1.SetActive(false) ;
			m_category_2.SetActive(true) ;
			m_category_3.SetActive(false) ;
			m_category_4.SetActive(false) ;
		}
			
		if( _obj.name == "tap3_toggle" ) {
			m_category_1.SetActive(false) ;
			m_category_2.SetActive(false) ;
			m_category_3.SetActive(true) ;
			m_category_4.SetActive(false) ;
		}
		if( _obj.name == "tap4_toggle" ) {
			m_category_1.SetActive(false) ;
			m_category_2.SetActive(false) ;
			m_category_3.SetActive(false) ;
			m_category_4.SetActive(true) ;
		}
	}	
	
	public void onClick_item(GameObject _obj)
	{
		// Retry slot 5 blocks purchases for 2 seconds after each accepted tap, so a double tap
		// returns early.
		if( CGame.Instance.kTime.RetryDelay_is(5) ) {
			return;
		}
		CGame.Instance.kTime.RetryDelay_set(5, 2.0f);
		
		CGameSnd.instance.PlaySound(eSound.button) ;

		// Each item button's parent is named with its shop index; parent "100003" gives 100003,
		// and a non-numeric name makes Convert.ToInt32 throw.
		int shop_index = System.Convert.ToInt32(_obj.transform.parent.name) ;
		print("onClick_item " + shop_index) ;
		TableInfo_shop kInfo = CGame.Instance.kTable.GetTableInfo_shop(shop_index) ;
		if( kInfo == null ) return ;		
		
		// IsCanMoney is asked about a quantity of one.
		if( CGame.Instance.kDef.kMyInfo.IsCanMoney(kInfo.sPrice_type, kInfo.iPrice_value, 1) == false ) {
			CGame.Instance.Show_Notice(CGame.Instance.GetText(Const.TEXT_OTHER_20003), null) ;
			return;
		}
		
		// Prices in neither ruby nor gold take the store path, but only the twelve indices listed
		// act; any other index does nothing.
		if( kInfo.sPrice_type != "ruby" && kInfo.sPrice_type != "gold" ) {
			switch( shop_index ) {
			case 100000:
			case 100001:
			case 100002:
			case 100003:
			case 100004:
			case 100005:
			case 200000:
			case 200001:
			case 200002:
			case 200003:
			case 200004:
			case 200005:
				
				string itemID = string.Empty ;				
				// On the "snx" market no store call is made; a tab-separated string of
				// "packageName", the bare index and "token" goes straight to the receipt request.
				if( CGame.Instance.sMarket == "snx" ) {					
					if( shop_index == 100000 ) itemID = "100000" ;
					else if( shop_index == 100001 ) itemID = "100001" ;
					else if( shop_index == 100002 ) itemID = "100002" ;
					else if( shop_index == 100003 ) itemID = "100003" ;
					else if( shop_index == 100004 ) itemID = "100004" ;
					else if( shop_index == 100005 ) itemID = "100005" ;					
					else if( shop_index == 200000 ) itemID = "200000" ;
					else if( shop_index == 200001 ) itemID = "200001" ;
					else if( shop_index == 200002 ) itemID = "200002" ;
					else if( shop_index == 200003 ) itemID = "200003" ;
					else if( shop_index == 200004 ) itemID = "200004" ;
					else if( shop_index == 200005 ) itemID = "200005" ;
					
					string data = "packageName" + "\t" + itemID + "\t" + "token" ;
					rq_player_buyitem_real(shop_index, data) ;	
					
				} else {
					// Store product ids embed the index, e.g. 100002 becomes "ruby.100002.soccer"
					// and 200004 becomes "gold.200004.soccer".
					if( shop_index == 100000 ) itemID = "ruby.100000.soccer" ;
					else if( shop_index == 100001 ) itemID = "ruby.100001.soccer" ;
					else if( shop_index == 100002 ) itemID = "ruby.100002.soccer" ;
					else if( shop_index == 100003 ) itemID = "ruby.100003.soccer" ;
					else if( shop_index == 100004 ) itemID = "ruby.100004.soccer" ;
					else if( shop_index == 100005 ) itemID = "ruby.100005.soccer" ;
					
					else if( shop_index == 200000 ) itemID = "gold.200000.soccer" ;
					else if( shop_index == 200001 ) itemID = "gold.200001.soccer" ;
					else if( shop_index == 200002 ) itemID = "gold.200002.soccer" ;
					else if( shop_index == 200003 ) itemID = "gold.200003.soccer" ;
					else if( shop_index == 200004 ) itemID = "gold.200004.soccer" ;
					else if( shop_index == 200005 ) itemID = "gold.200005.soccer" ;
					
					// On success the store's data string is forwarded as the receipt; it must hold
					// at least three tab-separated fields or the indexing in
					// rq_player_buyitem_real throws.
					CGame.Instance.IAP_product_buy(itemID, delegate(bool didSucceed, string data) {
						Debug.Log("purchasing product " + shop_index + " result: " + didSucceed + " " + data);
						if( !didSucceed ) {							
							CGame.Instance.Show_Notice(CGame.Instance.GetText(20013), null) ;
						} else {
							rq_player_buyitem_real(shop_index, data) ;	
						}
					}) ;
				}
				
				break ;			
			}
		} else {
			// Items priced in ruby or gold are bought directly from the server with no store step.
			rq_player_buyitem(shop_index) ;
		}    
	}
	
	/// <summary>
	/// _info is not read; currency packs add cash for item 10001 or coin for item 10000. For
	/// example, a 500-coin pack priced at 10 ruby gives coin +500 and cash -10.
	/// </summary>
	void Buy_complete(int shop_index, string _info)
	{
		TableInfo_shop kInfo = CGame.Instance.kTable.GetTableInfo_shop(shop_index) ;
		bool isItemBuy = false ;
		
		if( kInfo.sCategory == "Ruby" || kInfo.sCategory == "Gold" ) {
			if( kInfo.iItem_index == 10001 ) {
				CGame.Instance.kDef.kMyInfo.Add_cash(kInfo.iItem_count) ;
			}
			if( kInfo.iItem_index == 10000 ) {
				CGame.Instance.kDef.kMyInfo.Add_coin(kInfo.iItem_count) ;
			}
			
			if( kInfo.sPrice_type == "ruby" ) {
				CGame.Instance.kDef.kMyInfo.Add_cash(-kInfo.iPrice_value) ;
			}
			
			isItemBuy = true ;			
		}
		
		else if( kInfo.sCategory == "Teams" ) {
			// Teams and Formations are added to the owned count, equipped at once, and their gold
			// or ruby price is deducted.
			CGame.Instance.kDef.kMyInfo.Product_add_count(kInfo.iItem_index, kInfo.iItem_count) ;
						
			CGame.Instance.kDef.kMyInfo.use_team = kInfo.iItem_index ;
			
			if( kInfo.sPrice_type == "gold" ) {
				CGame.Instance.kDef.kMyInfo.Add_coin(-kInfo.iPrice_value) ;
			}
			if( kInfo.sPrice_type == "ruby" ) {
				CGame.Instance.kDef.kMyInfo.Add_cash(-kInfo.iPrice_value) ;
			}
			
			Reset_item(shop_index) ;
			
			isItemBuy = true ;			
		}
		else if( kInfo.sCategory == "Formations" ) {	
			CGame.Instance.kDef.kMyInfo.Product_add_count(kInfo.iItem_index, kInfo.iItem_count) ;						
			
			CGame.Instance.kDef.kMyInfo.use_formation = kInfo.iItem_index ;
			
			if( kInfo.sPrice_type == "gold" ) {
				CGame.Instance.kDef.kMyInfo.Add_coin(-kInfo.iPrice_value) ;
			}
			if( kInfo.sPrice_type == "ruby" ) {
				CGame.Instance.kDef.kMyInfo.Add_cash(-kInfo.iPrice_value) ;
			}
			
			Reset_item(shop_index) ;
			
			isItemBuy = true ;			
		}
		
		// Only the three handled categories save, refresh and show the success notice.
		if( isItemBuy ) {			
			CGame.Instance.kDef.Database_save() ;
			
			ShopInfo_reset() ;
			
			CGame.Instance.Show_Notice(CGame.Instance.GetText(20002), null) ;
		}
	}
	
	
	public void onClick_item_use(GameObject _obj)
	{
		CGameSnd.instance.PlaySound(eSound.button) ;
		
		int shop_index = System.Convert.ToInt32(_obj.transform.parent.name) ;
		print("onClick_item_use " + shop_index) ;
		
		bool isUse = false ;
		
		TableInfo_shop kInfo = CGame.Instance.kTable.GetTableInfo_shop(shop_index) ;
		if( kInfo == null ) return ;
		
		// Only Teams and Formations can be equipped; other categories do nothing and send nothing.
		if( kInfo.sCategory == "Teams" ) {
			CGame.Instance.kDef.kMyInfo.use_team = kInfo.iItem_index ;
			Reset_item(shop_index) ;
			isUse = true ;
		}
		else if( kInfo.sCategory == "Formations" ) {		
			CGame.Instance.kDef.kMyInfo.use_formation = kInfo.iItem_index ;
			Reset_item(shop_index) ;
			isUse = true ;
		}
		
		if( isUse ) {		
			
			CGame.Instance.kDef.Database_save() ;
			
			// The choice is saved locally first, then reported to the server with a count of 1.
			CServer.instance.rq_player_useitem(kInfo.iItem_index, 1) ;			
			
			ShopInfo_reset() ;
		}
	}
	
	void Reset_item(int _index)
	{	
		TableInfo_shop kInfo = CGame.Instance.kTable.GetTableInfo_shop(_index) ;
		// The item object is found by its index name among active objects, and its parent ShopGrid
		// redraws that category and subtype.
		GameObject kObj = GameObject.Find(_index.ToString()) ;
		if( kObj != null ) {
			ShopGrid kShop = kObj.transform.parent.GetComponent<ShopGrid>() ;
			kShop.Reset_item(kInfo.sCategory, kInfo.sSubType) ;
		}	
	}
	
	#endregion
	
	
	// shop refresh
	public void ReActiveGrid3()
	{
		// Reactivation runs 0.2 seconds later through Invoke, which looks up the method by name,
		// so "ReActiveGrid3_" must match the method.
		Invoke("ReActiveGrid3_", 0.2f) ;
	}
	
	private void ReActiveGrid3_()
	{
		kGrid3.gameObject.SetActive(true) ;
	}

	public void ReActiveGrid4()
	{
		Invoke("ReActiveGrid4_", 0.2f) ;
	}
	
	private void ReActiveGrid4_()
	{
		kGrid4.gameObject.SetActive(true) ;
	}


	#region Server_function	

	public void rq_player_buyitem_real(int _shop_index, string data)
	{
		print ("rq_player_buyitem_real " + _shop_index) ;
		
		JSONObject rq_d = new JSONObject() ;
				
		rq_d.AddField("shopitemcode", _shop_index) ;
		rq_d.AddField("type", CGame.Instance.sMarket) ;
		
		// 영수증 검증
		//"packageName" 패키지명	
		//"productId" 상품코드
		//"purchaseToken" token 값
		
		string [] msgSplit = data.Split('\t');
		
		int i = 0;
		string _name = msgSplit[i++];
		string _id = msgSplit[i++];
		string _token = msgSplit[i++];
		
		rq_d.AddField("packageName", _name) ;
		rq_d.AddField("productId", _id) ;
		rq_d.AddField("purchaseToken", _token) ;
		
		// Rq_Packet is given the response event name and on_player_buyitem_real as the handler for
		// the reply.
		CServer.instance.Rq_Packet("shop:buyitem_real:req", rq_d, "shop:buyitem_real:res", on_player_buyitem_real);
		
	}
	
	public void on_player_buyitem_real(JSONObject json)
	{
		Debug.Log("shop:buyitem_real:res " + json.ToString()) ;
		
		int code = -1 ;
		json.GetField(ref code, "code", null);
		// Any non-zero code stops the purchase; only code 29 on the "snx" market shows a notice,
		// and other codes are just printed.
		if( code != 0 ) {
			print ("ERROR : on_player_buyitem_real " + code) ;
			
			if( CGame.Instance.sMarket == "snx" ) {
				if( code == 29 ) {
					CGame.Instance.Show_Notice(CGame.Instance.GetText(20027), null) ;
					
				}
			}
			
			return ;
		}
		
		int shop_index = 0 ;		
		// The shop index comes from the server reply rather than from the request.
		json.GetField(ref shop_index, "shopitemcode", null);
		
		Buy_complete(shop_index, "0") ;
	}	
	
	public void rq_player_buyitem(int _shop_index)
	{
		JSONObject rq_d = new JSONObject() ;
		
		rq_d.AddField("shopitemcode", _shop_index) ;
		
		CServer.instance.Rq_Packet("shop:buyitem:req", rq_d, "shop:buyitem:res", on_player_buyitem);
	}
	
	public void on_player_buyitem(JSONObject json)
	{
		Debug.Log("shop:buyitem:res " + json.ToString()) ;
		
		int code = -1 ;
		json.GetField(ref code, "code", null);
		// A failure shows the raw numeric code as the notice text.
		if( code != 0 ) {
			CGame.Instance.Show_Notice("ERROR : " + code, null) ;			

			return ;
		}
		
		int shop_index = 0 ;		
		json.GetField(ref shop_index, "shopitemcode", null);
		
		Buy_complete(shop_index, "0") ;
	}

	#endregion
}
