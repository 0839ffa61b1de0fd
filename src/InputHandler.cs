/*
 * Turns InControl actions into per-frame movement, aiming and power commands written into the
 * player's state object. Init builds the default bindings and gives the fire, power and move
 * actions to the UI input module, so menus share the same controls. Each Tick toggles pause first.
 * While the player can be controlled, it then writes move and fire direction and amount into
 * plManager.states, and starts or releases lock-on through targetManager. PlayerActions declares
 * the actions and pairs four directional actions into each two-axis action.
 */
using UnityEngine;
using InControl;

public class InputHandler : MonoBehaviour
{
    [HideInInspector]
    public PlayerActions playerActions;

    PlayerManager plManager;

    Plane ground;

    public void Init(PlayerManager _plManager)
    {
        plManager = _plManager;
        playerActions = PlayerActions.CreateWithDefaultBindings();

        // Submit maps to Fire and Cancel to Power, so the same buttons confirm and back out of
        // menus that fire and use power in play.
        var inputModule = GameController.Instance.hudManager.eventSystemGO.GetComponent<InControlInputModule>();
        if (inputModule != null) {
            inputModule.SubmitAction = playerActions.Fire;
            inputModule.CancelAction = playerActions.Power;
            inputModule.MoveAction = playerActions.Move;
        }

        // On non-handheld devices, InControl touch controls are switched on directly and no longer
        // wait for a first touch to enable them.
        if (SystemInfo.deviceType != DeviceType.Handheld) {
            TouchManager.Instance.controlsEnabled = true;
            TouchManager.Instance.enableControlsOnTouch = false;
        }
    }

    public void Tick(float delta)
    {
        UpdateStates();
    }

    void UpdateStates()
    {
        // Pause is checked before the canControl gate, so pausing and unpausing still work while
        // control is off.
        if (playerActions.Escape.WasPressed || playerActions.Start.WasPressed) {
            GameController.Instance.hudManager.pauseMenu.SwitchPause();
        }
 
        if (!plManager.canControl) {
            return;
        }

        plManager.states.horizontal = playerActions.Move.X;
        plManager.states.vertical = playerActions.Move.Y;

        // Stick Y is mapped onto the camera's up vector and X onto its right vector. Normalizing
        // drops stick strength, which is carried separately in moveAmount.
        Vector3 v = playerActions.Move.Y * GameController.Instance.mainCamera.transform.up;
        Vector3 h = playerActions.Move.X * GameController.Instance.mainCamera.transform.right;

        plManager.states.moveDir = (v + h).normalized;

        // Adding absolute axes and clamping gives 0..1. For example, X 0.4 and Y 0.3 give 0.7,
        // while a full diagonal (1, 1) sums to 2 and clamps to 1.
        float m = Mathf.Abs(playerActions.Move.X) + Mathf.Abs(playerActions.Move.Y);

        plManager.states.moveAmount = Mathf.Clamp01(m);

        // Fire sources are checked in priority order. The Fire button comes first, then the mouse
        // button off handheld devices, then the right stick or arrow keys.
        if (playerActions.Fire.IsPressed) {
            // A lock is requested each frame Fire is held while there is no lock or the locked
            // target is gone.
            if (!plManager.targetManager.lockon || !plManager.targetManager.lockedTarget) {
                plManager.targetManager.LockTarget(true);
            }

            if (plManager.targetManager.lockon) {
                // The target is flattened to the player's height so fireDir stays horizontal. It
                // is not normalized, so its length equals the distance.
                Vector3 ldir = new Vector3(plManager.targetManager.lockedTarget.transform.position.x, transform.position.y, plManager.targetManager.lockedTarget.transform.position.z);
                plManager.states.fireDir = ldir - transform.position;
            } else {
                plManager.states.fireDir = plManager.states.moveDir;
            }

            plManager.states.fireAmount = 1;
        } else if (playerActions.MouseFire.IsPressed && SystemInfo.deviceType != DeviceType.Handheld) {
            // The plane passes through the player with an upward normal, so the cursor ray is met
            // at the player's height. If the ray misses, fireDir and fireAmount are not written
            // this frame.
            ground = new Plane(Vector3.up, transform.position);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            float dist = 0f;
            if (ground.Raycast(ray, out dist)) {
                Vector3 point = new Vector3(ray.GetPoint(dist).x, transform.position.y, ray.GetPoint(dist).z);

                plManager.states.fireDir = point - transform.position;
                plManager.states.fireAmount = 1;
            }
        } else {
            Vector3 v2 = playerActions.FireMove.Y * GameController.Instance.mainCamera.transform.up;
            Vector3 h2 = playerActions.FireMove.X * GameController.Instance.mainCamera.transform.right;

            plManager.states.fireDir = (v2 + h2).normalized;

            float f = Mathf.Abs(playerActions.FireMove.X) + Mathf.Abs(playerActions.FireMove.Y);

            // Any nonzero stick deflection gives full fire, so stick firing is on or off rather
            // than analog.
            plManager.states.fireAmount = Mathf.Clamp01(f) > 0 ? 1 : 0;
        }

        // Lock-on is released whenever fireAmount ends the frame at zero.
        if (plManager.states.fireAmount == 0 && plManager.targetManager.lockon) {
            plManager.targetManager.LockTarget(false);
        }

        if (playerActions.Power.WasPressed) {
            plManager.states.DoPower();
        }
    }
}

