using UnityEngine;

public class CameraControllerTouchCalculator
{
    private const float minDistanceInCentimeters = 0.2f;
    private const float inchesToCentimeters = 2.54f;

    /// <summary>
    /// Calculates and gets the screen pixel per cm.
    /// </summary>
    /// <value>The screen pixels per cm.</value>
    private static float ScreenPixelsPerCm
    {
        // Used when Screen.dpi reports 0. At 160 dpi one cm is about 63 pixels, so the 0.2 cm
        // threshold is about 12.6 pixels.
        get
        {
            //the default defined by the unity api
            float dpiToUse = 72.0f;

            //iPhone 4 (293 PPI, hdpi), Nexus S (233 PPI, mdpi) and Nokia N9 (220 PPI, mdpi) 
            dpiToUse = 160.0f;

            //Return the screen dpi if it is defined, else use the own defined dpi
            return Screen.dpi != 0 ? Screen.dpi / inchesToCentimeters : dpiToUse / inchesToCentimeters;
        }
    }

    private static float ScreenDistanceToCm(float screenDistance)
    {
        return screenDistance / ScreenPixelsPerCm;
    }

    public static bool AssertMinTouchDistance(float touchDistance)
    {
        return minDistanceInCentimeters <= ScreenDistanceToCm(touchDistance);
    }

    public static CameraControllerDirection GetTouchDirection(Vector2 startTouchPosition, Vector2 lastTouchPosition)
    {
        Vector2 swipeDir = lastTouchPosition - startTouchPosition;
        swipeDir.Normalize();
        // Angle in degrees, moved to 0 to 360 and then mirrored. On screen y points up, so an
        // upward swipe comes out near 270.
        float angle = Mathf.Atan2(swipeDir.y, swipeDir.x)*180f/Mathf.PI;
        if (angle < 0f)
        {
            angle = 360f + angle;
        }
        // After mirroring, 270 is an upward finger movement and 90 a downward one.
        angle = 360f - angle;
        return GetDirection(angle);
    }

    /// <summary>
    /// Vertical bands are ±30 degrees and left is ±60 degrees; everything else, including a zero
    /// swipe, counts as Right.
    /// </summary>
    private static CameraControllerDirection GetDirection(float swipeAngle)
    {
        CameraControllerDirection result = CameraControllerDirection.Right;
        const float refAngleUp = 90.0f;
        const float refAngleLeft = 180.0f;
        const float refAngleDown = 270.0f;
        const float deltaWith = 30.0f;
        const float deltaWithHori = 90.0f - deltaWith;

        if (IsAngleInRange(swipeAngle, refAngleDown, deltaWith))
        {
            // The swipe maps to the direction the camera moves: a swipe near 270 gives Up.
            result = CameraControllerDirection.Up;
        }
        else if (IsAngleInRange(swipeAngle, refAngleUp, deltaWith))
        {
            result = CameraControllerDirection.Down;
        }
        else if (IsAngleInRange(swipeAngle, refAngleLeft, deltaWithHori))
        {
            result = CameraControllerDirection.Left;
        }

        //rest is already defined as default

        return result;
    }

    private static bool IsAngleInRange(float angle, float referenceAngle, float delta)
    {
        return angle >= referenceAngle - delta && angle <= referenceAngle + delta;
    }


}
