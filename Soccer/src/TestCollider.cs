/*
 * On a left click, the object named "player_r" gets a velocity of five times the vector from the
 * screen point (flattened to y=0) to itself; from (2,0,3) with point (1,0,1), that is (5,0,10).
 */
using UnityEngine;

public class TestCollider : MonoBehaviour
{
	private float pushPower = 5f;

	void Start()
	{
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			if (gameObject.name.Equals("player_r"))
			{
				Vector3 pos = CGame.Instance.GetScreenPosition();
				pos.y = 0f;

				Vector3 dir = gameObject.transform.position - pos;
				
				Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
				rigidbody.velocity = dir * pushPower;
			}
		}
	}
}
