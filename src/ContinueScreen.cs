/*
 * Revive prompt shown when the player would die. It nearly freezes time, locks input and counts
 * down in real seconds, and it kills the player if no choice is made. Reviving hides the screen
 * and plays a rewarded ad. A finished ad revives the player and resumes after a delay, while any
 * other result shows an error and takes the cancel path. Cancel restores time scale and input,
 * kills the player and hides the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ContinueScreen : UIScreen
{
    public Text Countdown;
    public NGTextReplacer ReviveInfoText;

    public float countdownDuration = 10.0f;

    private float timer;
    private float timerStart;
    private bool reviveTriggered = false;

    /// <summary>
    /// Waits in real time because the time scale is 0.01 or 0. With the default of 10, the display
    /// shows 10 down to 0, one number per second, and the loop ends when timer reaches -1, about 11
    /// seconds in.
    /// </summary>
    IEnumerator UpdateTimer()
    {
        do
        {
            Countdown.text = Mathf.FloorToInt(timer).ToString();
            yield return new WaitForSecondsRealtime(1);
        } while ((timer -= 1) >= 0);
        // Once revive was pressed, the countdown must not also cancel, because cancelling kills
        // the player.
        if (reviveTriggered)
            yield break;

        OnButton_Cancel();
    }

    public override void Show()
    {
        if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1 < LevelManager.Checkpoints.Count)
        {
            var nextCheckpointDistance = LevelManager.Checkpoints[PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex + 1].Distance;
            // Example: with the next checkpoint at 500 and a current distance of 432.6, the text
            // shows "67" remaining.
            ReviveInfoText.SetInsertValues(new string[] { (nextCheckpointDistance - PlayerData.currentFloatDistance).ToString("0") });
            ReviveInfoText.gameObject.SetActive(true);
        }
        else
        {
            ReviveInfoText.gameObject.SetActive(false);
        }

        timer = countdownDuration;
        timerStart = Time.realtimeSinceStartup;
        reviveTriggered = false;

        Time.timeScale = 0.01f;
        base.Show();

        StartCoroutine(UpdateTimer());

        //revive modeでinput locked
        InputManager.Lock();
        AudioManager.PlaySound("ui_pause");
        AudioManager.MusicSlowDown(3f);
    }

    public override void Back()
    {
        OnButton_Cancel();
        base.Back();
    }

    public void OnButton_Revive()
    {
        // Time stops completely while the ad plays.
        Time.timeScale = 0f;
        reviveTriggered = true;


        PersistentSingleton<UnityAdsManager>.Instance.ShowAdWhenReady(AdType.Revive, OnResultRecieved, 2f);


        Hide();
        AudioManager.StopAllJingles();
    }

    void OnResultRecieved(ShowResult result, AdType adType, PlacementState state)
    {
        if (result == ShowResult.Finished)
        {
            Revive();
        }
        else if (state == PlacementState.NotAvailable || !Advertisement.isInitialized)
        {
            ScreenManager.GetScreen<ProcessingScreen>().ShowError();
            OnButton_Cancel();
        }
        else
        {
            ScreenManager.GetScreen<ProcessingScreen>().ShowError();
            OnButton_Cancel();
        }

    }

    void Revive()
    {
        ScreenManager.GetScreen<ProcessingScreen>().Kill();
        PersistentSingleton<GameManager>.Instance.Player.Revive();
        PersistentSingleton<GameManager>.Instance.DelayedResume(1.5f);
        AudioManager.StopAllJingles();
        AudioManager.MusicSpeedUpToNormal(1.0f);
    }

    public void OnButton_Cancel()
    {
        // Restores normal speed from either 0.01 or 0.
        Time.timeScale = 1.0f;
        InputManager.Unlock();
        if (PersistentSingleton<GameManager>.Instance.Player != null)
        {
            PersistentSingleton<GameManager>.Instance.Player.Kill();
        }
        Hide();
        AudioManager.MusicSpeedUpToNormal(1.0f);
    }
}
