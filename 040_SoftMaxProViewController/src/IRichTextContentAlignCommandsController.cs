/*
 * Settable flags a rich-text editor binds to: whether alignment and list formatting are enabled,
 * and which justification, superscript, bullet or numbering option is checked.
 */
namespace SoftMaxPro.ViewController
{
    public interface IRichTextContentAlignCommandsController
    {
        bool IsAlignmentFormattingEnabled { get; set; }
        bool IsFormattingSuperscriptChecked { get; set; }
        bool IsFormattingLeftJustifyChecked { get; set; }
        bool IsFormattingRightJustifyChecked { get; set; }
        bool IsFormattingCenterJustifyChecked { get; set; }
        bool IsFormattingFullJustifyChecked { get; set; }

        bool IsBulletPointFormattingEnabled { get; set; }
        bool IsNumericPointFormattingEnabled { get; set; }

        bool IsBulletsChecked { get; set; }
        bool IsNumberingChecked { get; set; }
    }
}
