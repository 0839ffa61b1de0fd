/*
 * Deactivates its game object at start on every non-handheld device.
 */
using UnityEngine;
using InControl;

public class ICMoveStickModifier : MonoBehaviour
{
	void Start()
	{
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            gameObject.SetActive(false);
        }
	}
}
