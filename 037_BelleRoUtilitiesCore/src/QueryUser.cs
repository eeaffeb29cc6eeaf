using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.StatusOutput;

namespace BelleRo.Utilities.Core
{
    /// <summary>
    /// Defines the delegate to call for user display callback function.
    /// </summary>
    /// <version> 1.0.0.0 </version>
    public delegate DialogResult DialogDisplayCallback(String message, String caption, DialogButtonType button, DialogIconType icon, DialogResult defaultResult);

    /// <summary>
    /// Provides access to the Dialog function of the Application layer.
    /// The application layer class will invoke  SetDialogDisplayCallback during initialization.
    /// </summary>
    /// <seealso cref="QueryUser"/>
    /// <version> 1.0.0.0 </version>
    public static class QueryUser
    {
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(QueryUser));
        /// <summary>
        /// Null until the application layer registers a callback; until then every dialog returns
        /// its default result.
        /// </summary>
        private static DialogDisplayCallback s_dialog;

        /// <summary>
        /// Sets the method to display dialog.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static void SetDialogDisplayCallback(DialogDisplayCallback dialog)
        {
            // Passing null unregisters the callback, so later dialogs go back to returning their
            // defaults.
            s_dialog = dialog;
        }

        /// <summary>
        /// Creates a dialog box with specified message, caption, buttons, and icons, using the specified default result.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static DialogResult DisplayDialog(String message, String caption, DialogButtonType button, DialogIconType icon, DialogResult defaultResult)
        {
            // Without a registered callback nothing is shown; the caller receives defaultResult,
            // which lets the code run without a user interface.
            if (s_dialog != null)
            {
                s_log.DebugFormat("QueryUser.DisplayDialog('{0}') delegate called", message);
                // The callback goes through AppContext.InvokeFunction rather than a direct call,
                // and its return value is cast to DialogResult.
                DialogResult result = (DialogResult)AppContext.InvokeFunction(s_dialog, new Object[] { message, caption, button, icon, defaultResult });
                s_log.DebugFormat("QueryUser.DisplayDialog('{0}') delegate returned {1}", message, result);
                return result;
            }

            s_log.DebugFormat("QueryUser.DisplayDialog('{0}') returning the default value {1}", message, defaultResult);
            return defaultResult;
        }

        /// <summary>
        /// Creates a dialog box with specified message, buttons, and icons, using the specified default result and the default caption.
        /// </summary>
        /// <seealso cref="DefaultCaption"/>
        /// <version> 1.0.0.0 </version>
        public static DialogResult DisplayDialog(String message, DialogButtonType button, DialogIconType icon, DialogResult defaultResult)
        {
            // DefaultCaption is only whatever was last assigned, and until then the caption passed
            // on is the default for a string property.
            return DisplayDialog(message, DefaultCaption, button, icon, defaultResult);
        }

        /// <summary>
        /// Displays a Dialog box with the specified message, and an OK button with error icon.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static void DisplayErrorDialog(String message)
        {
            // The result is discarded; with no callback registered the dialog is only logged.
            DisplayDialog(message, DialogButtonType.Ok, DialogIconType.Error, DialogResult.Ok);
        }

        /// <summary>
        /// Displays a Dialog box with the specified message, and an OK button with information icon.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static void DisplayOkDialog(String message)
        {
            DisplayDialog(message, DialogButtonType.Ok, DialogIconType.Information, DialogResult.Ok);
        }

        /// <summary>
        /// Displays a Dialog box with the specified message, and OK and Cancel buttons with question icon, with the specified default result.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static DialogResult DisplayOkCancelDialog(String message, DialogResult defaultResult)
        {
            return DisplayDialog(message, DialogButtonType.OkCancel, DialogIconType.Question, defaultResult);
        }

        /// <summary>
        /// Displays a Dialog box with the specified message, and an OK button with warning icon.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static void DisplayWarningDialog(String message)
        {
            DisplayDialog(message, DialogButtonType.Ok, DialogIconType.Warning, DialogResult.Ok);
        }

        /// <summary>
        /// Displays a Dialog box with the specified message, and Yes and No buttons with question icon, with the specified default result.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static DialogResult DisplayYesNoDialog(String message, DialogResult defaultResult)
        {
            return DisplayDialog(message, DialogButtonType.YesNo, DialogIconType.Question, defaultResult);
        }

        /// <summary>
        /// Gets or sets the default caption displayed on the dialog.
        /// </summary>
        /// <version> 1.0.0.0 </version>
        public static string DefaultCaption { get; set; }
    }
}
