using System.Windows.Forms;

namespace MultiStack
{
    /// <summary>
    /// A wizard page that hands the arrow keys on as KeyPress events whose KeyChar is the key code
    /// (Left '%', Up '&amp;', Right '\'', Down '('), so the page can jog with them while a button
    /// has the focus.
    /// </summary>
    public class PELVORIXWizardPage : Nordanix.Controls.WizardPage
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    OnKeyPress(new KeyPressEventArgs((char)keyData));
                    return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
