/*
 * Wraps a MultiObjectProgress so the map can set a road's fill fraction and read the position of
 * its current dot.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MultiObjectProgress))]
public class MapRoad : MonoBehaviour
{
	public int CheckpointIndex;

	private MultiObjectProgress progressObject;

	void Awake()
	{
		progressObject = GetComponent<MultiObjectProgress>();
	}

	public void SetProgress(float progress)
	{
		// Fetches the component here as well, in case MapPanel calls this before this object's
		// Awake has run.
		if (progressObject == null)
		{
			progressObject = GetComponent<MultiObjectProgress>();
		}
		progressObject.SetProgress(progress);
	}

	public Vector2 GetCurrentDotPosition()
	{
		var currentObject = progressObject.GetCurrentObject();
		// Adds the dot's local position to its parent's, which gives a position in the parent's
		// parent's space.
		return currentObject.transform.localPosition + currentObject.transform.parent.localPosition;
	}
}
