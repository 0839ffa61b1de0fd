// Stand-in for InControl (InControl): the control, key and mouse button names that bindings use.
namespace InControl
{
    /// <summary>
    /// Only a few of the names in InControl's enums exist here; InControl's own enums list many
    /// more controls, keys and buttons.
    /// </summary>
    public enum InputControlType
    {
        None,
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        RightStickUp,
        RightStickDown,
        RightStickLeft,
        RightStickRight,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftTrigger,
        RightTrigger,
        Action1,
        Action2,
        Back,
        Start,
        Command,
        Options
    }

    public enum Key
    {
        None,
        A,
        D,
        S,
        W,
        Key0,
        Space,
        Escape,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    public enum Mouse
    {
        None,
        LeftButton,
        RightButton
    }
}
