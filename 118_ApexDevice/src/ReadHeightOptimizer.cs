using System;
using System.Windows.Forms;
using Nordanix.Controls;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;

namespace Apex.Device
{
    /// <summary>
    /// Read height optimization dialog: the instrument is put into read height optimization for
    /// the method, and the user confirms the read height (mm) to use. Yes means ReadHeightOffset
    /// holds the chosen height. (Plain stand-in for the instrument's height-scan wizard.)
    /// </summary>
    public class ReadHeightOptimizer : MasterForm
    {
        private readonly IDetectMethod _dm;
        private readonly ILayout _layout;
        private readonly Fluoro _instr;
        private readonly NumericUpDown numReadHeight;

        public ReadHeightOptimizer(IDetectMethod dm, ILabware lw, Fluoro instr, ILayout layout)
        {
            _dm = dm;
            _layout = layout;
            _instr = instr;

            Text = Nordanix.ResourceReader.Resources.Text.GetText("ReadHeightOptimizer");
            numReadHeight = new NumericUpDown { DecimalPlaces = 2, Increment = 0.1m, Minimum = 0, Maximum = (decimal)Math.Max(instr.MaxReadHeight / 10, 0), Dock = DockStyle.Top };
            double start = layout != null && layout.StartingReadingHeight >= 0 ? layout.StartingReadingHeight / 10 : lw.DefaultReadingHeight_Z;
            numReadHeight.Value = Math.Min(numReadHeight.Maximum, (decimal)Math.Max(start, 0));
            var ok = new Button { Text = "OK", DialogResult = DialogResult.Yes, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = Nordanix.ResourceReader.Resources.Text.GetText("WizardCancel"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(numReadHeight);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The read height chosen, in mm.
        /// </summary>
        public double ReadHeightOffset { get { return (double)numReadHeight.Value; } }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _instr.BeginReadHeightOptimization(_dm, _layout);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _instr.EndReadHeightOptimization();
            base.OnFormClosed(e);
        }
    }
}
