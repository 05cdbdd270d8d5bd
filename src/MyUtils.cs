using UnityEngine;
using System;

static class MyUtils
{
    /// <summary>
    /// Rotates point about pivot by the Euler angles in degrees.
    /// </summary>
    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        // move the point 'down' the distance that our pivot is away from our object's position
        var dir = point - pivot;

        // rotate the direction vector on the angle
        dir = Quaternion.Euler(angles) * dir;

        // move point back relative to the pivot
        point = dir + pivot;

        // return the rotated point
        return point;
    }

    public static string DateToString(DateTime dateTime)
    {
        // There are no separators or padding, so 1/11/2020 and 11/1/2020 both give "1112020".
        return dateTime.Day.ToString() + dateTime.Month.ToString() + dateTime.Year.ToString();
    }
}
