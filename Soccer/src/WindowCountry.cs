/*
 * Country picker: Show fills the grid from the country table, and a choice passes its code to the
 * callback before the window is destroyed.
 */
using UnityEngine;

public class WindowCountry : CWindow
{
	public UILabel m_Text;

	public WindowCountryGrid kGrid;	// country list grid

	// 유저가 선택한 문자열(텍스트 스트링)
	string selection = System.String.Empty;

	/// <summary>
	/// The list is rebuilt from the table on each Show, and the selection is cleared.
	/// </summary>
	public override void Show (GameObject _root, System.Action<string> _callback, string _param="")
	{
		base.Show(_root, _callback, _param);

		// depth 설정
		UIPanel panel = GetComponent<UIPanel>();
		panel.depth = 10;

		// 국가 리스트 추가
		foreach (TableInfo_country country in CGame.Instance.kTable.kInfo_country)
		{
			if (country == null)
				continue;

			if (country.iID == 255) // None
				continue;

			kGrid.ListAdd(country.iID, country.code, country.name, country.image);
		}
		kGrid.InitItem();

		selection = System.String.Empty;
	}

	public void onClick_item(GameObject _obj)
	{
		CGameSnd.instance.PlaySound(eSound.button);
		
		// The button's parent is the grid item, which InitItem names after the country code.
		selection = _obj.transform.parent.name;
		
		if (callback_func != null)
			callback_func.Invoke(selection);
		
		NGUITools.Destroy(gameObject);		
	}

	public void OnClose()
	{
		if (callback_func != null)
			callback_func.Invoke("1");
		
		NGUITools.Destroy(gameObject);
	}	

	/// <summary>
	/// Passes an empty string if no item was clicked.
	/// </summary>
	public void OnOk()
	{
		if (callback_func != null)
			callback_func.Invoke(selection);
		
		NGUITools.Destroy(gameObject);
	}
}

public class CountryInfo
{
	public int id = 0;
	public string code = System.String.Empty;
	public string name = System.String.Empty;
	public string image = System.String.Empty;
}
