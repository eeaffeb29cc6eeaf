using System;
using System.Diagnostics.CodeAnalysis;
using DalsaDex.Camera;
using BelleRo.Globals;
using BelleRo.Utilities.Core;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// Callback wrapper for Validation Input.
    /// </summary>
    public sealed partial class VInputCallbackWrapper
    {
        /// <summary>App notification callback wrapper.</summary>
        static unsafe VInputCallback * s_viCallback = null;

        /// <summary>AppNotify callback.</summary>
        private static AppNotifyCallback s_appNotifyCallback = null;

        /// <summary>Message box callback.</summary>
        private static MessageBoxCallback s_messageBoxCallback = null;

        /// <summary>Callback delegate for LiveImageAcquired event.</summary>
        static LiveImageAcquiredCallback s_liveImageAcquiredCallback = null;

        /// <summary>Callback delegate for DisplayDialog event.</summary>
        static DisplayDialogCallback s_displayDialogCallback = null;

        #region Properties
        /// <summary>
        /// Gets the callback for common access by all.
        /// </summary>
        /// <value>The callback.</value>
        public unsafe static VInputCallback * VICallback
        {
            // Null until native code sets it; StartLiveMode does nothing while this is null.
            get { return s_viCallback; }
        }

        /// <summary>
        /// Gets or sets the delegate registered to be the callback.
        /// </summary>
        /// <value>The delegate registered to be the callback.</value>
        public static LiveImageAcquiredCallback LiveImageAcquired
        {
            // A single static slot, so setting it replaces any earlier handler rather than adding
            // to it.
            get { return s_liveImageAcquiredCallback; }
            set { s_liveImageAcquiredCallback = value; }
        }

        /// <summary>
        /// Gets or sets the delegate registered to be the callback.
        /// </summary>
        /// <value>The delegate registered to be the callback.</value>
        public static DisplayDialogCallback DisplayDialog
        {
            // When this is null, the dialog callback falls back to QueryUser.DisplayDialog.
            get { return s_displayDialogCallback; }
            set { s_displayDialogCallback = value; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VInputCallbackWrapper"/> class.
        /// Prevents a default instance of the <see cref="VInputCallbackWrapper"/> class from being created.
        /// </summary>
        [CodeCoverageIgnore()]
        private VInputCallbackWrapper()
        {

        }


        /// <summary>
        /// AppNotify callback implementation.
        /// </summary>
        static void _AppNotifyCallbackImpl(tagECallbackAppNotify notify, int __unnamed001)
        {
            // All other notify kinds, and the data argument, are ignored.
            if(tagECallbackAppNotify.cbLiveImageAcquired == notify)
            {
                // The delegate is copied to a local so that a concurrent set to null cannot cause
                // a null call.
                LiveImageAcquiredCallback ec = s_liveImageAcquiredCallback;
                if(null != ec)
                {
                    ec();
                }
            }
        }

        /// <summary>
        /// Message box callback implementation.
        /// </summary>
        private unsafe static int _DisplayDialogCallbackImpl(sbyte* pszText, sbyte * pszTitle, uint uType)
        {
            // Create the new style dialog button type.
            DialogButtonType dbt = DialogButtonType.Ok;
            // The low four bits choose the buttons: 1 gives OK/Cancel, 3 Yes/No/Cancel, 4 Yes/No,
            // and any other value plain OK. For example, 0x24 & 15 is 4, so Yes/No.
            switch(uType & (uint)15U)
            {
                default:
                    dbt = DialogButtonType.Ok;
                break;
                case (uint) 1U:
                    dbt = DialogButtonType.OkCancel;
                break;
                case (uint) 3U:
                    dbt = DialogButtonType.YesNoCancel;
                break;
                case (uint) 4U:
                    dbt = DialogButtonType.YesNo;
                break;
            }
            // Create the new style dialog icon type.
            DialogIconType dit = DialogIconType.None;
            // Bits 4 to 7 choose the icon. For example, 0x24 & 240 is 32, so Question; an unlisted
            // value gives no icon.
            switch (uType & (uint)240) 
            {
                default:
                    dit = DialogIconType.None;
                break;
                case (uint) 16:
                    dit = DialogIconType.Error;
                break;
                case (uint) 32:
                    dit = DialogIconType.Question;
                break;
                case (uint) 48:
                    dit = DialogIconType.Warning;
                break;
                case (uint) 64:
                    dit = DialogIconType.Information;
                break;
            }
            // Call down to the Utility dialog handler.
            string text = new string(pszText);
            // Both pointers are read up to the first zero byte; a null pointer here would fail.
            string title = new string(pszTitle);
            // The delegate is copied to a local so that a concurrent clear cannot null it between
            // the test and the call.
            DisplayDialogCallback callback = s_displayDialogCallback;
            DialogResult dr;
            if (null == callback)
            {
                dr = QueryUser.DisplayDialog(text, title, dbt, dit, DialogResult.None);
            }
            else
            {
                dr = callback(text, title, dbt, dit);
            }
            // The result is mapped back using the original uType, so a dismissed dialog gets the
            // type's default answer.
            return _GetMessageBoxReturnFromMessageBoxTypeAndDialogResult(uType, dr);
        }

        /// <summary>
        /// Gets the button type from a message box type enumeration.
        /// </summary>
        /// <param name="uType">The u type.</param>
        /// <returns>Dialog button type.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "It is called (see above) but warning fires nevertheless.")]
        private static DialogButtonType _GetDialogButtonTypeFromMessageBoxType(uint uType)
        {
            DialogButtonType dbt = DialogButtonType.Ok;
            // Uses the same mapping as the inline switch in _DisplayDialogCallbackImpl; change
            // both together.
            switch (uType & (uint)15U)
            {
                default:
                    dbt = DialogButtonType.Ok;
                    break;
                case (uint)1U:
                    dbt = DialogButtonType.OkCancel;
                    break;
                case (uint)3U:
                    dbt = DialogButtonType.YesNoCancel;
                    break;
                case (uint)4U:
                    dbt = DialogButtonType.YesNo;
                    break;
            }
            return dbt;
        }

        /// <summary>
        /// Get the icon type from a message box type enumeration.
        /// </summary>
        /// <param name="uType">The u type.</param>
        /// <returns>Dialog icon type.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "It is called (see above) but warning fires nevertheless.")]
        private static DialogIconType _GetDialogIconTypeFromMessageBoxType(uint uType)
        {
            DialogIconType dit = DialogIconType.None;
            // Uses the same icon mapping as the inline switch above; keep the two in step.
            switch (uType & (uint)240)
            {
                default:
                    dit = DialogIconType.None;
                    break;
                case (uint)16:
                    dit = DialogIconType.Error;
                    break;
                case (uint)32:
                    dit = DialogIconType.Question;
                    break;
                case (uint)48:
                    dit = DialogIconType.Warning;
                    break;
                case (uint)64:
                    dit = DialogIconType.Information;
                    break;
            }
            return dit;
        }

        /// <summary>
        /// Gets the message box return value from a message box type and dialog result.
        /// </summary>
        /// <param name="uType">The type of message box (API).</param>
        /// <param name="dialogResult">The dialog result (new API).</param>
        /// <returns>What the message box should be set to based on the container results.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "It is called (see above) but warning fires nevertheless.")]
        private static int _GetMessageBoxReturnFromMessageBoxTypeAndDialogResult(uint uType, DialogResult dialogResult)
        {
            // Stays zero for a None result with an unlisted button type, and for any result not
            // handled below.
            int returnVal = 0;
            switch (dialogResult)
            {
                case DialogResult.None:
                    {
                        // A dialog closed without a choice maps to the most negative answer the
                        // button set has: Cancel, No, or OK when OK is the only button.
                        switch (uType & (uint)15U)
                        {
                            case (uint)0U:
                                {
                                    returnVal = (int)MBReturn.OK;
                                }
                                break;
                            case (uint)1U:
                                {
                                    returnVal = (int)MBReturn.Cancel;
                                }
                                break;
                            case (uint)3U:
                                {
                                    returnVal = (int)MBReturn.Cancel;
                                }
                                break;
                            case (uint)4U:
                                {
                                    returnVal = (int)MBReturn.No;
                                }
                                break;
                        }
                    }
                    break;
                case DialogResult.Ok:
                    {
                        returnVal = (int)MBReturn.OK;
                    }
                    break;
                case DialogResult.Cancel:
                    {
                        returnVal = (int)MBReturn.Cancel;
                    }
                    break;
                case DialogResult.Yes:
                    {
                        returnVal = (int)MBReturn.Yes;
                    }
                    break;
                case DialogResult.No:
                    {
                        returnVal = (int)MBReturn.No;
                    }
                    break;
            }
            return returnVal;
        }

        /// <summary>
        /// Delegate for the AppNotify callback.
        /// </summary>
        private delegate void AppNotifyCallback(tagECallbackAppNotify notify, int notifyData);

        /// <summary>
        /// Delegate for the message box callback.
        /// </summary>
        private unsafe delegate int MessageBoxCallback(sbyte* pszText, sbyte* pszTitle, uint uType);
    }
}
