using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Apex.Device
{
    /// <summary>
    /// This form is used for two things:
    /// 1. to pass on the parent handler to the camera control when a reader needn't a form (otherwise the child window inside the proxy method gets locked up
    ///    and all hell breaks loose so best to follow this advice ;)
    /// 2. to be able to show a modeless message box to show that some action is in progress and give a cancel option
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class HiddenForm : Nordanix.Controls.MasterForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components;

        /// <summary>
        /// The form starts minimized, disabled, without a control box and outside the taskbar, so
        /// it gives a parent handle without ever being shown to the user.
        /// </summary>
        public HiddenForm()
        {
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer adds no components, so components can stay null and must be checked
            // here.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // HiddenForm
            // 
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(292, 266);
            ControlBox = false;
            Enabled = false;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "HiddenForm";
            ShowInTaskbar = false;
            Text = "HiddenForm";
            WindowState = FormWindowState.Minimized;
        }
        #endregion
    }
}
