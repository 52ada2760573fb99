/*
 * Uses this trigger as a probe to find a free spot. FixPos moves the probe to a side spot for the
 * player's team and arms it. While the probe overlaps something, OnTriggerStay nudges it 0.05
 * along z, or along x once z is above 3. The next Update places the object at the probe and parks
 * the probe back at (0, 0, -6.5).
 */
using UnityEngine;

public class CheckTriger : MonoBehaviour {
	public bool bTrigger;
	GameObject go;
	bool active_check;

	void Start () {
		transform.position = new Vector3( 0, 0, -6.5f );
	}
	
	void Update () {
		if( active_check ) {
			Vector3 pos = transform.position;
			transform.position = new Vector3( 0, 0, -6.5f );
			go.transform.position = pos;
			active_check = false;
		}
	}

	public void FixPos( GameObject _go ) {
		go = _go;
		// A name with neither team prefix leaves the probe where it is, but the probe is still
		// armed.
		if( _go.name.Contains( "player_l" ) ) {
			transform.position = new Vector3( -6.5f, 0, 0 );
		}
		else if( _go.name.Contains( "player_r" ) ) {
			transform.position = new Vector3( 6.5f, 0, 0 );
		}
		active_check = true;
	}

	//충돌중일때
	void OnTriggerStay( Collider other ){
		if( active_check ) {
			// Triger 벗어나기
			float z = transform.position.z; 
			if( z > 3 ) {
				transform.position += new Vector3( 0.05f, 0, 0 );			
			}
			else {
				transform.position += new Vector3( 0, 0, 0.05f );			
			}
		}
	}

	//충돌했을때
	void OnTriggerEnter( Collider coll ){
		// bTrigger only reflects the latest enter or exit, not how many colliders overlap.
		bTrigger = true;
	}

	//충돌영역을 벗어났을때
	void OnTriggerExit( Collider coll ){
		bTrigger = false;
	}
}
