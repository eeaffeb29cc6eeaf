using System.Windows;
using System.Windows.Controls;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for GroupSectionOptionsRibbonGroup.xaml
    /// </summary>
    public sealed partial class GroupSectionOptionsRibbonGroup : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the GroupSectionOptionsRibbonGroup class.
        /// </summary>
        public GroupSectionOptionsRibbonGroup()
        {
            // Only loads the XAML; this class has no code-behind logic.
            this.InitializeComponent();
        }
        #endregion
    }
}