/// <summary>
/// InControl action set. Init obtains it through CreateWithDefaultBindings, which binds keyboard,
/// mouse and gamepad controls.
/// </summary>
public class PlayerActions : PlayerActionSet
{
    public PlayerAction Fire;
    public PlayerAction MouseFire;

    public PlayerAction Power;
    public PlayerAction Start;
    public PlayerAction Escape;

    public PlayerAction Left;
    public PlayerAction Right;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerTwoAxisAction Move;

    public PlayerAction FireLeft;
    public PlayerAction FireRight;
    public PlayerAction FireUp;
    public PlayerAction FireDown;
    public PlayerTwoAxisAction FireMove;

    public PlayerActions()
    {
        Fire = CreatePlayerAction("Fire");
        MouseFire = CreatePlayerAction("Mouse Fire");
        Power = CreatePlayerAction("Power");
        Start = CreatePlayerAction("Start");
        Escape = CreatePlayerAction("Escape");

        Left = CreatePlayerAction("Move Left");
        Right = CreatePlayerAction("Move Right");
        Up = CreatePlayerAction("Move Up");
        Down = CreatePlayerAction("Move Down");
        // Arguments are negative X, positive X, negative Y, positive Y, so Down yields Y -1 and Up
        // yields Y +1.
        Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);

        FireLeft = CreatePlayerAction("Fire Left");
        FireRight = CreatePlayerAction("Fire Right");
        FireUp = CreatePlayerAction("Fire Up");
        FireDown = CreatePlayerAction("Fire Down");
        FireMove = CreateTwoAxisPlayerAction(FireLeft, FireRight, FireDown, FireUp);
    }

    public static PlayerActions CreateWithDefaultBindings()
    {
        var actions = new PlayerActions();
        actions.Fire.AddDefaultBinding(Key.Space);
        actions.Fire.AddDefaultBinding(InputControlType.Action1);
        actions.Fire.AddDefaultBinding(InputControlType.RightTrigger);

        // Mouse buttons are bound only off handheld devices, and the right button doubles as
        // Power.
        if (SystemInfo.deviceType != DeviceType.Handheld) {
            actions.MouseFire.AddDefaultBinding(Mouse.LeftButton);
        }

        actions.Power.AddDefaultBinding(Key.Key0);
        actions.Power.AddDefaultBinding(InputControlType.Action2);
        actions.Power.AddDefaultBinding(InputControlType.LeftTrigger);

        if (SystemInfo.deviceType != DeviceType.Handheld) {
            actions.Power.AddDefaultBinding(Mouse.RightButton);
        }

        actions.Escape.AddDefaultBinding(InputControlType.Back);
        actions.Escape.AddDefaultBinding(InputControlType.Command);
        actions.Escape.AddDefaultBinding(InputControlType.Options);
        actions.Escape.AddDefaultBinding(Key.Escape);

        actions.Start.AddDefaultBinding(InputControlType.Start);

        actions.Up.AddDefaultBinding(Key.W);
        actions.Down.AddDefaultBinding(Key.S);
        actions.Left.AddDefaultBinding(Key.A);
        actions.Right.AddDefaultBinding(Key.D);

        actions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        actions.Right.AddDefaultBinding(InputControlType.LeftStickRight);
        actions.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        actions.Down.AddDefaultBinding(InputControlType.LeftStickDown);

        actions.Left.AddDefaultBinding(InputControlType.DPadLeft);
        actions.Right.AddDefaultBinding(InputControlType.DPadRight);
        actions.Up.AddDefaultBinding(InputControlType.DPadUp);
        actions.Down.AddDefaultBinding(InputControlType.DPadDown);

        actions.FireUp.AddDefaultBinding(Key.UpArrow);
        actions.FireDown.AddDefaultBinding(Key.DownArrow);
        actions.FireLeft.AddDefaultBinding(Key.LeftArrow);
        actions.FireRight.AddDefaultBinding(Key.RightArrow);

        actions.FireLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        actions.FireRight.AddDefaultBinding(InputControlType.RightStickRight);
        actions.FireUp.AddDefaultBinding(InputControlType.RightStickUp);
        actions.FireDown.AddDefaultBinding(InputControlType.RightStickDown);

        return actions;
    }
}
