using UnityEngine;

/// <summary>
/// Reads the device each frame and hands it to the overridable Process methods: every touch, then
/// keyboard and mouse when no finger is down (on touch screens the mouse only mirrors the touches),
/// then the debug keys. Nothing is handed on while input is locked.
/// </summary>
public class InputManager : MonoBehaviour
{
    /// <summary>
    /// A gamepad trigger read as a button: Down on the press frame, Hold while pressed, Up on the
    /// release frame.
    /// </summary>
    public class TriggerState
    {
        public bool Down;
        public bool Hold;
        public bool Up;

        public void Update(bool pressed)
        {
            Down = pressed && !Hold;
            Up = !pressed && Hold;
            Hold = pressed;
        }
    }

    private const string LEFT_TRIGGER_AXIS = "LeftTrigger";
    private const string RIGHT_TRIGGER_AXIS = "RightTrigger";
    /// <summary>
    /// How far a trigger must be pulled to count as pressed.
    /// </summary>
    private const float TRIGGER_THRESHOLD = 0.5f;

    /// <summary>
    /// Locks nest: each Lock needs its Unlock. Static, so it outlives a scene reload.
    /// </summary>
    private static int lockCount;

    protected TriggerState LeftTriggerState = new TriggerState();
    protected TriggerState RightTriggerState = new TriggerState();

    public static void Lock()
    {
        lockCount++;
    }

    /// <summary>
    /// Never goes below unlocked, so an Unlock without a Lock (as at game start) does no harm.
    /// </summary>
    public static void Unlock()
    {
        if (lockCount > 0)
        {
            lockCount--;
        }
    }

    public static void ReleaseAllLocks()
    {
        lockCount = 0;
    }

    public virtual void Awake()
    {
    }

    protected virtual void Update()
    {
        // Triggers follow the device even while locked, so a release during a lock is not
        // reported later as a fresh one.
        LeftTriggerState.Update(Input.GetAxis(LEFT_TRIGGER_AXIS) > TRIGGER_THRESHOLD);
        RightTriggerState.Update(Input.GetAxis(RIGHT_TRIGGER_AXIS) > TRIGGER_THRESHOLD);

        if (lockCount > 0) return;

        Touch[] touches = Input.touches;
        for (int i = 0; i < touches.Length; i++)
        {
            ProcessTouchInput(touches[i]);
        }

        if (touches.Length == 0)
        {
            ProcessPCInput();
        }

        ProcessDebugKeys();
    }

    public virtual void ProcessPCInput()
    {
    }

    public virtual void ProcessTouchInput(Touch touch)
    {
    }

    public virtual void ProcessDebugKeys()
    {
    }
}
