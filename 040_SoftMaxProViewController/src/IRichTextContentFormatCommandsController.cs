/*
 * Settable rich-text character state: font name, WPF color and size, whether subscript and
 * superscript are enabled, and which of bold, italic, underline and subscript are checked.
 */
using System.Windows.Media;

namespace SoftMaxPro.ViewController
{
    public interface IRichTextContentFormatCommandsController
    {
        string SelectedFontName { get; set; }
        Color SelectedColor { get; set; }
        double SelectedFontSize { get; set; }

        bool IsFormattingSubscriptEnabled { get; set; }
        bool IsFormattingSuperscriptEnabled { get; set; }

        bool IsFormattingItalicChecked { get; set; }
        bool IsFormattingUnderlineChecked { get; set; }
        bool IsFormattingSubscriptChecked { get; set; }
        bool IsFormattingBoldChecked { get; set; }
    }
}
