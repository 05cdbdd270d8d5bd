/*
 * Shows a frame-rate label that refreshes every updateInterval seconds of unscaled time, coloured
 * red below 10, yellow below 30, and green otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIFPSCounter : MonoBehaviour
{
    public float updateInterval = 0.5F;
    private float accum;
    private int frames;
    private float timeleft;
    Text label;

    private void Awake()
    {
    }

    // Use this for initialization
    private void Start()
    {
        label = GetComponent<Text>();
        timeleft = updateInterval;
    }

    // Update is called once per frame
    private void Update()
    {
        timeleft -= Time.unscaledDeltaTime;
        // Averages each frame's instantaneous rate; frames at 50 and 25 ms give (20 + 40) / 2 =
        // 30.
        accum += 1 / Time.unscaledDeltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            label.text = "FPS: " + fps.ToString("#.0");
            if (fps < 10) label.color = Color.red;
            else if (fps < 30) label.color = Color.yellow;
            else label.color = Color.green;
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
