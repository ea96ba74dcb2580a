/*
 * Treats the screen as small when its pixel width, divided by the reported dpi and converted to
 * centimetres, is under 20.
 */
using UnityEngine;

public class ScreenSizeChecker : MonoBehaviour
{

    public static bool isSmallScreen()
    {
        float dpi = Screen.dpi;

        float widthInInch = Screen.width / dpi;

        float diagonalInCM = widthInInch * 2.54f;

        if (diagonalInCM < 20)
            return true;
        else
            return false;
    }
}
