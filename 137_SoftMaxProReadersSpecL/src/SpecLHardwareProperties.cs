/*
 * Holds the reader-level NVRAM values and one SpecLPmtProperties per slot, six in all, and
 * combines them into carriage offsets, barcode scan points and injector tubing checks. The
 * constructor builds a fixed dictionary of reader parameters, adding the three barcode entries
 * only when HardwareInfo reports a barcode reader, then builds every slot, installed or not.
 * Getters and setters route a slot index to its SpecLPmtProperties, which reaches its LEDs and
 * injectors in turn; out-of-range indices read NaN and writes to them are dropped. Instrument and
 * file methods walk the same tree, reader values first and then each slot.
 */
using GALRARIX.DeviceInterface;
using System;
using System.Collections.Generic;

namespace SoftMaxPro.ReadersSpecL
{
    public class SpecLHardwareProperties
    {
        /// <summary>
        /// CreatePmtProperties makes exactly this many slots, and _pmtlabels must hold at least as
        /// many labels.
        /// </summary>
        private const int MaximumNumberOfPmts = 6;
        /// <summary>
        /// Filled once by the constructor; index i matches HardwareInfo slot i and _pmtlabels[i].
        /// </summary>
        public System.Collections.ObjectModel.Collection<SpecLPmtProperties> PmtProperties;
        public Dictionary<SpecLNvramEnum, NvramValue> NvramValues { get; private set; }

        /// <summary>
        /// Tells which slots, injectors and barcode reader exist; read at construction and again by
        /// the check and injector methods.
        /// </summary>
        private SpecLHardwareInfo HardwareInfo { get; set; }

        /// <summary>
        /// Each label becomes part of its slot's parameter names, e.g. 'opticLumiAx' and
        /// 'KcustLumiA1' for slot 0.
        /// </summary>
        private readonly string[] _pmtlabels = { "LumiA", "LumiB", "LumiC", "LumiD", "LumiE", "LumiF" };

        /// <summary>
        /// HardwareInfo must be set before the dictionaries are built, because both read it. All
        /// values start at 0 until read from the instrument or a file.
        /// </summary>
        public SpecLHardwareProperties(SpecLHardwareInfo hardwareInfo)
        {
            HardwareInfo = hardwareInfo;
            CreateNvramValuesDictionary();
            CreatePmtProperties();
        }
        public bool HasBadKinstLedValue => GetHasBadKinstLedValue();

