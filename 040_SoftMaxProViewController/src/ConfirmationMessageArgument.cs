using System;
using SoftMaxPro.Services.Notification;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    ///     User confirmation message dialog argument
    ///     to be passed into WneUserConfirm event handler
    /// </summary>
    public class ConfirmationMessageArgument
    {
        /// <summary>
        /// Sequence and options describe which confirmation buttons are shown and in what order.
        /// </summary>
        public ConfirmationSequence ConfirmationSequence { get; set; }
        public ConfirmationOption ConfirmationOptions { get; set; }

        /// <summary>
        ///     User confirmation dialog caption
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        ///     User confirmation message
        /// </summary>
        public string MessageText { get; set; }

        /// <summary>
        ///     Object saved reference object
        ///     that application will return in event handler for special use case
        /// </summary>
        public object ReferenceObject { get; set; }

        /// <summary>
        /// Parameterless constructor; properties are expected to be set individually afterwards.
        /// </summary>
        public ConfirmationMessageArgument()
        {
        }

        /// <summary>
        /// ReferenceObject is not set here and stays null unless assigned.
        /// </summary>
        public ConfirmationMessageArgument(string caption, string messageText, ConfirmationSequence confirmationSequence,
                                           ConfirmationOption confirmationOptions)
        {
            this.Caption = caption;
            this.MessageText = messageText;
            this.ConfirmationSequence = confirmationSequence;
            this.ConfirmationOptions = confirmationOptions;
        }
    }
}
