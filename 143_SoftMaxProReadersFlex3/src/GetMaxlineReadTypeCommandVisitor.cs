namespace SoftMaxPro.ReadersFlex3
   {
   using System.Collections.Generic;
   using System.Globalization;
   using SoftMaxPro.ReaderInterface;
   using SoftMaxPro.Readers;
   using SoftMaxPro.Readers.SettingsModel;

   /// <summary>
   /// Class for Get Maxline read type visitor.
   /// </summary>
   public class GetMaxlineReadTypeCommandVisitor : IReadModeVisitor
      {
      #region Fields

      /// <summary>
      /// Commands array.
      /// </summary>
      private Dictionary<ReaderCommandEnum, ReaderCommand> _commands;

      /// <summary>
      /// Reader settings.
      /// </summary>
      private ISMPReaderSettings _settings;

      /// <summary>
      /// Reader command to get.
      /// </summary>
      private ReaderCommand _readerCommand;

      #endregion Fields

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="GetMaxlineReadTypeCommandVisitor"/> class.
      /// </summary>
      /// <param name="commands">Commands array.</param>
      /// <param name="settings">Reader settings.</param>
      public GetMaxlineReadTypeCommandVisitor(Dictionary<ReaderCommandEnum, ReaderCommand> commands, ISMPReaderSettings settings)
         {
         _commands = commands;
         _settings = settings;
         // The template is cloned so that appending read-type text changes only this visitor's
         // copy and not the shared command table; a missing key throws KeyNotFoundException.
         _readerCommand = _commands[ReaderCommandEnum.ReadType].Clone() as ReaderCommand;
         }

      #endregion Constructors

      #region Methods

      /// <summary>Absorbance read type.</summary>
      /// <param name="absorbance">Read mode object.</param>
      public void VisitAbsorbance(AbsorbanceReadMode absorbance)
         {
         // Only Plate maps to "PLA"; every other settings type, not only Cuvette, is sent as
         // "CUV", for example " ABSPLA" or " ABSCUV".
         string plateType = _settings.SettingsType == SettingsType.Plate ? "PLA" : "CUV";
         _readerCommand.CommandString += " ABS" + plateType;
         // Absorbance always expects two terminating characters, whether the read is plate or
         // cuvette.
         _readerCommand.NumberOfTerminatingCharacters = 2;
         }

      /// <summary>Fluorescence read type.</summary>
      /// <param name="fluorescence">Read mode object.</param>
      public void VisitFluorescence(FlourescenceReadMode fluorescence)
         {
         _readerCommand.CommandString += " FLU";
         _readerCommand.NumberOfTerminatingCharacters = 1;
         // The cuvette suffix is appended directly with no space, so the command becomes " FLUCUV"
         // and the reply is expected to end with two characters instead of one.
         if (_settings.SettingsType == SettingsType.Cuvette)
            {
            _readerCommand.CommandString += "CUV";
            _readerCommand.NumberOfTerminatingCharacters = 2;
            }
         }

      /// <summary>Luminescence read type.</summary>
      /// <param name="luminescence">Read mode object.</param>
      public void VisitLuminescence(LuminescenceReadMode luminescence)
         {
         _readerCommand.CommandString += " LUM";
         _readerCommand.NumberOfTerminatingCharacters = 1;
         // The same rule applies as for fluorescence: " LUMCUV" with two terminating characters
         // for a cuvette read, or " LUM" with one otherwise.
         if (_settings.SettingsType == SettingsType.Cuvette)
            {
            _readerCommand.CommandString += "CUV";
            _readerCommand.NumberOfTerminatingCharacters = 2;
            }
         }

      /// <summary>Time resolved read type.</summary>
      /// <param name="timeresolved">Read mode object.</param>
      public void VisitTimeResolved(TimeResolveReadMode timeresolved)
         {
         MaxlineTimeResolvedSettings timeResolvedParm;
         // The cast depends on ReadType; if WavelengthSettings is not the matching Maxline class,
         // the cast throws InvalidCastException.
         if (_settings.ReadType == ReadType.TimeResolvedSpectrum)
            {
            timeResolvedParm = ((MaxlineTimeResolvedSpectrumWavelengthSettings)_settings.WavelengthSettings).TimeResolvedSettings;
            }
         else
            {
            timeResolvedParm = ((MaxlineTimeResolvedWavelengthSettings)_settings.WavelengthSettings).TimeResolvedSettings;
            }

         // The invariant culture keeps number formatting independent of the OS locale, for example
         // " TIME 50 400" for a start of 50 and an end of 400.
         string actuatorParmStr = string.Format(CultureInfo.InvariantCulture, " {0} {1} {2}", "TIME", timeResolvedParm.TimeStart, timeResolvedParm.TimeEnd);
         _readerCommand.CommandString += actuatorParmStr;
         _readerCommand.NumberOfTerminatingCharacters = 1;
         }

      /// <summary>Fluorescence polarization read type.</summary>
      /// <param name="fluorescencepolarization">Read mode object.</param>
      public void VisitFluorescencePolarization(FluorescencePolarizationReadMode fluorescencepolarization)
         {
         // The same text is used for plate and cuvette reads.
         _readerCommand.CommandString += " POLAR";
         _readerCommand.NumberOfTerminatingCharacters = 1;
         }

      /// <summary>
      /// Vists the imaging.
      /// </summary>
      /// <param name="imagingReadMode">The imaging read mode.</param>
      public void VisitImaging(ImagingReadMode imagingReadMode)
         {
         }

      /// <summary>Get the reader command.</summary>
      /// <returns>reader command.</returns>
      public ReaderCommand GetCommand()
         {
         // The same instance is returned on every call; each Visit call appends to it, so visiting
         // twice produces a doubled suffix.
         return _readerCommand;
         }

      #endregion Methods
      }
   }
