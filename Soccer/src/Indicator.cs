/*
 * Draws an aiming indicator on the ground plane. While bControl is true it tracks a drag of the
 * mouse or first touch, and during the drag it turns and stretches itself toward the dummy from
 * the pointer's world position. SetDisplay_target turns control off; from then on Update eases the
 * size and heading toward the given target. Close zeroes the state and hides the object.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
    /// <summary>
    /// Compared with sqrMagnitude, so the pointer must move more than √5 ≈ 2.24 pixels between
    /// checks to count as a drag.
    /// </summary>
    private const float dragAccuracy = 5.0f;

    public GameObject dummy;

    public float distance;
    public float distance_max = 5.0f;
    public Vector3 directon = Vector3.zero;

    public float distance_target;
    public Vector3 directon_target = Vector3.zero;

    private float start_time;

    public bool bControl = true;

    Vector2 startPos, deltaPos, nowPos;
    bool isDragged = false;

    // Use this for initialization
    void Start()
    {
        distance_max = 5.0f;
        distance = 0f;
        distance_target = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (bControl)
        {
            CheckMouseDrag();

            if (isDragged == true)
            {
                Vector3 pos = CGame.Instance.GetScreenPosition();
                // Flattening y makes the distance below a measure on the ground plane only.
                pos.y = 0;

                SetDisplay(pos);
            }
        }
        else
        {
            SetDisplay_other();
        }
    }

    public void SetPosition(GameObject go)
    {
        Vector3 pos = go.transform.position;
        pos.y = 0;

        transform.position = pos;
    }

    public void SetDummyPosition(Vector3 pos)
    {
        pos.y = 0;

        dummy.transform.position = pos;
    }

    void SetDisplay(Vector3 screenpos)
    {
        Vector3 thepos = dummy.transform.position;
        thepos.y = 0;

        directon = dummy.transform.position - screenpos;
        // Doubled and capped: dummy at (0,0,0) and pointer at (1,0,1) give √2 × 2 ≈ 2.83; pointer
        // at (3,0,0) gives 6, which is cut to 5.
        float dist = Vector3.Distance(thepos, screenpos) * 2.0f;
        if (dist > distance_max)
        {
            dist = distance_max;
        }
        distance = dist;

        // scale
        transform.localScale = new Vector3(distance, 0.1f, distance);

        // orientaion
        transform.forward = directon;
    }

    void CheckMouseDrag()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }

        if (Input.GetMouseButton(0) == true)
        {
            // Uses the mouse position when there are no touches, otherwise the first touch.
            if (Input.touchCount == 0)
                nowPos = Input.mousePosition;
            else
                nowPos = Input.GetTouch(0).position;

            if (Input.GetMouseButtonDown(0) == true)
            {
                startPos = nowPos;
            }

            deltaPos = startPos - nowPos;
            if (deltaPos.sqrMagnitude > dragAccuracy)
            {
                // startPos moves to the current point each time the threshold is passed, so the
                // delta is measured from the last step, not from the press.
                startPos = nowPos;
                isDragged = true;
            }
        }

        if (Input.GetMouseButtonUp(0) == true)
        {
            if (isDragged == false)
            {
            }

            isDragged = false;

            startPos = nowPos;

            // Clears the values but not the scale, so the indicator keeps its last size until the
            // next drag, a target display or Close.
            distance = 0f;
            distance_target = 0f;
        }
    }

    public void Close()
    {
        isDragged = false;
        distance = 0f;
        distance_target = 0f;

        // Zero scale makes the object draw as nothing even before it is deactivated.
        gameObject.transform.localScale = Vector3.zero;

        gameObject.SetActive(false);
    }

    public void SetDisplay_target( float _dist , Vector3 _direc )
    {
        distance_target = _dist;
        directon_target = _direc;

        start_time = Time.time;

        // From here on Update calls SetDisplay_other; nothing in this class sets bControl back to
        // true.
        bControl = false;
    }

    public void SetDisplay_other()
    {
        // alpha reaches 1 half a second after SetDisplay_target. Each frame lerps from the current
        // value, so at 0.25 s (alpha 0.5) the distance covers half of what remains; it closes in
        // faster than a straight line and equals the target from 0.5 s on.
        float alpha = (Time.time - start_time) * 2.0f;
        
       distance = Mathf.Lerp(distance, distance_target, Mathf.Clamp01(alpha));
       directon = Vector3.Lerp(transform.forward, directon_target, Mathf.Clamp01(alpha));

        // scale
        transform.localScale = new Vector3(distance, 0.1f, distance);

        // orientaion
        if (directon != Vector3.zero)
        {
            // Runs only for a non-zero direction, so a zero result keeps the last heading.
            transform.forward = directon;
        }
    }
}
