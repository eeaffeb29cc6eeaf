using System;
using System.Collections.Generic;
using Apex.Extensibility.Data;

namespace Apex.Device
{
   /// <summary>
   /// This Configuration interface is necessary for the 2010 Family members
   /// Will be obsolete when sensitivity control shouldn't be used anymore
   /// </summary>
   public interface IConfig2010
   {
      /// <summary>
      /// Family configuration: filter lists, lamp adjustment and identity values; progress of lamp
      /// adjustment is raised through LampAdjustProgressChanged.
      /// </summary>
      void InitDirectly();

      string CheckForError();

      IEnumerable<int> GetFilters();

      IEnumerable<int> GetDefaultFilters();

      /// <summary>
      /// Adjusts the lamp for every filter; callers can follow progress through
      /// LampAdjustProgressChanged.
      /// </summary>
      void AdjustLampForAllFilters();

      event EventHandler<LampAdjustProgressArgs> LampAdjustProgressChanged;

      #region --- Properties ---
      string FirmwareVersion { get; }

      /// <summary>
      /// Serial number of this instrument
      /// </summary>
      string SerialNr { get; }

      /// <summary>
      /// type of the instrument
      /// </summary>
      uint DeviceType { get; }

      /// <summary>
      /// Minimum wavelength
      /// </summary>
      int MinimumWavelength { get; }

      /// <summary>
      /// Maximum wavelength
      /// </summary>
      int MaximumWavelength { get; }

      #endregion


   }

}
