/*
 * Floating score text. Show sets the text, position, color and an end time. Update then fades it
 * in, pushes it upward, and destroys it once Time.time reaches the end time.
 */
using UnityEngine;

public class DisplayPoint : MonoBehaviour {
  public UILabel m_text;

  private float fAlpha;
  private float fPos;

  private float fTime_start;
  private float fTime_end;

	// Use this for initialization
	void Start () {

	}

  void Update() {
    if (fAlpha < 1f) {
      fAlpha += 1f * Time.deltaTime;
      Color color = m_text.color;
      color.a = fAlpha;
      m_text.color = color;
    }
    if (fPos <= 3f) {
      // fPos grows by 1 per second and the whole of it is added each frame, so the rise speeds up.
      // At 60 fps the text climbs 1/60, then 2/60 units per frame, and so on, until fPos passes 3
      // after about 3 seconds.
      fPos += 1f * Time.deltaTime;

      Vector3 pos = transform.localPosition;
      pos = pos + new Vector3(0f, fPos, 0f);
      transform.localPosition = pos;
    }

    if (Time.time >= fTime_end) {
      NGUITools.DestroyImmediate(gameObject);
    }
  }

  public void Show(string _prefix, int _point, Vector3 _pos, float _time_sec, Color _color) {
    // A point of -1 shows only the _prefix text.
    if (_point == -1) {
      m_text.text = _prefix;
    }
    else {
      m_text.text = _prefix + _point.ToString();
    }
    transform.localPosition = _pos;

    fPos = 0f;
    fAlpha = 0f;
    Color color = _color;
    // Starts fully transparent. Update raises alpha by 1 per second, so it is opaque after about
    // one second.
    color.a = fAlpha;
    m_text.color = color;

    fTime_start = Time.time;
    fTime_end = Time.time + _time_sec;
  }
}
