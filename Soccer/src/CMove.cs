/*
 * Moves a ball, player or fence in a straight line, with its speed falling by moveDrag each
 * second, and repairs its position after overlaps. MoveStart plays the hit sound and effect, works
 * out the stopping point from the start speed and sets bMove. Each Update then places the object
 * along that line by the share of the distance already covered. OnCollisionEnter and
 * OnCollisionExit count open contacts, and the last position seen with no open contact is kept.
 * When MoveFix is called, it searches outward from that position for a spot clear of the ball and
 * players and moves the object there.
 */
using UnityEngine;

public class CMove : MonoBehaviour {

	// Move Low Level Functions
	public bool bMove;										// 움직이는 형태

	public float moveMass = 1.0f;							// 무게(1 == 정상 무게)
	public float moveDrag = 1.0f;							// 마찰력 (1== 표준 마찰력)
	public float moveFric = 1.0f;							// 감속 (1 = 표준 감속)
	public float moveBounce = 1.0f;							// 튕김력 (1 = 표준 튕김력)
	public float moveSpeed = 0;								// 이동속도
	public Vector3 moveDir = new Vector3(0, 0, 0);			// 이동방향

	Vector3 velocity = Vector3.zero;						// 움직임 속도 벡터
	Vector3 pos_start;
	Vector3 pos_end;
	Vector3 pos_old;
	/// <summary>
	/// Last position reached while collision_count was zero; MoveFix tries this spot first.
	/// </summary>
	Vector3 pos_old_colli;
	float speed_start;
	float speed_per;										// seconds/unit

	float startTime;
	float totalTime;										// start~end
	float distance_total;
	float distance_cur;

	/// <summary>
	/// Number of contacts entered but not yet exited, counted only while CGame allows collisions;
	/// SetPosFix resets it to zero.
	/// </summary>
	int collision_count;

	/// <summary>
	/// Found by exact scene name in Start; the overlap checks read these objects' positions, so
	/// each must be found.
	/// </summary>
	GameObject ball;
	GameObject player_l_1;
	GameObject player_l_2;
	GameObject player_l_3;
	GameObject player_l_4;
	GameObject player_l_5;
	GameObject player_r_1;
	GameObject player_r_2;
	GameObject player_r_3;
	GameObject player_r_4;
	GameObject player_r_5;

	public static float Power_max = 11;
	public static float Power_add = 0.8f;

	// Use this for initialization
	void Start () {
		collision_count = 0;

		// A name containing "player_" is tested first; a name matching none of the three cases
		// keeps its inspector values.
		if( name.Contains( "player_" ) ) {
			moveDrag = 3;
			moveMass = 1;
			moveFric = 0.8f;
			moveBounce = 0.2f;
		}
		else if( name == "Ball" ) {
			moveDrag = 2;
			moveMass = 0.5f;
			moveFric = 0.9f;
			moveBounce = 0.8f;
		}
		else if( name.Contains( "Fence" ) ) {
			moveDrag = 3;
			moveMass = 1;
			moveFric = 0.8f;
			moveBounce = 0.6f;
		}

		// 변수 초기 설정
		moveSpeed = 0;

		ball = GameObject.Find( "Ball" );
		player_l_1 = GameObject.Find( "player_l_1" );
		player_l_2 = GameObject.Find( "player_l_2" );
		player_l_3 = GameObject.Find( "player_l_3" );
		player_l_4 = GameObject.Find( "player_l_4" );
		player_l_5 = GameObject.Find( "player_l_5" );
		player_r_1 = GameObject.Find( "player_r_1" );
		player_r_2 = GameObject.Find( "player_r_2" );
		player_r_3 = GameObject.Find( "player_r_3" );
		player_r_4 = GameObject.Find( "player_r_4" );
		player_r_5 = GameObject.Find( "player_r_5" );
	}

