using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Input;

using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
   /// <summary>
   /// Helps initialize, register and route Windows Raw Input messages from Keyboards
   /// and Mice to registered handlers.
   /// </summary>
   public static class RawInputManager
   {
      /// <summary>
      /// Static state shared by every caller; the class assumes one window registered at a time,
      /// and the filter pair stays zero until a handled message sets both ends.
      /// </summary>
      private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(RawInputManager));
      private static IntPtr s_windowHandle;
      /// <summary>
      /// Message range that RemoveProcessedMessage passes to PeekMessage; both bounds must be
      /// nonzero for any message to be removed.
      /// </summary>
      private static uint s_peekMessageFilterMin;
      private static uint s_peekMessageFilterMax;
      private const string _unknownMouseMessageText = "Unknown";
      public static int RawInputMessageId
      {
         //NOTE: This must match the id that is declared in LogicMessageID.
         //Cannot declare it in LogicMessageID because then all modules need to 
         //declare it.
         get { return (int) NativeMethods.WindowsMessageID.WM_INPUT; }
      }

      /// <summary>
      /// Returns an empty string, never null, when the virtual key has no Key name or the
      /// conversion throws ArgumentException.
      /// </summary>
      public static string GetKeyTextFromCode(int virtualKey)
      {
         var keyText = string.Empty;

         try
         {
            var key = KeyInterop.KeyFromVirtualKey(virtualKey);
            keyText = Enum.GetName(typeof(Key), (int) key) ?? string.Empty;
         }
         catch (ArgumentException ex)
         {
            ExceptionReporter.Reporter.HandleException(ex);
         }

         return keyText;
      }
      /// <summary>
      /// Returns null when the text is not a Key name, so callers must handle a missing key.
      /// </summary>
      public static Key? GetKeyFromKeyText(string keyText)
      {
         try
         {
            var key = (Key) Enum.Parse(typeof(Key), keyText);
            return key;
         }
         catch (ArgumentException ex)
         {
            ExceptionReporter.Reporter.HandleException(ex);
            return null;
         }
      }
      public static bool IsInLearnMode { get; set; }
      /// <summary>
      /// The Keyboard last selected by the user.
      /// </summary>
      public static RawInputDevice SelectedKeyboard { get; set; }

      /// <summary>
      /// The mouse last selected by the user.
      /// </summary>
      public static RawInputDevice SelectedMouse { get; set; }
      /// <summary>
      /// In addition the the Default option, add an option for each Mouse device found,
      /// and an option for each Keyboard device found.
      /// </summary>
      /// <param name="rawInputKeyboardDevices">The list of keyboards to add.</param>
      /// <param name="rawInputMouseDevices">The list of mice to add.</param>
      public static void InitializeRawInputDevices(CollectionParameter<RawInputDevice> rawInputKeyboardDevices, CollectionParameter<RawInputDevice> rawInputMouseDevices)
      {
         // The Default option always sits at index 0 of both lists, even when enumeration fails
         // and the method returns early.
         rawInputKeyboardDevices.Clear();
         rawInputKeyboardDevices.Add(RawInputDevice.Default);
         rawInputMouseDevices.Clear();
         rawInputMouseDevices.Add(RawInputDevice.Default);
         //Returns the count of RAWINPUTDEVICELIST array to fill.
         //By passing in a null pointer, 
         //the function fills in the variable pointed to by puiNumDevices with the number of raw input devices attached to the system.
         var size = (uint)Marshal.SizeOf(typeof(NativeMethods.RawInputDeviceList));
         var iDevices = 0U;
         // First call only asks for the device count; no buffer is passed, so nothing is written
         // yet.
         var result = NativeMethods.GetRawInputDeviceList(IntPtr.Zero, ref iDevices, size);
         if (result < 0)
         {
            //GetRawInputDeviceList failed
            var msg = "In RawInputManager.InitializeRawInputDevices, GetRawInputDeviceList failed: " + result;
            s_log.Error(msg);
            return;
         }

         //allocate list of raw input devices
         var pRawInputDeviceList = Marshal.AllocHGlobal((int)(iDevices * size));
         try
         {
            // The second call may change iDevices, and the loop then walks the count written here.
            result = NativeMethods.GetRawInputDeviceList(pRawInputDeviceList, ref iDevices, size);
            if (result < 0)
            {
               //GetRawInputDeviceList failed
               var msg = "In RawInputManager.InitializeRawInputDevices, GetRawInputDeviceList failed: " + result;
               s_log.Error(msg);
               return;
            }

            //loop over each raw input device
            for (var iDevice = 0U; iDevice < iDevices; iDevice++)
            {
               // Entry address is base plus size times index, so entry 2 of 16-byte entries starts
               // 32 bytes in.
               var iRawInputDeviceList = new IntPtr(pRawInputDeviceList.ToInt64() + size * iDevice);
               var pRawInputDeviceListStruct = (NativeMethods.RawInputDeviceList)Marshal.PtrToStructure(
                  iRawInputDeviceList, typeof(NativeMethods.RawInputDeviceList));

               var cbSize = 0U;
               // First call with a null buffer only fills cbSize with the length the device name
               // needs.
               result = NativeMethods.GetRawInputDeviceInfo(pRawInputDeviceListStruct.deviceHandle,
                     NativeMethods.RawInputDeviceInformationFlags.RawInfoDevicename,
                     IntPtr.Zero, ref cbSize);

               if (result < 0)
               {
                  var msg = "In RawInputManager.InitializeRawInputDevices, GetRawInputDeviceInfo failed: " + result;
                  s_log.Error(msg);
               }
               else
               {
                  if (cbSize >= 0)
                  {
                     var pData = Marshal.AllocHGlobal((int)cbSize);
                     result = NativeMethods.GetRawInputDeviceInfo(pRawInputDeviceListStruct.deviceHandle,
                     NativeMethods.RawInputDeviceInformationFlags.RawInfoDevicename,
                     pData, ref cbSize);

                     if (result < 0)
                     {
                        var msg = "In RawInputManager.InitializeRawInputDevices, GetRawInputDeviceInfo failed: " + result;
                        s_log.Error(msg);
                     }
                     else
                     {
                        //ignore the "root" device name
                        var name = Marshal.PtrToStringAnsi(pData);
                        // The match ignores case, so any name containing ROOT in any case is
                        // skipped.
                        if (!name.ToUpper(CultureInfo.InvariantCulture).Contains("ROOT"))
                        {
                           //remove all but keyboard and mouse raw input devices
                           if (pRawInputDeviceListStruct.deviceType == NativeMethods.DeviceTypes.RimTypeKeyboard || pRawInputDeviceListStruct.deviceType == NativeMethods.DeviceTypes.RimTypeMouse)
                           {
                              s_log.Debug("Raw input device found. Device name = " + name);
                              var rawInputDevice = new RawInputDevice();
                              var userDeviceName = _GetUserDeviceName(pRawInputDeviceListStruct.deviceType, name);
                              rawInputDevice.Name.SetValue(userDeviceName);
                              rawInputDevice.DeviceName.SetValue(name);
                              rawInputDevice.DeviceHandle.SetValue(new DeviceHandle(pRawInputDeviceListStruct.deviceHandle));

                              //add an option for each mouse and keyboard raw input device
                              if (pRawInputDeviceListStruct.deviceType == NativeMethods.DeviceTypes.RimTypeKeyboard)
                              {
                                 rawInputKeyboardDevices.Add(rawInputDevice);
                              }
                              else
                              {
                                 rawInputMouseDevices.Add(rawInputDevice);
                              }
                           }
                        }
                     }
                     // Freed after every successful size query, whether or not the name read
                     // succeeded.
                     Marshal.FreeHGlobal(pData);
                  }
               }

            }
         }
         finally
         {
            //free heap memory with raw input device list
            Marshal.FreeHGlobal(pRawInputDeviceList);
         }
      }
      /// <summary>
      /// Parse the device name to help the user identify the specific device.
      /// </summary>
      /// <param name="type">The device type, used to add a user friendly prefix.</param>
      /// <param name="name">The device name.</param>
      /// <returns>A friendly name.</returns>
      private static string _GetUserDeviceName(int type, string name)
      {
         // The type prefix is empty for types other than keyboard and mouse.
         var favourableName = string.Empty;
         switch (type)
         {
            case NativeMethods.DeviceTypes.RimTypeKeyboard:
               favourableName = "Keyboard: ";
               break;
            case NativeMethods.DeviceTypes.RimTypeMouse:
               favourableName = "Mouse: ";
               break;
            default:
               break;
         }
         var toSplit = new string[] { "\\" };
         var part = string.Empty;
         // The name is split on backslashes into at most 4 parts, so the 4th part keeps any
         // further backslashes.
         var splits = name.Split(toSplit, 4, StringSplitOptions.None);
         // With 4 parts the last one is used; with 3 the last one is used too; with fewer, part
         // stays empty and only the prefix is returned.
         if (splits.Length > 3)
         {
            part = splits[3];
         }
         // If there are only 3 splits, that means: 
         //  - there wasnt a 3rd element, so we'll have to parse the 2nd element.
         else if (splits.Length == 3)
         {
            part = splits[2];
         }
         toSplit[0] = "#";
         // The second field after a hash sign is appended, e.g. "A#B#C" gives "B"; with no hash
         // sign only the prefix remains.
         splits = part.Split(toSplit, 4, StringSplitOptions.None);
         if (splits.Length > 1)
         {
            favourableName += splits[1];
         }
         return favourableName;
      }
      /// <summary>
      /// Register for raw input from the selected mouse and keyboard devices (handles/pointers 
      /// to the devices are stored in the device structures).
      /// </summary>
      /// <param name="windowHandle">Pointer to handle of window which will process raw input messages.</param>
      public static void RegisterRawInputDevices(IntPtr windowHandle)
      {
         // Stored before the call so that UnregisterRawInputDevices knows a registration exists;
         // cleared again on failure.
         s_windowHandle = windowHandle;
         
         //register for raw input from the selected mouse and keyboard devices (handles/pointers 
         //to the devices are stored in the device structures)
         var rawInputDeviceArray = new NativeMethods.RAWINPUTDEVICE[2];

         //register to receive keyboard raw input messages
         rawInputDeviceArray[0].usagePage = NativeMethods.HidUsagePage.Generic;
         rawInputDeviceArray[0].usage = NativeMethods.HidUsage.Keyboard;
         // InputSink keeps input arriving while the window lacks focus, which lets a dedicated
         // keypad drive the program in the background.
         rawInputDeviceArray[0].flags = NativeMethods.RawInputDeviceRegistrationFlags.InputSink;
         rawInputDeviceArray[0].target = windowHandle;

         //register to receive mouse raw input messages
         rawInputDeviceArray[1].usagePage = NativeMethods.HidUsagePage.Generic;
         rawInputDeviceArray[1].usage = NativeMethods.HidUsage.Mouse;
         rawInputDeviceArray[1].flags = NativeMethods.RawInputDeviceRegistrationFlags.InputSink;
         rawInputDeviceArray[1].target = windowHandle;

         // The last argument is the byte size of one entry, not of the whole array.
         var success = NativeMethods.RegisterRawInputDevices(rawInputDeviceArray, 2, (uint)Marshal.SizeOf(rawInputDeviceArray[0]));
         if (!success)
         {
            s_windowHandle = IntPtr.Zero;
            throw new LogicFailureException("Failed to register raw input devices");
         }
      }

      public static void UnregisterRawInputDevices()
      {
         const NativeMethods.RawInputDeviceRegistrationFlags removeInputType = NativeMethods.RawInputDeviceRegistrationFlags.Remove;
         // Skips the call when nothing is registered, so calling this twice or before registering
         // does nothing.
         if (s_windowHandle == IntPtr.Zero)
         {
            return;
         }
         //Unregister for raw input from the selected mouse and keyboard devices 
         //(handles/pointers to the devices are stored in the device structures)
         var rawInputDeviceArray = new NativeMethods.RAWINPUTDEVICE[2];

         //unregister keyboard raw input messages
         rawInputDeviceArray[0].usagePage = NativeMethods.HidUsagePage.Generic;
         rawInputDeviceArray[0].usage = NativeMethods.HidUsage.Keyboard;
         rawInputDeviceArray[0].flags = removeInputType;
         // A Remove entry must have a null target window.
         rawInputDeviceArray[0].target = IntPtr.Zero;

         //unregister mouse raw input messages
         rawInputDeviceArray[1].usagePage = NativeMethods.HidUsagePage.Generic;
         rawInputDeviceArray[1].usage = NativeMethods.HidUsage.Mouse;
         rawInputDeviceArray[1].flags = removeInputType;
         rawInputDeviceArray[1].target = IntPtr.Zero;

         try
         {
            var success = NativeMethods.RegisterRawInputDevices(rawInputDeviceArray, 2, (uint)Marshal.SizeOf(rawInputDeviceArray[0]));
            if (!success)
            {
               throw new LogicFailureException("Failed to unregister raw input devices");
            }
         }
         finally
         {
            // Cleared even when the call fails, so a second attempt does not retry the removal.
            s_windowHandle = IntPtr.Zero;
         }
      }
      public static void RemoveProcessedMessage()
      {
         // Only runs after a handled message set a range; the range is then reset, so a second
         // call removes nothing.
         if (s_peekMessageFilterMin != 0 && s_peekMessageFilterMax != 0)
         {
            // Drops the matching keyboard or mouse message queued for the same press, so the
            // program does not act on it twice.
            NativeMethods.PeekMessage(out _, IntPtr.Zero, s_peekMessageFilterMin, s_peekMessageFilterMax, NativeMethods.PeekMessageRemoveFlag.PM_REMOVE);
            s_peekMessageFilterMin = 0;
            s_peekMessageFilterMax = 0;
         }
      }
      /// <summary>
      /// Reads the raw input data.
      /// </summary>
      /// <param name="data">Pointer to the RAWINPUT structure.</param>
      public static bool HandleInput(IntPtr data)
      {
         // The filter is reset first, so a message that is rejected later leaves
         // RemoveProcessedMessage with nothing to remove.
         s_peekMessageFilterMin = 0;
         s_peekMessageFilterMax = 0;
         // With no learn mode and no selected device holding a nonzero handle, the message is left
         // unread and unhandled.
         if(!IsInLearnMode && !_IsAnySelectedDeviceValid())
         {
            return false;
         }
         var wasInputHandled = false;
         //next call will return buffer size
         var pcbSize = 0U;
         // Size query with a null buffer; a nonzero result here means failure.
         var result = NativeMethods.GetRawInputData(data, NativeMethods.RawInputDataTypes.RID_INPUT, IntPtr.Zero,
            ref pcbSize, (uint)Marshal.SizeOf(typeof(NativeMethods.RAWINPUTHEADER)));

         if (result != 0)
         {
            string msg = "In RawInputManager.HandleInput, GetRawInputData failed: " + result;
            s_log.Error(msg);
            return false;
         }

         //allocate memory for the raw input data
         var bufferPtr = Marshal.AllocHGlobal((int)pcbSize);
         try
         {
            if (bufferPtr != IntPtr.Zero)
            {
               //copy raw input data into buffer at bufferPtr
               var result2 = NativeMethods.GetRawInputData(data, NativeMethods.RawInputDataTypes.RID_INPUT, bufferPtr, ref pcbSize,
                  (uint)Marshal.SizeOf(typeof(NativeMethods.RAWINPUTHEADER)));

               //interpret RAWINPUT structure (+ its members) and ignore keyboard/mouse generated keys
               if (result2 == pcbSize)
               {
                  //this is the only time we can really ask .NET to marshal 
                  //a structure from a native memory block        
                  var rawInput = (NativeMethods.RAWINPUT)Marshal.PtrToStructure(bufferPtr, typeof(NativeMethods.RAWINPUT));

                  // Learn mode is checked before the device filter, so input from any device can
                  // be learned.
                  if (IsInLearnMode)
                  {
                     return _HandleLearnModeMessage(rawInput);
                  }
                  else if (!_IsMessageFromSelectedDevice(rawInput.header.hDevice))
                  {
                     return false;
                  }
                  // The message is for one of the stored devices... 
                  wasInputHandled = true;
                  // The mouse handler only runs when no keyboard key-down was published.
                  var isMouseMessageHandled = _HandleKeyboardMessageFromSelectedDevice(rawInput);
                  if (!isMouseMessageHandled)
                  {
                     _HandleMouseMessageFromSelectedDevice(rawInput);
                  }
               }
            }
         }
         finally
         {
            //free heap memory
            Marshal.FreeHGlobal(bufferPtr);
         }

         return wasInputHandled;
      }

      private static bool _HandleLearnModeMessage(NativeMethods.RAWINPUT rawInput)
      {
         var learnedInputText = string.Empty;
         //NOTE: Do not check for the source (keyboard or mouse) of the message.
         //This is because only one device can have focus, so even if mouse and
         //  keyboard inputs came from separate devices, we don't want to register
         //  the device. So both Keyboard and Mouse should handle learn mode messages
         //  received.
         //NOTE: See HandleInput() to see that learn mode messages are checked for first.
         //Check if this was a keyboard (rather than mouse) message
         if (rawInput.header.dwType == NativeMethods.DeviceTypes.RimTypeKeyboard)
         {
            var messageType = rawInput.keyboard.Message;
            var key = rawInput.keyboard.VKey;
            learnedInputText = _GetKeyboardMessageTypeText(messageType, key);
            // Learned keyboard input removes the queued key messages between these bounds.
            s_peekMessageFilterMin = (uint)NativeMethods.WindowsMessageID.WM_KEYDOWN;
            s_peekMessageFilterMax = (uint)NativeMethods.WindowsMessageID.WM_KEYUP;
         }
         else if (rawInput.header.dwType == NativeMethods.DeviceTypes.RimTypeMouse)
         {
            var buttonFlags = rawInput.mouse.buttonsFlagsData.usButtonFlags;
            // Zero flags means movement with no button or wheel, which is neither published nor
            // removed.
            if (buttonFlags == 0)
            {
               //it's a mouse movement message, don't publish!
               return false;
            }
            var buttonData = rawInput.mouse.buttonsFlagsData.usButtonData;
            learnedInputText = _GetMouseMessageTypeText(buttonFlags, buttonData);
            // Only the wheel message is removed here; button messages produced by a learned click
            // stay in the queue.
            s_peekMessageFilterMin = (uint)NativeMethods.WindowsMessageID.WM_MOUSEWHEEL;
            s_peekMessageFilterMax = (uint)NativeMethods.WindowsMessageID.WM_MOUSEWHEEL;
         }
         _PublishKeypadLearnModeInputReceived(rawInput.header.hDevice, learnedInputText);
         return true;
      }

      private static void _HandleMouseMessageFromSelectedDevice(NativeMethods.RAWINPUT rawInput)
      {
         if (_IsMouseMessageFromSelectedDevice(rawInput.header.dwType, rawInput.header.hDevice, rawInput.mouse))
         {
            var isButton = false;
            bool isValidInput;
            var wheelMovement = 0;
            var buttonFlags = rawInput.mouse.buttonsFlagsData.usButtonFlags;
            var buttonNumberPressed = _GetMouseButtonDownNumber(buttonFlags);
            // The down check comes before the up check, so a report holding both counts as a
            // press.
            if (buttonNumberPressed != 0)
            {
               isButton = true;
               isValidInput = true;
               s_peekMessageFilterMin = (uint)NativeMethods.WindowsMessageID.WM_LBUTTONDOWN;
               s_peekMessageFilterMax = (uint)NativeMethods.WindowsMessageID.WM_MBUTTONDBLCLK;
            }
            else if(_GetMouseButtonUpNumber(buttonFlags) != 0)
            {
               // A button release is not published, but its queued messages are still removed so
               // the release does not reach the program.
               isValidInput = false;
               s_peekMessageFilterMin = (uint)NativeMethods.WindowsMessageID.WM_LBUTTONDOWN;
               s_peekMessageFilterMax = (uint)NativeMethods.WindowsMessageID.WM_MBUTTONDBLCLK;
            }
            else
            {
               //Could be a wheel rolled in either direction
               //Could also be a mouse move message
               var buttonData = rawInput.mouse.buttonsFlagsData.usButtonData;
               // Movement with no wheel gives 0, which is still published as valid input; here the
               // guard above has already ruled movement out.
               wheelMovement = _GetMouseWheelDirection(buttonFlags, buttonData);
               isValidInput = true;
               s_peekMessageFilterMin = (uint)NativeMethods.WindowsMessageID.WM_MOUSEWHEEL;
               s_peekMessageFilterMax = (uint)NativeMethods.WindowsMessageID.WM_MOUSEWHEEL;//522;
            }
            if (isValidInput)
            {
               _PublishMouseInputReceived(isButton, buttonNumberPressed, wheelMovement);
            }
         }
      }
      
      private static bool _HandleKeyboardMessageFromSelectedDevice(NativeMethods.RAWINPUT rawInput)
      {
         var wasHandled = false;
         // Only key-down is published; key-up from the selected keyboard falls through to the
         // mouse handler, which then rejects it.
         if (_IsKeyboardKeyDownMessageFromSelectedDevice(rawInput.header.dwType, rawInput.header.hDevice, rawInput.keyboard.Message))
         {
            s_peekMessageFilterMin = (uint)NativeMethods.WindowsMessageID.WM_KEYDOWN;
            s_peekMessageFilterMax = (uint)NativeMethods.WindowsMessageID.WM_KEYUP;//257;
            _PublishKeypadInputReceived(rawInput.keyboard.VKey);
            wasHandled = true;
         }
         return wasHandled;
      }
      ///<summary>
      /// Parse raw input to determine if it is from a selected device.
      /// </summary>
      /// <param name="deviceHandle">The device's handle.</param>
      /// <returns>True if from the device.</returns>
      private static bool _IsMessageFromSelectedDevice(IntPtr deviceHandle)
      {
         // A zero handle never matches, so a selection holding a zero handle cannot claim messages
         // with no device.
         if(deviceHandle == IntPtr.Zero)
         {
            return false;
         }
         if(SelectedKeyboard != null)
         {
            //is keyboard message
            if(deviceHandle == SelectedKeyboard.DeviceHandle.GetValue().Value)
            {
               return true;
            }
         }
         if(SelectedMouse != null)
         {
            //is mouse message
            if(deviceHandle == SelectedMouse.DeviceHandle.GetValue().Value)
            {
               return true;
            }
         }
         return false;
      }
      private static bool _IsAnySelectedDeviceValid()
      {
         if (SelectedKeyboard != null)
         {
            // A selection counts only when its handle is nonzero; the Default entry may hold a
            // zero handle.
            if (SelectedKeyboard.DeviceHandle.GetValue().Value != IntPtr.Zero)
            {
               return true;
            }
         }
         if (SelectedMouse != null)
         {
            if (SelectedMouse.DeviceHandle.GetValue().Value != IntPtr.Zero)
            {
               return true;
            }
         }
         return false;
      }

      private static void _PublishKeypadLearnModeInputReceived(nint device, string messageText)
      {
         var eventData = new KeypadLearnModeInputReceivedParameters(device, messageText);
         GlobalEvents.Publish<KeypadLearnModeInputReceived, KeypadLearnModeInputReceivedParameters>(eventData);
      }
      private static bool _IsKeyboardKeyDownMessageFromSelectedDevice(int messageSource, IntPtr deviceHandle, uint messageType)
      {
         // All four conditions must hold: keyboard source, a selected keyboard, the same handle
         // and a key-down message.
         if (messageSource == NativeMethods.DeviceTypes.RimTypeKeyboard &&
            SelectedKeyboard != null &&
            deviceHandle == SelectedKeyboard.DeviceHandle.GetValue().Value &&
            messageType == (uint)NativeMethods.WindowsMessageID.WM_KEYDOWN)
         {
            return true;
         }
         return false;
      }
      private static bool _IsMouseMessageFromSelectedDevice(int messageSource, IntPtr deviceHandle, NativeMethods.RAWMOUSE mouse)
      {
         if (messageSource == NativeMethods.DeviceTypes.RimTypeMouse && 
            SelectedMouse != null &&
            deviceHandle == SelectedMouse.DeviceHandle.GetValue().Value)
         {
            var flags = mouse.buttonsFlagsData.usButtonFlags;
            // Button up or down and wheel turns pass; plain movement is rejected.
            if (_GetMouseButtonNumber(flags) != 0)
            {
               //it's a mouse button
               return true;
            }
            var data = mouse.buttonsFlagsData.usButtonData;
            if (_GetMouseWheelDirection(flags, data) != 0)
            {
               //it's a mouse wheel move
               return true;
            }
         }
         return false;
      }

      private static string _GetKeyboardMessageTypeText(uint messageType, ushort keyCode)
      {
         switch (messageType)
         {
            case (uint)NativeMethods.WindowsMessageID.WM_KEYDOWN: //RI_KEY_MAKE:
            case (uint)NativeMethods.WindowsMessageID.WM_KEYUP: //RI_KEY_BREAK:
               return "Key: " + GetKeyTextFromCode(keyCode);
         }
         // Key messages other than down and up fall back to the shared "Unknown" text.
         return _unknownMouseMessageText;
      }
      private static string _GetMouseMessageTypeText(ushort buttonFlags, ushort buttonData)
      {
         var buttonNumber = _GetMouseButtonNumber(buttonFlags);
         if (buttonNumber > 0)
         {
            return "Mouse Button " + buttonNumber;
         }
         var wheelDirection = _GetMouseWheelDirection(buttonFlags, buttonData);
         if (wheelDirection > 0)
         {
            return "Mouse Wheel Up";
         }
         if (wheelDirection < 0)
         {
            return "Mouse Wheel Down";
         }

         return _unknownMouseMessageText;
      }
      private static int _GetMouseWheelDirection(ushort buttonFlags, ushort buttonData)
      {
         //mouse wheel 
         if ((buttonFlags & NativeMethods.MouseButtonFlags.MouseWheel) == NativeMethods.MouseButtonFlags.MouseWheel)
         {
            // Bit 0x8000 of the wheel data is read as downward, so e.g. 0xFF88 gives -1 and 0x0078
            // gives 1; zero data gives 0.
            if ((buttonData & 0x8000) == 0x8000)
            {
               return -1;
            }
            if (buttonData != 0)
            {
               //forward movement
               return 1;
            }
         }
         return 0;
      }
      private static int _GetMouseButtonNumber(ushort buttonFlags)
      {
         //D key (Down, UP and MouseHold) does not work in some dropdowns, but works in others
         //Need to check both Up and Down button numbers, because some views change on mouse move before mouse down
         //and the button up message is the message paired by the OS (for example, xy rotate shadow target changes 
         // the button to up on mouse move before mouse down). 
         //We should never be checking for combinations of Move, Down AND Up at the same time.

         int buttonNumberPressed = _GetMouseButtonDownNumber(buttonFlags);
         // Down wins over up; only when no down flag is set is the up flag checked.
         if(buttonNumberPressed == 0)
         {
            buttonNumberPressed = _GetMouseButtonUpNumber(buttonFlags);
         }
         return buttonNumberPressed;
      }
      private static int _GetMouseButtonUpNumber(ushort buttonFlags)
      {
         uint buttonNumberPressed = 0;
         // The checks run in order left, right, middle, 4, 5, so when several flags are set the
         // lowest number is returned.
         if ((buttonFlags & NativeMethods.MouseButtonFlags.LeftButtonUp) == NativeMethods.MouseButtonFlags.LeftButtonUp)
         {
            //left mouse button up
            buttonNumberPressed = 1;
         }
         else if ((buttonFlags & NativeMethods.MouseButtonFlags.RightButtonUp) == NativeMethods.MouseButtonFlags.RightButtonUp)
         {
            //right mouse button up
            buttonNumberPressed = 2;          
         }
         else if ((buttonFlags & NativeMethods.MouseButtonFlags.MiddleButtonUp) == NativeMethods.MouseButtonFlags.MiddleButtonUp)
         {
            //middle mouse button up
            buttonNumberPressed = 3;
         }
         else if ((buttonFlags & NativeMethods.MouseButtonFlags.Button4Up) == NativeMethods.MouseButtonFlags.Button4Up)
         {
            //4th mouse button up
            buttonNumberPressed = 4;
         }
         else if ((buttonFlags & NativeMethods.MouseButtonFlags.Button5Up) == NativeMethods.MouseButtonFlags.Button5Up)
         {
            //5th mouse button up
            buttonNumberPressed = 5;
         }
         return (int)buttonNumberPressed;
      }
      private static int _GetMouseButtonDownNumber(ushort buttonFlags)
      {
         uint buttonNumberPressed = 0;
         // Same order as the up check: left is 1 through button 5 is 5, and 0 means no down flag.
         if ((buttonFlags & NativeMethods.MouseButtonFlags.LeftButtonDown) == NativeMethods.MouseButtonFlags.LeftButtonDown)
         {
            //left mouse button down
            buttonNumberPressed = 1;
         }
         else if ((buttonFlags & NativeMethods.MouseButtonFlags.RightButtonDown) == NativeMethods.MouseButtonFlags.RightButtonDown)
         {
            //right mouse button down
            buttonNumberPressed = 2;          
         }
         else if ((buttonFlags & NativeMethods.MouseButtonFlags.MiddleButtonDown) == NativeMethods.MouseButtonFlags.MiddleButtonDown)
         {
            //middle mouse button down
            buttonNumberPressed = 3;
         }
         else if ((buttonFlags & NativeMethods.MouseButtonFlags.Button4Down) == NativeMethods.MouseButtonFlags.Button4Down)
         {
            //4th mouse button down
            buttonNumberPressed = 4;
         }
         else if ((buttonFlags & NativeMethods.MouseButtonFlags.Button5Down) == NativeMethods.MouseButtonFlags.Button5Down)
         {
            //5th mouse button down
            buttonNumberPressed = 5;
         }
         return (int)buttonNumberPressed;
      }
      private static void _PublishKeypadInputReceived(ushort key)
      {
         var eventData = new KeypadInputReceivedParameters(key);
         GlobalEvents.Publish<KeypadInputReceived, KeypadInputReceivedParameters>(eventData);
      }
      private static void _PublishMouseInputReceived(bool isButton, int buttonNumberPressed, int wheelMovement)
      {
         var eventData = new MouseInputReceivedParameters(isButton, buttonNumberPressed, wheelMovement);
         GlobalEvents.Publish<MouseInputReceived, MouseInputReceivedParameters>(eventData);
      }
   }
}
