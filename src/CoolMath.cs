/*
 * Holds shared numeric constants and a coin flip; int Random.Range excludes 2, so FlipCoin returns
 * true half the time.
 */
using UnityEngine;

public class CoolMath
{
    public static float FZero = 0.0f;
    public static float FOne = 1.0f;
    public static float FTwo = 2.0f;
    public static int Zero = 0;
    public static int One = 1;
    public static int Two = 2;
    public static float Half = 0.5f;

    public static bool FlipCoin()
    {
        return Random.Range(0, 2) == 1; 
    }
}
