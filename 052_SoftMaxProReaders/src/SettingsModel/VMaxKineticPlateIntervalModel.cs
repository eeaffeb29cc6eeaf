/*
 * Estimates the shortest allowed kinetic plate interval, in seconds, from the wavelength and
 * automix settings of a VmaxSettings object.
 */
using GALRARIX.CommonComponents.ReaderWriter;


namespace SoftMaxPro.Readers.SettingsModel
{
	public class VMaxKineticPlateIntervalModel:KineticPlateIntervalModel
	{
		// In Seconds
		private const int mCalibrateTimeInSeconds = 0;

		public VMaxKineticPlateIntervalModel()
		{
		}

		public override double GetMinimumPlateIntervalCalibrateBeginning(ISMPReaderSettings readerSettings)
		{
			// Same sum as GetMinimumPlateInterval but 0.1 lower; with calibration time at zero, a
			// 6 second acquisition gives 5.9.
			return CalculatePlateAcquisitionTime(readerSettings) + CalculatePlateCalibrationTime(readerSettings) - 0.1;
		}

		public override double GetMinimumPlateInterval(ISMPReaderSettings readerSettings)
		{
			return CalculatePlateAcquisitionTime(readerSettings) + CalculatePlateCalibrationTime(readerSettings);
		}

		public override double CalculatePlateAcquisitionTime(ISMPReaderSettings readerSettings)
		{
			// A missing wavelength or automix settings object counts as that option being off.
			VmaxSettings vmaxSettings = readerSettings as VmaxSettings ;
			Series1WavelengthSettings wavelengthSettings = vmaxSettings.WavelengthSettings as Series1WavelengthSettings;
			bool isWavelengthMinusRef = (wavelengthSettings != null) ? wavelengthSettings.IsWavelengthMinusRef : false;
			KineticAutomixSettings automixSettings = vmaxSettings.AutomixSettings as KineticAutomixSettings;
			bool isBetweenReadsSelected = (automixSettings != null) ? automixSettings.BetweenReadsSelected : false;
			int plateAcquisitionTime = 0;
			// Base time depends on mixing between reads and on wavelength-minus-reference:
			// between-reads mixing of 5 seconds without reference gives 9 + 5 = 14, and no mixing
			// with reference also gives 14.
			if (isBetweenReadsSelected)
			{
				plateAcquisitionTime = isWavelengthMinusRef ? 19 : 9;
				plateAcquisitionTime += automixSettings.BetweenReadsDuration;
			}
			else
			{
				plateAcquisitionTime = isWavelengthMinusRef ? 14 : 6;
			}
			return plateAcquisitionTime;
		}

		public override double CalculatePlateCalibrationTime(ISMPReaderSettings readerSettings)
		{
			VmaxSettings vmaxSettings = readerSettings as VmaxSettings;
			// Calibration adds nothing either way, since the constant returned here is 0.
			if ((vmaxSettings != null) && vmaxSettings.MoreSettings.Calibrate)
			{
				return mCalibrateTimeInSeconds;
			}
			return 0;
		}

		#region ISerializable Members

		public override void Serialize(GALRARIX.CommonComponents.ReaderWriter.ISectionWriter sectionWriter)
		{
			base.Serialize(sectionWriter);
		}

		public override bool Deserialize(GALRARIX.CommonComponents.ReaderWriter.ISectionReader sectionReader)
		{
			return base.Deserialize(sectionReader);
		}

		#endregion ISerializable Members
	}
}
