/*
 * Parses an instrument-settings element into wavelength metadata in one of two layouts. A
 * SpectrumSettings child describes a sweep: start, stop, step, sweep direction, a fixed opposite
 * wavelength and an optional cut-off. Otherwise a WavelengthSettings child gives a list of
 * discrete measurement wavelengths, with optional excitation and cut-off values. All parsing
 * happens in the constructor, and the getters only return the stored results. Values that the
 * chosen layout does not supply stay NaN or empty.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using GALRARIX.Import.Interfaces;
using GALRARIX.FileImport.Xml.Properties;
using GALRARIX.FileImport.Xml.Utilities;

namespace GALRARIX.FileImport.Xml.MetaData
{
	/// <summary>
	/// Metadata definition for both spectrum scanning method.
	/// </summary>
	internal class SpectrumMetaData : IWavelengthMetaData
	{
		/// <summary>
		/// Sweep start, stop and step stay NaN unless a SpectrumSettings element is parsed.
		/// </summary>
		private double _start;
		private double _stop;
		private double _step;

		/// <summary>
		/// Each Wavelength element adds exactly one entry here. Excitation values are added only
		/// for elements with children, so _excitation can be shorter than _wavelengths.
		/// </summary>
		private readonly List<double> _wavelengths;
		private readonly List<double> _excitation;
		private readonly List<double> _cutoffs;

		/// <summary>
		/// Stays false for the discrete-wavelength layout. Sweep parsing sets it to true, and only
		/// an ExcitationSweep child turns it back to false.
		/// </summary>
		private bool _isEmissionSweep;
		private double _spectrumSweepFixedWavelength;

		public SpectrumMetaData(XElement xElement)
		{
			_start = double.NaN;
			_stop = double.NaN;
			_step = double.NaN;
			_spectrumSweepFixedWavelength = double.NaN;

			_wavelengths = new List<double>();
			_excitation = new List<double>();
			_cutoffs = new List<double>();

			//Spectrum Sweep read process
			var spectrumElement = xElement.Element("SpectrumSettings");
			var wavelengthElement = xElement.Element("WavelengthSettings");
			// SpectrumSettings wins when both elements are present; when neither is present, the
			// import fails.
			if (spectrumElement != null)
			{
				ProcessSpectrumSweepElement(spectrumElement);
			}
			else if (wavelengthElement != null)
			{
				foreach (var wavelength in wavelengthElement.TryGetElements("Wavelength"))
				{
					ProcessWavelengthElement(wavelength);
				}
			}
			else
			{
				throw new ImportException(Resources.WavelengthDataMissingError);
			}
		}

		private void ProcessSpectrumSweepElement(XElement settings)
		{
			// This value stays in force for the StartWavelength layout, and in the Start/Stop
			// layout when neither sweep child exists. In those cases the fixed wavelength stays
			// NaN and no cut-off is recorded.
			_isEmissionSweep = true;

			if (settings.Element("StartWavelength") != null)
			{
				_start = settings.TryGetElementValue<double>("StartWavelength", false);
				_stop = settings.TryGetElementValue<double>("StopWavelength", true);
			}
			else
			{
				_start = settings.TryGetElementValue<double>("Start", false);
				_stop = settings.TryGetElementValue<double>("Stop", false);

				var emissionSweepElement = settings.TryGetElement("EmissionSweep", false);
				var excitationSweepElement = settings.TryGetElement("ExcitationSweep", false);
				if (emissionSweepElement != null)
				{
					_isEmissionSweep = true;
					_spectrumSweepFixedWavelength = emissionSweepElement.TryGetElementValue<double>("Excitation", false);

					ProcessCutOffValue(emissionSweepElement, "EmCutOff");
				}
				else if (excitationSweepElement != null)
				{
					_isEmissionSweep = false;
					_spectrumSweepFixedWavelength = excitationSweepElement.TryGetElementValue<double>("Emission", false);

					// Both sweep directions look up the same EmCutOff child name.
					ProcessCutOffValue(excitationSweepElement, "EmCutOff");
				}

			}

			_step = settings.TryGetElementValue<double>("Step", false);
		}

		private void ProcessCutOffValue(XElement sweepElement, XName emCutOffElemeName)
		{
			// The value is read first as text so that the literal None can be skipped. Any other
			// text is read again as a number, so each call adds at most one cut-off.
			var cutOffValue = sweepElement.TryGetElementValue<string>(emCutOffElemeName, false);
			if (cutOffValue != "None")
			{
				var cutOff = sweepElement.TryGetElementValue<double>(emCutOffElemeName, false);
				_cutoffs.Add(cutOff);
			}
		}

		private void ProcessWavelengthElement(XElement wavelengthElement)
		{ 
			// An element with children supplies emission, excitation and a cut-off. A plain text
			// element supplies one measurement wavelength and nothing for the excitation list; for
			// example, text 485 adds 485.
			if (wavelengthElement.HasElements)
			{
				_wavelengths.Add(wavelengthElement.TryGetElementValue<double>("Emission", false));
				_excitation.Add(wavelengthElement.TryGetElementValue<double>("Excitation", false));

				ProcessCutOffValue(wavelengthElement, "EmissionCutoff");
			}
			else if (wavelengthElement.TryGetValue<string>() != "All")
			{
				_wavelengths.Add(wavelengthElement.TryGetValue<double>());
			}
			else
			{
				// in the case of "All" string, assume the excitation is zero to represent the "All" wavelengh
				_wavelengths.Add(0);
			}
		}

		/// <summary>
		/// The getters return the internal lists themselves, not copies.
		/// </summary>
		public IEnumerable<double> GetMeasureWavelengths()
		{
			return _wavelengths;
		}

		public double GetSpectrumSweepStartWavelength()
		{
			return _start;
		}

		public double GetSpectrumSweepEndWavelength()
		{
			return _stop;
		}

		public double GetSpectrumSweepStepValue()
		{
			return _step;
		}

		public bool IsEmissionSweep()
		{
			return _isEmissionSweep;
		}

		public double GetSpectrumSweepFixedWavelength()
		{
			return _spectrumSweepFixedWavelength;
		}

		public IEnumerable<double> GetExcitationWavelengths()
		{
			return _excitation;
		}

		public IEnumerable<double> GetCutOffWavelengths()
        {
            return _cutoffs;
        }
    }
}
