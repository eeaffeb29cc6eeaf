/*
 * Tests the character filter for numeric input under the invariant culture, with switches for
 * integer-only, separator-only, sign-only and a trailing F, and the context that ties a
 * BackgroundWorker to its DoWorkEventArgs so work can report progress and notice cancellation.
 */
using System.ComponentModel;
using System.Globalization;
using GALRARIX.Controls.ProgressDialogControl;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using Xunit;

namespace Program.Tests
{
    // Only the logic that loads without WPF: the numeric-character rule of the number boxes and
    // the progress dialog's operation context.
    public class CommonWpfLibraryTests
    {
        /// <summary>
        /// Shorthand that fixes the invariant number format, so the cases below expect '.' as the
        /// decimal separator and reject ','.
        /// </summary>
        private static bool Valid(string value, bool isInteger, bool separatorOnly, bool signOnly, bool allowF = false)
        {
            return NumericValidator.AreAllValidNumericChars(value, isInteger, separatorOnly, signOnly, allowF, NumberFormatInfo.InvariantInfo);
        }

        [Fact]
        public void IntegersTakeDigitsAndOnlyTheSignsOrFTheyAllow()
        {
            // An empty string passes; a minus sign needs signOnly, a decimal point is refused for
            // integers even then, and a trailing F needs allowF.
            Assert.True(Valid("", true, false, false));
            Assert.True(Valid("0123", true, false, false));
            Assert.False(Valid("-12", true, false, false));
            Assert.True(Valid("-12", true, false, true));
            Assert.False(Valid("1.5", true, false, true));
            Assert.False(Valid("5F", true, false, false));
            Assert.True(Valid("5F", true, false, false, true));
        }

        [Fact]
        public void DecimalsTakeSignsAndExponentsUnlessOnlyTheSeparatorIsAllowed()
        {
            // With separatorOnly false a decimal takes sign, point and exponent characters; with
            // it true the sign is refused. The Invariant variant takes the same switches without
            // allowF and the format.
            Assert.True(Valid("-1.5e+3", false, false, false));
            Assert.False(Valid("1,5", false, false, false));
            Assert.True(Valid("1.5", false, true, false));
            Assert.False(Valid("-1.5", false, true, false));
            Assert.True(NumericValidator.AreAllValidNumericCharsInvariant("2.5", false, true, false));
        }

        [Fact]
        public void TheOperationContextReportsProgressAndSeesACancelRequest()
        {
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            var arguments = new DoWorkEventArgs(null);
            var context = new ProgressDialogContext(worker, arguments);
            ProgressChangedEventArgs reported = null;
            worker.ProgressChanged += (s, e) => reported = e;

            // The worker is never started, so BackgroundWorker raises ProgressChanged
            // synchronously inside Report, and the next lines can read it at once.
            context.Report(75, "3 of 4");
            Assert.Equal(75, reported.ProgressPercentage);
            Assert.Equal("3 of 4", reported.UserState);

            Assert.False(context.CheckCancellationPending());
            Assert.False(arguments.Cancel);
            // CancelAsync sets CancellationPending; CheckCancellationPending then returns true and
            // is expected to set Cancel on the event arguments as well.
            worker.CancelAsync();
            Assert.True(context.CheckCancellationPending());
            Assert.True(arguments.Cancel);
        }
    }
}
