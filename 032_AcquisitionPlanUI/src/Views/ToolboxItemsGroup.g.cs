namespace AcquisitionPlanUI.Views {
    
    
    /// <summary>
    /// ToolboxItemsGroup
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
    public partial class ToolboxItemsGroup : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// ToolboxItemsGroup
        /// </summary>
        public ToolboxItemsGroup() {
            this.InitializeComponent();
        }
    }
}
