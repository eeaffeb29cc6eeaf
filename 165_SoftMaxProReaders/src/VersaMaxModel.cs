/*
 * Describes the VersaMax reader as a SpectraMax190Model with its own name, display name and
 * simulated port, and with plate-only settings. New settings, factories and 5.x conversions all
 * produce VersaMaxSettings, and cuvette requests get null.
 */
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.Readers
{
	public class VersaMaxModel : SpectraMax190Model
	{
		public override string GetName()
		{
            return GetModelName();
		}
		protected override SimulatedComPort NewSimulatedComPort()
		{
			return new SimulatedVersaMaxComPort();
		}

		public static string GetDisplayName()
		{
			return SoftMaxPro.ReadersPlus384.Properties.Resources.VersaMax;
		}

        public override string DisplayName()
        {
            return GetDisplayName();
        }

        public static string GetModelName()
        { return "VersaMaxPLUS"; }

        /// <summary>
        /// Only plate settings exist for this reader, and carriage speed display follows the
        /// inherited IsCarriageSpeedSupported check.
        /// </summary>
        public override SoftMaxPro.ReaderInterface.ReaderSettingsBase NewReaderSettings(SoftMaxPro.ReaderInterface.SettingsType settingsType)
        {
            if (settingsType == SoftMaxPro.ReaderInterface.SettingsType.Plate)
            {
                return new VersaMaxSettings()
                {
                    MoreSettings =
                    {
                        IsCarriageSpeedDisplayed = IsCarriageSpeedSupported()
                    }
                };
            }
            else
            {
                // Cuvette or any other non-plate settings type yields null instead of a settings
                // object.
                return null;
            }
        }

        public override System.Collections.Generic.IEnumerable<ReaderInterface.IReaderSettingsFactory> GetSettingsFactories()
        {
            // Extends the base factory list with a VersaMaxSettings factory that sets carriage
            // speed display the same way NewReaderSettings does.
            return new System.Collections.Generic.List<ReaderInterface.IReaderSettingsFactory>(base.GetSettingsFactories())
            {
                new ReaderInterface.BasicReaderSettingsFactory<VersaMaxSettings>(
                    ()=> { return new VersaMaxSettings() {
                            MoreSettings =
                            {
                                IsCarriageSpeedDisplayed = IsCarriageSpeedSupported()
                            }};
                })
            };
        }

        public override SoftMaxPro.ReaderInterface.ReaderSettingsBase ConvertFromReaderSettings5X(SoftMaxPro.ReaderInterface.IReaderSettings5x settings5X)
        {
            //  Cuvette reads are not supported for VersaMax.
            if (settings5X.IsForCuvetteRead())
                return null;

            ReaderSettings5XConverter.Legacy5XReaderSettings legacy5XReaderSettings = new ReaderSettings5XConverter.Legacy5XReaderSettings(settings5X);
            VersaMaxSettings readerSettings = new VersaMaxSettings();
            // A failed conversion returns null instead of partly filled settings.
            if (readerSettings.ConvertFrom5XReaderSettings(legacy5XReaderSettings))
                return readerSettings;
            else
                return null;
        }
    }
}
