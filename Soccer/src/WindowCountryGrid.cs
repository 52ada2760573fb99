/*
 * Holds country entries added by ListAdd and turns them into grid items in InitItem. Each item is
 * named by its country code and shows a flag and a name, and its ok button calls back into
 * WindowCountry.onClick_item. ClearItem destroys the built items, and Reset_item hides one item's
 * button.
 */
using UnityEngine;
using System.Collections;

public class WindowCountryGrid : MonoBehaviour
{
	public GameObject item;
	public WindowCountry kCountry;
	/// <summary>
	/// Holds only CountryInfo entries, in insertion order; ListClear empties it without touching
	/// built items.
	/// </summary>
	ArrayList kList = new ArrayList();

	void Start ()
	{
	}

	public void ListClear()
	{
		kList.Clear();
	}

	public void ListAdd(int _id, string _code, string _name, string _image)
	{
		CountryInfo kStat = new CountryInfo();
		kStat.id = _id;
		kStat.code = _code;
		kStat.name = _name;
		kStat.image = _image;
	
		kList.Add(kStat);
	}

	/// <summary>
	/// Linear search that returns the first entry with the id, or null.
	/// </summary>
	CountryInfo GetItem(int _id)
	{
		foreach (CountryInfo kStat in kList)
		{
			if (kStat.id == _id)
				return kStat; 
		}
		
		return null;
	}

	/// <summary>
	/// Builds one item per list entry; flags load from "Country/" plus the entry's image name, and
	/// the grid is repositioned once at the end.
	/// </summary>
	public void InitItem()
	{
		foreach (CountryInfo kStat in kList)
		{
			GameObject obj = Instantiate(item, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

			if (obj != null)
			{
				obj.transform.parent = transform;
				obj.transform.localScale = new Vector3(1f, 1f, 1f);
				obj.name = kStat.code.ToString();

				UITexture uiFlag = CGame.Instance.GetChildObj(obj, "flag_texture").GetComponent<UITexture>();
				
				Texture2D tex = CGame.Instance.GetResourceImage("Country/" + kStat.image);
				uiFlag.mainTexture = tex;
				
				UILabel uiName = CGame.Instance.GetChildObj(obj, "name_label").GetComponent<UILabel>();
				uiName.text = kStat.name;

			    UIButton uiOk = CGame.Instance.GetChildObj(obj, "ok_button").GetComponent<UIButton>();
			    UIEventListener.Get(uiOk.gameObject).onClick += kCountry.onClick_item;
			}
		}

		// 리스트 정렬
		UIGrid uiGrid = GetComponent<UIGrid>();
		uiGrid.Reposition();		
	}

	public void ClearItem()
	{
		// clear
		UIGrid uiGrid = GetComponent<UIGrid>();

		// The loop ends only if NGUITools.Destroy detaches the child at once, so childCount drops
		// on each pass.
		while (uiGrid.transform.childCount > 0)
			NGUITools.Destroy(uiGrid.transform.GetChild(0).gameObject);

		UIScrollView uiScroll = transform.parent.GetComponent<UIScrollView>();
		uiScroll.ResetPosition();
		uiScroll.UpdatePosition();
	}

	// 버튼 DISABLE
	public void Reset_item(int _id)
	{		
		// Items are named by country code. Searches the whole scene by GameObject name; if nothing
		// matches, nothing changes.
		CountryInfo kStat = GetItem(_id);
		GameObject ui = kStat != null ? GameObject.Find(kStat.code) : null;

		if (ui != null)
		{		    
			UIButton uiOk = CGame.Instance.GetChildObj(ui, "ok_button").GetComponent<UIButton>();
			uiOk.gameObject.SetActive(false);			
		}
	}
}