	/// <summary>
	/// Zeroes the contact count and speed and anchors the end, last and contact-free positions at
	/// the current position; bMove is left as it was.
	/// </summary>
	public void Move_init()
	{
		collision_count = 0;
		moveSpeed = 0;

		pos_end = this.gameObject.transform.position;
		pos_old = this.gameObject.transform.position;
		pos_old_colli = this.gameObject.transform.position;
	}

	// Update is called once per frame
	void Update () {
		MoveUpdate();
	}

	public void MoveStart( Vector3 _pos, Vector3 _dir, float _speed, Collision collision, string collidername = "" ) {
		// A zero or negative speed is ignored entirely: no sound, no log, and any move already
		// running continues.
		if( _speed <= 0 ) return;
		// A real collision overrides the collidername argument; callers without one pass the name
		// directly or leave it empty.
		if( collision != null ) {
			collidername = collision.collider.name;
		}

		if( name == "Ball" ) {
			if(collidername.Contains( "player_" ) == true) {
				CGameSnd.instance.PlaySound( eSound.hit_p2b );
			}
			else {
				CGameSnd.instance.PlaySound( eSound.hit_b2g );
			}

			// PlayFx may return null; the fence branch below reads the ball's own position, where the fx is placed.
			GameObject go = CGameFx.Instance.PlayFx(eFx.fx_ball, transform.position, 1.0f);
			if (go != null)
			{
				go.transform.LookAt(go.transform.position + moveDir);
			}

			// The goal-area sound plays only for a fence hit faster than 1 with the ball inside
			// one of the four strips beside the goal mouths.
			if (collidername.Contains( "Fence" ) == true)
			{
				if (_speed > 1.0f)
				{
					if (IsPosGround_edge (transform.position) == true)
					{
						CGameSnd.instance.PlaySound( eSound.goalarea );
					}
				}
			}
		}
		else if( name.Contains( "player_l" ) ) {
			if( collidername.Contains( "player_r" ) ) {
				CGameSnd.instance.PlaySound( eSound.hit_p2p );
			}
			else {
				CGameSnd.instance.PlaySound( eSound.hit_p2b1 );
			}
		}
		else if( name.Contains( "player_r" ) ) {
			if( collidername.Contains( "player_l" ) ) {
				CGameSnd.instance.PlaySound( eSound.hit_p2p );
			}
			else {
				CGameSnd.instance.PlaySound( eSound.hit_p2b1 );
			}
		}

		startTime = Time.time;
		pos_start = _pos;
		pos_end = _pos;
		moveDir = _dir.normalized;
		moveSpeed = _speed;
		speed_start = _speed;

		// Speed falls by moveDrag per second, so it reaches zero after speed/moveDrag seconds. For
		// example, speed 4 and drag 2 give 2 s and a distance of about 4.02, so the end point is
		// pos_start + dir*4.02.
		totalTime = _speed/moveDrag;
		distance_total = GetTotalDistance(totalTime, speed_start, moveDrag);
		distance_cur = 0;

		pos_end = pos_start + (moveDir * distance_total);

		// The object snaps to _pos, and both history positions reset, so _pos becomes the new
		// contact-free anchor.
		transform.position = pos_start;
		pos_old = pos_start;
		pos_old_colli = pos_start;
		bMove = true;

		// Live Game - Ball Move Logging
		MoveInfo_record_add(name, _pos.x, _pos.y, _pos.z, _dir.x, _dir.y, _dir.z, _speed, collidername);
	}

	public void MoveStop() {
		moveSpeed = 0;
		bMove = false;
	}

	/// <summary>
	/// Restarts at speed 1 along the current heading from where the object is, which replays the
	/// hit sound and effect and logs a new move; moves at speed 1 or less are left alone.
	/// </summary>
	public void MoveSlow() {
		if (moveSpeed > 1)
		{
			MoveStart (transform.position, moveDir, 1, null);
		}
	}

