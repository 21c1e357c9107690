/*
 * Scrolls its transform by finger drag and then springs it onto a grid of pages. During a drag the
 * position follows the total finger move from origin, softened past the ranges by ClampSmoothly;
 * on release the last frame's move becomes a velocity and origin is projected half a second ahead.
 * While not dragging, Update coasts on the damped velocity and pulls each axis toward the page
 * nearest origin, and each frame it reports every subscriber's distance in pages.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollView : MonoBehaviour {
    public delegate void OnScrollDelegate(float t);

    public float maxVel = Mathf.Infinity;
    bool isDragging = false;
    int dragFingerIndex = -1;

    public float springiness = 1000f;
    public float damping = 0.95f;
    public bool lerpToGrid = true;

    public Vector2 yRange;
    public Vector2 xRange;

    private Vector2 targetOffset;
    Vector3 velocity;
    /// <summary>
    /// Goal for the axis being integrated; Update sets it just before each RungeKutta4 call because
    /// springFunc reads it.
    /// </summary>
    float target;
    Vector3 origin;

    public Transform selected;
    public float pageSize;
    public Vector3 dragScale;

    public float screenScale;
    public float screenFixedWidth;

    Dictionary<int, OnScrollDelegate> scrollDelegates;

    void Awake() {
        scrollDelegates = new Dictionary<int, OnScrollDelegate>();
    }

    void Start() {
        // Scales drag pixels to a 2048-high layout: on a 1536-pixel-high screen screenScale is
        // 0.75, so a 150-pixel drag moves 200 units.
        screenScale = Screen.height / 2048f;
        screenFixedWidth = Screen.width / screenScale;
        // Offset of the start position from the page grid, e.g. pageSize 100 and x 230 give 30, so
        // snap targets are 30, 130, 230 and so on.
        targetOffset.x = transform.localPosition.x - pageSize * Mathf.Round(transform.localPosition.x / pageSize);
        targetOffset.y = transform.localPosition.y - pageSize * Mathf.Round(transform.localPosition.y / pageSize);

        origin = transform.localPosition;
    }

    void Update() {
        AlertSubscribers();

        if (!isDragging) {
            velocity *= damping;
            transform.localPosition += Vector3.Scale(velocity, dragScale) * Time.deltaTime;

            Vector3 pos = transform.localPosition;

            // Both axes snap to the nearest page.
            target = pageSize * Mathf.Round(origin.x / pageSize) + targetOffset.x;
            target = Mathf.Clamp(target, xRange.x, xRange.y);
            // With springiness 1000, springFunc gives -1000 times the error minus about 63.2 times
            // the velocity; 2·sqrt(k) is critical damping for unit mass.
            RungeKutta4.Integrate(ref pos.x, ref velocity.x, Time.deltaTime, springFunc);
            
            target = pageSize * Mathf.Round(origin.y / pageSize) + targetOffset.y;
            target = Mathf.Clamp(target, yRange.x, yRange.y);
            RungeKutta4.Integrate(ref pos.y, ref velocity.y, Time.deltaTime, springFunc);
            
            // Only the change scaled by dragScale is applied, so an axis with a zero factor never
            // moves.
            transform.localPosition += Vector3.Scale((pos - transform.localPosition), dragScale);
            
        }


    }

    public void OnDragging(DragGesture gesture) {
        FingerGestures.Finger finger = gesture.Fingers[0];

        if (gesture.Phase == ContinuousGesturePhase.Started) {
            isDragging = true;
            dragFingerIndex = finger.Index;
            origin = transform.localPosition;
        }
        else if (finger.Index == dragFingerIndex) {
            if (gesture.Phase == ContinuousGesturePhase.Updated) {
                Vector3 dragDelta = new Vector3(
                    gesture.TotalMove.x / screenScale,
                    gesture.TotalMove.y / screenScale,
                    0
                );

                Vector3 dragPosition = origin + Vector3.Scale(dragDelta, dragScale);
                dragPosition.x = ClampSmoothly(xRange.x, xRange.y, dragPosition.x);
                dragPosition.y = ClampSmoothly(yRange.x, yRange.y, dragPosition.y);

                transform.localPosition = origin + Vector3.Scale(dragPosition - origin, dragScale);
            }
            else if (gesture.Phase == ContinuousGesturePhase.Ended) {
                isDragging = false;
                OnEndedDrag(gesture);
                dragFingerIndex = -1;
            }
        }
        else {
            isDragging = false;
            OnEndedDrag(gesture);
            dragFingerIndex = -1;
        }
    }

    public void OnEndedDrag(DragGesture gesture) {
        // Velocity comes from the last frame's move only: 20 pixels over 1/60 s gives 1200 per
        // second before the maxVel cap.
        velocity = new Vector3(gesture.DeltaMove.x, gesture.DeltaMove.y, 0);
        velocity /= Time.deltaTime;
        if (velocity.magnitude > maxVel) {
            velocity = velocity.normalized * maxVel;
        }
        // Update snaps to the page nearest this projected origin, so a faster flick carries the
        // view across more pages.
        origin = transform.localPosition + velocity * 0.5f;
    }

    public float springFunc(float pos, float vel) {
        float e = pos - target;
        float springk = springiness;
        float dampk = 2 * Mathf.Sqrt(springiness);
        return (-springk * e) - dampk * vel;
    }

    public void SetX(float xPos) {
        origin = new Vector3(xPos, transform.localPosition.y, transform.localPosition.z);
    }

    public void SetY(float yPos) {
        origin = new Vector3(transform.localPosition.x, yPos, transform.localPosition.z);
    }

    /// <summary>
    /// Inside [min, max] value is returned as is; beyond it the overshoot is cut to a third, e.g.
    /// min 0, pageSize 300, value -150 gives -50, and InverseLerp clamps so the result never passes
    /// min - pageSize/3.
    /// </summary>
    public float ClampSmoothly(float min, float max, float value) {
        float tension = pageSize;
        float returnVal = value;
        if (value < min) {
            float p = Mathf.InverseLerp(min, min - tension, value);
            returnVal = Mathf.Lerp(min, min - tension, p / 3);
        }
        else if (value > max) {
            float p = Mathf.InverseLerp(max, max + tension, value);
            returnVal = Mathf.Lerp(max, max + tension, p / 3);
        }
        return returnVal;
    }

    public void AlertSubscribers() {
        using (var enumerator = scrollDelegates.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                float t;
                int transformPosIndex = enumerator.Current.Key;
                float transformPos = transformPosIndex * pageSize;
                Vector3 scrollPos = transform.localPosition;
                scrollPos.x = targetOffset.x - scrollPos.x;
                scrollPos.y = targetOffset.y - scrollPos.y;

                scrollPos = Vector3.Scale(scrollPos, this.dragScale);
                // Distance in pages between the subscriber's page and the current scroll: page 2
                // with pageSize 100 and a scaled offset length of 150 gives 0.5.
                t = Mathf.Abs(transformPos - scrollPos.magnitude) / pageSize;
                enumerator.Current.Value(t);
            }
        }
    }

    public void SubscribeToScrollingEvent(GameObject obj, OnScrollDelegate listener) {
        Vector2 transformDir = new Vector2(dragScale.x, dragScale.y);
        transformDir.x *= Mathf.Round(obj.transform.localPosition.x / pageSize);
        transformDir.y *= Mathf.Round(obj.transform.localPosition.y / pageSize);
        int pageIndex = Mathf.RoundToInt(transformDir.magnitude);
        // Pages are keyed by index and Dictionary.Add throws on a repeated key, so each page takes
        // one listener; scrollDelegates exists only after Awake.
        scrollDelegates.Add(pageIndex, listener);
    }
}
