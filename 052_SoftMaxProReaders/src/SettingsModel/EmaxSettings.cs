/*
 * Narrows the VmaxSettings reader model to absorbance endpoint reads and turns shake support off,
 * which also drops the automix entry from the settings pane navigation.
 */
using System.Collections.ObjectModel;
using SoftMaxPro.ReaderInterface;


namespace SoftMaxPro.Readers.SettingsModel
{
	public class EmaxSettings : VmaxSettings
	{
		public EmaxSettings()
			: base()
		{
			// Runs after the base constructor, whose own feature setup sets IsShakeSupported to
			// true, so this later call wins.
			InitializeReaderFeatures();
		}

		public EmaxSettings(EmaxSettings originalObject)
			: base(originalObject)
		{
			InitializeReaderFeatures();
		}

		public override Collection<ReadMode> GetSupportedReadModes()
		{
			return new Collection<ReadMode> { ReadMode.Absorbance };
		}

		public override Collection<ReadType> GetSupportedReadTypes()
		{
			return new Collection<ReadType> { ReadType.Endpoint };
		}

		public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
		{
			Collection<ReadModeAndType> readModeAndTypeCombinations = new Collection<ReadModeAndType>();
			readModeAndTypeCombinations.Add(new ReadModeAndType(ReadMode.Absorbance, ReadType.Endpoint));
			return readModeAndTypeCombinations;
		}


		/// <summary>
		/// We dont support Shake in Emax.
		/// </summary>
		private void InitializeReaderFeatures()
		{
			this.IsShakeSupported = false;
		}

	}
}
