using System.IO;
using System.Linq;
using System.Windows;
using Infragistics.Windows.Ribbon;

namespace SoftMaxProApp
{
    /// <summary>
    /// Keeps the tools the user placed on the quick access toolbar between sessions: the names of
    /// the tools are written to a file in the application data folder on exit, and at start-up
    /// each named tool of the window is placed on the toolbar again.
    /// </summary>
    public static class QuickAccessToolbarController
    {
        private static string FilePath
        {
            get { return Path.Combine(SoftMaxPro.Constants.SMPConstants.GetSmpApplicationDataFolder(), "QuickAccessToolbar.txt"); }
        }

        public static void SaveQuickAccessToolbarContent(QuickAccessToolbar quickAccessToolbar)
        {
            var names = quickAccessToolbar.Items.OfType<FrameworkElement>().Select(item => item.Name).Where(name => !string.IsNullOrEmpty(name));
            File.WriteAllLines(FilePath, names);
        }

        public static void LoadQuickAccessToolbarContent(QuickAccessToolbar quickAccessToolbar)
        {
            if (!File.Exists(FilePath))
            {
                return;
            }
            var window = Window.GetWindow(quickAccessToolbar) ?? Application.Current.MainWindow;
            foreach (string name in File.ReadAllLines(FilePath))
            {
                var tool = window?.FindName(name) as ButtonTool;
                if (tool != null)
                {
                    quickAccessToolbar.Items.Add(new ButtonTool { Name = tool.Name, Caption = tool.Caption, Content = tool.Caption, Command = tool.Command, CommandParameter = tool.CommandParameter, SmallImage = tool.SmallImage });
                }
            }
        }
    }
}
