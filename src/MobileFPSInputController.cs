using UnityEngine;

// The player's touch input: joystick is the on-screen stick's knob, whose local position is the stick's push
// (LadderPlayer climbs by it).
public class MobileFPSInputController : MonoBehaviour
{
    public Transform joystick;

    void Awake()
    {
        if (joystick == null)
        {
            JoystickHide[] sticks = FindObjectsOfType<JoystickHide>();
            if (sticks.Length > 0)
            {
                joystick = sticks[0].Joystick;
            }
        }
    }
}
