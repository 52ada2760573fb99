/*
 * Acts as a single game-wide object that survives scene loads, builds the helper components and
 * offers shared services to the rest of the game. Awake adds the subsystem components and starts
 * in-app purchases. Start then loads tables, sounds and effects and launches InitGame, which
 * either warns that there is no network or connects to the server. Scene changes are requested
 * through SceneChange and carried out later by the per-frame poll in Update. UI helpers
 * instantiate prefabs under the cached UI root, and a small collision table pairs the two reports
 * of one contact so each side is pushed using the other's motion as captured before either
 * changes.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;

using Prime31;

using System.Collections;

using System.Collections.Generic;

public class CGame : MonoBehaviour
{
	/// <summary>
	/// Returns the registered instance, or on first use searches the scene for one; the result is
	/// null if none exists yet.
	/// </summary>
	public static CGame Instance {
		get {
			if( s_instance == null ) s_instance = FindObjectOfType(typeof(CGame)) as CGame;
			return s_instance;
		}
	}
	private static CGame s_instance = null;

	public CGameUtil kUtil;
	public CGameTime kTime;
	public CGameDef kDef;
	public CGameTable kTable;
	
	public FPSCounter kFPS;

	public MyIGAWorks kMyIGAWorks;
	public MySupersonic kMySupersonic;
	public MyFacebook kMyFacebook;
	
	/// <summary>
	/// Set at the end of InitGame whether or not the network was reachable.
	/// </summary>
	public bool bGameInit = false;
	/// <summary>
	/// Build index last loaded through SceneChange_check; while it is 0, no loading window or
	/// server notice is shown.
	/// </summary>
	public int CurrentSceneNumber = 0;
	
	public string sDevice = string.Empty;
	public string sLanguage = "English";
	public string sCountry = "A1";
	public string sMarket = "google";
	public string sMarket_id = "m_id";
	public string sMarket_token = "m_token";
	
	/// <summary>
	/// -1 means no scene change is pending; any other value is a build index waiting to be loaded
	/// by SceneChange_check.
	/// </summary>
	private int NextSceneNumber = -1;
	/// <summary>
	/// Time.time before which a pending load waits; SceneChange sets it 0.3 seconds ahead.
	/// </summary>
	private float fTime_load = 0;
	/// <summary>
	/// Real time at the last pause, used on resume to measure how long the app was away.
	/// </summary>
	private float fTime_pause = -1;
	
	public bool bOfflinePractice = false;

	public bool bColli = true;
	/// <summary>
	/// Holds ColliInfo entries for contacts whose first report has arrived but not their second.
	/// </summary>
	public ArrayList CollisionArray = new ArrayList();
	// The UI root is looked up by name and cached until a scene load destroys it; the next read
	// then looks it up again.
	private GameObject root_ui;
	public GameObject Root_ui {
		get {
			if (root_ui == null) root_ui = GameObject.Find("UI Root (3D)");
			return root_ui;
		}
		set { root_ui = value; }
	}
	
	void Awake()
	{
		// A second copy destroys its object and skips all setup, leaving the first instance as the
		// only one in use.
		if (s_instance != null) {
			Debug.LogError("Cannot have two instances of CGame.");
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		
		// Keeps this object, and so every component added below, alive across scene loads.
		DontDestroyOnLoad(this);

		// Fixes the visible width whatever the aspect: width is 2 * size * aspect = 2 * 1920 / 200
		// = 19.2 world units, so a 1080x1920 screen (aspect 0.5625) gets a size of about 17.07.
		Camera.main.orthographicSize = 1920f / Camera.main.aspect / 200;

			sMarket = "google";
			Application.targetFrameRate = 30;
			
			// Subsystems are added as components of this same object, so they share its lifetime
			// and are reached through these fields.
			kUtil = gameObject.AddComponent(typeof(CGameUtil)) as CGameUtil;
			kTime = gameObject.AddComponent(typeof(CGameTime)) as CGameTime;
			kDef = gameObject.AddComponent(typeof(CGameDef)) as CGameDef;
			kTable = gameObject.AddComponent(typeof(CGameTable)) as CGameTable;
			
			kFPS = gameObject.AddComponent(typeof(FPSCounter)) as FPSCounter;
			
			kMyIGAWorks = gameObject.AddComponent(typeof(MyIGAWorks)) as MyIGAWorks;
			kMySupersonic = gameObject.AddComponent(typeof(MySupersonic)) as MySupersonic;
			kMyFacebook = gameObject.AddComponent(typeof(MyFacebook)) as MyFacebook;

			// Needs kDef, so it must come after the AddComponent calls.
			kDef.kMyInfo.Init();

			Debug.Log(">>>>>>>>>>>>>>>>>>>> sServerType: " + CServer.sServerType);
			Debug.Log("sVersion:  client: " + kDef.sVersion + "  server: " + 170);

			sDevice = SystemInfo.deviceUniqueIdentifier;
			IAP_init ();

		// Starts the reward-video clock at launch; loading a save in the newest layout replaces it
		// with the stored time.
		kDef.RewardVideoTime = System.DateTime.Now;
	}

	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Runs in Start, by which time every component added in Awake has already run its own
		// Awake.
		kTable.InitTableData();
		CGameSnd.instance.LoadSoundSource();
		CGameFx.Instance.LoadSource();

		kMyIGAWorks.Init();
		// Server notices arrive through this delegate and are parsed by OnServer_notice.
		CServer.instance.dl_notice = OnServer_notice;
		
		StartCoroutine(InitGame());
	}
	
	IEnumerator InitGame()
	{
		yield return new WaitForEndOfFrame();
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			// A result of "0" from the notice window quits; any other result leaves the game
			// running without connecting.
			Instance.Show_Notice("Please check your network connection.", delegate(string rt)	{
				if (rt == "0") {
					Application.Quit();
				}
			});
		} else {
			CServer.instance.Connect();
		}

		bGameInit = true;
	}

	void Update()
	{
		SceneChange_check();
	}

	void OnApplicationQuit()
	{
		Debug.Log(">>>>>>>>>>>>>>>>>>>> OnApplicationQuit");
	}

	void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) {
				fTime_pause = Time.realtimeSinceStartup;
			}
			else {
				// Real time keeps counting while the app is paused, so this is the time spent
				// away; gaps over 30 seconds are only logged.
				float f = Time.realtimeSinceStartup - fTime_pause;
				if (f > 30) {
					Debug.Log("fTime_pause " + f);
				}
			}
	}

	void OnApplicationFocus(bool focusStatus)
	{

	}
	
	void SceneChange_check()
	{
		// A request is carried out only once the scene can be loaded and the 0.3 second delay set
		// by SceneChange has passed; until then it is checked again every frame.
		if (NextSceneNumber != -1) {
			if(Application.CanStreamedLevelBeLoaded(NextSceneNumber)) {
				if (fTime_load < Time.time) {
					CurrentSceneNumber = NextSceneNumber;
					SceneManager.LoadScene(CurrentSceneNumber);
					// Cleared after loading so the same request is not repeated next frame.
					NextSceneNumber = -1;
				}
			}
		}
	}
	
	public void SceneChange(int number)
	{
		// The target is always overwritten, so a second request inside the delay replaces the
		// first without extending the delay or opening another loading window.
		NextSceneNumber = number;
		if (fTime_load > Time.time) {
			return;
		}
		fTime_load = Time.time + 0.3f;
		if(CurrentSceneNumber != 0) Instance.Show_Window("Prefab/WindowLoading", null);
	}

	void GameQuit()
	{
		Application.runInBackground = false;
		Application.Quit();
	}

	public void GetSystemNotice(string _url)
	{
		// The reply is read for <service> and <message> tags: "off" shows the message and quits on
		// result "0", "on" connects, and any other value, or an "error" reply, does nothing.
		kUtil.GetXmlFromUrl(_url, delegate(string ret) {
			if (ret == "error") return;
			string service = kUtil.StringCut(ret, "<service>", "</service>");
			string msg = kUtil.StringCut(ret, "<message>", "</message>");
			if (service == "off") {
				Show_Notice(msg, delegate(string rt)	{
					if (rt == "0") {
						Application.Quit();
					}
				});
			}
			else if (service == "on") {
				CServer.instance.Connect();
			} 
		});
	}

	public string GetText(int _index)
	{
		// Languages not listed fall back to English; a missing row logs an error and returns an
		// empty string.
		TableInfo_text info = Instance.kTable.GetTableInfo_text(_index);
		if (info == null) {
			print("ERROR ERROR: GetTableInfo_text: " + _index);
			return string.Empty;
		}
		if (sLanguage == "Korean") return info.Korean;
		else if (sLanguage == "Chinese") return info.Chinese;
		else if (sLanguage == "Japanese") return info.Japanese;
		else if (sLanguage == "Spanish") return info.Spanish;
		else if (sLanguage == "Portuguese") return info.Portuguese;
		else if (sLanguage == "Turkish") return info.Turkish;
		else if (sLanguage == "Arabic") return info.Arabic;
		return info.English;
	}
	
	public Texture2D GetResourceImage(string _image)
	{
		string path = _image;
		// Gives null when nothing is found at that resource path.
		Texture2D rt = (Texture2D)Resources.Load(path);
		return rt;
	}

	public void SetMaterialTexture(GameObject go, Texture2D _tx)
	{
		// Assigning through material gives this renderer its own material instance, so other
		// objects sharing the material keep their texture.
		go.GetComponent<Renderer>().material.mainTexture = _tx;
	}

	public void SetMaterialAlpha(GameObject go, float _v)
	{
		ParticleSystem p = go.GetComponent<ParticleSystem>();
		// Objects without a ParticleSystem are left unchanged; only the alpha channel is replaced.
		if (p != null) {
			Color c = p.GetComponent<Renderer>().material.color;
			Color n = new Color(c.r, c.g, c.b, _v);
			p.GetComponent<Renderer>().material.color = n;
		}
	}

	public GameObject GetChildObj(GameObject source, string strName)
	{
		// The search includes inactive children and source itself, and returns the first object
		// with that name in hierarchy order, or null.
		Transform[] trs = source.GetComponentsInChildren<Transform>(true);
		GameObject rt = null;
		foreach (Transform tr in trs)
		{
			if (tr.name == strName)
			{
				rt = tr.gameObject;
				break;
			}
		}
		return rt;
	}
	
	public string NumToString(double _num)
	{
		string rt = string.Empty;
		// Large values get a short scientific form cut from the fixed-point text: 1234567 formats
		// as "1234567.00", the dot is at index 7, giving "1.23E+6"; digits are cut off, not
		// rounded.
		if (_num >= 100000) {
			rt = string.Format("{0:F2}", _num);
			int n = rt.IndexOf(".");
			rt = rt.Substring(0, 1) + "." + rt.Substring(1, 2) + "E+" + (n - 1);
		}
		else {
			rt = _num.ToString();
		}
		return rt;
	}

	public Vector3 GetScreenPosition()
	{
		Camera cam = Camera.main;
		// Projects the pointer onto the camera's near plane in world space.
		Vector3 pos = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, cam.nearClipPlane));
		return pos;
	}

	public GameObject GetRaycastObject()
	{
		RaycastHit hit;
		GameObject rt = null;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray.origin, ray.direction * 10, out hit)) {
			rt = hit.collider.gameObject;
		}
		return rt;
	}

	public GameObject GetRaycastObject2D()
	{
		GameObject rt = null;
		Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// A zero-length cast hits only a collider that contains the pointer's world point.
		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, 0f);
		if (hit.collider != null) {
			rt = hit.collider.gameObject;
		}
		return rt;
	}

	public void Show_Window(string _prefab, Action<string> _callback, string _param="")
	{
		// Each Show_ helper instantiates its prefab, parents it to the UI root, sets its local
		// transform to the root's origin (or to pos) at unit scale, then passes the arguments to
		// the window script.
		GameObject goWindow = Instantiate(Resources.Load(_prefab), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		goWindow.transform.parent = Root_ui.transform;
		goWindow.transform.localPosition = new Vector3(0, 0, 0);
		goWindow.transform.localRotation = Quaternion.identity;
		goWindow.transform.localScale = new Vector3(1, 1, 1);
		CWindow script = goWindow.GetComponent<CWindow>();
		// The window gets the root and the callback, and reports its result string through that
		// callback.
		script.Show(Root_ui, _callback, _param);
	}

	public void Show_Notice(string _text, Action<string> _callback=null)
	{
		GameObject goWindow = Instantiate(Resources.Load("Prefab/WindowNotice"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		goWindow.transform.parent = Root_ui.transform;
		goWindow.transform.localPosition = new Vector3(0, 0, 0);
		goWindow.transform.localRotation = Quaternion.identity;
		goWindow.transform.localScale = new Vector3(1, 1, 1);
		WindowNotice script = goWindow.GetComponent<WindowNotice>();
		script.Show(_text, _callback);
	}

	public void Show_Notice2(string _text, Vector3 pos, Action<string> _callback=null)
	{
		GameObject goWindow = Instantiate(Resources.Load("Prefab/WindowNotice2"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		goWindow.transform.parent = Root_ui.transform;
		// Unlike Show_Notice, this window is placed at pos in the UI root's local space.
		goWindow.transform.localPosition = pos;
		goWindow.transform.localRotation = Quaternion.identity;
		goWindow.transform.localScale = new Vector3(1, 1, 1);
		WindowNotice2 script = goWindow.GetComponent<WindowNotice2>();
		script.Show(_text, pos, _callback);
	}

	public void Show_Notice3(string _text, float _time, Vector3 pos, Action<string> _callback=null)
	{
		// Keeps only one such window at a time by destroying an existing clone before making the
		// new one; Show_Confirm does the same.
		GameObject go1 = GameObject.Find("WindowNotice3(Clone)");
		if (go1) Destroy(go1);

		GameObject goWindow = Instantiate(Resources.Load("Prefab/WindowNotice3"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		goWindow.transform.parent = Root_ui.transform;
		goWindow.transform.localPosition = pos;
		goWindow.transform.localRotation = Quaternion.identity;
		goWindow.transform.localScale = new Vector3(1, 1, 1);
		WindowNotice3 script = goWindow.GetComponent<WindowNotice3>();
		script.Show(_text, _time, pos, _callback);
	}

	public void Show_Confirm(string _title, string _text, Action<string> _callback)
	{
		GameObject go1 = GameObject.Find("WindowConfirm(Clone)");
		if (go1) Destroy(go1);

		GameObject goWindow = Instantiate(Resources.Load("Prefab/WindowConfirm"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		goWindow.transform.parent = Root_ui.transform;
		goWindow.transform.localPosition = new Vector3(0, 0, 0);
		goWindow.transform.localRotation = Quaternion.identity;
		goWindow.transform.localScale = new Vector3(1, 1, 1);
		WindowConfirm script = goWindow.GetComponent<WindowConfirm>();
		script.Show(_title, _text, _callback);
	}

	public void Show_DisplayPoint(string _prefix, int _point, Vector3 _pos, float _time_sec, Color _color)
	{
		GameObject goWindow = Instantiate(Resources.Load("Prefab/DisplayPoint"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		goWindow.transform.parent = Root_ui.transform;
		goWindow.transform.localPosition = new Vector3(0, 0, 0);
		goWindow.transform.localRotation = Quaternion.identity;
		goWindow.transform.localScale = new Vector3(1, 1, 1);
		DisplayPoint script = goWindow.GetComponent<DisplayPoint>();
		script.Show(_prefix, _point, _pos, _time_sec, _color);
	}

	void OnServer_notice(string _rt)
	{
		print("OnServer_notice " + _rt);
		// The message format is time#text; for example "5#Hello" gives a time of 5 and the text
		// "Hello". The text is shown near the top of the UI only outside scene 0.
		string[] tt = _rt.Split(new Char[] {'#'});
		float time = Convert.ToSingle(tt[0]);
		string text = tt[1];
		if (CurrentSceneNumber != 0) Instance.Show_Notice3(text, time, new Vector3(0, 490, 0), null);
	}

	// In Apps Purchase -----------------------------------------------------------------------
	public void IAP_init()
	{
		string publicKey = "your public key from the Android developer portal here";
		publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		IAP.init( publicKey );
	}
	
	public void IAP_productList()
	{
		print("IAP_productList");
		string[] prod = new string[] { "testProduct", "testProduct", "testProduct", "testProduct", "testProduct", "testProduct" };
		string[] cons = new string[] { "ruby.soccer.100000", "test.purchased", "test.purchased", "test.purchased", "test.purchased", "test.purchased" };

		// fetch the data for our product ids
		IAP.requestProductData( prod, cons, productList =>
		                       {
			Debug.Log( "Product list received" );
			Utils.logObject( productList );

			// Each product returned is shown in its own notice window.
			for (int i=0; i<productList.Count; i++) {
				IAPProduct product = productList[i];

				Instance.Show_Notice(product.productId + " " + product.title + " " + product.price);
			}
		} );
	}

	public void IAP_product_buy(string productId, Action<bool, string> completionHandler)
	{
		// The caller's handler receives the plugin's bool and string result unchanged.
		IAP.purchaseConsumableProduct(productId, completionHandler);
	}

	// In Apps Purchase ------------------------------------------------------------------------

	public void Collision_clear()
	{
		CollisionArray.Clear();
	}

	public void Collision_update()
	{
		foreach (ColliInfo info in CollisionArray){
		}
	}

	/// <summary>
	/// Called once from each side of a contact. The first call stores this object, the other object
	/// and both objects' CMove values, or defaults of speed 1, mass 1 and friction and bounce 0.5
	/// when there is no CMove. The second call, from the other object, finds that entry and
	/// resolves both sides.
	/// </summary>
	public void Collision_add(GameObject go, Collision collision)
	{
		ColliInfo info = Collision_get(go);
		if (info == null) {
			info = new ColliInfo();
			info.go_my = go;
			info.collision_my = collision;
			info.go_ot = collision.transform.gameObject;

			if (info.go_my.GetComponent<CMove>() != null) {
				info.moveDir_my = info.go_my.GetComponent<CMove>().moveDir;
				info.moveSpeed_my = info.go_my.GetComponent<CMove>().moveSpeed;
				info.moveMass_my = info.go_my.GetComponent<CMove>().moveMass;
				info.moveFric_my = info.go_my.GetComponent<CMove>().moveFric;
				info.moveBounce_my = info.go_my.GetComponent<CMove>().moveBounce;
			}
			else {
				info.moveDir_my = Vector3.zero;
				info.moveSpeed_my = 1;
				info.moveMass_my = 1;
				info.moveFric_my = 0.5f;
				info.moveBounce_my = 0.5f;
			}

			if (info.go_ot.GetComponent<CMove>() != null) {
				info.moveDir_ot = info.go_ot.GetComponent<CMove>().moveDir;
				info.moveSpeed_ot = info.go_ot.GetComponent<CMove>().moveSpeed;
				info.moveMass_ot = info.go_ot.GetComponent<CMove>().moveMass;
				info.moveFric_ot = info.go_ot.GetComponent<CMove>().moveFric;
				info.moveBounce_ot = info.go_ot.GetComponent<CMove>().moveBounce;
			}
			else {
				info.moveDir_ot = Vector3.zero;
				info.moveSpeed_ot = 1;
				info.moveMass_ot = 1;
				info.moveFric_ot = 0.5f;
				info.moveBounce_ot = 0.5f;
			}

			CollisionArray.Add(info);
		}
		else {
			// Both sides are resolved with the other side's motion captured at the first call, so
			// the first update does not feed into the second; the entry is then removed.
			info.go_ot = go;
			info.collision_ot = collision;
			Collision_process(info.go_my, info.collision_my,
			                info.moveDir_ot, info.moveSpeed_ot, info.moveMass_ot, info.moveFric_ot, info.moveBounce_ot);
			Collision_process(info.go_ot, info.collision_ot,
			                info.moveDir_my, info.moveSpeed_my, info.moveMass_my, info.moveFric_my, info.moveBounce_my);
			CollisionArray.Remove(info);
		}
	}

	/// <summary>
	/// Matches the stored other object by name, not by reference, and returns the first match or
	/// null.
	/// </summary>
	public ColliInfo Collision_get(GameObject go)
	{
		foreach (ColliInfo info in CollisionArray) {
			if (info.go_ot == null) continue;
			if (info.go_ot.name == go.name) {
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// go must carry a CMove; contacts on objects whose name contains "Fence" change nothing here.
	/// </summary>
	public void Collision_process(GameObject go, Collision collision, Vector3 moveDir2, float moveSpeed2, float moveMass2, float moveFric2, float moveBounce2)
	{
		if (go.name.Contains("Fence")) return;

		CMove p1 = go.GetComponent<CMove>();
		Vector3 dir1 = p1.moveDir;
		
		// Only the first contact point's normal is used, flattened onto the horizontal plane.
		Vector3 normalDir = collision.contacts[0].normal;
		normalDir.y = 0;

		Vector3 dirR1 = Vector3.Reflect(dir1, normalDir);
		dirR1 = dirR1.normalized; dirR1.y = 0;
		
		// An other side that is still or has no direction is treated as pushing along the contact
		// normal.
		if (moveDir2 == Vector3.zero || moveSpeed2 == 0) {
			moveDir2 = normalDir.normalized;
		}
		
		// A resting object starts along the normal at the other's speed, scaled by the mass ratio
		// capped at 1 and by its own friction, with a floor of 0.6: speed 4, masses 1 (other) and
		// 2 (own), friction 0.5 gives 4 * 0.5 * 0.5 = 1.
		if (p1.moveSpeed == 0) {
			p1.moveDir = normalDir.normalized;
			float mass_ratio = moveMass2 / p1.moveMass;
			if (mass_ratio > 1) mass_ratio = 1;

			moveSpeed2 *= mass_ratio;
			p1.moveSpeed = moveSpeed2;
			p1.moveSpeed *= p1.moveFric;
			if (p1.moveSpeed < 0.6f) {
				p1.moveSpeed = 0.6f;
			}

			p1.MoveStart(go.transform.position, p1.moveDir, p1.moveSpeed, collision, string.Empty);
		}
		else {
			float mass_ratio = moveMass2 / p1.moveMass;
			if (mass_ratio > 1) mass_ratio = 1;

			moveSpeed2 *= mass_ratio;

			float value = Vector3.Dot(p1.moveDir, moveDir2);
			float value_abs = Mathf.Abs(value);
			// Bounce averages this object's bounce with the other's scaled by the mass ratio,
			// capped at 1.
			float bounce = (p1.moveBounce + moveBounce2*mass_ratio) / 2;
			if (bounce > 1) bounce = 1;

			// A head-on hit (|dot| = 1) keeps only the bounce share of the speed, and a glancing
			// one (dot 0) keeps all of it: speed 2, |dot| 1, bounce 0.5 and friction 0.5 give 2 *
			// 0.5 * 0.5 = 0.5, raised to the 0.6 floor.
			p1.moveSpeed *= (1 - value_abs*(1 - bounce));
			moveSpeed2 *= value_abs;
			p1.moveSpeed *= p1.moveFric;
			if (p1.moveSpeed < 0.6f) {
				p1.moveSpeed = 0.6f;
			}
			// A moving object goes on along its own direction reflected off the contact normal.
			p1.MoveStart(go.transform.position, dirR1, p1.moveSpeed, collision, string.Empty);
		}
	}
}

/// <summary>
/// Snapshot of both sides of one contact: the _my fields hold the object that reported first and
/// the _ot fields hold the other.
/// </summary>
public class ColliInfo
{
	public GameObject go_my;
	public Collision collision_my;
	public Vector3 moveDir_my = new Vector3(0, 0, 0);
	public float moveSpeed_my = 0;
	public float moveMass_my = 1;
	public float moveDrag_my = 1;
	public float moveFric_my = 1;
	public float moveBounce_my = 1;

	public GameObject go_ot;
	public Collision collision_ot;
	public Vector3 moveDir_ot = new Vector3(0, 0, 0);
	public float moveSpeed_ot = 0;
	public float moveMass_ot = 1;
	public float moveDrag_ot = 1;
	public float moveFric_ot = 1;
	public float moveBounce_ot = 1;
}
