using UnityEngine;

/// <summary>
/// Short effect shown on the tank when a power-up runs out; it removes itself after its lifetime.
/// </summary>
public class PowerUpEndAnimation : MonoBehaviour
{
    public float lifetime = 1f;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }
}
