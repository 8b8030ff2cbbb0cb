/*
 * Angle helpers that work in degrees, plus an extension that writes seconds as clock text.
 */
using System;

public static class RSMath {

    public static float Cos (float degrees) {
        return (float)Math.Cos(degrees * Math.PI / 180);
    }

    public static float Sin (float degrees) {
        return (float)Math.Sin(degrees * Math.PI / 180);
    }

    public static float GetAngle (float x, float y) {
        // x is passed first, so 0 degrees points along +y; for example, (1, 0) gives 90.
        return (float)(Math.Atan2(x, y) * 180 / Math.PI);
    }

    /// <summary>
    /// Seconds as H:MM:SS, e.g. 3725 gives "1:02:05".
    /// </summary>
    public static string ToTimeLeft (this int seconds) {
        return (seconds / 3600) + ":" + (seconds / 60 % 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }
}
