/*
 * On Awake, builds one ObjectPool for each configured entry, keyed by its Name and parented to
 * InitialParent. The Spawn methods then hand out objects from a pool chosen by that name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : Singleton<ObjectPoolManager>
{
    public List<ObjectPoolData> PoolDataList;
    public Transform InitialParent;

    Dictionary<string, ObjectPool> pools;

    public override void Awake()
    {
        base.Awake();

        pools = new Dictionary<string, ObjectPool>();

        foreach (var poolData in PoolDataList)
        {
            // Dictionary.Add throws on a repeated key, so every entry needs a distinct Name.
            pools.Add(poolData.Name, new ObjectPool(poolData, InitialParent));
        }
    }

    public GameObject Spawn(string name)
    {
        // A name with no pool throws KeyNotFoundException from the dictionary indexer.
        return pools[name].Spawn();
    }

    public GameObject Spawn(string name , Vector3 position, Quaternion rotation, Transform parent)
    {
        return pools[name].Spawn(position, rotation, parent, false);
    }
}
