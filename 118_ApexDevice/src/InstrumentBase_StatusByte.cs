/*
 * Shared instrument declarations: a delegate that turns an error message into a DeviceException, a
 * settings-changed delegate, a page-content state, and bit flags that decode two status bytes.
 */
using System;

namespace Apex.Device
{
   public delegate Extensibility.Device.DeviceException InstrErrorMsgHandler(string msg);

   public enum PageContent
   {
      Complete = 0,
      Incomplete = 1,
      Empty = 2
   };

   /// <summary>
   /// Each bit stands for one error, so a status byte of 0x06 decodes as FilterNotFound |
   /// PlateNotMoving.
   /// </summary>
   [Flags]
   internal enum StatusByte1Errors
   {
      NoError = 0x00,
      NotUsed = 0x01,
      FilterNotFound = 0x02,
      PlateNotMoving = 0x04,
      PrnBusy = 0x08,
      PrnAck = 0x10,
      AdcNotWorking = 0x20,
      LampTooLow = 0x40,
      YMoveIncorrect = 0x80
   }

   [Flags]
   internal enum StatusByte2Errors
   {
      NoError = 0x00,
      PlateNotMoving = 0x01,
      WatchDogError = 0x02,
      MotorSpeedTooLow = 0x04,
      LampUnstable = 0x08,
      StartPositionError = 0x10,
      NotUsed1 = 0x20,
      NotUsed2 = 0x40,
      AllErrors = 0x80
   }

   public delegate void SettingsChangedHandler(InstrumentBase instr);
}
