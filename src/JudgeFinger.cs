/*
 * Polled once per frame, these static methods turn mouse or first-touch input into a direction: 1
 * for a leftward or upward move, -1 for a rightward or downward one, 0 for none. A horizontal move
 * must exceed 25 pixels, while a vertical one has no minimum. The two BetweenDownAndUp methods
 * compare the release point with the press point and report once, when the press ends.
 * JudueFingerPC and JudueFinger instead compare each frame's position with the previous one while
 * the press lasts, and set isClick for a release within 10 pixels of the press. All four read and
 * write the same static fields.
 */
using UnityEngine;

public class JudgeFinger
{
    /// <summary>
    /// Baseline for the per-frame methods; on the frame a press starts it is set to the press
    /// position, so that frame's delta is zero.
    /// </summary>
    public static Vector3 lastFramePos;

    /// <summary>
    /// True while no press is in progress: cleared when a press starts, set again on release. A
    /// second press start while it is false is ignored.
    /// </summary>
    private static bool startPosFlag = true;

    /// <summary>
    /// Pending direction, which persists across calls until a method returns it and resets it to 0.
    /// </summary>
    private static int backValue = 0;

    private static Vector3 startFingerPos = Vector3.zero;

    private static Vector3 nowFingerPos = Vector3.zero;

    private static float xMoveDistance = 0f;

    private static float yMoveDistance = 0f;

    /// <summary>
    /// Absolute per-frame movement along each axis, written only by JudueFingerPC and JudueFinger.
    /// </summary>
    public static float MoveXDistance = 0f;

    public static float MoveYDistance = 0f;

    /// <summary>
    /// JudueFingerPC holds it true only on the release frame; JudueFinger clears it at the start of
    /// every call.
    /// </summary>
    public static bool isClick = false;

