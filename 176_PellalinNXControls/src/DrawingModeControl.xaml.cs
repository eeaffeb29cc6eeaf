/*
 * Code-behind for a user control; its constructor loads the layout declared in the control's XAML
 * through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using BelleRo.Utilities;

namespace Pellalin.NX.Controls
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal partial class DrawingModeControl : UserControl
    {
        public DrawingModeControl()
        {
            InitializeComponent();
        }
    }
}
