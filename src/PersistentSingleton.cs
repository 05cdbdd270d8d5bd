/*
 * Registers the first instance of T in Instance and keeps it across scene loads; any later copy
 * destroys its whole GameObject.
 */
using System;
using UnityEngine;

[Obsolete("Use Singleton<T> instead.")]
public class PersistentSingleton : MonoBehaviour { }

public class PersistentSingleton<T> : PersistentSingleton where T : MonoBehaviour {

    public static T Instance { get; private set; }

    public virtual void Awake() {
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }

        Instance = this as T;
        DontDestroyOnLoad(Instance);
    }
}