	void MoveUpdate() {
		// 이동
		if(bMove == false) return;

		float curTime = Time.time - startTime;
		// moveSpeed is only reported here; the position comes from the distance ratio below.
		moveSpeed = speed_start - (curTime * moveDrag );

		// distance
		distance_cur = GetTotalDistance(curTime, speed_start, moveDrag);
		float result = distance_cur / distance_total;
		// Lerp clamps the ratio at 1, so the object never passes pos_end.
		transform.position = Vector3.Lerp(pos_start, pos_end, result);

		if( transform.position != pos_old ) {
			// moveDir follows the actual travel, so MoveSlow and the ball effect use the current
			// heading.
			moveDir = (transform.position - pos_old).normalized;
			pos_old = transform.position;
			// Only positions reached while no contact is open are remembered for MoveFix.
			if( collision_count == 0 ) {
				pos_old_colli = transform.position;
			}
		}

		// End condition
		if (curTime >= totalTime || result >= 1)
		{
			transform.position = pos_end;
			moveSpeed = 0;
			bMove = false;

			if( collision_count > 0 ) {
				Debug.Log("Collision ----------------------------- " + name + " " + collision_count);
			}
		}
	}

	/// <summary>
	/// Does nothing unless contacts are still open. SetPosFix then relocates the object, and the
	/// fix is logged with speed 0 and the new position repeated in the direction fields.
	/// </summary>
	public void MoveFix() {
		if( collision_count > 0 ) {
			Debug.Log("MoveFix ----------------------------- " + name + " " + pos_old_colli);

			// pos fix
			SetPosFix( this.gameObject, pos_old_colli );

			// Live Game - Move Logging
			Vector3 posFix = this.gameObject.transform.position;
			MoveInfo_record_add( name, posFix.x, posFix.y, posFix.z, posFix.x, posFix.y, posFix.z, 0, string.Empty );
		}
	}

	/// <summary>
	/// Steps in 0.01 s increments: each step adds speed*0.01 and then lowers speed by drag*0.01,
	/// stopping when the speed or the remaining time reaches zero. For example, time 2, speed 4 and
	/// drag 2 run 200 steps and give 0.01*(4+3.98+…+0.02) = 4.02.
	/// </summary>
	float GetTotalDistance(float _time, float _speed, float _drag) {
		float t_distance = 0;
		if (_time <= 0) {
			return 0;
		}

		if (_speed <= 0) {
			return 0;
		}

		float deltatime = 0.01f;
		while (true){
			t_distance = t_distance + (_speed*deltatime);
			_speed = _speed - (_drag*deltatime);
			if (_speed <= 0) break;

			_time = _time - deltatime;
			if (_time <= 0) break;
		}

		return t_distance;
	}

	void OnCollisionEnter( Collision collision ) {
		// When CGame disables collisions, contacts are not counted; OnCollisionExit does not take the
		// count below zero for them.
		if (CGame.Instance.bColli == false) {
			return;
		}

		collision_count++;
		// Each counted contact is also passed to CGame along with this object.
		CGame.Instance.Collision_add( gameObject, collision );
	}

	void OnCollisionExit( Collision collision ) {
		if( collision_count > 0 ) collision_count--;
	}

	/// <summary>
	/// Mirrors incomingVector about normalVector and returns the result as a unit vector.
	/// </summary>
	Vector3 GetReflectVector(Vector3 incomingVector, Vector3 normalVector)
	{
		Vector3 reflectVector = Vector3.Reflect(incomingVector, normalVector);
		reflectVector = reflectVector.normalized;
		return reflectVector;
	}

	// Move Info
	void MoveInfo_record_add( string _name, float _posx, float _posy, float _posz, float _dirx, float _diry, float _dirz, float _speed, string _collidername )
	{
		// Nothing is stored unless CGame's move-info recording flag is on; each record is stamped
		// with Time.time at the call.
		if( CGame.Instance.kDef.kMoveInfo.bRecord == false ) return;

		MoveData _Data = new MoveData();
		_Data.time = Time.time;
		_Data.name = _name;
		_Data.pos_x = _posx;
		_Data.pos_y = _posy;
		_Data.pos_z = _posz;
		_Data.dir_x = _dirx;
		_Data.dir_y = _diry;
		_Data.dir_z = _dirz;
		_Data.speed = _speed;
		_Data.collidername = _collidername;
		CGame.Instance.kDef.kMoveInfo.Add( _Data );
	}

