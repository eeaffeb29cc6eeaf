/*
 * Holds the start, stop and step wavelengths shared by the spectrum settings classes, with
 * defaults of 400, 750 and 10. The number of spectral samples is derived from these three values.
 * Compatibility here is a type check only. Copying, equality, hashing, the parameter summary, the
 * XML elements and section serialization all work on the same three values. Serialize and
 * Deserialize must keep them in the order start, stop, step.
 */
using System;
using GALRARIX.Utilities;
using System.Globalization;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
// using ReaderWriter; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    public abstract class MaxlineSpectrumWavelengthSettings : WavelengthSettings
    {
        private const int defaultStart = 400;
        private const int defaultStop = 750;
        private const int defaultStep = 10;

        public double StartWavelength { get; set; }
        public double StopWavelength { get; set; }
        public double Step { get; set; }

        protected MaxlineSpectrumWavelengthSettings()
            : base()
        {
            StartWavelength = defaultStart;
            StopWavelength = defaultStop;
            Step = defaultStep;
        }

        /// <summary>
        /// this() sets the defaults first. The original's ranges are then cloned rather than
        /// shared, and its three values overwrite the defaults.
        /// </summary>
        protected MaxlineSpectrumWavelengthSettings(MaxlineSpectrumWavelengthSettings originalObject)
            : this()
        {
            SupportedWavelengthRanges = (WavelengthRanges)originalObject.SupportedWavelengthRanges.Clone();
            CopySettings(originalObject);
        }

        /// <summary>
        /// With the defaults, (750 - 400) / 10 + 1 gives 36 samples.
        /// </summary>
        public override int NumberOfSpectralSamples
        {
            get
            {
                return CalculateNumberOfReads(StartWavelength, StopWavelength, Step);
            }
        }

        public override bool IsCompatibleWith(Object inSettings)
        {
            // Only the type is checked; no wavelength range is tested here.
            if (!(inSettings is MaxlineSpectrumWavelengthSettings))
            {
                return false;
            }
            return true;
        }

        public override void CopyFrom(object inSettings)
        {
            // Copies only start, stop and step. SupportedWavelengthRanges is left as it is, and a
            // null or other-type argument changes nothing.
            MaxlineSpectrumWavelengthSettings originalObject = inSettings as MaxlineSpectrumWavelengthSettings;
            if (originalObject == null) return;
            CopySettings(originalObject);
        }

        public static int CalculateNumberOfReads(double start, double stop, double step)
        {
            // A zero or negative step means a single read, which also avoids dividing by zero.
            if (step <= 0)
            {
                return 1;
            }
            // The cast truncates, so a stop that is off the step grid is not reached. Start 400,
            // stop 755, step 10 gives 35.5, truncated to 35, plus one for the start: 36 reads.
            int numberOfReads = (int)((stop - start) / step) + 1;
            return numberOfReads;
        }

        protected void AddStopAndStepValueParameters(ParameterSuite parameters)
        {
            var stopText = Resources.Stop;
            // Values use the current culture, so 10.5 may show as 10,5. Callers add their own
            // start entry before calling this.
            parameters.AddParameter(new ValueParameter(null, stopText, stopText, StopWavelength.ToString(CultureInfo.CurrentCulture), ""));
            var stepText = Resources.Step;
            parameters.AddParameter(new ValueParameter(null, stepText, stepText, Step.ToString(CultureInfo.CurrentCulture), ""));
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            MaxlineSpectrumWavelengthSettings ws = obj as MaxlineSpectrumWavelengthSettings;
            // Doubles are compared exactly, with no tolerance.
            if (StartWavelength != ws.StartWavelength ||
                StopWavelength != ws.StopWavelength ||
                Step != ws.Step)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Each value is truncated to int before the XOR, so values equal under Equals hash
            // alike. The defaults give 1 ^ 400 ^ 750 ^ 10 = 885.
            return 1 ^ ((int)StartWavelength) ^ ((int)StopWavelength) ^ ((int)Step);
        }

        private void CopySettings(MaxlineSpectrumWavelengthSettings originalObject)
        {
            StartWavelength = originalObject.StartWavelength;
            StopWavelength = originalObject.StopWavelength;
            Step = originalObject.Step;
        }

        /// <summary>
        /// Allows the settings to retrieve summary summary
        /// associated with this class
        /// </summary>
        /// <returns>IParameterBase</returns>
        public override IParameterBase ParameterSummary
        {
            get
            {
                var parentParameters = new ParameterSuite(Resources.ReadModeTitle);
                parentParameters.DisplayName = ReadType.Spectrum.ToString();
                var startText = Resources.Start;
                parentParameters.AddParameter(new ValueParameter(null, startText, startText, StartWavelength.ToString(CultureInfo.CurrentCulture), ""));
                AddStopAndStepValueParameters(parentParameters);
                return parentParameters;
            }
        }

        public override System.Collections.ObjectModel.Collection<XElement> XElements
        {
            get
            {
                // One SpectrumSettings element holding the three values, returned as a one-item
                // collection.
                XElement elm = new XElement("SpectrumSettings");
                elm.Add(new XElement("StartWavelength", StartWavelength));
                elm.Add(new XElement("StopWavelength", StopWavelength));
                elm.Add(new XElement("Step", Step));
                System.Collections.ObjectModel.Collection<XElement> collection = new System.Collections.ObjectModel.Collection<XElement>();
                collection.Add(elm);
                return collection;
            }

        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, StartWavelength, "StartWavelength");
            SerializableObjectUtilities.WriteItem(sectionWriter, StopWavelength, "StopWavelength");
            SerializableObjectUtilities.WriteItem(sectionWriter, Step, "Step");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base read succeeds, this class's items follow the base's last element, so
            // GetNext is used; otherwise reading starts at the first element. The reads must match
            // the write order start, stop, step.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            StartWavelength = SerializableObjectUtilities.ReadItem<Double>(element);
            StopWavelength = SerializableObjectUtilities.ReadItem<Double>(sectionReader.GetNext());
            Step = SerializableObjectUtilities.ReadItem<Double>(sectionReader.GetNext());
            return true;
        }
    }
}
