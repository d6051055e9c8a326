/*
 * Keeps the movement and dash key bindings as shared static fields, with helpers that fill
 * zero-valued settings with defaults and switch the secondary movement keys between ZQSD and WASD
 * layouts.
 */
using UnityEngine;

public static class Variables {
    public enum MouseInputs {
        MOUSE_LEFT = 0,
        MOUSE_RIGHT = 1
    }

    public static KeyCode up_1 = KeyCode.UpArrow;
    public static KeyCode up_2 = KeyCode.Z;

    public static KeyCode down_1 = KeyCode.DownArrow;
    public static KeyCode down_2 = KeyCode.S;

    public static KeyCode left_1 = KeyCode.LeftArrow;
    public static KeyCode left_2 = KeyCode.Q;

    public static KeyCode right_1 = KeyCode.RightArrow;
    public static KeyCode right_2 = KeyCode.D;
    
    public static KeyCode dash = KeyCode.LeftShift;

    /// <summary>
    /// Zero counts as unset: a zero field takes the value (0 becomes 12), any other value is kept,
    /// and the field's final value is returned.
    /// </summary>
    public static float SetIfNull(ref float f, float value)
    {
        if (f == 0)
        {
            f = value;
        }
        return f;
    }

    public static int SetIfNull(ref int f, int value)
    {
        if (f == 0)
        {
            f = value;
        }
        return f;
    }
    
    /// <summary>
    /// Only the secondary keys change; the arrow-key bindings stay as they are.
    /// </summary>
    public static void SetZQSD() {
        up_2 = KeyCode.Z;
        down_2 = KeyCode.S;
        left_2 = KeyCode.Q;
        right_2 = KeyCode.D;
    }
    
    public static void SetWASD() {
        up_2 = KeyCode.W;
        down_2 = KeyCode.S;
        left_2 = KeyCode.A;
        right_2 = KeyCode.D;
    }
}
