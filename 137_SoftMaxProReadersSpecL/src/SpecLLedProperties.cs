/*
 * Holds the NVRAM values for one LED of one slot and flags any value below a minimum after a read
 * from the instrument. Most parameter names combine the LED label and the slot label.
 * CheckLedNvramValues runs after each fully successful read and sets HasBadKinstLedValue.
 */
using System.Collections.Generic;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.ReadersSpecL
{
    public class SpecLLedProperties
    {
        /// <summary>
        /// Values below this are flagged: 0 and 5e-8 are bad, 1e-7 and above are not.
        /// </summary>
        public const double KinstLedMinimumThreshold = 0.0000001;

        /// <summary>
        /// This class only ever sets it to true, so a later good read does not clear it; only the
        /// public setter can.
        /// </summary>
        public bool HasBadKinstLedValue { get; set; }

        private Dictionary<SpecLNvramEnum, NvramValue> LedNvramValues { get; set; }

        private string PmtLabel { get; }

        private string LedLabel { get;  }

        public SpecLLedProperties(string pmtlabel, string ledLabel)
        {
            HasBadKinstLedValue = false;
            PmtLabel = pmtlabel;
            LedLabel = ledLabel;
            CreateLedNvramValuesDictionary();
        }

        public double GetPropertyValue(SpecLNvramEnum nvramId)
        {
            if (!LedNvramValues.ContainsKey(nvramId))
            {
                return double.NaN;
            }
            return LedNvramValues[nvramId].Value;
        }

        public void SetPropertyValue(SpecLNvramEnum nvramId, double value)
        {
            if (LedNvramValues.ContainsKey(nvramId))
            {
                LedNvramValues[nvramId].Value = value;
            }
        }

        public bool GetNvramValuesFromInstrument(Communication comPort)
        {
            // Because of the && short-circuit, the check runs only after every value was read;
            // false means either a failed read or a flagged value.
            return NvramHelper.GetNvramValuesFromInstrument(comPort, LedNvramValues) && CheckLedNvramValues();
        }

        private bool CheckLedNvramValues()
        {
            foreach (KeyValuePair<SpecLNvramEnum, NvramValue> ledNvramValue in LedNvramValues)
            {
                // intensLedLumi is exempt. A NaN value never compares as smaller, so it is not
                // flagged.
                if (ledNvramValue.Key != SpecLNvramEnum.intensLedLumi &&
                    KinstLedMinimumThreshold > ledNvramValue.Value.Value)
                {
                    HasBadKinstLedValue = true;
                }
            }
            return !HasBadKinstLedValue;
        }

        public bool SaveNvramValuesToInstrument(Communication comPort)
        {
            return NvramHelper.SaveNvramValuesToInstrument(comPort, LedNvramValues);
        }

        private void CreateLedNvramValuesDictionary()
        {
            LedNvramValues = new Dictionary<SpecLNvramEnum, NvramValue>();
            // LED '1' on slot 'LumiA' gives 'Kinstled1dig96LumiA'.
            LedNvramValues.Add(SpecLNvramEnum.KinstLedDig96, new NvramValue { CommandParam = string.Format("Kinstled{0}dig96{1}", LedLabel, PmtLabel) });
            LedNvramValues.Add(SpecLNvramEnum.KinstLedDig384, new NvramValue { CommandParam = string.Format("Kinstled{0}dig384{1}", LedLabel, PmtLabel) });
            LedNvramValues.Add(SpecLNvramEnum.KinstLedAnaPlat96, new NvramValue { CommandParam = string.Format("Kinstled{0}anaplat96{1}", LedLabel, PmtLabel) });
            LedNvramValues.Add(SpecLNvramEnum.KinstLedAnaPlat384, new NvramValue { CommandParam = string.Format("Kinstled{0}anaplat384{1}", LedLabel, PmtLabel) });
            LedNvramValues.Add(SpecLNvramEnum.KinstLedAnaLow96, new NvramValue { CommandParam = string.Format("Kinstled{0}analow96{1}", LedLabel, PmtLabel) });
            LedNvramValues.Add(SpecLNvramEnum.KinstLedAnaLow384, new NvramValue { CommandParam = string.Format("Kinstled{0}analow384{1}", LedLabel, PmtLabel) });
            // This name leaves out the slot label, so LEDs with the same label on different slots
            // share one parameter and one settings-file entry.
            LedNvramValues.Add(SpecLNvramEnum.intensLedLumi, new NvramValue { CommandParam = string.Format("intensled{0}lumi", LedLabel) });
        }

        public void SaveNvramValuesToFile(NvramHelper helper)
        {
            helper.SaveNvramValuesToFile(LedNvramValues);
        }
    }
}
