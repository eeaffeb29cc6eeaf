/*
 * Formatting surface for a text editor: font, alignment, script, list and color settings, plus
 * indent, undo and redo, and focus operations.
 */
using System.Windows.Media;

namespace GALRARIX.MovableControls
{
    public interface IFormatableText
    {
        /// <summary>
        /// Every toggle here is bool? rather than bool, so a getter may report null and a setter
        /// may receive null as well as true or false.
        /// </summary>
        bool? Bold { get; set; }
    
        bool? Italic { get; set; }
   
        bool? Underline { get; set; }
  
        string FontFamily { get; set; }
   
        double? FontSize { get; set; }
  
        bool? AlignLeft { get; set; }
  
        bool? AlignRight { get; set; }

        bool? AlignCenter { get; set; }

        bool? AlignJustify { get; set; }

        bool? Subscript { get; set; }
        bool? Superscript { get; set; }

        bool? Bullets { get; set; }
        bool? Numbering { get; set; }
        bool? IsFormattingEnabled { get; set; }

        SolidColorBrush Color { get; set; }

        void IncreaseIndent();

        void DecreaseIndent();

        bool? Undo();

        bool? Redo();

        void FocusText();
    }
}
