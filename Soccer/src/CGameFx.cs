using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the rows of the effect table for a given time. Lives on its own persistent object, made
/// by the first caller when no scene holds one.
/// </summary>
public class CGameFx : MonoBehaviour
{
	public static CGameFx Instance {
		get {
			if( s_instance == null ) s_instance = FindObjectOfType(typeof(CGameFx)) as CGameFx;
			if( s_instance == null ) s_instance = new GameObject("CGameFx").AddComponent(typeof(CGameFx)) as CGameFx;
			return s_instance;
		}
	}
	private static CGameFx s_instance = null;

	// Effect prefabs by fx id; a missing prefab gives null.
	private Dictionary<int, GameObject> kSource = new Dictionary<int, GameObject>();
	private List<GameObject> kList = new List<GameObject>();

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Loads the prefab Resources/Fx/&lt;sResource&gt; of every fx table row.
	/// </summary>
	public void LoadSource()
	{
		foreach( TableInfo_fx info in CGame.Instance.kTable.kInfo_fx ) {
			if( info == null ) continue;
			kSource[info.iID] = Resources.Load("Fx/" + info.sResource) as GameObject;
		}
	}

	/// <summary>
	/// Shows the effect at _pos for _time seconds and returns it. Never null: a missing prefab
	/// (the art is not in the project) gives a blank object in its place.
	/// </summary>
	public GameObject PlayFx(eFx _fx, Vector3 _pos, float _time)
	{
		GameObject src;
		kSource.TryGetValue((int)_fx, out src);

		GameObject go;
		if( src != null ) go = Instantiate(src, _pos, Quaternion.identity) as GameObject;
		else go = new GameObject(_fx.ToString());
		go.transform.position = _pos;

		kList.Add(go);
		StartCoroutine(Remove_later(go, _time));
		return go;
	}

	IEnumerator Remove_later(GameObject go, float _time)
	{
		yield return new WaitForSeconds(_time);
		kList.Remove(go);
		if( go != null ) Destroy(go);
	}

	public void RemoveAll()
	{
		foreach( GameObject go in kList ) {
			if( go != null ) Destroy(go);
		}
		kList.Clear();
	}
}
