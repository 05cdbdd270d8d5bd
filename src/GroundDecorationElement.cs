/*
 * On each enable, rescales the object by a random factor from Scale, applied to its scale at
 * Awake, and sets a random Z rotation from Rotation.
 */
using System;
using UnityEngine;

public class GroundDecorationElement : MonoBehaviour {
	
	public MinMax YPosition;
	public MinMax Scale = new MinMax() { Min = 1f, Max = 1f };
	public MinMax Rotation;
	public MinMax DistanceBetween;

	private Vector3 originalScale = Vector3.one;

	void Awake() {
		originalScale = transform.localScale;
	}

	void OnEnable() {
		transform.localScale = originalScale * Scale.Random;
		gameObject.transform.rotation = Quaternion.Euler(0, 0, Rotation.Random);
	}
}
