using UnityEngine;

public class FollowParant_pos : MonoBehaviour {
  public GameObject go;
  public float ypos_gap;

  private Vector3 pos_old;

	// Use this for initialization
	void Start () {
    pos_old = transform.position;
	}

	// Update is called once per frame
	void Update () {
    if (go != null) {
      // Snaps to the target every frame with no smoothing, raised by ypos_gap on the world Y axis.
      transform.position = go.transform.position + new Vector3(0f,ypos_gap,0f);
    }
  }
}
