using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the rows of the sound table: the music on its own source, each effect sound on an
/// object of its own that is returned to the caller. Lives on its own persistent object, made by
/// the first caller when no scene holds one.
/// </summary>
public class CGameSnd : MonoBehaviour
{
	public static CGameSnd instance {
		get {
			if( s_instance == null ) s_instance = FindObjectOfType(typeof(CGameSnd)) as CGameSnd;
			if( s_instance == null ) s_instance = new GameObject("CGameSnd").AddComponent(typeof(CGameSnd)) as CGameSnd;
			return s_instance;
		}
	}
	private static CGameSnd s_instance = null;

	public float fVolume_bgm = 1f;
	public float fVolume_fx = 1f;

	// Clips by sound id; a missing file gives a null clip, which plays nothing.
	private Dictionary<int, AudioClip> kClip = new Dictionary<int, AudioClip>();
	private List<GameObject> kClone = new List<GameObject>();
	private AudioSource kBGM;
	private int iBGM = -1;
	private float fBGM_volume = 1f;

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		kBGM = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
	}

	/// <summary>
	/// Loads the clip Resources/Sound/&lt;sResource&gt; of every sound table row.
	/// </summary>
	public void LoadSoundSource()
	{
		foreach( TableInfo_sound info in CGame.Instance.kTable.kInfo_sound ) {
			if( info == null ) continue;
			kClip[info.iID] = Resources.Load("Sound/" + info.sResource) as AudioClip;
		}
	}

	/// <summary>
	/// Loops the music row; the same music already playing goes on without a restart.
	/// </summary>
	public void PlayBGM(eSound _snd)
	{
		if( iBGM == (int)_snd ) return;
		TableInfo_sound info = CGame.Instance.kTable.GetTableInfo_sound((int)_snd);
		if( info == null ) return;

		iBGM = (int)_snd;
		fBGM_volume = info.iVolume / 100f;
		kBGM.Stop();
		kBGM.clip = GetClip(iBGM);
		kBGM.loop = true;
		SetVolume_bgm();
		kBGM.Play();
	}

	public void SetVolume_bgm()
	{
		kBGM.volume = fVolume_bgm * fBGM_volume;
	}

	public GameObject PlaySound(eSound _snd)
	{
		return PlaySound(_snd, Vector3.zero, false, fVolume_fx);
	}

	/// <summary>
	/// Plays the row at _pos on a new object; a looping sound lasts until StopSound or
	/// RemoveAllClone, a single one removes itself when its clip ends. Null for an unknown row.
	/// </summary>
	public GameObject PlaySound(eSound _snd, Vector3 _pos, bool _loop, float _volume)
	{
		TableInfo_sound info = CGame.Instance.kTable.GetTableInfo_sound((int)_snd);
		if( info == null ) return null;

		GameObject go = new GameObject(info.sResource);
		go.transform.position = _pos;
		AudioSource source = go.AddComponent(typeof(AudioSource)) as AudioSource;
		source.clip = GetClip(info.iID);
		source.loop = _loop;
		source.volume = _volume * info.iVolume / 100f;
		source.Play();
		kClone.Add(go);

		if( _loop == false ) StartCoroutine(Remove_later(go, source.clip != null ? source.clip.length : 0f));
		return go;
	}

	IEnumerator Remove_later(GameObject go, float _time)
	{
		yield return new WaitForSeconds(_time);
		StopSound(go);
	}

	public void StopSound(GameObject go)
	{
		if( go == null ) return;
		kClone.Remove(go);
		Destroy(go);
	}

	public void RemoveAllClone()
	{
		foreach( GameObject go in kClone ) {
			if( go != null ) Destroy(go);
		}
		kClone.Clear();
	}

	AudioClip GetClip(int _id)
	{
		AudioClip clip;
		kClip.TryGetValue(_id, out clip);
		return clip;
	}
}
