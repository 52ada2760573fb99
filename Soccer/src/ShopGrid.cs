using UnityEngine;

/// <summary>
/// One shop page: builds a row per shop table entry of its category (and subtype, when set),
/// named after the shop index so Shop can find the row and parse the index from a button's
/// parent. Rows hold buy_button and use_button (direct children, hooked to the Shop),
/// name_label, price_label, and the marks have_sprite (owned) and use_sprite (in use).
/// </summary>
public class ShopGrid : MonoBehaviour
{
	public Shop kShop;
	public GameObject item;

	// "Ruby", "Gold", "Teams" or "Formations"; an empty subtype takes every subtype.
	public string sCategory = string.Empty;
	public string sSubType = string.Empty;

	private bool bInit = false;

	void InitItem()
	{
		bInit = true;
		foreach (TableInfo_shop info in CGame.Instance.kTable.kInfo_shop)
		{
			if (IsRow(info, sCategory, sSubType) == false) continue;

			GameObject obj = (GameObject)Instantiate(item, new Vector3(0, 0, 0), Quaternion.identity);
			obj.transform.parent = this.transform;
			obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			obj.transform.name = info.iID.ToString();

			CGame.Instance.GetChildObj(obj, "name_label").GetComponent<UILabel>().text = info.sName;
			// Gold and ruby prices show the amount; a store price shows its own text.
			UILabel price_label = CGame.Instance.GetChildObj(obj, "price_label").GetComponent<UILabel>();
			if (info.sPrice_type == "gold" || info.sPrice_type == "ruby")
				price_label.text = info.iPrice_value.ToString();
			else
				price_label.text = info.sPrice_type;

			UIEventListener.Get(CGame.Instance.GetChildObj(obj, "buy_button")).onClick += kShop.onClick_item;
			UIEventListener.Get(CGame.Instance.GetChildObj(obj, "use_button")).onClick += kShop.onClick_item_use;
		}

		// Rows are all created at the origin; the grid lays them out once every row is added.
		GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Builds the rows on the first call, then updates every row's buttons and marks.
	/// </summary>
	public void Reset_item()
	{
		if (bInit == false) InitItem();
		Reset_item(sCategory, sSubType);
	}

	/// <summary>
	/// Updates the buttons and marks of this grid's rows in _category. One team and one formation
	/// are in use at a time, so the rows of every subtype are updated, not only _subtype's. A pack
	/// can always be bought again; a team or formation is bought once, can then be put in use, and
	/// the one in use shows use_sprite instead of its use button.
	/// </summary>
	public void Reset_item(string _category, string _subtype)
	{
		PlayerInfo my = CGame.Instance.kDef.kMyInfo;
		for (int i = 0; i < transform.childCount; i++)
		{
			// Only rows are named with a number, so a row template kept under the grid is skipped.
			GameObject obj = transform.GetChild(i).gameObject;
			int index;
			if (int.TryParse(obj.name, out index) == false) continue;
			TableInfo_shop info = CGame.Instance.kTable.GetTableInfo_shop(index);
			if (IsRow(info, _category, string.Empty) == false) continue;

			bool bProduct = info.sCategory == "Teams" || info.sCategory == "Formations";
			bool bOwned = bProduct && my.Product_get_count(info.iItem_index) > 0;
			int use = info.sCategory == "Teams" ? my.use_team : my.use_formation;
			bool bUse = bOwned && use == info.iItem_index;

			CGame.Instance.GetChildObj(obj, "buy_button").SetActive(bOwned == false);
			CGame.Instance.GetChildObj(obj, "use_button").SetActive(bOwned && bUse == false);
			CGame.Instance.GetChildObj(obj, "have_sprite").SetActive(bOwned);
			CGame.Instance.GetChildObj(obj, "use_sprite").SetActive(bUse);
		}
	}

	bool IsRow(TableInfo_shop info, string _category, string _subtype)
	{
		return info != null && info.sCategory == _category && (_subtype == string.Empty || info.sSubType == _subtype);
	}
}
