/*
 * Turns mouse, trigger, keyboard and touch input into OnInputDown, OnInputHold, OnInputUp and
 * OnInputFlick calls on the scene's PlayerTank, each tagged with a LEFT or RIGHT side. Update
 * passes input to the base InputManager only while a player exists and the game state is GAME.
 * Otherwise, Escape goes back one screen and the debug keys are still processed. For touch, one
 * finger id is held per side, and each finger's starting point is kept so that at most one flick
 * is detected per press.
 */
using UnityEngine;

public class TankInputManager : InputManager {

    public enum Side { NULL, LEFT, RIGHT }
    public enum Direction { LEFT, RIGHT, UP, DOWN }
    protected PlayerTank player;

    /// <summary>
    /// A value of -1 means no finger currently owns that side.
    /// </summary>
    protected int touchIDLeft = -1;
    protected int touchIDRight = -1;
    /// <summary>
    /// The flick threshold, in screen pixels, since it is compared against touch positions.
    /// </summary>
    protected float flickDistance = 40f;
    protected Vector2 left;
    protected Vector2 right;
    /// <summary>
    /// side1 and side2 keep the side on which a press began, so that later hold and up calls go to
    /// that same side.
    /// </summary>
    private TankInputManager.Side side1;
    private TankInputManager.Side side2;
    private TankInputManager.Side side;
    private Vector2 change;
    private Vector2 changeNormalized;
    private bool leftFlick;
    private bool rightFlick;

    public override void Awake()
    {
        // The PlayerTank is looked up only once here. If there is none, Update never forwards game
        // input.
        player = FindObjectOfType<PlayerTank>();
        InputManager.ReleaseAllLocks();
    }

