/*
 * Shows user notifications and questions as MessageBox dialogs behind IInteractionService.
 * Instances come only from Generate, because the constructor is private. Each question method
 * shows a modal box with a question icon and a choice of default button, then turns the pressed
 * button into a bool.
 */
using System.Windows.Forms;
using Nordanix.Controls.IInteractionServices;
using System.Diagnostics.CodeAnalysis;

namespace Nordanix.Controls
{
    namespace InteractionServices
    {
        [ExcludeFromCodeCoverage]
        public class InteractionService : IInteractionService
        {
            #region IInteractionService Members

            /// <summary>
            /// Each call returns a new instance; the class keeps no state, so instances are
            /// interchangeable.
            /// </summary>
            public static IInteractionService Generate()
            {
                return new InteractionService();
            }

            private InteractionService() { }

            public void NotifyUser(string message, string caption)
            {
                MessageBox.Show(message, caption, MessageBoxButtons.OK);
            }

            public bool NotifyUserAndGetAcknowledgeYesNo(string message,
                                                string caption, bool defaultYes)
            {
                // The flag picks Button1 (Yes) or Button2 (No) as the default; the result is true
                // only when Yes is pressed.
                return (MessageBox.Show(message, caption,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        defaultYes ? MessageBoxDefaultButton.Button1
                                   : MessageBoxDefaultButton.Button2)
                                   == DialogResult.Yes);
            }

            public bool NotifyUserAndGetAcknowledgeOkCancel(string message,
                                                string caption, bool defaultOk)
            {
                // Only OK yields true; Cancel, or dismissing the box with Escape, yields false.
                return MessageBox.Show(message, caption,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question,
                        defaultOk ? MessageBoxDefaultButton.Button1
                                  : MessageBoxDefaultButton.Button2)
                        == DialogResult.OK;
            }

            public bool NotifyUserAndGetAcknowledgeRetryCancel(string message,
                                        string caption, bool defaultRetry)
            {
                // Only Retry yields true; defaultRetry false makes Cancel the default button.
                return MessageBox.Show(message, caption, MessageBoxButtons.RetryCancel, 
                    MessageBoxIcon.Question, 
                    defaultRetry ? MessageBoxDefaultButton.Button1
                                 : MessageBoxDefaultButton.Button2) == DialogResult.Retry;
            }

            #endregion
        }
	}
}
