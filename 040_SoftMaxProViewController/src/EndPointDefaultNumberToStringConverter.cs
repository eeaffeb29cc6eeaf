/*
 * Number-to-string converter for endpoint data whose precision follows the plate in the current
 * reader settings, with wider plates getting fewer significant figures. The settings are read on
 * every Convert call, so a change of plate applies to the next value formatted.
 */
using System;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.NumberFormatting;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.ViewController
{
    public class EndPointDefaultNumberToStringConverter : NumberToStringConverterBase
    {
        private readonly ISettingsContainer _settingsContainer;

        public EndPointDefaultNumberToStringConverter(ISettingsContainer settingsContainer)
            : base(new NumberToStringConfiguration())
        {
            if (settingsContainer == null) throw new ArgumentNullException("settingsContainer");
            _settingsContainer = settingsContainer;
        }

        public override string Name { get { return "EndPointDefault"; } }
        public override string DisplayName { get { return Resources.NumberFormater_PlateDefault_DisplayName; } }

        public override string Convert(double value)
        {
            return NumericFormatter.EndpointDisplayValue(value, GetNumberOfSigFiguresForEndPointData(),
                GetNumberOfSigFiguresForScientificForEndPointData(), true);
        }

        public override bool IsCustomizable
        {
            get { return false; }
        }

        /// <summary>
        /// Plates with 24 or more columns get 4 significant figures and narrower ones get 5. For
        /// example, 12 columns gives 5 and 24 columns gives 4.
        /// </summary>
        private int GetNumberOfSigFiguresForEndPointData()
        {
            var settings = _settingsContainer.CurrentReaderSettings;
            var numberOfColumns = settings.PlateNumberOfColumns;
            return numberOfColumns >= 24 ? 4 : 5;
        }

        /// <summary>
        /// Uses the same column threshold: 1 figure for scientific notation at 24 or more columns,
        /// 2 otherwise.
        /// </summary>
        private int GetNumberOfSigFiguresForScientificForEndPointData()
        {
            var settings = _settingsContainer.CurrentReaderSettings;
            var numberOfColumns = settings.PlateNumberOfColumns;
            return numberOfColumns >= 24 ? 1 : 2;
        }
    }
}
