using System;
using System.ComponentModel;
using System.Drawing.Design;
using Nordanix.Utilities;

namespace Apex.Device.Filters
{
   /// <summary>
   /// Flags with a flags editor, so one filter can list several techniques; None is 0.
   /// </summary>
   [Serializable]
   [Flags]
   [Editor(typeof(FlagsEditor), typeof(UITypeEditor))]
   public enum FilterMeasureTech
   {
      None = 0,
      Absorbance = 1,
      Fluorescence = 2,
      Polarization = 4,
      TimeResolved = 8,
      Luminescence = 16,
       // Names the iD5 plug-in (084) uses; TRFPolarization matches filters for either technique.
       TRFPolarization = Polarization | TimeResolved
   }

}
