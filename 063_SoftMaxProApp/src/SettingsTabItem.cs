using System;
using System.Windows.Controls;

namespace SoftMaxProApp
{
    /// <summary>
    /// Tab of a settings dialog. Disposing it lets go of its content and data context, so the
    /// view models it shows are not kept alive by the closed dialog.
    /// </summary>
    public class SettingsTabItem : TabItem, IDisposable
    {
        public void Dispose()
        {
            Content = null;
            DataContext = null;
        }
    }
}
