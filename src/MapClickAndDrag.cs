/*
 * Drags the map with one finger. While touch 0 is moving and dragging is allowed, the object moves
 * by the touch delta scaled by speed, clamped to a fixed area, and isDragging is raised so other
 * code can tell a drag from a tap.
 */
using UnityEngine;
using MoreMountains.Tools;

public class MapClickAndDrag : Singleton<MapClickAndDrag> {
    public GameObject planeButton;
    public GameObject centerOfScreen;
    public float speed;
    public bool isDragging;
    public float dragProcAmount = 1f;
    public bool isDragAvail;

    Rect centerScreenRect;

    void Start()
    {
        centerScreenRect = new Rect(0, 0, 1000, 1000);
        isDragAvail = true;
    }

	// Update is called once per frame
	void Update () {
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved && isDragAvail == true)
        {
            Vector2 touchDeltaPos = Input.GetTouch(0).deltaPosition;
            Debug.Log("Delta X: " + touchDeltaPos.x);
            Debug.Log("Delta Y: " + touchDeltaPos.y);
            // A move counts only if either axis changes by more than dragProcAmount; with the
            // default of 1, a delta of (0.5, -1.5) passes on y.
            if (touchDeltaPos.x > dragProcAmount || touchDeltaPos.y > dragProcAmount || touchDeltaPos.x < -dragProcAmount || touchDeltaPos.y < -dragProcAmount)
            {
                isDragging = true;
                transform.Translate(touchDeltaPos.x * speed, touchDeltaPos.y * speed, 0f);

                // Clamping after Translate keeps the map within x -79 to -28 and y -16.5 to 12.8,
                // however fast the swipe.
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, -79f, -28f), Mathf.Clamp(transform.position.y, -16.5f, 12.8f), transform.localPosition.z);
            }
           
        } else
        {
            // isDragging is cleared only when touch 0 is not moving or dragging is off; a small
            // move below the threshold keeps its earlier value.
            isDragging = false;
        }
	}
}
