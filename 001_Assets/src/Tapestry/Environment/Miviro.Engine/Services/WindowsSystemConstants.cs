/*
 * Windows controller limits, connect and disconnect codes at the start of the platform range (100
 * and 101), and controller type numbers where 0 is generic.
 */
using UnityEngine;

public class WindowsSystemConstants
{
    public const uint MAX_XINPUT_DEVICES = 4;
    public const uint MAX_STEAM_CONTROLLERS = 2;

    public const uint ControllerConnected = 100;
    public const uint ControllerDisconnected = 101;

    public const uint GenericController = 0;
    public const uint XboxControllerOne = 1;
    public const uint XboxControllerTwo = 2;
    public const uint XboxControllerThree = 3;
    public const uint XboxControllerFour = 4;
}
