/*
 * Declares the two routed commands, AddSectionImage and AddImage, that are owned by NoteEditor.
 */
using System.Windows.Input;

namespace SoftMaxProApp
{
    public static class NoteEditorCommands
    {
        public static readonly RoutedCommand AddSectionImage = new RoutedCommand("AddSectionImage", typeof(NoteEditor));
        public static readonly RoutedCommand AddImage = new RoutedCommand("AddImage", typeof(NoteEditor));
    }
}
