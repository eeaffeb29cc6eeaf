/*
 * Checks the life cycle that ProgressStatusService gives an operation. ProgressBegin starts it
 * running, and ProgressContinue moves its step and returns the state it reached. ProgressComplete
 * finishes it, while RequestCancel and RequestRun only mark a request that the next
 * ProgressContinue takes up. Each test builds its own operation, so no state carries from one test
 * to another.
 */
using BelleRo.ErrorHandling;
using BelleRo.Globals;
using Xunit;

namespace Program.Tests
{
    public class ProgressStatusTests
    {
        [Fact]
        public void ProgressStatusService_BeginsContinuesAndCompletesAnOperation()
        {
            // Begun with no options and a maximum of 10, so the formatted step is a count over
            // that maximum, as the "3 / 10" check below expects.
            IProgressStatus progress = ProgressStatusService.ProgressBegin(1, 1000, ProgressStatusOptions.None, 0, 10);
            Assert.Equal(ProgressOperationState.Running, progress.OperationState);

            Assert.Equal(ProgressOperationState.Running, ProgressStatusService.ProgressContinue(progress, 3, 10));
            Assert.Equal(3, progress.CurrentStep);
            Assert.Equal("3 / 10", progress.FormattedStep);
            Assert.False(progress.IsCompleted);

            ProgressStatusService.ProgressComplete(progress);
            Assert.True(progress.IsCompleted);
            Assert.Equal(ProgressOperationState.Completed, progress.OperationState);
        }

        [Fact]
        public void ProgressContinue_CompletesAStageAtItsMaximumUnlessItIsNotAutoCompleted()
        {
            IProgressStatus autoCompleted = ProgressStatusService.ProgressBegin(1, 1000, ProgressStatusOptions.Percentage, 0, 4);
            // Reaching the maximum, 4 of 4, finishes the stage without a ProgressComplete call,
            // and the Percentage option formats that step as "100 %".
            Assert.Equal(ProgressOperationState.Completed, ProgressStatusService.ProgressContinue(autoCompleted, 4, 4));
            Assert.Equal("100 %", autoCompleted.FormattedStep);

            // The same 4 of 4 step with StageNotAutoCompleted is expected to leave the stage
            // running.
            IProgressStatus kept = ProgressStatusService.ProgressBegin(1, 1000, ProgressStatusOptions.StageNotAutoCompleted, 0, 4);
            Assert.Equal(ProgressOperationState.Running, ProgressStatusService.ProgressContinue(kept, 4, 4));
        }

        [Fact]
        public void RequestCancel_IsTakenUpByTheNextContinueOnlyWhenCancelIsAllowed()
        {
            IProgressStatus cancellable = ProgressStatusService.ProgressBegin(1, 1000, ProgressStatusOptions.EnableCancel, 0, 10);
            // The request alone changes the state only to CancelRequested; Canceled is expected
            // only from the next ProgressContinue.
            ProgressStatusService.RequestCancel(cancellable);
            Assert.Equal(ProgressOperationState.CancelRequested, cancellable.OperationState);
            Assert.Equal(ProgressOperationState.Canceled, ProgressStatusService.ProgressContinue(cancellable, 1, 10));

            // RequestRun lets a cancelled operation run on.
            ProgressStatusService.RequestRun(cancellable);
            Assert.Equal(ProgressOperationState.Running, ProgressStatusService.ProgressContinue(cancellable, 2, 10));

            // Without EnableCancel the same request is expected to be ignored, so the next
            // ProgressContinue still reports Running.
            IProgressStatus notCancellable = ProgressStatusService.ProgressBegin(1, 1000, ProgressStatusOptions.None, 0, 10);
            ProgressStatusService.RequestCancel(notCancellable);
            Assert.Equal(ProgressOperationState.Running, ProgressStatusService.ProgressContinue(notCancellable, 1, 10));
        }
    }
}
