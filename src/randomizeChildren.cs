/*
 * Randomly shows or hides each direct child and jitters the shown ones in position, rotation and
 * scale, always starting from the local transforms recorded at Start, so the jitter never builds
 * up. The three original-transform lists line up with sources by index. On the first enable,
 * OnEnable runs before Start while sources is still empty, so Start does the first pass and each
 * later enable re-randomizes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class randomizeChildren : MonoBehaviour {
	[Range(0,100)]
	public int fillRatio = 100; //How full you want to fill, between 0-100
	public Vector3 randomOffset = Vector3.zero; //the random position offset in each axis.
	public float randomRotation = 15.0f; //the random rotation offset in 2D.
	public float randomScale = 0.15f; // the random scale offset
	private List<Transform> sources = new List<Transform>();
	
	List<Vector3> originalTransformPosition = new List<Vector3>();
	List<Quaternion> originalTransformRotation = new List<Quaternion>();
	List<Vector3> originalTransformScale = new List<Vector3>();


    void Start () {
		sources = new List<Transform>();
		foreach (Transform tr in transform)
        {
			sources.Add(tr);
			
			originalTransformPosition.Add(tr.localPosition);
			originalTransformRotation.Add(tr.localRotation);
			originalTransformScale.Add(tr.localScale); 
    	}

		randomizeSubObjects (); 
	}

	void OnEnable()
	{
		randomizeSubObjects(); 
	}

	void randomizeSubObjects()
	{
		for (int i = 0; i < sources.Count; i++)
        {
			// Range(0,100) returns 0 to 99, so fillRatio 100 shows every child, 0 hides all of
			// them and 30 shows about 30%.
			if (UnityEngine.Random.Range(0,100)  >=  fillRatio )
			{ 
				sources[i].gameObject.SetActive(false); 
			}	
			else		
			{
				sources[i].gameObject.SetActive(true); 

				sources[i].localPosition = originalTransformPosition[i]; 
                sources[i].localRotation = originalTransformRotation[i];
				sources[i].localScale = originalTransformScale[i]; 

				// Offsets go only in the positive direction along the child's own axes.
				sources[i].Translate(UnityEngine.Random.Range(0f, randomOffset.x), UnityEngine.Random.Range(0f, randomOffset.y), UnityEngine.Random.Range(0f, randomOffset.z)); 
				sources[i].transform.RotateAround(sources[i].position ,Vector3.forward, UnityEngine.Random.Range(-randomRotation , randomRotation)); 
				// A randomScale of 0.15 gives a factor between 0.85 and 1.15.
				float scaleFactor = 1f - UnityEngine.Random.Range( - randomScale, randomScale);
				sources[i].transform.localScale  = sources[i].localScale * scaleFactor; 
			}
		}
    }
}
