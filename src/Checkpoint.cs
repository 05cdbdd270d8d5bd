/*
 * Checkpoint is an Interactable marker that swaps its default visuals for touched ones when
 * touched and reports its index to GameManager. A finish line then ends the game, while any other
 * checkpoint grants intel, spawns an effect, plays a jingle and shows a popup. SetData must supply
 * CheckpointData before Touch runs, since Touch reads data.Index. FakeTouch changes only the
 * visuals and the finish-line feedback and leaves Touched unset.
 */
using System;
using System.Collections;
using UnityEngine;

public class Checkpoint : Interactable
{
    public GameObject DefaultStateObject;
    public GameObject TouchedStateObject;

    public TextMesh DefaultDistanceTextMesh;
    public TextMesh TouchedDistanceTextMesh;

    public Transform FxSource;

    public bool IsFinishLine;
    private CheckpointData data;

    /// <summary>
    /// Set by FakeTouch so a later real Touch on a finish line skips the shake and popup that
    /// FakeTouch already played.
    /// </summary>
    private bool fakeTouched;

    private const string AREA_COMPLETED_TEXT_ID = "{lbl_ingame_area_completed}";
    private const string CHECKPOINT_REACHED_TEXT_ID = "{lbl_ingame_checkpoint_reached}";

    private string areaCompletedText;
    private string checkpointReachedText;

    private void Awake()
    {

        // These reflect the Touched value present at Awake, and SetData refreshes them if it marks
        // the checkpoint.
        DefaultStateObject.SetActive(!Touched);
        TouchedStateObject.SetActive(Touched);

    }

    private void Start()
    {
        // Localized texts are resolved once here and reused by Touch and FakeTouch.
        areaCompletedText = SheetManager.ReplaceText(AREA_COMPLETED_TEXT_ID, "locsheet");
        checkpointReachedText = SheetManager.ReplaceText(CHECKPOINT_REACHED_TEXT_ID, "locsheet");

    }
    /// <summary>
    /// Rewards and game-state changes run only on the first touch, but the HUD check below runs on
    /// every touch.
    /// </summary>
    public override void Touch()
    {
        if (!Touched)
        {
            DefaultStateObject.SetActive(false);
            TouchedStateObject.SetActive(true);

            if (IsFinishLine && !fakeTouched)
            {
                CameraScript.Shake(0.003f, 0.2f);
                ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(areaCompletedText);
            }

            // The checkpoint index is recorded before FinishGame runs, even on a finish line.
            GameManager.Instance.SetCheckpoint(data.Index);

            if (IsFinishLine)
            {
                GameManager.Instance.FinishGame();
            }
            else
            {

                PlayerData.Instance.AddIntel(data.IntelReward, transform.position);

                Instantiate(EffectsManager.Instance.CheckpointActivateFx, FxSource);
                AudioManager.PlayJingle("checkpoint_reached");
                ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(checkpointReachedText);

            }
            // base.Touch sets Touched, which makes later touches skip the block above.
            base.Touch();
        }

        if (!ScreenManager.GetScreen<HUDScreen>().IsVisible)
        {
            ScreenManager.ShowScreen<HUDScreen>();
        }
    }

    /// <summary>
    /// Because Touched stays false here, a later real Touch still records the checkpoint and gives
    /// its reward.
    /// </summary>
    public void FakeTouch()
    {
        if (!fakeTouched)
        {
            DefaultStateObject.SetActive(false);
            TouchedStateObject.SetActive(true);

            if (IsFinishLine)
            {
                CameraScript.Shake(0.002f, 0.3f);
                ScreenManager.GetScreen<BackgroundPopupScreen>().ShowText(areaCompletedText);

            }
            fakeTouched = true;
        }
    }

    /// <summary>
    /// Spawns ten intel particles 0.025 seconds apart. The integer Random.Range excludes its
    /// maximum, so x offsets run from -2 to 1 and y offsets from 0 to 3.
    /// </summary>
    IEnumerator SpawnIntel()
    {
        for (int i = 0; i < 10; i++)
        {
            Instantiate(ResourcesManager.Instance.IntelParticle).transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-2, 2), UnityEngine.Random.Range(0, 4));
            yield return new WaitForSeconds(0.025f);
        }
    }

    /// <summary>
    /// Rotates each direct child rather than this transform itself.
    /// </summary>
    public void SetAngle(float angle)
    {
        foreach (Transform child in transform)
        {
            child.rotation = Quaternion.Euler(0, 0, angle);
        }
    }

    public void SetData(CheckpointData data)
    {
        this.data = data;

        // The checkpoint matching the player's saved index is marked touched without calling
        // Touch, so it grants no reward again.
        if (data.Index == PlayerData.Instance.CurrentLevelCheckpointIndex)
        {
            Touched = true;
            DefaultStateObject.SetActive(!Touched);
            TouchedStateObject.SetActive(Touched);
        }
    }
}
