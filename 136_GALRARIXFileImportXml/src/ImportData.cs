/*
 * Wraps one XML plate element as import data. Metadata is parsed first from the element and the
 * file name, and its read metadata then picks which plate-data reader parses the same element.
 * Fluorescence polarization reads accept endpoint or kinetic data, while every other read mode
 * accepts endpoint, kinetic, spectral or well-scan data. Any other combination throws
 * ImportException during construction, so a constructed instance holds both metadata and plate
 * data.
 */
using GALRARIX.FileImport.Xml.MetaData;
using GALRARIX.FileImport.Xml.PlateData;
using GALRARIX.Import.Interfaces;
using System.Xml.Linq;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml
{
    /// <summary>
    /// Implementation of <see cref="IImportData"/> for XML based data sources.
    /// </summary>
    /// <seealso cref="IImportData" />
    public class ImportData : IImportData
    {
        #region Private Members
        private IImportMetaData _metaData;
        private readonly IImportPlateData _importedPlateData;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportData" /> class.
        /// </summary>
        public ImportData(XElement element, string fileName)
        {
            MetaData = new MetaDataXml(element, fileName);
            // The metadata must be set before this line, because GetMetaData reads the field that
            // the setter just wrote.
            IReadMetaData readMetaData = (GetMetaData()).GetReadMetaData();
            // This is an exact, case-sensitive string match, so any other spelling falls through
            // to the non-FP branch.
            if (readMetaData.GetReadMode() == "FluorescencePolarization")
            {
                if (readMetaData.IsEndPointData())
                {
                    _importedPlateData = new FpEndPointPlateDataXml(element);
                } else if (readMetaData.IsKineticData())
                {
                    _importedPlateData = new FpKineticPlateDataXml(element);
                } else
                {
                    throw new ImportException(Resources.UnsupportedReadTypeError);
                }
            }
            else
            {
                // The checks run in this order, so if more than one type test is true the first
                // one wins; for example, endpoint wins over kinetic.
                if (readMetaData.IsEndPointData())
                {
                    _importedPlateData = new EndPointPlateDataXml(element);
                }
                else if (readMetaData.IsKineticData())
                {
                    _importedPlateData = new KineticPlateDataXml(element);
                }
                else if (readMetaData.IsSpectralData())
                {
                    // Only spectral data needs the wavelength metadata as well as the element.
                    _importedPlateData = new SpectrumPlateDataXml(element, GetMetaData().GetWavelengthMetaData());
                }
                else if (readMetaData.IsWellScan())
                {
                    _importedPlateData = new WellScanPlateDataXml(element);
                } else 
                {
                    throw new ImportException(Resources.UnsupportedReadTypeError);
                }
            }
        }
        #endregion

        #region IImportData
        private IImportMetaData MetaData { set => _metaData = value; }

        public IImportMetaData GetMetaData()
        {
            return _metaData;
        }

        public IImportPlateData GetImportedPlateData()
        {
            return _importedPlateData;
        }

        #endregion
    }
}
