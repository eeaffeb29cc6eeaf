/*
 * Holds one slot's NVRAM values together with four SpecLLedProperties and up to two
 * SpecLInjectorProperties keyed 'p' and 'm'. The constructor stores the installed and injector
 * flags before building anything, because both depend on them: an uninstalled slot gets only its
 * Kcust and optic entries and no injectors. Instrument reads cover slot values, LEDs and
 * injectors. Instrument writes and file saves cover only slot values and LEDs; injectors are
 * written through SaveInjNvramValuesFromInstrument.
 */
using System.Collections.Generic;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.ReadersSpecL
{
    public class SpecLPmtProperties
    {
        /// <summary>
        /// LED labels run from '1' up to this count.
        /// </summary>
        private const int NumberOfLeds = 4;
        private System.Collections.ObjectModel.Collection<SpecLLedProperties> _pmtLedProperties;
        /// <summary>
        /// Holds an entry only for an injector present on an installed slot.
        /// </summary>
        private Dictionary<string, SpecLInjectorProperties> _pmtInjProperties;

        private Dictionary<SpecLNvramEnum, NvramValue> PmtNvramValues { get; set; }

        private string PmtLabel { get; set; }

        private bool PmtIsInstalled { get; set; }

        private bool HasPInjector { get; set; }

        private bool HasMInjector { get; set; }

        public bool HasBadKinstLedValue => GetHasBadKinstLedValue();

        /// <summary>
        /// True once any LED has been flagged by its own read check.
        /// </summary>
        private bool GetHasBadKinstLedValue()
        {
            foreach (SpecLLedProperties ledProperties in _pmtLedProperties)
            {
                if (ledProperties.HasBadKinstLedValue)
                {
                    return true;
                }
            }
            return false;
        }

        public SpecLPmtProperties(string pmtLabel, bool isInstalled, bool hasPInj, bool hasMInj)
        {
            PmtLabel = pmtLabel;
            PmtIsInstalled = isInstalled;
            HasPInjector = hasPInj;
            HasMInjector = hasMInj;
            CreatePmtNvramValuesDictionary();
            CreateSubProperties();
        }

        public double GetPropertyValue(SpecLNvramEnum nvramId)
        {
            if (!PmtNvramValues.ContainsKey(nvramId))
            {
                return double.NaN;
            }
            return PmtNvramValues[nvramId].Value;
        }

        /// <summary>
        /// LED indices outside 0 to 3 give NaN.
        /// </summary>
        public double GetLedPropertyValue(SpecLNvramEnum nvramId, int ledIndex)
        {
            if (ledIndex >= 0 && ledIndex < NumberOfLeds)
            {
                return _pmtLedProperties[ledIndex].GetPropertyValue(nvramId);
            }
            return double.NaN;
        }

        /// <summary>
        /// A null, empty or unknown label, such as 'm' on a slot without that injector, gives NaN.
        /// </summary>
        public double GetInjPropertyValue(SpecLNvramEnum nvramId, string injLabel)
        {
            if (!string.IsNullOrEmpty(injLabel))
            {
                if (_pmtInjProperties.ContainsKey(injLabel))
                {
                    return _pmtInjProperties[injLabel].GetPropertyValue(nvramId);
                }
            }
            return double.NaN;
        }

        public void SetPropertyValue(SpecLNvramEnum nvramId, double value)
        {
            if (PmtNvramValues.ContainsKey(nvramId))
            {
                PmtNvramValues[nvramId].Value = value;
            }
        }

        public void SetLedPropertyValue(SpecLNvramEnum nvramId, int ledIndex, double value)
        {
            if (ledIndex >= 0 && ledIndex < NumberOfLeds)
            {
                _pmtLedProperties[ledIndex].SetPropertyValue(nvramId, value);
            }
        }

        public void SetInjPropertyValue(SpecLNvramEnum nvramId, string injLabel, double value)
        {
            if (!string.IsNullOrEmpty(injLabel))
            {
                if (_pmtInjProperties.ContainsKey(injLabel))
                {
                    _pmtInjProperties[injLabel].SetPropertyValue(nvramId, value);
                }
            }
        }

        /// <summary>
        /// Every LED is read even after a failed slot read; LED flags are reported through
        /// HasBadKinstLedValue. Injectors are read only when the slot read succeeded, because of
        /// the &amp;&amp; short-circuit.
        /// </summary>
        public bool GetNvramValuesFromInstrument(Communication comPort)
        {
            var result = NvramHelper.GetNvramValuesFromInstrument(comPort, PmtNvramValues);
            foreach (SpecLLedProperties ledProperty in _pmtLedProperties)
            {
                ledProperty.GetNvramValuesFromInstrument(comPort);
            }
            result = result && GetInjNvramValuesFromInstrument(comPort);
            return result;
        }

        /// <summary>
        /// An uninstalled slot returns true without sending anything; otherwise the loop stops at
        /// the first injector that fails.
        /// </summary>
        public bool GetInjNvramValuesFromInstrument(Communication comPort)
        {
            if (!PmtIsInstalled)
            {
                return true;
            }
            var result = true;
            foreach (KeyValuePair<string, SpecLInjectorProperties> injProperty in _pmtInjProperties)
            {
                result = result && injProperty.Value.GetNvramValuesFromInstrument(comPort);
            }
            return result;
        }

        /// <summary>
        /// Once any write fails, the &amp;&amp; short-circuit skips the remaining LEDs.
        /// </summary>
        public bool SaveNvramValuesToInstrument(Communication comPort)
        {
            var result = NvramHelper.SaveNvramValuesToInstrument(comPort, PmtNvramValues);
            foreach (SpecLLedProperties ledProperty in _pmtLedProperties)
            {
                result = result && ledProperty.SaveNvramValuesToInstrument(comPort);
            }
            return result;
        }

        /// <summary>
        /// Ids missing from this slot, such as the DET entries of an uninstalled slot, return false
        /// with nothing sent. The cached value is updated before sending, so it holds the new value
        /// even if the write fails.
        /// </summary>
        public bool SaveNvramValueToInstrument(Communication comPort, SpecLNvramEnum nvramType, double value)
        {
            if (!PmtNvramValues.ContainsKey(nvramType))
            {
                return false;
            }
            PmtNvramValues[nvramType].Value = value;
            return NvramHelper.SaveNvramValueToInstrument(comPort, PmtNvramValues[nvramType].CommandParam, value);
        }

        /// <summary>
        /// An uninstalled slot returns true with nothing sent; otherwise writing stops at the first
        /// injector that fails.
        /// </summary>
        public bool SaveInjNvramValuesFromInstrument(Communication comPort)
        {
            if (!PmtIsInstalled)
            {
                return true;
            }
            var result = true;
            foreach (KeyValuePair<string, SpecLInjectorProperties> injProperty in _pmtInjProperties)
            {
                result = result && injProperty.Value.SaveNvramValuesToInstrument(comPort);
            }
            return result;
        }

        /// <summary>
        /// An uninstalled slot returns true with nothing sent; otherwise each injector is reset in
        /// turn.
        /// </summary>
        public bool ResetInjectorNvramValues(Communication comPort)
        {
            if (!PmtIsInstalled)
            {
                return true;
            }
            var result = true;
            foreach (KeyValuePair<string, SpecLInjectorProperties> injProperty in _pmtInjProperties)
            {
                injProperty.Value.ResetInjectorNvramValues(comPort);
            }
            return result;
        }

        /// <summary>
        /// With label 'LumiA' the names are e.g. 'KcustLumiA1', 'DET LumiA deadtime' and
        /// 'opticLumiAx'; the DET entries exist only for an installed slot.
        /// </summary>
        private void CreatePmtNvramValuesDictionary()
        {
            PmtNvramValues = new Dictionary<SpecLNvramEnum, NvramValue>();
            PmtNvramValues.Add(SpecLNvramEnum.Kcust1, new NvramValue { CommandParam = string.Format("Kcust{0}1", PmtLabel) });
            PmtNvramValues.Add(SpecLNvramEnum.Kcust2, new NvramValue { CommandParam = string.Format("Kcust{0}2", PmtLabel) });
            if (PmtIsInstalled)
            {
                PmtNvramValues.Add(SpecLNvramEnum.DetDeadTime, new NvramValue { CommandParam = string.Format("DET {0} deadtime", PmtLabel) });
                PmtNvramValues.Add(SpecLNvramEnum.DetDarkCounts, new NvramValue { CommandParam = string.Format("DET {0} darkcounts", PmtLabel) });
                PmtNvramValues.Add(SpecLNvramEnum.DetDarkOffAdd, new NvramValue { CommandParam = string.Format("DET {0} darkoffadd", PmtLabel) });
                PmtNvramValues.Add(SpecLNvramEnum.DetDarkCurrentLow, new NvramValue { CommandParam = string.Format("DET {0} darkcurrentlow", PmtLabel) });
                PmtNvramValues.Add(SpecLNvramEnum.DetDarkCurrentPlat, new NvramValue { CommandParam = string.Format("DET {0} darkcurrentplat", PmtLabel) });
                PmtNvramValues.Add(SpecLNvramEnum.DetCrossRluHigh, new NvramValue { CommandParam = string.Format("DET {0} crossrluhigh", PmtLabel) });
                PmtNvramValues.Add(SpecLNvramEnum.DetCrossRluLow, new NvramValue { CommandParam = string.Format("DET {0} crossrlulow", PmtLabel) });
            }
            PmtNvramValues.Add(SpecLNvramEnum.opticX, new NvramValue { CommandParam = string.Format("optic{0}x", PmtLabel) });
            PmtNvramValues.Add(SpecLNvramEnum.opticY, new NvramValue { CommandParam = string.Format("optic{0}y", PmtLabel) });
        }

        /// <summary>
        /// Each injector needs both the installed flag and its own flag.
        /// </summary>
        private void CreateSubProperties()
        {
            _pmtLedProperties = new System.Collections.ObjectModel.Collection<SpecLLedProperties>();
            for (var i = 0; i < NumberOfLeds; i++)
            {
                _pmtLedProperties.Add(new SpecLLedProperties(PmtLabel, string.Format("{0}", (i + 1))));
            }
            _pmtInjProperties = new Dictionary<string, SpecLInjectorProperties>();
            if (PmtIsInstalled && HasPInjector)
            {
                _pmtInjProperties.Add("p", new SpecLInjectorProperties(PmtLabel, "p"));
            }
            if (PmtIsInstalled && HasMInjector)
            {
                _pmtInjProperties.Add("m", new SpecLInjectorProperties(PmtLabel, "m"));
            }
        }

        /// <summary>
        /// Adds slot values, then each LED's values, to the helper's settings only; the caller
        /// writes them with SaveSettingsToFile.
        /// </summary>
        public void SaveNvramValuesToFile(NvramHelper helper)
        {
            helper.SaveNvramValuesToFile(PmtNvramValues);
            foreach (SpecLLedProperties ledProperty in _pmtLedProperties)
            {
                ledProperty.SaveNvramValuesToFile(helper);
            }
        }
    }
}
