/*
 * Gathers what a notification should show (text, caption, confirmation choices, sequence and icon)
 * into one mutable object for whatever code displays it. Most constructors chain down to the one
 * that takes only a confirmation option, each adding one more value after the chained call has
 * run. The caption, text and sequence constructor is the exception: it sets its fields directly.
 * Every property has a public setter, so values can also be set or changed after construction.
 */
using System.Windows;

namespace SoftMaxPro.Services.Notification
{
    /// <summary>
    /// What a notification shows: its text (or the resource key of the text), caption, buttons,
    /// button sequence and icon.
    /// </summary>
    public class NotificationParameters
    {
        /// <summary>
        /// Leaves every property at its default: null strings and the zero value of each enum.
        /// Callers can then fill it in with an object initializer.
        /// </summary>
        public NotificationParameters()
        {
        }

        public NotificationParameters(ConfirmationOption confirmationOption)
        {
            ConfirmationOptions = confirmationOption;
        }

        public NotificationParameters(ConfirmationOption confirmationOption, string text)
            : this(confirmationOption)
        {
            MessageText = text;
        }

        /// <summary>
        /// Takes the same arguments in the opposite order and builds exactly the same object as the
        /// option-then-text constructor.
        /// </summary>
        public NotificationParameters(string text, ConfirmationOption confirmationOption)
            : this(confirmationOption, text)
        {
        }

        public NotificationParameters(string text, ConfirmationOption confirmationOption, MessageBoxImage messageBoxImage)
            : this(confirmationOption, text)
        {
            MessageBoxImage = messageBoxImage;
        }

        public NotificationParameters(string caption, string text, ConfirmationOption confirmationOption)
            : this(confirmationOption, text)
        {
            Caption = caption;
        }

        public NotificationParameters(string caption, string text, ConfirmationOption confirmationOption, MessageBoxImage messageBoxImage)
            : this(caption, text, confirmationOption)
        {
            MessageBoxImage = messageBoxImage;
        }

        /// <summary>
        /// Does not chain to another constructor, so ConfirmationOptions and MessageBoxImage keep
        /// their default values here.
        /// </summary>
        public NotificationParameters(string caption, string text, ConfirmationSequence confirmationSequence)
        {
            Caption = caption;
            MessageText = text;
            ConfirmationSequence = confirmationSequence;
        }

        /// <summary>
        /// Runs the chain (caption, text, option), then (option, text), then (option), and only
        /// afterwards assigns the sequence.
        /// </summary>
        public NotificationParameters(string caption, string text, ConfirmationSequence confirmationSequence, ConfirmationOption confirmationOption)
            : this(caption, text, confirmationOption)
        {
            ConfirmationSequence = confirmationSequence;
        }

        /// <summary>
        /// The icon is assigned last, after the whole chain above has finished.
        /// </summary>
        public NotificationParameters(string caption, string text, ConfirmationSequence confirmationSequence, ConfirmationOption confirmationOption, MessageBoxImage messageBoxImage)
            : this(caption, text, confirmationSequence, confirmationOption)
        {
            MessageBoxImage = messageBoxImage;
        }

        public string Caption { get; set; }

        public string MessageText { get; set; }

        /// <summary>
        /// When set, the text is looked up under this resource key instead of using MessageText.
        /// </summary>
        public string MessageKey { get; set; }

        public ConfirmationOption ConfirmationOptions { get; set; }

        public ConfirmationSequence ConfirmationSequence { get; set; }

        public MessageBoxImage MessageBoxImage { get; set; }

        /// <summary>
        /// The object the message is about (for example the document asked to be saved).
        /// </summary>
        public object ReferenceObject { get; set; }
    }
}
