/*
 * Extends the shared wavelength settings with excitation and emission filter slide numbers,
 * folding them into equality, the parameter summary, the spectral sample count and serialization.
 * The summary gains a second-wavelength row when Emission2 is 0. Deserialize reads the slides back
 * in the order Serialize writes them: base fields, then ExFilterSlide, then EmFilterSlide.
 */
namespace SoftMaxPro.FilterMaxPlugIn.Settings
{
    using System.Globalization;
    using GALRARIX.CommonComponents.ReaderWriter;
    using GALRARIX.Utilities;
    using SoftMaxPro.FilterMaxPlugIn.Properties;
    using SoftMaxPro.Readers;
    using SoftMaxPro.ParadigmPlugIn.Settings;

    internal class FilterMaxWavelengthSettings : ParadigmWavelengthSettings
    {
        public int ExFilterSlide { get; set; }
        public int EmFilterSlide { get; set; }

        public FilterMaxWavelengthSettings()
        {
            // Both slides default to 1, so a new object's slide text reads "Ex1, Em1".
            this.ExFilterSlide = 1;
            this.EmFilterSlide = 1;
        }

        ////Copy constructor
        public FilterMaxWavelengthSettings(FilterMaxWavelengthSettings originalObject)
            : base(originalObject)
        {
            this.ExFilterSlide = originalObject.ExFilterSlide;
            this.EmFilterSlide = originalObject.EmFilterSlide;
        }

        public override int GetHashCode()
        {
            // Only ExFilterSlide feeds the hash; objects that Equals treats as equal still share a
            // hash, since they also agree on ExFilterSlide.
            return base.GetHashCode() ^ ExFilterSlide.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            var fmWS = obj as FilterMaxWavelengthSettings;

            if (this.ExFilterSlide != fmWS.ExFilterSlide)
                return false;

            if (this.EmFilterSlide != fmWS.EmFilterSlide)
                return false;

            return true;
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                var parameters = (ParameterSuite)base.ParameterSummary;
                if (Emission2 == 0)
                    AddEmission2(ref parameters);
                parameters.AddParameter(
                    new ValueParameter(null, "SelectedSlidesID", Resources.Slide_s, this.SelectedFilterSlides, "SelectedSlidesDescr"));
                return parameters;
            }
        }

        private void AddEmission2(ref ParameterSuite parameters)
        {
            string title = ReadersCommonResourceHelper.GetString("WavelengthDisplayTitle") + 2.ToString(CultureInfo.CurrentCulture);
            string description = ReadersCommonResourceHelper.GetString("WavelengthDisplayDescription") + 2.ToString(CultureInfo.CurrentCulture);
            // Excitation2 adds its value and the base's separator only when it is positive.
            // Because this method runs only when Emission2 is 0, the emission part is always
            // "All": e.g. Excitation2 485 gives "485", the separator, then "All", while
            // Excitation2 0 gives just "All".
            string wavelength2 = (Excitation2 > 0 ? Excitation2.ToString("0") + ParadigmWavelengthSettings.mComma : "") + (Emission2 != 0 ? Emission2.ToString("0") : "All");
            parameters.AddParameter(new ValueParameter(null, title, title, wavelength2, description));
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, ExFilterSlide, "ExFilterSlide");
            SerializableObjectUtilities.WriteItem(sectionWriter, EmFilterSlide, "EmFilterSlide");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            // Must mirror Serialize: the first slide element follows the base fields when the base
            // read succeeded, otherwise it is the section's first element, and the emission slide
            // is the next element.
            this.ExFilterSlide = element.ReadItem<int>();
            this.EmFilterSlide = sectionReader.GetNext().ReadItem<int>();
            return true;
        }

        protected string SelectedFilterSlides
        {
            get
            {
                // A zero excitation slide drops the Ex part, e.g. Ex 0, Em 3 gives "Em3", while Ex
                // 2, Em 3 gives "Ex2, Em3".
                if (ExFilterSlide != 0)
                    return string.Format(CultureInfo.CurrentCulture, "Ex{0}, Em{1}", this.ExFilterSlide, this.EmFilterSlide);
                else
                    return string.Format(CultureInfo.CurrentCulture, "Em{0}", this.EmFilterSlide);
            }
        }

        public override int NumberOfSpectralSamples
        {
            get
            {
                // Only an Emission2 of exactly -1 counts as one sample; any other value, including
                // 0, gives two.
                if (Emission2 != -1.0)
                    return 2;
                return 1;
            }
        }
    }
}
