using UnityEngine;

public class Waiting_rotate : MonoBehaviour
{
	public float speed;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Speed is degrees per frame, so the spin rate follows the frame rate.
		transform.Rotate(Vector3.forward * speed);
	}
}
