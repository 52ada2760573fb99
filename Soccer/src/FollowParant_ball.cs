/*
 * Puts this object on go's position every frame and spins it in proportion to the CMove direction
 * and speed on go. FollowRotation turns the object toward a direction smoothly.
 */
using UnityEngine;

public class FollowParant_ball : MonoBehaviour {
  public GameObject go;
  private Rigidbody body;

  private Vector3 pos_old;
	
	// Use this for initialization
	void Start () {
    body = go.GetComponent<Rigidbody>();
    pos_old = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
    if (go != null) {
      // go must carry a CMove. Start also reads go, so it must be set before then.
      CMove mine = go.transform.GetComponent<CMove>();
      transform.position = go.transform.position;
      // For example, moveDir (1,0,0) with moveSpeed 2 at 60 fps gives 1 × 2 × (1/60) × 100 ≈ 3.3
      // degrees a frame about x.
      Vector3 dir = mine.moveDir * mine.moveSpeed * Time.deltaTime * 100f;
      
      transform.Rotate(dir);
    }
  }

  private void FollowRotation(Vector3 dir) {
    if (transform.forward != dir) {
      Quaternion wantedRotation = Quaternion.LookRotation(dir);
      transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime * 4f);
    }
  }
}
