/*
 * Makes a set number of inactive copies of a prefab under a parent. Spawn hands one out by
 * reactivating the first inactive copy, searching round-robin from the index last handed out. When
 * every copy is active, a dynamic pool instantiates and keeps a new one, and a non-dynamic pool
 * returns null. An object returns to the pool just by being deactivated. ObjectPoolData holds the
 * serialized settings read by the first constructor.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPoolData
{
    public string Name;
    public GameObject OriginalObject;
    public int MaxObjects = 5;
    public bool Dynamic = true;
}

public class ObjectPool
{
    public GameObject OriginalObject { get; private set; }
    public int CurrentIndex { get; private set; }
    public int Max { get; private set; }
    public bool Dynamic { get; private set; }
    public Transform Parent { get; private set; }

    List<GameObject> pool;

    public ObjectPool(ObjectPoolData poolData, Transform parent)
    {
        OriginalObject = poolData.OriginalObject;
        Max = poolData.MaxObjects;
        Dynamic = poolData.Dynamic;
        Parent = parent;

        Initialize();
    }

    public ObjectPool(GameObject originalObject, Transform parent, int maxObjects, bool dynamic)
    {
        OriginalObject = originalObject;
        Max = maxObjects;
        Dynamic = dynamic;
        Parent = parent;

        Initialize();
    }

    /// <summary>
    /// Each copy is deactivated right after creation, so Spawn treats it as free.
    /// </summary>
    private void Initialize()
    {
        pool = new List<GameObject>();

        for (int i = 0; i < Max; i++)
        {
            GameObject go = Object.Instantiate(OriginalObject, Parent);
            go.SetActive(false);
            pool.Add(go);
        }
    }

    public GameObject Spawn()
    {
        return Spawn(OriginalObject.transform.position, OriginalObject.transform.rotation, Parent, false);
    }

    public GameObject Spawn(Vector3 position)
    {
        return Spawn(position, OriginalObject.transform.rotation, Parent, false);
    }

    public GameObject Spawn(Vector3 position, Quaternion rotation, bool prepareEnemy = false)
    {
        return Spawn(position, rotation, Parent, prepareEnemy);
    }

    public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent, bool prepareEnemy = false)
    {
        int i = 0;
        int count = pool.Count;

        for (int j = 0; j < count; j++)
        {
            // The search starts at the last handed-out index and wraps: with 5 objects and
            // CurrentIndex 3 it checks 3, 4, 0, 1, 2.
            i = (j + CurrentIndex) % count;
            // The check uses activeInHierarchy, so an object under an inactive parent also counts
            // as free.
            if (!pool[i].activeInHierarchy)
            {
                GameObject go = pool[i];
                CurrentIndex = i;
                go.transform.position = position;
                go.transform.rotation = rotation;
                go.transform.parent = parent;
                go.SetActive(true);
                return pool[i];
            }
        }

        //If allowed dynamically create a new object in the pool
        if (Dynamic)
        {
            // Max only sets the starting size. A dynamic pool adds every extra object to the list,
            // so later searches can reuse it.
            GameObject item = Object.Instantiate(OriginalObject, position, rotation, parent);
            pool.Add(item);
            return item;
        }

        //Otherwise return null
        return null;
    }

    public void Destroy()
    {
        foreach (GameObject go in pool)
        {
            Object.Destroy(go);
        }
    }
}
