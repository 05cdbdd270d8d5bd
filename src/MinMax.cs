/*
 * Serializable float range; Random draws a value between Min and Max.
 */
using System;
using UnityEngine;

[Serializable]
public struct MinMax {
    public float Min;
    public float Max;

    public float Random {
        get { return UnityEngine.Random.Range(Min, Max); }
    }
}
