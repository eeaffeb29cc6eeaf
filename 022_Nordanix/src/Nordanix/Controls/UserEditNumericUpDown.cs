using System;
using System.Windows.Forms;

namespace Nordanix.Controls
{

    public class UserEditNumericUpDown : System.Windows.Forms.NumericUpDown
    {
        private System.ComponentModel.Container components = null;

        public UserEditNumericUpDown()
        {
            InitializeComponent();
            // UserEdit marks the text as typed, so ParseEditText reads it back into Value.
            this.UserEdit = true;
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Set on every leave so the parse runs even when the last change came from code.
            this.UserEdit = true;
            // Parse and use current value to update upDown display
            // this will force a ValueChanged event even if the currently formatted.
            // string similarly formats the same value but the string is different
            ParseEditText();
            UpdateEditText();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

    }
}
