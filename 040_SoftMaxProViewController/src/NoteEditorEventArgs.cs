/*
 * Carries a note editor's formatting and command state in a single event argument. Each flag and
 * the font size is nullable, so items that are not set stay null, while Focus starts as true.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace SoftMaxPro.ViewController
{
    // ========================================================================
    // SUMMARY    : This class is used to pass several args at once.
    // ========================================================================
    [Serializable, ComVisible(true)]
    public class NoteEditorEventArgs : EventArgs
    {
        /// <summary>
        /// Hides EventArgs.Empty with a null constant, so code that passes
        /// NoteEditorEventArgs.Empty hands handlers null instead of an instance.
        /// </summary>
        public new const NoteEditorEventArgs Empty = null;

        public NoteEditorEventArgs()
        {
            FontSize = null;
            Focus = true;
        }

        public bool? Focus { get; set; }
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        public bool? Underline { get; set; }
        public bool? Copy { get; set; }
        public bool? Paste { get; set; }
        public bool? Print { get; set; }
        public bool? NewFile { get; set; }
        public bool? SaveFile { get; set; }

        public string FontFamily { get; set; }

        /// <summary>
        /// Null until it is assigned, which leaves the font size unspecified.
        /// </summary>
        public double? FontSize { get; set; }

        public bool? Undo { get; set; }
        public bool? Redo { get; set; }
        public bool? AlignLeft { get; set; }
        public bool? AlignRight { get; set; }
        public bool? AlignCenter { get; set; }
        public bool? AlignJustify { get; set; }
        public bool? IncreaseIndent { get; set; }
        public bool? DecreaseIndent { get; set; }
        public bool? Subscript { get; set; }
        public bool? Superscript { get; set; }
        public bool? Bullets { get; set; }
        public bool? Numbering { get; set; }
        public bool? HasSelection { get; set; }
        public bool? IsEnabled { get; set; }
        public SolidColorBrush Color { get; set; }
    }
}
