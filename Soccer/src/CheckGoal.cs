/*
 * Each frame while bActive is set, tests the tracked object's x-z position against two goal boxes
 * past the field ends and reports one goal to ScenePlay.
 */
using UnityEngine;

public class CheckGoal : MonoBehaviour {
	public ScenePlay game;

	Rect rect_l;
	Rect rect_r;

	public GameObject go;
	public bool bActive;

	void Start () {
		bActive = true;
		// The left box (x -9.2..-8) reports 2 and the right box (8..9.2) reports 1, both with z
		// ±1.6; after a goal, bActive stays false until it is set again.
		rect_l = Rect.MinMaxRect( -9.2f, -1.6f, -8.0f, 1.6f );
		rect_r = Rect.MinMaxRect( 8.0f, -1.6f, 9.2f, 1.6f );
	}

	void Update () {
		if( bActive == false ) return;

		Vector2 pos = new Vector2( go.transform.position.x, go.transform.position.z );
		if( rect_l.Contains(pos) == true){
			game.GoalProcess(2);
			bActive = false;
		}
		if( rect_r.Contains(pos) == true){
			game.GoalProcess(1);
			bActive = false;
		}
	}
}
