/*
 * Keeps its GameObject alive across scene loads; Start and Update do nothing.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start () {
		
	}
	
	void Update () {
		
	}
}
