/*
 * Shows one map checkpoint in one of three visual states by toggling child objects. It spawns a
 * pass effect when a checkpoint becomes unlocked after its first setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCheckpoint : MonoBehaviour
{
	public GameObject LockedStateParent, UnlockedStateParent, CurrentStateParent;
	public enum CheckpointState { Locked, Unlocked, Current }

	public bool Unlocked;

	public CheckpointData checkpointData;
	public int CheckpointIndex;

    private bool initialized;

    private GameObject fxObject;

    private bool isCurrent;


    public void SetState(CheckpointState checkpointState)
	{
        var wasUnlocked = Unlocked;
		// Current counts as unlocked, so a current checkpoint never shows the locked visuals.
		Unlocked = checkpointState == CheckpointState.Unlocked || checkpointState == CheckpointState.Current;

        // The initialized guard stops the effect on the first SetState, so only later unlock
        // transitions, such as those from MapPanel's animation, play it.
        if (Unlocked && !wasUnlocked && initialized)
        {
            fxObject = Instantiate(PersistentSingleton<EffectsManager>.Instance.CheckpointPassSummaryFx, transform);
            fxObject.transform.localPosition = Vector3.zero;
        }

        isCurrent = checkpointState == CheckpointState.Current;
		LockedStateParent.SetActive(!Unlocked);
		// Exactly one of the three parents is active: Locked, Unlocked but not current, or
		// Current.
		UnlockedStateParent.SetActive(Unlocked && !isCurrent);
		CurrentStateParent.SetActive(isCurrent);
        initialized = true;
	}
}
