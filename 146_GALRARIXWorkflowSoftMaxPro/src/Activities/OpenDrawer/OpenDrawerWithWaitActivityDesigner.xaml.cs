/*
 * Designer view for OpenDrawerWithWaitActivity. After InitializeComponent has created the named
 * elements, it fills the title, the tooltips and the wait check box caption from localized
 * resources.
 */
#region

using System.Windows;

#endregion

namespace GALRARIX.Workflow.SoftMaxPro.Activities.OpenDrawer
{
    public partial class OpenDrawerWithWaitActivityDesigner
    {
        #region Constructor

        public OpenDrawerWithWaitActivityDesigner()
        {
            InitializeComponent();
            OpenDrawerTitle.Text = SoftMaxPro.Properties.Resources.OpenDrawerActivity_DisplayName;
            ToolTip = SoftMaxPro.Properties.Resources.OpenDrawerActivity_ToolTip;
            WaitCheckbox.Content = SoftMaxPro.Properties.Resources.WaitDrawer_Display;
            WaitCheckbox.ToolTip = SoftMaxPro.Properties.Resources.OpenDrawer_ToolTip;
        }
        #endregion
    }
}
