/*
 * Presents one import data source as an import option. Its text and license feature id and name
 * are read from the source on every access. The image and tooltip depend on whether the source
 * name contains "Plate". The constructor builds the option's import command once, from the same
 * source and the shared factory.
 */
using System.ComponentModel;
using System.Windows.Input;
using GALRARIX.Import.Interfaces;
using SoftMaxPro.ImportFeature.Interfaces;

namespace SoftMaxPro.Import
{
    internal class ImportFeatureOptionViewModel : IImportOption, INotifyPropertyChanged
    {
        private const string ImportButtonImageUri = "pack://application:,,,/SoftMaxProApp;component/Resources/Import_XML_Format.png";
        private const string ImportPlateButtonImageUri = "pack://application:,,,/SoftMaxProApp;component/Resources/Import_Plate_Format.png";
        private readonly IImportDataSource _importDataSource;

        public event PropertyChangedEventHandler PropertyChanged;
        internal ImportFeatureOptionViewModel(IImportDataSource importDataSource, ISmpImportOperationFactory smpImportOperationFactory)
        {
            _importDataSource = importDataSource;
            ImportCommand = new ImportDataToSmpPlateCommand(importDataSource, smpImportOperationFactory);
        }

        public string ImportButtonImage
        {
            // The match is case-sensitive: "Plate Format" gets the plate image, while "plate data"
            // or "XML" gets the XML-format image.
            get { return ImportButtonText.Contains("Plate") ? ImportPlateButtonImageUri : ImportButtonImageUri; }
        }

        public string Tooltip
        {
            // Uses the same "Plate" test as ImportButtonImage, so the tooltip always matches the
            // image.
            get { return ImportButtonText.Contains("Plate") ? Properties.Resources.ImportButtonPlateFormatTooltip : Properties.Resources.ImportButtonXMLTooltip; }
        }

        public string ImportButtonText
        {
            get { return _importDataSource.GetSourceName(); }
        }

        public ICommand ImportCommand { get; private set; }

        public int? LicenseFeatureId
        {
            get { return _importDataSource.GetFeatureId(); }
        }

        public string LicenseFeatureName
        {
            get { return _importDataSource.GetFeatureName(); }
        }
        
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means that a handler removed between the null check and
            // the call cannot cause a null reference.
            var handler = PropertyChanged;
            
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
