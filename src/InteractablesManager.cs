/*
 * Spawns checkpoint and finish-line objects ahead of the player in STORY mode. A queue of the
 * remaining checkpoints is built from the saved checkpoint index, and Initialize spawns the resume
 * checkpoint from it. Each frame, Update tries to spawn the first queued checkpoint that lies 15
 * to 30 units ahead of the current distance, and drops it from the queue only if placement
 * succeeded. Placement casts two rays down onto the GROUND layer to find the position and angle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class InteractablesManager : Singleton<InteractablesManager>
{
    List<CheckpointData> checkpointQueue;

    public override void Awake()
    {
        base.Awake();
    }

    private void CreateCheckpointQueue()
    {
        // The queue is built only if it does not exist yet; a later call keeps the existing queue.
        if (checkpointQueue == null)
        {
            // Skip(index) keeps the checkpoint at the saved index. With index 3 the queue starts
            // at the fourth checkpoint, which SpawnFirstCheckpoint then spawns and removes.
            checkpointQueue = LevelManager.Checkpoints.Skip(PlayerData.Instance.CurrentLevelCheckpointIndex).ToList();
        }
    }

    void Update()
    {
        // Checkpoints
        if (GameManager.Instance.Mode != GameManager.GameMode.STORY) return;
        if (GameManager.Instance.state != GameManager.GameState.GAME) return;

        for (int i = 0; i < checkpointQueue.Count; i++)
        {
            // With currentDistance at 100, only checkpoints at distances from 115 up to but not
            // including 130 qualify.
            if (checkpointQueue[i].Distance >= PlayerData.currentDistance + 15 &&
            checkpointQueue[i].Distance < PlayerData.currentDistance + 30)
            {
                // The last entry in the queue becomes the finish line. The loop stops after the
                // first match, so at most one spawn is tried per frame, and a failed entry stays
                // queued for the next frame.
                if (SpawnCheckpoint(checkpointQueue[i], i == checkpointQueue.Count - 1))
                {
                    checkpointQueue.Remove(checkpointQueue[i]);
                }
                break;
            }
        }
    }

    public static void Initialize()
    {
        Singleton<InteractablesManager>.Instance.CreateCheckpointQueue();

        // Spawn the first checkpoint unless we're in the first level
        Singleton<InteractablesManager>.Instance.SpawnFirstCheckpoint();
    }

    public void SpawnFirstCheckpoint()
    {
        // At checkpoint 0 nothing is spawned at the start; that checkpoint is spawned later by
        // Update like any other.
        if (PlayerData.Instance.CurrentLevelCheckpointIndex > 0)
        {
            for (int i = 0; i < checkpointQueue.Count; i++)
            {
                if (checkpointQueue[i].Index == PlayerData.Instance.CurrentLevelCheckpointIndex)
                {
                    SpawnCheckpoint(checkpointQueue[i], false);
                    checkpointQueue.Remove(checkpointQueue[i]);
                    break;
                }
            }
        }
    }

    public bool GetPointOnGround(float distance, out Vector2 position, out float angle)
    {
        // The ray starts 50 units above the camera and is 100 long, so it covers 50 units on each
        // side of the camera height at world x = distance + startDistance.
        Vector3 rayPos = new Vector3(distance + PlayerData.startDistance, CameraScript.Instance.transform.position.y + 50f); // 25 (up) + 25 (down)
        RaycastHit2D hit = Physics2D.Raycast(rayPos, -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND"));
        position = hit.point;
        angle = Utils.AngleBetween(Vector2.up, hit.normal);
        bool firstHit = hit.collider != null;

        rayPos = new Vector3(distance + PlayerData.startDistance + 0.5f, CameraScript.Instance.transform.position.y + 50f); // 25 (up) + 25 (down)
        // Success needs both rays, the second 0.5 units further along x, to hit. Position and
        // angle come from the first ray.
        hit = Physics2D.Raycast(rayPos, -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND"));

        if (firstHit && hit.collider != null)
            return true;

        return false;
    }

    bool SpawnCheckpoint(CheckpointData checkpointData, bool finishLine)
    {
        Vector2 position;
        float angle = 0;
        bool spawned = false;

        // DISTANCE TO THE ROAD SPAWN MUST BE SAME ON X AXIS AT ALL TIMES
        if (GetPointOnGround(checkpointData.Distance - PlayerData.startCheckpointPosition + 2f, out position, out angle))
        {
            Checkpoint checkpoint;

            // Set for the finish line
            if (finishLine)
            {
                checkpoint = Instantiate(ResourcesManager.Instance.FinishLine);
            }
            else
            {
                checkpoint = Instantiate(ResourcesManager.Instance.Checkpoint);
                // Only regular checkpoints are tilted to match the ground slope; the finish line
                // keeps its prefab rotation.
                checkpoint.SetAngle(angle);
            }

            checkpoint.transform.position = position;

            // Set checkpoint's sheet
            checkpoint.SetData(checkpointData);

            spawned = true;
        }
        else
        {
            Debug.LogError("InteractablesManager: Couldn't spawn an object! The spawn position is probably too far from the camera");
        }

        return spawned;
    }
}
