using System;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// A key pressed on the keypad keyboard chosen in the keypad configuration.
    /// </summary>
    public class KeypadInputReceived : CompositePresentationEvent<KeypadInputReceivedParameters>
    {
    }

    public class KeypadInputReceivedParameters
    {
        public KeypadInputReceivedParameters(ushort virtualKey)
        {
            VirtualKey = virtualKey;
        }

        /// <summary>
        /// The Windows virtual key code.
        /// </summary>
        public ushort VirtualKey { get; private set; }
    }

    /// <summary>
    /// A button press (numbered 1 to 5) or wheel turn (1 up, -1 down) on the chosen keypad mouse.
    /// </summary>
    public class MouseInputReceived : CompositePresentationEvent<MouseInputReceivedParameters>
    {
    }

    public class MouseInputReceivedParameters
    {
        public MouseInputReceivedParameters(bool isButton, int buttonNumber, int wheelMovement)
        {
            IsButton = isButton;
            ButtonNumber = buttonNumber;
            WheelMovement = wheelMovement;
        }

        public bool IsButton { get; private set; }

        public int ButtonNumber { get; private set; }

        public int WheelMovement { get; private set; }
    }

    /// <summary>
    /// Input from any keyboard or mouse while the keypad configuration learns a device.
    /// </summary>
    public class KeypadLearnModeInputReceived : CompositePresentationEvent<KeypadLearnModeInputReceivedParameters>
    {
    }

    public class KeypadLearnModeInputReceivedParameters
    {
        public KeypadLearnModeInputReceivedParameters(IntPtr deviceHandle, string inputText)
        {
            DeviceHandle = deviceHandle;
            InputText = inputText;
        }

        public IntPtr DeviceHandle { get; private set; }

        /// <summary>
        /// The input as shown to the user, e.g. "Key: F5" or "Mouse Wheel Up".
        /// </summary>
        public string InputText { get; private set; }
    }

    /// <summary>
    /// Hardware acceleration of the display was turned on or off in the settings.
    /// </summary>
    public class ToggleHardwareAccelerationOption : CompositePresentationEvent<ToggleHardwareAccelerationOptionParameters>
    {
    }

    public class ToggleHardwareAccelerationOptionParameters
    {
        public ToggleHardwareAccelerationOptionParameters(bool isHardwareAccelerationEnabled)
        {
            IsHardwareAccelerationEnabled = isHardwareAccelerationEnabled;
        }

        public bool IsHardwareAccelerationEnabled { get; private set; }
    }
}
