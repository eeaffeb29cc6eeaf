using System.Windows;
using System.Windows.Controls;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for GroupSummaryActionsRibbonGroup.xaml
    /// </summary>
    public sealed partial class GroupSummaryActionsRibbonGroup : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the GroupSummaryActionsRibbonGroup class.
        /// </summary>
        public GroupSummaryActionsRibbonGroup()
        {
            // Only loads the XAML; this class has no code-behind logic.
            this.InitializeComponent();
        }
        #endregion
    }
}
