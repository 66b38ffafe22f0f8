// Stand-in for the preview input system (UnityEngine.Experimental.Input): one gamepad the host plugs in and drives.
using UnityEngine.Experimental.Input.Controls;

namespace UnityEngine.Experimental.Input
{
    public class Gamepad
    {
        public static Gamepad current { get; private set; }

        // Host: plug a gamepad in (kept if one is already in) or pull it out.
        public static void Plug(bool on)
        {
            if (!on) current = null;
            else if (current == null) current = new Gamepad();
        }

        internal static void ResetState() => current = null;

        public StickControl leftStick { get; } = new StickControl();
        public StickControl rightStick { get; } = new StickControl();
        public ButtonControl buttonSouth { get; } = new ButtonControl();
        public ButtonControl buttonEast { get; } = new ButtonControl();
        public ButtonControl selectButton { get; } = new ButtonControl();
        public ButtonControl startButton { get; } = new ButtonControl();

        // No device: rumble does nothing.
        public void SetMotorSpeeds(float lowFrequency, float highFrequency) { }

        public void ResetHaptics() { }
    }
}

namespace UnityEngine.Experimental.Input.Controls
{
    public class StickControl
    {
        Vector2 value;

        public Vector2 ReadValue() => value;

        // Host: the stick position until changed.
        public void SetValue(Vector2 v) => value = v;
    }

    public class ButtonControl
    {
        int pressedFrame = -1;

        public bool wasJustPressed => pressedFrame == Time.frameCount;

        // Host: pressed on the next frame.
        public void Press() => pressedFrame = Time.frameCount + 1;
    }
}
