using UnityEngine;

public class GroundDecorationPool : ObjectPool
{
    public float NextSpawnPositionX;
    public float LastSpawnPositionX;

    GroundDecorationElement backgroundElement;

    public GroundDecorationPool(ObjectPoolData poolData, Transform parent) : base(poolData, parent)
    {
        backgroundElement = poolData.OriginalObject.GetComponent<GroundDecorationElement>();
    }

    public GroundDecorationPool(GameObject originalObject, Transform parent, int maxObjects, bool dynamic) : base(originalObject, parent, maxObjects, dynamic)
    {
        backgroundElement = originalObject.GetComponent<GroundDecorationElement>();
    }

    public GameObject SpawnDecoration(Vector2 position, float angle)
    {
        position.y += backgroundElement.YPosition.Random;
        // The next slot moves forward by a random gap plus 0.1, so spacing never drops to zero.
        NextSpawnPositionX = NextSpawnPositionX + backgroundElement.DistanceBetween.Random + .1f;
        LastSpawnPositionX = position.x;

        return Spawn(position, Quaternion.Euler(0, 0, angle));
    }

    public new void Destroy()
    {
        base.Destroy();
        backgroundElement = null;
    }
}
