namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    ///     Represents a tip's compounds assignment across the rows or columns for the flex reader settings pane.
    /// </summary>
    public partial class TipCompoundAssignmentView
    {
        #region Constructor

        public TipCompoundAssignmentView()
        {
            InitializeComponent();
            // LayoutUpdated fires often, so the view model receives the rendered height after
            // every layout change, not only on resize.
            LayoutUpdated += (sender, args) =>
            {
                var data = DataContext as TipCompoundAssignmentForOneColumn;
                // Before the DataContext is set, or if it holds another type, the height is not
                // pushed.
                if (data == null)
                    return;
                data.TotalActualHeight = ActualHeight;
            };
        }

        #endregion
    }
}
