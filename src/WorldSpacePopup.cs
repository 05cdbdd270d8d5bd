/*
 * Shows floating text with a sprite that rises 4 units while fading out over one second, then
 * deactivates itself; OnEnable resets the timer so the object can be reused.
 */
using TMPro;
using UnityEngine;

public class WorldSpacePopup : MonoBehaviour {
    public TextMeshPro TextMesh;
    public SpriteRenderer SpriteRenderer;

    private Vector3 pos;
    private float startHeight;
    private Color color;

    private float yDistance = 4f;
    private float timer;

    void OnEnable()
    {
        timer = 0;
    }

    public void Initialize(Vector3 position, string text)
    {
        transform.position = position;
        TextMesh.text = text;
        pos = transform.position;
        startHeight = pos.y;
    }

    void Update()
    {
        timer += Time.deltaTime;
        pos.y = Mathf.SmoothStep(startHeight, startHeight + yDistance, timer);
        transform.position = pos;

        color = TextMesh.color;
        // SmoothStep from 2 to 0 stays at or above 1 until the halfway point, so the popup is
        // fully opaque for 0.5 s and fades over the rest.
        color.a = Mathf.Clamp01(Mathf.SmoothStep(2, 0, timer));
        if (color.a != TextMesh.color.a) {
            TextMesh.color = color;
        }

        Utils.alpha(SpriteRenderer, color.a);

        if (timer >= 1) {
            gameObject.SetActive(false);
        }
    }
}