	/// <summary>
	/// Tries pos_old first. After each failure it tries an offset from the current position in
	/// eight directions in turn (+x+z, +x, +x-z, +z, -z, -x+z, -x, -x-z), and the step grows by
	/// 0.01 every eight tries: tries 0-7 use 0.01 and 8-15 use 0.02. A passing IsCanSetPos call has
	/// already moved the object.
	/// </summary>
	bool SetPosFix( GameObject go, Vector3 pos_old ) {

		int try_count = 0;
		Vector3 pos_new = pos_old;
		while(true) {
			if( go == ball ) {
				if( IsCanSetPos_ball( go, pos_new ) == true ) {
					break;
				}
			}
			else {
				if( IsCanSetPos_player( go, pos_new ) == true ) {
					break;
				}
			}
			// Offsets are added to the object's current position, which failed checks leave
			// unchanged, not to the previous candidate.
			pos_new = go.transform.position;
			int dist_count = try_count/8 + 1;

			if( try_count%8 == 0 ) {
				pos_new += new Vector3( 0.01f * dist_count, 0, 0.01f * dist_count );
			}
			if( try_count%8 == 1 ) {
				pos_new += new Vector3( 0.01f * dist_count, 0, 0 * dist_count );
			}
			if( try_count%8 == 2 ) {
				pos_new += new Vector3( 0.01f * dist_count, 0, -0.01f * dist_count );
			}
			if( try_count%8 == 3 ) {
				pos_new += new Vector3( 0 * dist_count, 0, 0.01f * dist_count );
			}
			if( try_count%8 == 4 ) {
				pos_new += new Vector3( 0 * dist_count, 0, -0.01f * dist_count );
			}
			if( try_count%8 == 5 ) {
				pos_new += new Vector3( -0.01f * dist_count, 0, 0.01f * dist_count );
			}
			if( try_count%8 == 6 ) {
				pos_new += new Vector3( -0.01f * dist_count, 0, 0 * dist_count );
			}
			if( try_count%8 == 7 ) {
				pos_new += new Vector3( -0.01f * dist_count, 0, -0.01f * dist_count );
			}
			try_count++;
		}

		// After the move, no contacts are treated as open, and the new spot becomes the
		// contact-free anchor.
		collision_count = 0;
		pos_old_colli = go.transform.position;
		return true;
	}

	/// <summary>
	/// True when x is from -9 to -7 or from 7 to 9 and z is from 1.6 to 2.3 or from -2.3 to -1.6;
	/// with goalarea_ex at 0, the strips are not shrunk.
	/// </summary>
	bool IsPosGround_edge(Vector3 pos) {
		float goalarea_ex = 0;

		Rect rect_ground1 = Rect.MinMaxRect( -9 + goalarea_ex, 1.6f + goalarea_ex, -7 - goalarea_ex, 2.3f - goalarea_ex );
		Rect rect_ground2 = Rect.MinMaxRect( -9 + goalarea_ex, -2.3f + goalarea_ex, -7 - goalarea_ex, -1.6f - goalarea_ex );
		Rect rect_ground3 = Rect.MinMaxRect( 7 + goalarea_ex, 1.6f + goalarea_ex, 9 - goalarea_ex, 2.3f - goalarea_ex );
		Rect rect_ground4 = Rect.MinMaxRect( 7 + goalarea_ex, -2.3f + goalarea_ex, 9 - goalarea_ex, -1.6f - goalarea_ex );

		Vector2 pos_new = new Vector2(pos.x, pos.z);
		if( rect_ground1.Contains( pos_new ) == true ) {return true;}
		if( rect_ground2.Contains( pos_new ) == true ) {return true;}
		if( rect_ground3.Contains( pos_new ) == true ) {return true;}
		if( rect_ground4.Contains( pos_new ) == true ) {return true;}

		return false;
	}

