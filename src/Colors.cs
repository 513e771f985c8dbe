/*
 * Holds one shared opaque light gray, 189 on each channel, as a static Color.
 */
using UnityEngine;

public class Colors
{
    public static Color gray = new Color32(189, 189, 189, 255);
}