    protected override void Update()
    {       
		if (player != null && PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME) {
			base.Update ();
		} else {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Singleton<ScreenManager>.Instance.Back();
            }
              ProcessDebugKeys();
		
		}
    }

    public override void ProcessDebugKeys()
    {
        base.ProcessDebugKeys();
    }

    /// <summary>
    /// All mouse and trigger input is sent as RIGHT. The mouse button and both triggers share one
    /// press state, which is cleared to NULL on release.
    /// </summary>
    private void PCAiming()
    {
        side = TankInputManager.Side.RIGHT;
        if (LeftTriggerState.Down)
        {
            Debug.Log("Pressed");
        }
        if (Input.GetMouseButtonDown(0) || LeftTriggerState.Down || RightTriggerState.Down)
        {
            player.OnInputDown(side, Input.mousePosition);
            side1 = side;
        }
        if (Input.GetMouseButton(0) || LeftTriggerState.Hold || RightTriggerState.Hold)
        {
            player.OnInputHold(side1, Input.mousePosition);
        }


        if (Input.GetMouseButtonUp(0) || LeftTriggerState.Up || RightTriggerState.Up)
        {
            player.OnInputUp(side1, Input.mousePosition);
            side1 = TankInputManager.Side.NULL;
        }


    }

    /// <summary>
    /// Z press and release drive LEFT down and up. X, C and V use GetKey, so they send a flick on
    /// every frame the key is held. Because of the else-if chain, only one action runs per frame,
    /// and a Z press or release that frame takes priority.
    /// </summary>
    private void PCButtons()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            player.OnInputDown(TankInputManager.Side.LEFT, Vector2.zero);
        } else if (Input.GetKeyUp(KeyCode.Z))
        {
            player.OnInputUp(TankInputManager.Side.LEFT, Vector2.zero);
        }
        else if (Input.GetKey(KeyCode.X))
        {
            player.OnInputFlick(TankInputManager.Side.LEFT, TankInputManager.Direction.DOWN);
        }
        else if (Input.GetKey(KeyCode.C))
        {
            player.OnInputFlick(TankInputManager.Side.LEFT, TankInputManager.Direction.RIGHT);
        }
        else if (Input.GetKey(KeyCode.V))
        {
            player.OnInputFlick(TankInputManager.Side.LEFT, TankInputManager.Direction.UP);
        }


   
    }

    public override void ProcessPCInput()
    {
        PCAiming();
        PCButtons();
        base.ProcessPCInput();
    }

    public override void ProcessTouchInput(Touch touch)
    {
        // The screen splits in half by x: the left half drives the LEFT side, the right half the
        // RIGHT side. A tracked finger stays with its side wherever it moves.
        if (touch.fingerId == this.touchIDLeft || (touch.fingerId != this.touchIDRight && touch.position.x < Screen.width / 2))
        {
            side = TankInputManager.Side.LEFT;

            if (touch.phase.Equals(TouchPhase.Began) && this.touchIDLeft == -1)
            {
                this.touchIDLeft = touch.fingerId;
                player.OnInputDown(side, touch.position);
                side1 = side;
                left = touch.position;
                leftFlick = true;
            }

            if (touch.phase.Equals(TouchPhase.Moved) && this.touchIDLeft == touch.fingerId)
            {
                player.OnInputHold(side1, touch.position);

                if(leftFlick)
                {
                    // The flick is measured from the press's starting point, and the dominant axis
                    // picks the direction. A move of (10, −50) is vertical and below −40, so DOWN
                    // fires. A move of (30, 20) fires nothing until x passes 40, and then RIGHT
                    // fires. Clearing the flag limits each press to one flick. An exactly diagonal
                    // move fires nothing.
                    change = touch.position - left;
                    changeNormalized = change.normalized;
                    if (Mathf.Abs(changeNormalized.x) < Mathf.Abs(changeNormalized.y))
                    {
                        if (change.y < -flickDistance)
                        {
                            player.OnInputFlick(side1, Direction.DOWN);
                            leftFlick = false;
                        }
                        if (change.y > flickDistance)
                        {
                            player.OnInputFlick(side1, Direction.UP);
                            leftFlick = false;
                        }
                    }
                    else if (Mathf.Abs(change.x) > Mathf.Abs(change.y))
                    {
                        if (change.x < -flickDistance)
                        {
                            player.OnInputFlick(side1, Direction.LEFT);
                            leftFlick = false;
                        }
                        if (change.x > flickDistance)
                        {
                            player.OnInputFlick(side1, Direction.RIGHT);
                            leftFlick = false;
                        }
                    }
                }
            }

            // Ended or Canceled frees the finger.
            if ((touch.phase.Equals(TouchPhase.Ended) || touch.phase.Equals(TouchPhase.Canceled)) && this.touchIDLeft == touch.fingerId)
            {
                // Clearing the id frees the side for the next finger.
                this.touchIDLeft = -1;
                leftFlick = false;
                player.OnInputUp(side1, touch.position);
            }

        }
        else
        {
            // The right branch repeats the left one using touchIDRight, side2, right and
            // rightFlick, so the two sides track their presses and flicks independently.
            side = TankInputManager.Side.RIGHT;

            if (touch.phase.Equals(TouchPhase.Began) && this.touchIDRight == -1)
            {
                this.touchIDRight = touch.fingerId;
                player.OnInputDown(side, touch.position);
                side2 = side;
                rightFlick = true;
                right = touch.position;
            }

            if (touch.phase.Equals(TouchPhase.Moved) && this.touchIDRight == touch.fingerId)
            {
                player.OnInputHold(side2, touch.position);

                if (rightFlick)
                {
                    change = touch.position - right;
                    changeNormalized = change.normalized;
                    if (Mathf.Abs(changeNormalized.x) < Mathf.Abs(changeNormalized.y))
                    {
                        if (change.y < -flickDistance)
                        {
                            player.OnInputFlick(side2, Direction.DOWN);
                            rightFlick = false;
                        }
                        if (change.y > flickDistance)
                        {
                            player.OnInputFlick(side2, Direction.UP);
                            rightFlick = false;
                        }
                    }
                    else if (Mathf.Abs(change.x) > Mathf.Abs(change.y))
                    {
                        if (change.x < -flickDistance)
                        {
                            player.OnInputFlick(side2, Direction.LEFT);
                            rightFlick = false;
                        }
                        if (change.x > flickDistance)
                        {
                            player.OnInputFlick(side2, Direction.RIGHT);
                            rightFlick = false;
                        }
                    }
                }
            }

            if ((touch.phase.Equals(TouchPhase.Ended) || touch.phase.Equals(TouchPhase.Canceled)) && this.touchIDRight == touch.fingerId)
            {
                this.touchIDRight = -1;
                rightFlick = false;
                player.OnInputUp(side2, touch.position);
            }
        }
    }
}
