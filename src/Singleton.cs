/*
 * Registers the first instance of T in Instance; a later copy removes only this component, leaving
 * its GameObject in place, and logs an error.
 */
using System;
using UnityEngine;

[Obsolete("Use Singleton<T> instead.")]
public class Singleton : MonoBehaviour { }

public class Singleton<T> : Singleton where T : MonoBehaviour {

    public static T Instance { get; private set; }

    /// <summary>
    /// Subclasses that override Awake must call base.Awake to be registered.
    /// </summary>
    public virtual void Awake() {
        if (Instance != null) {
            Destroy(this);
            Debug.LogError((this as T).GetType() + ": Instance already exists!");
            return;
        }

        Instance = this as T;
    }
}
