// Stand-in for the Unity engine (UnityEngine): the enums the scripts name (Unity's values).
namespace UnityEngine
{
    public enum KeyCode
    {
        C = 99,
        X = 120,
        Y = 121,
        Z = 122
    }

    public enum DeviceType
    {
        Handheld = 1,
        Desktop = 3
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }
}