	/// <summary>
	/// Checks the field and both goal mouths, each shrunk by 0.521 on every side: the field becomes
	/// x ±7.479 and z ±4.079, and the mouths x -8.979..-6.521 and 6.521..8.979 with z ±1.079. Only
	/// x and z are tested.
	/// </summary>
	bool IsPosGround_player(Vector3 pos) {
		float scaleplus_ex = 0.521f;

		Rect rect_ground1 = Rect.MinMaxRect( -8 + scaleplus_ex, -4.6f + scaleplus_ex, 8 - scaleplus_ex, 4.6f - scaleplus_ex );
		Rect rect_ground2 = Rect.MinMaxRect( -9.5f + scaleplus_ex, -1.6f + scaleplus_ex, -6 - scaleplus_ex, 1.6f - scaleplus_ex );
		Rect rect_ground3 = Rect.MinMaxRect( 6 + scaleplus_ex, -1.6f + scaleplus_ex, 9.5f - scaleplus_ex, 1.6f - scaleplus_ex );

		Vector2 pos_new = new Vector2(pos.x, pos.z);
		if( rect_ground1.Contains( pos_new ) == true ) {return true;}
		if( rect_ground2.Contains( pos_new ) == true ) {return true;}
		if( rect_ground3.Contains( pos_new ) == true ) {return true;}

		return false;
	}

	/// <summary>
	/// Uses the same shapes shrunk by 0.271 instead, so the ball may sit nearer the edges: the
	/// field becomes x ±7.729 and z ±4.329.
	/// </summary>
	bool IsPosGround_ball(Vector3 pos) {
		float scaleplus_ex = 0.271f;

		Rect rect_ground1 = Rect.MinMaxRect( -8 + scaleplus_ex, -4.6f + scaleplus_ex, 8 - scaleplus_ex, 4.6f - scaleplus_ex );
		Rect rect_ground2 = Rect.MinMaxRect( -9.5f + scaleplus_ex, -1.6f + scaleplus_ex, -6 - scaleplus_ex, 1.6f - scaleplus_ex );
		Rect rect_ground3 = Rect.MinMaxRect( 6 + scaleplus_ex, -1.6f + scaleplus_ex, 9.5f - scaleplus_ex, 1.6f - scaleplus_ex );

		Vector2 pos_new = new Vector2(pos.x, pos.z);
		if( rect_ground1.Contains( pos_new ) == true ) {return true;}
		if( rect_ground2.Contains( pos_new ) == true ) {return true;}
		if( rect_ground3.Contains( pos_new ) == true ) {return true;}

		return false;
	}

