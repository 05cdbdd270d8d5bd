using UnityEngine;

/// <summary>
/// One segment of the player's laser beam, drawn by a LineRenderer. PlayerTank shortens the first
/// segment to what it hits each frame; the length grows back here, so the beam reaches out again
/// once the target is gone.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LaserPart : MonoBehaviour
{
    public float maxLength = 30f;
    /// <summary>
    /// Units per second the beam grows back toward maxLength.
    /// </summary>
    public float growSpeed = 60f;

    /// <summary>
    /// Ray length PlayerTank casts this segment with.
    /// </summary>
    [HideInInspector] public float laserLength;
    /// <summary>
    /// What this segment hit and the next one reflects from; null when it hit nothing.
    /// </summary>
    [HideInInspector] public GameObject refletedFrom;

    private LineRenderer lineRenderer;
    private float width;

    void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        width = lineRenderer.widthMultiplier;
        laserLength = maxLength;
    }

    void Update()
    {
        laserLength = Mathf.Min(laserLength + growSpeed * Time.deltaTime, maxLength);
    }

    /// <summary>
    /// Draws the segment from start to end, at most laserLength long, with its width scaled.
    /// </summary>
    public void SetPosition(GameObject hitObject, Vector3 start, Vector3 end, float scale)
    {
        refletedFrom = hitObject;

        // Reflected directions are not unit length, so an end point past laserLength is pulled back.
        if (Vector3.Distance(start, end) > laserLength)
        {
            end = start + (end - start).normalized * laserLength;
        }

        lineRenderer.positionCount = 2;
        lineRenderer.SetPositions(new Vector3[] { start, end });
        lineRenderer.widthMultiplier = width * scale;
        lineRenderer.enabled = true;
    }

    public void Stop()
    {
        lineRenderer.enabled = false;
    }
}
