/*
 * Keeps up to ten mail entries in a fixed array and turns each one into a UI row. A slot with
 * mail_id 0 counts as empty. Rows are named after their mail id, which lets Reset_item find a row
 * by name and Message read the id back on click. ClearItem destroys all rows and resets the scroll
 * view.
 */
using UnityEngine;

public class MessageGrid : MonoBehaviour {
	public GameObject item;
	public Message kMessage;

	/// <summary>
	/// Entries are created in Start, so ListClear, ListAdd and GetMessageInfo depend on Start
	/// having run first.
	/// </summary>
	private MessageInfo[] kList = new MessageInfo[ 10 ];

	// Use this for initialization
	void Start () {
		for (int i = 0; i < kList.Length; ++i) {
			kList[i] = new MessageInfo();
		}

	}

	public void ListClear() {
		for (int i = 0; i < kList.Length; ++i) {
			// Count and comment are left as they are; a zero id is enough for InitItem to skip the
			// slot.
			kList[i].mail_id = 0;
			kList[i].item_code = 0;
		}
	}

	public void ListAdd(int i, int _id, int code, int count, string comment ) {
		kList[ i ].mail_id = _id;

		kList[i].item_code = code;
		kList[i].item_count = count;
		kList[i].comment = comment;
	}

	/// <summary>
	/// Linear search that returns the first match or null; passing 0 returns the first empty slot.
	/// </summary>
	public MessageInfo GetMessageInfo( int id ) {

		for (int i = 0; i < kList.Length; ++i) {
			if (kList[i].mail_id == id)
				return kList[i];
		}

		return null;
	}

	public void InitItem() {
		for (int i = 0; i < kList.Length; ++i) {
			if (kList[i].mail_id == 0) 
				continue;

			MessageInfo k = kList[ i ];

			GameObject m_item = Instantiate( item, new Vector3(0, 0, 0), Quaternion.identity ) as GameObject;
			
			if (m_item != null) {
				m_item.transform.parent = this.transform;
				m_item.transform.localScale = new Vector3( 1, 1, 1);
				// The name carries the mail id for Reset_item and Message.onClick_item.
				m_item.transform.name = k.mail_id.ToString();

				TableInfo_item m_info = CGame.Instance.kTable.GetTableInfo_item( k.item_code );

				UITexture t_image = CGame.Instance.GetChildObj( m_item, "image_texture" ).GetComponent<UITexture>();
				t_image.mainTexture = CGame.Instance.GetResourceImage( m_info.sIcon );


				UILabel comment_label = CGame.Instance.GetChildObj( m_item, "comment_label" ).GetComponent<UILabel>();
				comment_label.text = k.comment;						

				UIButton m_button = CGame.Instance.GetChildObj( m_item, "ok_button" ).GetComponent<UIButton>();
				// Every row's button calls the same handler, which tells rows apart by the
				// parent's name.
				UIEventListener.Get(m_button.gameObject).onClick += kMessage.onClick_item;

				UILabel b_label = CGame.Instance.GetChildObj( m_button.gameObject, "lable" ).GetComponent<UILabel>();
				b_label.text = CGame.Instance.GetText(10019);
			}

		} 

		// Lays out the new rows in grid order.
		GetComponent<UIGrid>().Reposition();
	}

	public void Reset_item( int _id ) {
		// GameObject.Find searches every active object in the scene by name, not only this grid's
		// children.
		GameObject t_obj = GameObject.Find( _id.ToString() );
		
		if (t_obj != null) {
			UIButton m_button = CGame.Instance.GetChildObj( t_obj, "ok_button" ).GetComponent<UIButton>();

			m_button.gameObject.SetActive(false);

		}
	}

	public void ClearItem() {
		UIGrid m_grid = GetComponent<UIGrid>();
		
		// The loop relies on each destroy taking the child out of the grid at once; otherwise
		// childCount would not fall.
		while( m_grid.transform.childCount > 0 )
			NGUITools.Destroy( m_grid.transform.GetChild( 0 ).gameObject );
		
		// The scroll view is expected on the grid's parent.
		UIScrollView m_view = m_grid.transform.parent.GetComponent<UIScrollView>();
		
		m_view.ResetPosition();
		m_view.UpdatePosition();
	}
	
}
