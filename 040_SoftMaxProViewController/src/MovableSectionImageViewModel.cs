/*
 * A movable-control view model that shows an image of another section and records which section it
 * refers to. Reading Content turns the reference into an XML element holding experiment and
 * section name attributes, then into UTF-8 bytes and Base64. Writing Content decodes that text
 * back into the stored names, but it does not set the section object itself. The section-based
 * constructor fills in the names and the section. The parameterless constructor leaves the names
 * empty and sets Width to NaN.
 */
using System;
using System.Text;
using System.Xml.Linq;
using GALRARIX.MovableControls.ViewModel;

namespace SoftMaxPro.ViewController
{
    public class MovableSectionImageViewModel : MovableControlViewModel
    {
        private const string ReferenceSectionImage = "ReferenceThumbnail";
        private const string ExperimentName = "ExperimentName";
        private const string SectionName = "SectionName";
        private object mImageSource;
        public static string TypeString => typeof(MovableSectionImageViewModel).ToString();

        /// <summary>
        /// Starts with empty names and a null Section until the section-based constructor or the
        /// Content setter fills it in.
        /// </summary>
        private readonly SectionReference mReferenceSection = new SectionReference()
        {
            ExperimentName = string.Empty,
            SectionName = string.Empty
        };

        public MovableSectionImageViewModel(ISection baseSection)
        {
            // The parent is cast with `as`, so a base section whose parent is not an
            // ExperimentSection makes this line throw a NullReferenceException.
            mReferenceSection.ExperimentName = (baseSection.Parent as ExperimentSection).Name;
            mReferenceSection.SectionName = baseSection.Name;
            mReferenceSection.Section = baseSection;
        }

        public MovableSectionImageViewModel()
        {
            Width = double.NaN;
        }

        public SectionReference ReferenceDetails => mReferenceSection;

        public object ImageSource
        {
            get { return mImageSource; }
            set
            {
                mImageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
        }

        public override string Content
        {
            get
            {
                // Reads the names from the live ReferenceSection and its parent, not from the
                // stored names, so it needs a non-null Section. For experiment "Exp1" and section
                // "Plate1" the text before encoding is `<ReferenceThumbnail ExperimentName="Exp1"
                // SectionName="Plate1" />`.
                var xelement = new XElement(ReferenceSectionImage,
                    new XAttribute(ExperimentName, (ReferenceSection.Parent as BaseSection).Name),
                    new XAttribute(SectionName, ReferenceSection.Name));

                return Convert.ToBase64String(Encoding.UTF8.GetBytes(xelement.ToString()));
            }
            set
            {
                // Null or empty input is ignored and the stored names stay as they were. Otherwise
                // invalid Base64 or XML throws, and a missing attribute throws when `.Value` is
                // read.
                if (!string.IsNullOrEmpty(value))
                {
                    var dec = Convert.FromBase64String(value);
                    var temp = Encoding.GetEncoding("utf-8").GetString(dec);
                    var xelement = XElement.Parse(temp);
                    mReferenceSection.ExperimentName = xelement.Attribute(ExperimentName).Value;
                    mReferenceSection.SectionName = xelement.Attribute(SectionName).Value;
                }
            }
        }

        public ISection ReferenceSection => mReferenceSection.Section;
    }

    /// <summary>
    /// Names that identify a referenced section, plus the resolved section. Section stays null when
    /// only the names were set through Content.
    /// </summary>
    public class SectionReference
    {
        public string ExperimentName { get; set; }
        public string SectionName { get; set; }
        public ISection Section { get; set; }

    }
}
