using System;
using System.Windows;
using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;

namespace GALRARIX.Printing
{
    /// <summary>
    /// General purpose content overflow printing reporting utility class that
    /// powers SMP reports with easy and automatic page breaking and the
    /// ability to print "over". (Functionality depends largely on the
    /// methods and system resources defined in the SMPDocumentPaginator class
    /// and the PageTemplates.xaml files defined in the namespace.)
    /// </summary>
    /// <remarks>
    /// Right now the setup is for controlling printing
    /// via a trigger in the level of item placed in report
    /// vs. having a trigger at the ContentPresenter or page
    /// level because it seems to hard to get a hold of
    /// a PrintableBody method that will return false
    /// when there isn't an easy way to get down to this
    /// level with a trigger. So, to offset
    /// this problem we show a minimum "page" even if
    /// a label contains no content.
    /// </remarks>
    public partial class SMPLabel
    {
        // This label is used to measure what size a label will
        // take in a print, so we can dynamically give it padding
        // to force overflow into a new page instead of letting it break.
        static SMPLabel smpLabel;
        public static readonly double AveragePerLineHeightNeeded;

        /// <summary>
        /// Creates the shared label and measures ten lines of text to get an average line height.
        /// This runs once, the first time the type is used.
        /// </summary>
        static SMPLabel()
        {
            // The label has to exist before GetRenderSize, which measures with it.
            smpLabel = new SMPLabel();
            // Measure ten lines of text and average the height per line.
            AveragePerLineHeightNeeded = GetRenderSize("%$#_\n%$#_\n%$#_\n%$#_\n%$#_\n%$#_\n%$#_\n%$#_\n%$#_\n%$#_").Height / 10;
        }

        public SMPLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every call reuses one static label and replaces its content. The label is a WPF control,
        /// so calls must come from the thread that first used this type.
        /// </summary>
        public static Size GetRenderSize(string text)
        {
            smpLabel.Content = text;

            // Elements that are sizable, support the measure and arrange methods
            smpLabel.InvalidateMeasure();
            // Calculates the desired size for this control
            //(the size it would like to be given its content).
            smpLabel.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

            // Positions child elements and determines a size for this element.
            // (This is a key feature of making the size work as good as it is)
            smpLabel.Arrange(new Rect(0, 0, smpLabel.DesiredSize.Width, smpLabel.DesiredSize.Height));

            // Ensures that the visual tree is properly laid out and rendered.
            // At the end of this the actual width and actual height should be set
            // correctly.
            smpLabel.UpdateLayout();

            return new Size(smpLabel.ActualWidth, smpLabel.ActualHeight);
        }

        /// <summary>
        /// A NaN width means the field is auto-sized, so the header label's width is used instead.
        /// Padding is added either way: a width of 100 with padding 5 and 5 gives 110.
        /// </summary>
        public static double GetFieldWidth(FieldVM fieldVM)
        {
            double controlPaddingHorizontalVector = smpLabel.Padding.Left + smpLabel.Padding.Right;
            if (Double.IsNaN(fieldVM.Width))
                return WidthToFieldLengthConverter.GetAutoSizeWidth(fieldVM.HeaderLabel) + controlPaddingHorizontalVector;
            else
                return fieldVM.Width + controlPaddingHorizontalVector;
        }
    
    }
}