        /// <summary>
        /// Only slots that HardwareInfo reports as installed are considered.
        /// </summary>
        private bool GetHasBadKinstLedValue()
        {
            for (var i = 0; i < PmtProperties.Count; i++)
            {
                if (HardwareInfo.HasPmt(i) && PmtProperties[i].HasBadKinstLedValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Joins the HardwareInfo.GetPmtName of each flagged slot with single spaces and trims the
        /// last one; returns an empty string when HasBadKinstLedValue is false.
        /// </summary>
        public string GetPmtsWithBadKinstLedValues()
        {
            if (!HasBadKinstLedValue)
            {
                return "";
            }

            var pmtsWithBadKinstLedValues = "";
            for (var i = 0; i < PmtProperties.Count; i++)
            {
                if (PmtProperties[i].HasBadKinstLedValue)
                {
                    pmtsWithBadKinstLedValues = pmtsWithBadKinstLedValues + HardwareInfo.GetPmtName(i) + " ";
                }
            }
            return pmtsWithBadKinstLedValues.TrimEnd();
        }
        /// <summary>
        /// Sums xalign, the a1xland or a1xport value for the orientation, and the slot's opticX;
        /// e.g. 10 + 5 + (-2) gives 13 in landscape. Any NaN term, such as one from an out-of-range
        /// pmtIndex, makes the sum NaN.
        /// </summary>
        public double GetCarriageXOffset(DrawerOrientation orientation, int pmtIndex)
        {
            if (orientation == DrawerOrientation.Landscape)
            {
                return GetPropertyValue(SpecLNvramEnum.xalign) + GetPropertyValue(SpecLNvramEnum.a1xland) + GetPmtPropertyValue(SpecLNvramEnum.opticX, pmtIndex);
            }
            return GetPropertyValue(SpecLNvramEnum.xalign) + GetPropertyValue(SpecLNvramEnum.a1xport) + GetPmtPropertyValue(SpecLNvramEnum.opticX, pmtIndex);
        }

        /// <summary>
        /// Same sum as the X offset, using yalign, a1yland or a1yport, and opticY.
        /// </summary>
        public double GetCarriageYOffset(DrawerOrientation orientation, int pmtIndex)
        {
            if (orientation == DrawerOrientation.Landscape)
            {
                return GetPropertyValue(SpecLNvramEnum.yalign) + GetPropertyValue(SpecLNvramEnum.a1yland) + GetPmtPropertyValue(SpecLNvramEnum.opticY, pmtIndex);
            }
            return GetPropertyValue(SpecLNvramEnum.yalign) + GetPropertyValue(SpecLNvramEnum.a1yport) + GetPmtPropertyValue(SpecLNvramEnum.opticY, pmtIndex);
        }

        /// <summary>
        /// The scan runs along Y only: the end keeps x0 and adds barcodescandist to y0, so a start
        /// of (20, 30) with a distance of 15 ends at (20, 45). Without a barcode reader, all
        /// outputs are 0 and the result is false. If any of the three values is NaN, the result is
        /// also false, but the outputs are still set.
        /// </summary>
        public bool GetBarcodeScanPositions(out double x0, out double y0, out double x1, out double y1)
        {
            if (!HardwareInfo.HasBarcodeReader)
            {
                x0 = y0 = x1 = y1 = 0.0;
                return false;
            }
            var scanDist = GetPropertyValue(SpecLNvramEnum.barcodescandist);
            x0 = GetPropertyValue(SpecLNvramEnum.barcodestartx);
            y0 = GetPropertyValue(SpecLNvramEnum.barcodestarty);
            x1 = x0;
            y1 = y0 + scanDist;
            return ((!double.IsNaN(x0) && !double.IsNaN(y0)) && !double.IsNaN(scanDist));
        }


        /// <summary>
        /// Unknown ids, such as barcode ids on a reader without one, read as NaN instead of
        /// throwing.
        /// </summary>
        public double GetPropertyValue(SpecLNvramEnum nvramId)
        {
            if (!NvramValues.ContainsKey(nvramId))
            {
                return double.NaN;
            }
            return NvramValues[nvramId].Value;
        }

        /// <summary>
        /// The range check comes before indexing, so a bad index gives NaN rather than an
        /// exception.
        /// </summary>
        public double GetPmtPropertyValue(SpecLNvramEnum nvramId, int pmtIndex)
        {
            if (pmtIndex < 0 || pmtIndex >= MaximumNumberOfPmts)
            {
                return double.NaN;
            }
            return PmtProperties[pmtIndex].GetPropertyValue(nvramId);
        }

        public double GetLedPropertyValue(SpecLNvramEnum nvramId, int pmtIndex, int ledIndex)
        {
            if (pmtIndex < 0 || pmtIndex >= MaximumNumberOfPmts)
            {
                return double.NaN;
            }
            return PmtProperties[pmtIndex].GetLedPropertyValue(nvramId, ledIndex);
        }

        public double GetInjPropertyValue(SpecLNvramEnum nvramId, int pmtIndex, string injLabel)
        {
            if (pmtIndex < 0 || pmtIndex >= MaximumNumberOfPmts)
            {
                return double.NaN;
            }
            return PmtProperties[pmtIndex].GetInjPropertyValue(nvramId, injLabel);
        }

        /// <summary>
        /// Ids missing from the dictionary are ignored.
        /// </summary>
        public void SetPropertyValue(SpecLNvramEnum nvramId, double value)
        {
            if (NvramValues.ContainsKey(nvramId))
            {
                NvramValues[nvramId].Value = value;
            }
        }

        public void SetPmtPropertyValue(SpecLNvramEnum nvramId, int pmtIndex, double value)
        {
            if (pmtIndex >= 0 && pmtIndex < MaximumNumberOfPmts)
            {
                PmtProperties[pmtIndex].SetPropertyValue(nvramId, value);
            }
        }

        public void SetLedPropertyValue(SpecLNvramEnum nvramId, int pmtIndex, int ledIndex, double value)
        {
            if (pmtIndex >= 0 && pmtIndex < MaximumNumberOfPmts)
            {
                PmtProperties[pmtIndex].SetLedPropertyValue(nvramId, ledIndex, value);
            }
        }

        public void SetInjPropertyValue(SpecLNvramEnum nvramId, int pmtIndex, string injLabel, double value)
        {
            if (pmtIndex >= 0 && pmtIndex < MaximumNumberOfPmts)
            {
                PmtProperties[pmtIndex].SetInjPropertyValue(nvramId, injLabel, value);
            }
        }

        /// <summary>
        /// Reader-level values are read first. With the &amp;&amp; short-circuit, once any step
        /// fails the remaining slots are not read and the result stays false.
        /// </summary>
        public bool GetHardwarePropertiesFromInstrument(Communication comPort)
        {
            var result = NvramHelper.GetNvramValuesFromInstrument(comPort, NvramValues);
            foreach (SpecLPmtProperties pmtProperty in PmtProperties)
            {
                result = result && pmtProperty.GetNvramValuesFromInstrument(comPort);
            }
            return result;
        }

        /// <summary>
        /// Same order and short-circuit as the read: after a failure, later slots are not written.
        /// </summary>
        public bool SaveNvramValuesToInstrument(Communication comPort)
        {
            var result = NvramHelper.SaveNvramValuesToInstrument(comPort, NvramValues);
            foreach (SpecLPmtProperties pmtProperty in PmtProperties)
            {
                result = result && pmtProperty.SaveNvramValuesToInstrument(comPort);
            }
            return result;
        }

        /// <summary>
        /// pmtIndex must be 0 to 5, because the collection indexer is used directly.
        /// </summary>
        public bool SavePmtNvramValueToInstrument(Communication comPort, int pmtIndex, SpecLNvramEnum nvramType, double value)
        {
            var pmtProperties = PmtProperties[pmtIndex];
            return pmtProperties != null && pmtProperties.SaveNvramValueToInstrument(comPort, nvramType, value);
        }

        /// <summary>
        /// Labels are the slot name plus '_p' or '_m', joined by ', ' with the trailing separator
        /// trimmed; the out string is empty when nothing qualifies.
        /// </summary>
        public bool IsAnyInjectorTubingOutOfLife(out string pmtsWithUsedTube)
        {
            const double tolerance = 0.95;
            var worthReplacing = false;
            var pmtsEligible = new System.Text.StringBuilder();
            for (var i = 0; i < MaximumNumberOfPmts; i++)
            {
                if (HardwareInfo.HasPmt(i))
                {
                    var pmtName = HardwareInfo.GetPmtName(i);
                    if (HardwareInfo.HasPInjector(i))
                    {
                        var pInjUltubechange = PmtProperties[i].GetInjPropertyValue(SpecLNvramEnum.ultubechange, "p");
                        var pInjUltot = PmtProperties[i].GetInjPropertyValue(SpecLNvramEnum.ultot, "p");
                        // Flags usage above 95%: 960 / 1000 = 0.96 is flagged, 900 / 1000 = 0.9 is
                        // not. 0 / 0 gives NaN, which never exceeds the tolerance. A zero
                        // ultubechange with a positive ultot gives infinity and is flagged.
                        if ((pInjUltot / pInjUltubechange) > tolerance)
                        {
                            pmtsEligible.Append($"{pmtName}_p, ");
                            worthReplacing = true;
                        }
                    }

                    if (HardwareInfo.HasMInjector(i))
                    {
                        var mInjUltubechange = PmtProperties[i].GetInjPropertyValue(SpecLNvramEnum.ultubechange, "m");
                        var mInjUltot = PmtProperties[i].GetInjPropertyValue(SpecLNvramEnum.ultot, "m");
                        if ((mInjUltot / mInjUltubechange) > tolerance)
                        {
                            pmtsEligible.Append($"{pmtName}_m, ");
                            worthReplacing = true;
                        }
                    }
                }
            }


            pmtsWithUsedTube = worthReplacing ? pmtsEligible.ToString().TrimEnd(' ', ',') : "";
            return worthReplacing;
        }

        /// <summary>
        /// Only installed slots are read, and none when HardwareInfo is null; each slot's boolean
        /// result is not used.
        /// </summary>
        public void GetInjectorTubingInfoFromInstrument(Communication mComPort)
        {
            for (var i = 0; i < MaximumNumberOfPmts; i++)
            {
                if (HardwareInfo != null && HardwareInfo.HasPmt(i))
                {
                    PmtProperties[i].GetInjNvramValuesFromInstrument(mComPort);
                }
            }
        }

        /// <summary>
        /// Only installed slots are written, and none when HardwareInfo is null.
        /// </summary>
        public void SaveInjectorTubingInfoToInstrument(Communication mComPort)
        {
            for (var i = 0; i < MaximumNumberOfPmts; i++)
            {
                if (HardwareInfo != null && HardwareInfo.HasPmt(i))
                {
                    PmtProperties[i].SaveInjNvramValuesFromInstrument(mComPort);
                }
            }
        }

        /// <summary>
        /// Uses a fresh helper with nothing loaded, so the written file holds only these reader and
        /// slot values in place of the earlier contents. SaveSettingsToFile runs last, after all
        /// values are added.
        /// </summary>
        public void SaveNvramValuesToFile()
        {
            var helper = new NvramHelper();
            helper.SaveNvramValuesToFile(NvramValues);
            foreach (SpecLPmtProperties properties in PmtProperties)
            {
                properties.SaveNvramValuesToFile(helper);
            }
            helper.SaveSettingsToFile();
        }

        /// <summary>
        /// Every slot gets an object even when not installed, so lookups by index 0 to 5 always
        /// find one; the flags decide what it contains.
        /// </summary>
        private void CreatePmtProperties()
        {
            PmtProperties = new System.Collections.ObjectModel.Collection<SpecLPmtProperties>();
            for (var i = 0; i < MaximumNumberOfPmts; i++)
            {
                PmtProperties.Add(new SpecLPmtProperties(_pmtlabels[i],
                    HardwareInfo.HasPmt(i),
                    HardwareInfo.HasPInjector(i),
                    HardwareInfo.HasMInjector(i)));
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each id can appear only once.
        /// </summary>
        private void CreateNvramValuesDictionary()
        {
            NvramValues = new Dictionary<SpecLNvramEnum, NvramValue>();
            NvramValues.Add(SpecLNvramEnum.xalign, new NvramValue { CommandParam = "xalign" });
            NvramValues.Add(SpecLNvramEnum.yalign, new NvramValue { CommandParam = "yalign" });
            NvramValues.Add(SpecLNvramEnum.a1xport, new NvramValue { CommandParam = "a1xport" });
            NvramValues.Add(SpecLNvramEnum.a1yport, new NvramValue { CommandParam = "a1yport" });
            NvramValues.Add(SpecLNvramEnum.a1xland, new NvramValue { CommandParam = "a1xland" });
            NvramValues.Add(SpecLNvramEnum.a1yland, new NvramValue { CommandParam = "a1yland" });
            NvramValues.Add(SpecLNvramEnum.knorm, new NvramValue { CommandParam = "knorm" });
            NvramValues.Add(SpecLNvramEnum.knist1, new NvramValue { CommandParam = "knist1" });
            NvramValues.Add(SpecLNvramEnum.knist2, new NvramValue { CommandParam = "knist2" });
            NvramValues.Add(SpecLNvramEnum.knist3, new NvramValue { CommandParam = "knist3" });
            NvramValues.Add(SpecLNvramEnum.knist4, new NvramValue { CommandParam = "knist4" });
            NvramValues.Add(SpecLNvramEnum.darkoffadd, new NvramValue { CommandParam = "darkoffadd" });
            NvramValues.Add(SpecLNvramEnum.scalefact, new NvramValue { CommandParam = "scalefact" });

            // On readers without a barcode reader, these entries are never read, written or saved
            // to file, and their getters return NaN.
            if (HardwareInfo.HasBarcodeReader)
            {
                NvramValues.Add(SpecLNvramEnum.barcodescandist, new NvramValue { CommandParam = "barcodescandist" });
                NvramValues.Add(SpecLNvramEnum.barcodestartx, new NvramValue { CommandParam = "barcodestartx" });
                NvramValues.Add(SpecLNvramEnum.barcodestarty, new NvramValue { CommandParam = "barcodestarty" });
            }

            NvramValues.Add(SpecLNvramEnum.primespeed, new NvramValue { CommandParam = "primespeed" });
            NvramValues.Add(SpecLNvramEnum.primevol, new NvramValue { CommandParam = "primevol" });
            NvramValues.Add(SpecLNvramEnum.pumpdelay, new NvramValue { CommandParam = "pumpdelay" });
            NvramValues.Add(SpecLNvramEnum.primepos1x, new NvramValue { CommandParam = "primepos1x" });
            NvramValues.Add(SpecLNvramEnum.primepos1y, new NvramValue { CommandParam = "primepos1y" });
            NvramValues.Add(SpecLNvramEnum.primepos2x, new NvramValue { CommandParam = "primepos2x" });
            NvramValues.Add(SpecLNvramEnum.primepos2y, new NvramValue { CommandParam = "primepos2y" });
            NvramValues.Add(SpecLNvramEnum.injlumipoffx, new NvramValue { CommandParam = "injlumipoffx" });
            NvramValues.Add(SpecLNvramEnum.injlumipoffy, new NvramValue { CommandParam = "injlumipoffy" });
            NvramValues.Add(SpecLNvramEnum.callednumreads, new NvramValue { CommandParam = "callednumreads" });
            NvramValues.Add(SpecLNvramEnum.calledinttime, new NvramValue { CommandParam = "calledinttime" });
            NvramValues.Add(SpecLNvramEnum.calledx, new NvramValue { CommandParam = "calledx" });
            NvramValues.Add(SpecLNvramEnum.calledy, new NvramValue { CommandParam = "calledy" });
            NvramValues.Add(SpecLNvramEnum.calleddark, new NvramValue { CommandParam = "calleddark" });
            NvramValues.Add(SpecLNvramEnum.caldarkinttime, new NvramValue { CommandParam = "caldarkinttime" });
            NvramValues.Add(SpecLNvramEnum.darkadapt, new NvramValue { CommandParam = "darkadapt" });
            NvramValues.Add(SpecLNvramEnum.aperturex, new NvramValue { CommandParam = "aperturex" });
            NvramValues.Add(SpecLNvramEnum.aperturey, new NvramValue { CommandParam = "aperturey" });
        }
    }
}
