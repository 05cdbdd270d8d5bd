/*
 * Queues streak messages and shows them one at a time above the player, each with its animation
 * trigger and a sound. At most one message leaves the queue per frame, and only if 0.1 seconds
 * have passed since the last one and a player exists; otherwise messages wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StreakScreen : UIScreen
{
    public GameObject streak;
    public float offsetY = 2;
    private float lastStreakTime = 0;
    private Queue<string> queue;

    void Start()
    {
        queue = new Queue<string>();
    }

    void Update()
    {
        // Three messages queued together appear about 0.1 seconds apart, taking roughly 0.2
        // seconds from the first to the third.
        if (Time.time - lastStreakTime > 0.1f && PersistentSingleton<GameManager>.Instance.Player && queue.Count > 0)
        {
            string message = queue.Dequeue();
            var pos = PersistentSingleton<GameManager>.Instance.Player.transform.position;
            pos.y += offsetY;
            // The popup goes under this screen's parent rather than the screen itself.
            var newGo = Instantiate(streak, pos, Quaternion.Euler(Vector3.zero), transform.parent);
            newGo.GetComponentInChildren<UnityEngine.UI.Text>().text = message;
            newGo.GetComponentInChildren<Animator>().SetTrigger("ShowStreak");
            lastStreakTime = Time.time;

            AudioManager.PlaySound("kill_streak_bonus", false);
        }
    }

    public void DisplayStreak(string message)
    {
        queue.Enqueue(message);
    }
}
