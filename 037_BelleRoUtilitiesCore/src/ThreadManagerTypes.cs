using System.Linq;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Utilities.Core
{
    /// <summary>
    /// Specifies the buttons shown on a dialog.
    /// </summary>
    /// <version> 1.0.0.0 </version>
    public enum DialogButtonType
    {
        /// <summary>
        /// Specifies an Ok button.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        Ok = 0,

        /// <summary>
        /// Specifies Ok and Cancel buttons.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        OkCancel = 1,

        /// <summary>
        /// Specifies Yes, No and Cancel buttons.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        YesNoCancel = 2,

        /// <summary>
        /// Specifies Yes and No buttons.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        YesNo = 3
    }

    /// <summary>
    /// Specifies the icon shown on a dialog.
    /// </summary>
    /// <version> 1.0.0.0 </version>
    public enum DialogIconType
    {
        /// <summary>
        /// Specifies no icon.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        None = 0,

        /// <summary>
        /// Specifies an error icon.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        Error = 1,

        /// <summary>
        /// Specifies a question icon.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        Question = 2,

        /// <summary>
        /// Specifies a warning icon.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        Warning = 3,

        /// <summary>
        /// Specifies an information icon.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        Information = 4
    }

    /// <summary>
    /// Specifies the dialog result value.
    /// </summary>
    /// <version> 1.0.0.0 </version>
    public enum DialogResult
    {
        /// <summary>
        /// Specifies no response from user.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        None,

        /// <summary>
        /// Specifies user action equating to Ok choice.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        Ok,

        /// <summary>
        /// Specifies user action equating to Cancel choice.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        Cancel,

        /// <summary>
        /// Specifies user action equating to Yes choice.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        Yes,

        /// <summary>
        /// Specifies user action equating to No choice.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        No
    }

    /// <summary>
    /// Identifiers of the error messages raised by this module.
    /// </summary>
    internal enum ErrorMessageId
    {
        /// <summary>
        /// A background job was aborted.
        /// </summary>
        BackgroundJobAborted = 2000
    }
}
