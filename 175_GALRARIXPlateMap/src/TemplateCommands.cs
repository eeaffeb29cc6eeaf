using System.Windows.Input;

namespace GALRARIX.PlateMap
{
    /// <summary>
    /// Each command is registered with TemplateEditor as its owner type, and its name is the
    /// identifier WPF uses for it.
    /// </summary>
    public static class TemplateCommands
    {
        // command for Clear Menu Item
        public static readonly RoutedCommand Clear = new RoutedCommand("ClearItem", typeof (TemplateEditor));
        // command for Plate Blank Menu Item
        public static readonly RoutedCommand PlateBlank = new RoutedCommand("PlateBlankItem", typeof (TemplateEditor));
        // command for Edit Menu Item
        public static readonly RoutedCommand Edit = new RoutedCommand("EditItem", typeof (TemplateEditor));
        // command for Group Menu Item
        public static readonly RoutedCommand GroupMenuItem = new RoutedCommand("GroupItem", typeof (TemplateEditor));
    }
}
