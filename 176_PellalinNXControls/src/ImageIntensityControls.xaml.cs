namespace Pellalin.NX.Controls
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The control for the image intensity adjustment.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Used in XAML")]
    internal partial class ImageIntensityControls
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageIntensityControls" /> class.
        /// </summary>
        public ImageIntensityControls()
        {
            this.InitializeComponent();
        }
    }
}
