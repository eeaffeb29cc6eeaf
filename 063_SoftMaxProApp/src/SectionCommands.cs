using System.Windows.Input;

namespace SoftMaxProApp
{
    /// <summary>
    /// The commands a plate or cuvette section handles itself. They are the ribbon's commands, so
    /// the ribbon buttons reach the section that has the focus.
    /// </summary>
    public static class SectionCommands
    {
        public static readonly RoutedCommand Settings = SMPCommands.Settings;

        public static readonly RoutedCommand ReadPlateOrCuvette = SMPCommands.ReadPlateOrCuvette;
    }
}
