/*
 * Holds absorbance wavelength settings that add one filter slide number to the base series
 * settings, and feeds that slide into equality, the parameter summary and serialization. Serialize
 * writes FilterSlide after the base fields, and Deserialize reads it back at the matching
 * position, so the two must keep the same order.
 */
namespace SoftMaxPro.FilterMaxPlugIn.Settings
{
    using GALRARIX.CommonComponents.ReaderWriter;
    using GALRARIX.Utilities;
    using SoftMaxPro.FilterMaxPlugIn.Properties;
    using SoftMaxPro.Readers.SettingsModel;
    using System.Globalization;

    public class FilterMaxAbsorbanceWavelengthSettings : Series1WavelengthSettings
    {
        public int FilterSlide { get; set; }

        public FilterMaxAbsorbanceWavelengthSettings()
        {
            // New settings start on slide 2 and allow bichromatic reads.
            this.FilterSlide = 2;
            this.SupportsBichromatic = true;
        }

        ////Copy constructor
        public FilterMaxAbsorbanceWavelengthSettings(FilterMaxAbsorbanceWavelengthSettings originalObject)
            : base(originalObject)
        {
            this.FilterSlide = originalObject.FilterSlide;
            this.SupportsBichromatic = originalObject.SupportsBichromatic;
        }

        public override int GetHashCode()
        {
            // SupportsBichromatic takes no part in the hash, and Equals likewise compares only the
            // base fields and FilterSlide.
            return base.GetHashCode() ^ FilterSlide.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            var fmWS = obj as FilterMaxAbsorbanceWavelengthSettings;

            if (FilterSlide != fmWS.FilterSlide)
                return false;

            return true;
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                var parameters = (ParameterSuite)base.ParameterSummary;
                // Appends one row whose value is the slide text, e.g. slide 2 gives "Ex2".
                parameters.AddParameter(new ValueParameter(null, "SelectedSlidesID", Resources.Slide_s, SelectedFilterSlides, "SelectedSlidesDescr"));
                return parameters;
            }
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.FilterSlide, "FilterSlide");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base read succeeded, FilterSlide is the element after the base fields;
            // otherwise it is taken from the section's first element. The result is true either
            // way.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            this.FilterSlide = element.ReadItem<int>();
            return true;
        }

        protected string SelectedFilterSlides
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, "Ex{0}", this.FilterSlide);
            }
        }

        public bool SupportsBichromatic { get; set; }
    }
}
