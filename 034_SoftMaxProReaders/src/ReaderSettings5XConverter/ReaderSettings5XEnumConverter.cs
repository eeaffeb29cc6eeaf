/*
 * Static mappings from 5x reader enum values to SMP6 settings enums, used by
 * Legacy5XReaderSettings for the well-scan pattern and the PMT gain setting. Each mapping sends
 * any value it does not list to a fixed fallback, so no conversion throws.
 */
using SoftMaxPro.ReaderInterface;

using CarriageSpeedMaxline = SoftMaxPro.Readers.SettingsModel.CarriageSpeed;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers.ReaderSettings5XConverter
{//Intent: responsible for converting 5x values to smp6 values.
    public static class ReaderSettings5XEnumConverter
    {//Intent: all the setting conversion shall be here.
         /// <summary>
         /// The 5x value is measured as an offset from Auto. Offset 0 gives Wavelength for a
         /// well-scan read and Column otherwise, offset 1 gives Column, offset 2 gives Wavelength,
         /// and any other offset, including values below Auto, gives Column.
         /// </summary>
         public static SoftMaxPro.Readers.SettingsModel.ReadOrder ReadOrder(ColWavePriorityType readOrder5X, ReaderInterface.ReadType readType)
         {
             switch ((int)readOrder5X - (int)ColWavePriorityType.Auto)
             {
                 case 0:
                     return readType == SoftMaxPro.ReaderInterface.ReadType.WellScan ? SoftMaxPro.Readers.SettingsModel.ReadOrder.Wavelength : SoftMaxPro.Readers.SettingsModel.ReadOrder.Column;
                 case 1:
                     return SoftMaxPro.Readers.SettingsModel.ReadOrder.Column;
                 case 2:
                     return SoftMaxPro.Readers.SettingsModel.ReadOrder.Wavelength;
                 default:
                     return SoftMaxPro.Readers.SettingsModel.ReadOrder.Column;
             }
         }

         /// <summary>
         /// Only Slow maps to Slow, and every other 5x speed maps to Normal.
         /// </summary>
         public static CarriageSpeedMaxline CarriageSpeed(SoftMaxPro.ReaderInterface.CarriageSpeed carriageSpeed5X)
         {
             if (carriageSpeed5X == SoftMaxPro.ReaderInterface.CarriageSpeed.Slow)
             {
                 return CarriageSpeedMaxline.Slow;
             }
             else
             {
                 return CarriageSpeedMaxline.Normal;
             }
         }

         /// <summary>
         /// Only an excitation sweep maps to ExcitationSweep, and every other option maps to
         /// EmissionSweep.
         /// </summary>
         public static ExcitationEmission SweepOption(SoftMaxPro.ReaderInterface.SweepOptionType sweepOption5X)
         {
             if (sweepOption5X == SoftMaxPro.ReaderInterface.SweepOptionType.WavelengthSweepEx)
             {
                 return ExcitationEmission.ExcitationSweep;
             }
             else
             {
                 return ExcitationEmission.EmissionSweep;
             }
         }

         /// <summary>
         /// DiagonalX maps to HorizontalLine, HorizontalLine to VerticalLine, both plus patterns to
         /// Cross, and every other value to Fill.
         /// </summary>
         public static SoftMaxPro.Readers.SettingsModel.WellScanPattern WellScanPattern(SoftMaxPro.ReaderInterface.WSPatternType wellScanPattern5X)
         {
             switch (wellScanPattern5X)
             {
                 case WSPatternType.DiagonalX:
                     return SoftMaxPro.Readers.SettingsModel.WellScanPattern.HorizontalLine;
                 case WSPatternType.HorizontalLine:
                     return SoftMaxPro.Readers.SettingsModel.WellScanPattern.VerticalLine;
                 case WSPatternType.DiagonalPlus:
                 case WSPatternType.VerticalPlus:
                     return SoftMaxPro.Readers.SettingsModel.WellScanPattern.Cross;
                 default:
                     return SoftMaxPro.Readers.SettingsModel.WellScanPattern.Fill;
             }
         }

         /// <summary>
         /// The four known settings map one to one, and anything else gives Invalid.
         /// </summary>
         public static PmtSettingType PmtSettings(SoftMaxPro.ReaderInterface.PMTSettingsType pmtSettings5X)
         {
             switch (pmtSettings5X)  
             {
                 case SoftMaxPro.ReaderInterface.PMTSettingsType.LR:
                     return PmtSettingType.LR;
                 case SoftMaxPro.ReaderInterface.PMTSettingsType.HR:
                     return PmtSettingType.HR;
                 case SoftMaxPro.ReaderInterface.PMTSettingsType.Auto:
                     return PmtSettingType.Auto;
                 case SoftMaxPro.ReaderInterface.PMTSettingsType.Manual:
                     return PmtSettingType.Manual;

                 default:
                     return PmtSettingType.Invalid;

             }
         }
    }
}
