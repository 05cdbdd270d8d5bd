/*
 * A pool of ground decorations. Each spawn is shifted by a random Y taken from the original's
 * GroundDecorationElement. Each spawn also moves a running next-spawn X forward by a random
 * spacing plus 0.1.
 */
using UnityEngine;

public class GroundDecorationPool : ObjectPool
{
    public float NextSpawnPositionX;
    public float LastSpawnPositionX;

    GroundDecorationElement decorationElement;

    public GroundDecorationPool(ObjectPoolData poolData, Transform parent) : base(poolData, parent)
    {
        decorationElement = poolData.OriginalObject.GetComponent<GroundDecorationElement>();
    }

    public GroundDecorationPool(GameObject originalObject, Transform parent, int maxObjects, bool dynamic) : base(originalObject, parent, maxObjects, dynamic)
    {
        decorationElement = originalObject.GetComponent<GroundDecorationElement>();
    }

    public GameObject SpawnDecoration(Vector2 position, float angle)
    {
        position.y += decorationElement.YPosition.Random;
        // The next X advances from its own previous value, not from position.x. LastSpawnPositionX
        // records where the decoration was actually placed.
        NextSpawnPositionX = NextSpawnPositionX + decorationElement.DistanceBetween.Random + .1f;
        LastSpawnPositionX = position.x;

        return Spawn(position, Quaternion.Euler(0, 0, angle));
    }

    /// <summary>
    /// This method hides the base Destroy with new rather than overriding it. A call through an
    /// ObjectPool reference runs only the base version and leaves decorationElement set.
    /// </summary>
    public new void Destroy()
    {
        base.Destroy();
        decorationElement = null;
    }
}
