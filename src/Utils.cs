using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers for angles, lists, index wrapping and sprite alpha.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Signed angle in degrees from one direction to another, counter-clockwise positive. For
    /// example, from up to a ground normal leaning right gives a negative angle, the z rotation
    /// that stands an object on that ground.
    /// </summary>
    public static float AngleBetween(Vector2 from, Vector2 to)
    {
        return Mathf.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The last element; the list must not be empty. Callable as Utils.Last(list) or list.Last().
    /// </summary>
    public static T Last<T>(this List<T> list)
    {
        return list[list.Count - 1];
    }

    /// <summary>
    /// A random element; the list must not be empty.
    /// </summary>
    public static T PickRandom<T>(List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Wraps value into min..max, both ends included: Wrap(3, 0, 2) is 0 and Wrap(-1, 0, 2) is 2.
    /// A range with max below min gives min.
    /// </summary>
    public static int Wrap(int value, int min, int max)
    {
        int count = max - min + 1;
        if (count <= 0)
        {
            return min;
        }

        return min + ((value - min) % count + count) % count;
    }

    /// <summary>
    /// Sets the sprite's alpha and keeps its colour.
    /// </summary>
    public static void alpha(SpriteRenderer sr, float a)
    {
        Color color = sr.color;
        color.a = a;
        sr.color = color;
    }
}