    /// <summary>
    /// Recomputes the start-to-current direction on every frame with a touch, but returns it only
    /// once startPosFlag is true again, on the Ended frame. Example: a drag from x=100 to x=160
    /// with 10 pixels of vertical drift gives 60 &gt; 10, and 60 &gt; 25 rightward, so -1.
    /// </summary>
    public static int JudueFingerBetweenDownAndUp()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began && startPosFlag)
            {
                startFingerPos = Input.GetTouch(0).position;
                startPosFlag = false;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                startPosFlag = true;
            }

            nowFingerPos = Input.GetTouch(0).position;
            xMoveDistance = Mathf.Abs(nowFingerPos.x - startFingerPos.x);
            yMoveDistance = Mathf.Abs(nowFingerPos.y - startFingerPos.y);
            if (xMoveDistance > yMoveDistance)
            {
                if (nowFingerPos.x - startFingerPos.x > 0f && Mathf.Abs(nowFingerPos.x - startFingerPos.x) > 25f)
                {
                    backValue = -1;
                }
                else if (nowFingerPos.x - startFingerPos.x < 0f && Mathf.Abs(nowFingerPos.x - startFingerPos.x) > 25f)
                {
                    backValue = 1;
                }
            }
            else if (nowFingerPos.y - startFingerPos.y > 0f)
            {
                backValue = 1;
            }
            else if (nowFingerPos.y - startFingerPos.y < 0f)
            {
                backValue = -1;
            }
        }

        // While the finger is still down, startPosFlag is false, so a computed direction stays
        // pending in backValue.
        if (backValue == 1 && startPosFlag)
        {
            backValue = 0;
            Debug.Log(yMoveDistance);
            return 1;
        }

        if (backValue == -1 && startPosFlag)
        {
            backValue = 0;
            Debug.Log(yMoveDistance);
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Does nothing on frames without a button press or release. On the release frame it compares
    /// the mouse position with the press position and returns that direction.
    /// </summary>
    public static int JudueFingerPCBetweenDownAndUp()
    {
        bool flag = false;
        if (Input.GetMouseButtonDown(0) && startPosFlag)
        {
            flag = true;
            startFingerPos = Input.mousePosition;
            startPosFlag = false;
        }

        if (Input.GetMouseButtonUp(0))
        {
            flag = true;
            startPosFlag = true;
        }

        // Between press and release, a held mouse is not tracked at all.
        if (!flag)
        {
            return 0;
        }

        nowFingerPos = Input.mousePosition;
        xMoveDistance = Mathf.Abs(nowFingerPos.x - startFingerPos.x);
        yMoveDistance = Mathf.Abs(nowFingerPos.y - startFingerPos.y);
        if (xMoveDistance > yMoveDistance)
        {
            if (nowFingerPos.x - startFingerPos.x > 0f && Mathf.Abs(nowFingerPos.x - startFingerPos.x) > 25f)
            {
                backValue = -1;
            }
            else if (nowFingerPos.x - startFingerPos.x < 0f && Mathf.Abs(nowFingerPos.x - startFingerPos.x) > 25f)
            {
                backValue = 1;
            }
        }
        else if (nowFingerPos.y - startFingerPos.y > 0f)
        {
            backValue = 1;
        }
        else if (nowFingerPos.y - startFingerPos.y < 0f)
        {
            backValue = -1;
        }

        if (backValue == 1 && startPosFlag)
        {
            backValue = 0;
            Debug.Log(yMoveDistance);
            return 1;
        }

        if (backValue == -1 && startPosFlag)
        {
            backValue = 0;
            Debug.Log(yMoveDistance);
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Reports the direction of each frame's drag while the left button is held. Example: a move
    /// from (200,300) to (170,305) gives 30 &gt; 5, and a 30-pixel leftward shift, so 1.
    /// </summary>
    public static int JudueFingerPC()
    {
        // nowFingerPos is written only while dragging, so it holds the previous dragged position.
        lastFramePos = nowFingerPos;
        if (Input.GetMouseButtonDown(0) && startPosFlag)
        {
            lastFramePos = Input.mousePosition;
            startFingerPos = Input.mousePosition;
            startPosFlag = false;
        }

        // Any frame without a release clears isClick, so it is true for exactly one frame.
        if (Input.GetMouseButtonUp(0))
        {
            startPosFlag = true;
            if (Mathf.Abs(startFingerPos.x - Input.mousePosition.x) < 10f)
            {
                if (Mathf.Abs(startFingerPos.y - Input.mousePosition.y) < 10f)
                {
                    isClick = true;
                }
            }
        }
        else
        {
            isClick = false;
        }

        // On the release frame startPosFlag has just turned true, so no direction is reported
        // then.
        if(!Input.GetMouseButton(0) || startPosFlag)
        {
            return 0;
        }

        nowFingerPos = Input.mousePosition;
        MoveXDistance = Mathf.Abs(nowFingerPos.x - lastFramePos.x);
        MoveYDistance = Mathf.Abs(nowFingerPos.y - lastFramePos.y);
        if (MoveXDistance > MoveYDistance)
        {
            if (nowFingerPos.x - lastFramePos.x > 0f && Mathf.Abs(nowFingerPos.x - lastFramePos.x) > 25f)
            {
                backValue = -1;
            }
            else if (nowFingerPos.x - lastFramePos.x < 0f && Mathf.Abs(nowFingerPos.x - lastFramePos.x) > 25f)
            {
                backValue = 1;
            }
        }
        else if (nowFingerPos.y - lastFramePos.y > 0f)
        {
            backValue = 1;
        }
        else if (nowFingerPos.y - lastFramePos.y < 0f)
        {
            backValue = -1;
        }

        if (backValue == 1)
        {
            backValue = 0;
            return 1;
        }

        if (backValue == -1)
        {
            backValue = 0;
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Touch counterpart of JudueFingerPC. It also evaluates the Began and Ended frames, and on
    /// Began the delta from the reset baseline is zero.
    /// </summary>
    public static int JudueFinger()
    {
        isClick = false;
        if (Input.touchCount > 0)
        {
            lastFramePos = nowFingerPos;
            if (Input.GetTouch(0).phase == TouchPhase.Began && startPosFlag)
            {
                lastFramePos = Input.GetTouch(0).position;
                startFingerPos = Input.GetTouch(0).position;
                startPosFlag = false;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                startPosFlag = true;
                if (Mathf.Abs(startFingerPos.x - Input.GetTouch(0).position.x) < 10f)
                {
                    if (Mathf.Abs(startFingerPos.y - Input.GetTouch(0).position.y) < 10f)
                    {
                        isClick = true;
                    }
                }
            }

            nowFingerPos = Input.GetTouch(0).position;
            MoveXDistance = Mathf.Abs(nowFingerPos.x - lastFramePos.x);
            MoveYDistance = Mathf.Abs(nowFingerPos.y - lastFramePos.y);
            if (MoveXDistance > MoveYDistance)
            {
                if (nowFingerPos.x - lastFramePos.x > 0f && Mathf.Abs(nowFingerPos.x - lastFramePos.x) > 25f)
                {
                    backValue = -1;
                }
                else if (nowFingerPos.x - lastFramePos.x < 0f && Mathf.Abs(nowFingerPos.x - lastFramePos.x) > 25f)
                {
                    backValue = 1;
                }
            }
            else if (nowFingerPos.y - lastFramePos.y > 0f)
            {
                backValue = 1;
            }
            else if (nowFingerPos.y - lastFramePos.y < 0f)
            {
                backValue = -1;
            }

            if (backValue == 1)
            {
                backValue = 0;
                Debug.Log(yMoveDistance);
                return 1;
            }

            if (backValue == -1)
            {
                backValue = 0;
                Debug.Log(yMoveDistance);
                return -1;
            }
        }

        return 0;
    }
}
