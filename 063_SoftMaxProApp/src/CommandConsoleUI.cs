using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace SoftMaxProApp
{
    /// <summary>
    /// Console panel of the main window: a line typed and confirmed with Enter is passed to
    /// FireCommandEntered, and the command and its reply are added to the output.
    /// </summary>
    public class CommandConsoleUI : UserControl, IDisposable
    {
        private readonly TextBox mOutput = new TextBox { IsReadOnly = true, TextWrapping = System.Windows.TextWrapping.Wrap, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        private readonly TextBox mInput = new TextBox();

        public CommandConsoleUI()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(mInput, Dock.Bottom);
            panel.Children.Add(mInput);
            panel.Children.Add(mOutput);
            Content = panel;
            mInput.KeyDown += Input_KeyDown;
        }

        /// <summary>
        /// Sends a command and returns the reply.
        /// </summary>
        public Func<string, string> FireCommandEntered { get; set; }

        private void Input_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter || FireCommandEntered == null)
            {
                return;
            }
            string command = mInput.Text;
            mInput.Clear();
            mOutput.AppendText(command + Environment.NewLine + FireCommandEntered(command) + Environment.NewLine);
            e.Handled = true;
        }

        public void Dispose()
        {
            mInput.KeyDown -= Input_KeyDown;
            FireCommandEntered = null;
        }
    }
}
