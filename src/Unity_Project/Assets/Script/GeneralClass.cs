/*
 * Turns eight hex digits into a Unity Color, two per channel divided by 255, so "80" gives
 * 128/255; fewer than eight characters throw.
 */
using UnityEngine;

public static class GeneralClass
{
    //"RRGGBBAA" to a color
    public static Color HexToColor(string hex)
    {
        float[] value = new float[4];
        for (int i = 0; i < 4; i++)
        {
            value[i] = System.Convert.ToInt32(hex.Substring(i * 2, 2), 16) / 255f;
        }
        return new Color(value[0], value[1], value[2], value[3]);
    }
}
