using UnityEngine;

/// <summary>
/// Start screen: waits until both game init and server login are ready, then moves to the intro,
/// scene 1.
/// </summary>
public class SceneStart : MonoBehaviour
{
	private int login_try_count ;
	void Awake()
	{
	}

	void Start ()
	{
		CGame.Instance.Root_ui = GameObject.Find("UI Root (3D)") ;

		CServer.instance.dl_connect = new CServer.delegate_connect(OnServer_connect) ;
		CServer.instance.dl_error = new CServer.delegate_connect(OnServer_error) ;

	}
	
	private void OnServer_connect(string _rt)
	{
		// Only a connect timeout ends the app; other results passed here are ignored.
		if( _rt == "connect_timeout" )
		{
			print("OnServer_connect : " + _rt) ;
			Application.OpenURL("http://soccer.brivevex.example/construction.html") ;
			Application.Quit() ;
		}
	}


	private void OnServer_error(string _rt)
	{
		print("OnServer_error : " + _rt) ;
		
	}



	// Update is called once per frame
	void Update ()
	{
		if( CGame.Instance.bGameInit && CServer.instance.IsLoginReady )
		{
			CGame.Instance.SceneChange(1) ;
			// Removing this component stops Update from requesting the scene change again on later
			// frames.
			Destroy(this) ;
		}

		if( Input.GetMouseButtonDown(0) )
		{

		}
	}

	void onClick_Start_Button(GameObject _obj)
	{
		print ("onClick_Start_Button " + _obj.name) ;		

	}

}
