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
            // Title, tooltip and checkbox text all come from localized resources.
            OpenDrawerTitle.Text = Properties.Resources.OpenDrawerActivity_DisplayName;
            ToolTip = Properties.Resources.OpenDrawerActivity_ToolTip;
            WaitCheckbox.Content = Properties.Resources.WaitDrawer_Display;
            WaitCheckbox.ToolTip = Properties.Resources.OpenDrawer_ToolTip;
        }
        #endregion
    }
}
