/*
 * Detects swipes from the first touch only. On Began, the touch's position is stored; on Ended,
 * the end position is compared with it, and at most one swipe event is raised. A touch that moves
 * less than 100 units on both axes raises nothing.
 */
using UnityEngine;

/// <summary>
/// Raises a swipe when the first touch ends at least MIN_SWIPE_DISTANCE screen units from where
/// it began, in the direction it moved most.
/// </summary>
public class GestureComponent : MonoBehaviour
{
    public delegate void GestureAction();
    public event GestureAction OnSwipeLeft;
    public event GestureAction OnSwipeRight;
    public event GestureAction OnSwipeUp;
    public event GestureAction OnSwipeDown;

    protected const float MIN_SWIPE_DISTANCE = 100f;
    protected Vector2 _touchStart;

    void Update()
    {
        if (Input.touchCount == 0)
        {
            return;
        }

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            _touchStart = touch.position;
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            float dx = touch.position.x - _touchStart.x;
            float dy = touch.position.y - _touchStart.y;
            // For example, dx 80 and dy 120 still pass, because one axis reaches 100.
            if (Mathf.Abs(dx) < MIN_SWIPE_DISTANCE && Mathf.Abs(dy) < MIN_SWIPE_DISTANCE)
            {
                return;
            }

            GestureAction swipe;
            // A tie goes to the horizontal axis, so dx -150 and dy 150 raise OnSwipeLeft.
            if (Mathf.Abs(dx) >= Mathf.Abs(dy))
            {
                swipe = dx > 0 ? OnSwipeRight : OnSwipeLeft;
            }
            else
            {
                swipe = dy > 0 ? OnSwipeUp : OnSwipeDown;
            }

            if (swipe != null) swipe();
        }
    }
}
