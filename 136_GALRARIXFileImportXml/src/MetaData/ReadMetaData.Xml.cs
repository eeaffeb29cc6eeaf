/*
 * Interprets the ReadType and ReadMode attributes of an InstrumentSettings element as read
 * metadata. Both are captured as raw strings in the constructor, and every query compares them by
 * exact, case-sensitive equality against SmpXml constants.
 */
using System.Xml.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.Xml.Utilities;

namespace GALRARIX.FileImport.Xml.MetaData
{
	internal class ReadMetaDataXml : IReadMetaData
	{
		private readonly string _readType;
        private readonly string _readMode;

		public ReadMetaDataXml(XElement element)
		{
			// ReadType is required, so a missing attribute throws ImportException; an unrecognised
			// value makes all four Is methods return false.
			_readType = (string)element.TryGetAttribute(SmpXml.InstrumentSettings.ReadTypeAttributeName);

            try
            {
                _readMode = (string)element.TryGetAttribute(SmpXml.InstrumentSettings.ReadModeAttributeName);
            }
            catch (ImportException)
            {
                // not supported by all files, so in that case ignore it
                _readMode = string.Empty;
            }
		}

		public string GetReadMode()
		{
            return _readMode;
		}

		public bool IsEndPointData()
		{
			return _readType == SmpXml.EndPointReadType;
		}

		public bool IsKineticData()
		{
			return _readType == SmpXml.KineticReadType;
		}

		public bool IsSpectralData()
		{
			return _readType == SmpXml.SpectraReadType;
		}

		public bool IsWellScan()
		{
			return _readType == SmpXml.WellScanReadType;
		}

		public string GetMeasurementUnit()
		{
			// An empty or unknown mode yields an empty unit; for example "TimeResolved" and
			// "FluorescencePolarization" both report "RFU" like plain fluorescence.
			switch (_readMode)
			{
				case SmpXml.AbsorbanceReadMode:
					return SmpXml.AbsorbanceUnitOfMeasure;
				case SmpXml.FluorescenceReadMode:
                case SmpXml.TimeResolvedFluorescenceReadMode:
                case SmpXml.FluorescencePolarizationReadMode:
					return SmpXml.FluorescenceUnitOfMeasure;
				case SmpXml.LuminescenceReadMode:
					return SmpXml.LuminescenceUnitOfMeasure;
				default:
					return string.Empty;
			}
		}

		public string GetVariantUnit()
		{
			// Kinetic reads vary over time and spectral reads over wavelength; endpoint, well scan
			// and unknown types have no variant unit.
			if (IsKineticData()) return SmpXml.ReadMetadataKineticVariantUnit;

			if (IsSpectralData()) return SmpXml.ReadMetadataSpectrumVariantUnit;

			return string.Empty;
		}
	}
}