	/// <summary>
	/// A point outside every area is clamped into the shrunk field with y forced to 0; for example,
	/// (9, 0.3, 5) becomes (7.479, 0, 4.079). The point is refused if it lies within 0.77 of the
	/// ball or 1.02 of another player; otherwise the object is moved there.
	/// </summary>
	bool IsCanSetPos_player( GameObject go, Vector3 pos ) {
		if( IsPosGround_player(pos) == false ) {
			// 바닥위치 조정
			// border
			float scaleplus_ex = 0.521f;

			if( pos.x < (-8 + scaleplus_ex) ) {
				pos = new Vector3( (-8 + scaleplus_ex), 0, pos.z );
			}
			if( pos.x > (8 - scaleplus_ex) ) {
				pos = new Vector3( (8 - scaleplus_ex), 0, pos.z );
			}
			if( pos.z < (-4.6f + scaleplus_ex) ) {
				pos = new Vector3( pos.x, 0, (-4.6f + scaleplus_ex) );
			}
			if( pos.z > (4.6f - scaleplus_ex) ) {
				pos = new Vector3( pos.x, 0, (4.6f - scaleplus_ex) );
			}
		}

		if( CheckPlayerColl( pos, ball, 0.0f + 0.77f ) == true ){return false;}
		if( go != player_l_1 ) { if( CheckPlayerColl( pos, player_l_1, 0.21f + 0.81f ) == true ){return false;} }
		if( go != player_l_2 ) { if( CheckPlayerColl( pos, player_l_2, 0.21f + 0.81f ) == true ){return false;} }
		if( go != player_l_3 ) { if( CheckPlayerColl( pos, player_l_3, 0.21f + 0.81f ) == true ){return false;} }
		if( go != player_l_4 ) { if( CheckPlayerColl( pos, player_l_4, 0.21f + 0.81f ) == true ){return false;} }
		if( go != player_l_5 ) { if( CheckPlayerColl( pos, player_l_5, 0.21f + 0.81f ) == true ){return false;} }
		if( go != player_r_1 ) { if( CheckPlayerColl( pos, player_r_1, 0.21f + 0.81f ) == true ){return false;} }
		if( go != player_r_2 ) { if( CheckPlayerColl( pos, player_r_2, 0.21f + 0.81f ) == true ){return false;} }
		if( go != player_r_3 ) { if( CheckPlayerColl( pos, player_r_3, 0.21f + 0.81f ) == true ){return false;} }
		if( go != player_r_4 ) { if( CheckPlayerColl( pos, player_r_4, 0.21f + 0.81f ) == true ){return false;} }
		if( go != player_r_5 ) { if( CheckPlayerColl( pos, player_r_5, 0.21f + 0.81f ) == true ){return false;} }

		go.transform.position = pos;
		return true;
	}

	/// <summary>
	/// Uses the same clamping with the ball's 0.271 margin and refuses any point within 0.77 of any
	/// of the ten players; otherwise the ball is moved there.
	/// </summary>
	bool IsCanSetPos_ball( GameObject go, Vector3 pos ) {
		if( IsPosGround_ball(pos) == false ) {
			// 바닥위치 조정
			// border
			float scaleplus_ex = 0.271f;
			if( pos.x < (-8 + scaleplus_ex) ) {
				pos = new Vector3( (-8 + scaleplus_ex), 0, pos.z );
			}
			if( pos.x > (8 - scaleplus_ex) ) {
				pos = new Vector3( (8 - scaleplus_ex), 0, pos.z );
			}
			if( pos.z < (-4.6f + scaleplus_ex) ) {
				pos = new Vector3( pos.x, 0, (-4.6f + scaleplus_ex) );
			}
			if( pos.z > (4.6f - scaleplus_ex) ) {
				pos = new Vector3( pos.x, 0, (4.6f - scaleplus_ex) );
			}
		}

		if( CheckPlayerColl( pos, player_l_1, 0.0f + 0.77f ) == true ){return false;}
		if( CheckPlayerColl( pos, player_l_2, 0.0f + 0.77f ) == true ){return false;}
		if( CheckPlayerColl( pos, player_l_3, 0.0f + 0.77f ) == true ){return false;}
		if( CheckPlayerColl( pos, player_l_4, 0.0f + 0.77f ) == true ){return false;}
		if( CheckPlayerColl( pos, player_l_5, 0.0f + 0.77f ) == true ){return false;}
		if( CheckPlayerColl( pos, player_r_1, 0.0f + 0.77f ) == true ){return false;}
		if( CheckPlayerColl( pos, player_r_2, 0.0f + 0.77f ) == true ){return false;}
		if( CheckPlayerColl( pos, player_r_3, 0.0f + 0.77f ) == true ){return false;}
		if( CheckPlayerColl( pos, player_r_4, 0.0f + 0.77f ) == true ){return false;}
		if( CheckPlayerColl( pos, player_r_5, 0.0f + 0.77f ) == true ){return false;}

		go.transform.position = pos;
		return true;
	}

	/// <summary>
	/// Uses full 3D distance, and a distance exactly equal to dist counts as touching.
	/// </summary>
	bool CheckPlayerColl( Vector3 pos, GameObject go, float dist ) {
		if( Vector3.Distance( pos, go.transform.position ) <= dist ) {
			return true;
		}
		return false;
	}
}
