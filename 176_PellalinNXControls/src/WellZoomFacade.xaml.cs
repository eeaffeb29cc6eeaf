namespace Pellalin.NX.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using BelleRo.NX.Logic;

    /// <summary>
    /// Zoom facade control.
    /// </summary>
    public partial class WellZoomFacade
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WellZoomFacade"/> class.
        /// </summary>
        public WellZoomFacade()
        {
            // Builds the empty grid declared in XAML.
            InitializeComponent();
        }
    }
}
