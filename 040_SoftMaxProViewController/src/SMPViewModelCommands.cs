/*
 * Static WPF routed commands shared across views for copying a summary, editing formulas, opening
 * legacy files and exporting. Each command is created once, when the class initializes. A routed
 * command holds no handler, so command bindings must supply the execution.
 */
using System.Windows.Input;

namespace SoftMaxPro.ViewController
{
    public static class SMPViewModelCommands
    {
        public static readonly RoutedCommand CopySummary = new RoutedCommand();

        public static readonly RoutedCommand EditFormula = new RoutedCommand();

        public static readonly RoutedCommand OpenLegacy = new RoutedCommand();

        public static readonly RoutedCommand ExportDataCommand = new RoutedCommand();

        public static readonly RoutedCommand ExportProtocolCommand = new RoutedCommand();

        public static readonly RoutedCommand Export = new RoutedCommand();
    }
}
