/*
 * Drives the mailbox panel through server requests. Show asks for the mail list; on_mail_list
 * refills MessageGrid's slots and builds the rows. A row button click sends a receipt request with
 * the mail id read from the row's name, and on_mail_receipt credits the reward and hides that
 * row's button. Close asks for the remaining mail count to set the lobby notice and destroys the
 * rows.
 */
using UnityEngine;
using System;

public class Message : MonoBehaviour {
	public SceneLobby kLobby;
	public MessageGrid kGrid;
	public CouponGrid kCouponGrid;

	public UILabel top_title_label;
	public UILabel coupon_label;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Show() {
		gameObject.SetActive(true);

		top_title_label.text = CGame.Instance.GetText(10017);
		coupon_label.text = CGame.Instance.GetText(10020);

		rq_mail_list();
	}

	public void Close() {

		rq_mail_count();

		kLobby.Update_myinfo();
		kGrid.ClearItem();

		gameObject.SetActive(false);
	}



	public void onClick_item(GameObject _obj) { 
		// Timer slot 1 gates clicks: a click is handled only when no delay is pending, and each
		// handled click sets a 0.5-second delay.
		if ( CGame.Instance.kTime.RetryDelay_is( 1 ) == false ) {
			CGame.Instance.kTime.RetryDelay_set( 1, 0.5f );
			CGameSnd.instance.PlaySound( eSound.button );

			// InitItem names each row after its mail id, and the button's parent is that row; a
			// non-numeric name makes Convert.ToInt32 throw.
			int mail_id = Convert.ToInt32( _obj.transform.parent.name );

			rq_mail_receipt( mail_id );
		}
	}

	public void onClick_coupon(GameObject _obj) { 
		CGameSnd.instance.PlaySound( eSound.button );
		kLobby.kCoupon.Show();
	}

	void MailReceiveComplete( int _mailid ) { 

		MessageInfo m = kGrid.GetMessageInfo( _mailid );
		TableInfo_item m_item = CGame.Instance.kTable.GetTableInfo_item( m.item_code );

		// An item code missing from the table returns here, before the sound and Reset_item, so
		// the row's button stays visible.
		if (m_item == null) 
			return;

		// Only codes 10001 and 10000 change cash or coin; any other code skips this switch.
		switch (m.item_code) { 
		case 10001 : 			// 게임머니
			CGame.Instance.kDef.kMyInfo.Add_cash( m.item_count );
			break;
		case 10000 : 			// 코인
			CGame.Instance.kDef.kMyInfo.Add_coin( m.item_count );
			break;
		}



		CGameSnd.instance.PlaySound( eSound.get_item );

		//제품추가
		if (m.item_code >= 30000 && m.item_code < 32020) {
			// Codes from 30000 up to 32019 are added to the product counts.
			CGame.Instance.kDef.kMyInfo.Product_add_count(m.item_code, m.item_count );		
		}

		// Only the row's ok button is hidden; the row itself stays in the list.
		kGrid.Reset_item(_mailid);

		kLobby.Update_myinfo();
	}


	public void rq_mail_count() { 
		CServer.instance.Rq_Packet ("mail:count:req", null, "mail:count:res", on_mail_count);
	}

	public void on_mail_count(JSONObject json) { 
		int count = 0;
		json.GetField( ref count, "count");
		// Any positive count turns the lobby notice on; zero or a missing field turns it off.
		if ( count > 0 ) {
			kLobby.Message_notice( true );
		}
		else {
			kLobby.Message_notice( false );
		}
	}	


	public void rq_mail_list() { 
		CServer.instance.Rq_Packet ("mail:list:req", null, "mail:list:res", on_mail_list);
	}

	public void on_mail_list(JSONObject json) { 
		Debug.Log( "mail:list:res " + json.ToString() );

		// Resetting every mail id to 0 makes InitItem skip entries left from a previous list.
		kGrid.ListClear();

		JSONObject items = json.GetField( "items" );			// list

		for ( int i = 0; i < items.list.Count; ++i ) {
			JSONObject o = items.list[ i ];
			int mailid = 0;
			o.GetField( ref mailid, "mailid" );

			int itemcode = 0;
			o.GetField( ref itemcode, "itemcode" );

			int itemcount = 0;
			o.GetField( ref itemcount, "itemcount" );

			string comment = string.Empty;
			o.GetField( ref comment, "comment" );

			// The position in the server's list becomes the slot index in the grid.
			kGrid.ListAdd (i, mailid, itemcode, itemcount, comment);
		}
		kGrid.InitItem();

	}

	public void rq_mail_receipt(int _mailid) { 
		JSONObject json = new JSONObject();
		json.AddField( "mailid", _mailid );
		CServer.instance.Rq_Packet ("mail:receipt:req", json, "mail:receipt:res", on_mail_receipt);
	}

	public void on_mail_receipt(JSONObject json) { 
		int mailid = 0;
		json.GetField( ref mailid, "mailid" );

		// Uses the mail id from the response, not the one sent in rq_mail_receipt.
		MailReceiveComplete ( mailid );
	}	
}
