/*
 * Gathers the particle systems under this object at Start, makes them non-looping and play on
 * awake, and replays all of them each time Z is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; 

public class ms_fx_luncher : MonoBehaviour {

    List<ParticleSystem> allFXEmitters; 

    void Start ()
    {
        allFXEmitters = new List<ParticleSystem>(); 
        // Only systems on GameObjects active at Start are found, as GetComponentsInChildren skips
        // inactive ones by default.
        allFXEmitters.AddRange(GetComponentsInChildren<ParticleSystem>());

        foreach (ParticleSystem fx in allFXEmitters)
        {         
            fx.gameObject.SetActive(true);
            var main = fx.main;
            main.loop = false;
            main.playOnAwake = true;
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.Z))
        {          
            foreach (ParticleSystem fx in allFXEmitters)
            {
                fx.Play();            
            }          
        }  
	}
}
