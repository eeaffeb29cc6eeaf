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
       // Names the Paradigm plug-in (086) uses.
       FluorescencePolarization = Polarization,
       TimeResolvedFluorescence = TimeResolved,
       Unknown = None,
       // Names the FilterMax plug-in (096) uses. Cal is the value of no technique.
       Cal = None, Abs = Absorbance, Fl = Fluorescence, FP = Polarization, TRF = TimeResolved, Lum = Luminescence,
       // Names the iD5 plug-in (084) uses; TRFPolarization matches filters for either technique.
       Fluo = Fluorescence, Luminiscence = Luminescence, Absorption = Absorbance, TRFPolarization = Polarization | TimeResolved
   }

}
