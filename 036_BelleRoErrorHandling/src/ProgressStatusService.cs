using System.Threading;
using BelleRo.Globals;

namespace BelleRo.ErrorHandling
{
  /// <summary>
  /// Begins, advances and ends progress reports of long operations. The worker asks
  /// ProgressContinue for the state after each step and stops once it reads Canceled.
  /// </summary>
  public static class ProgressStatusService
  {
    private static int s_lastOperationToken;

    public static IProgressStatus ProgressBegin(int facilityId, int messageId, ProgressStatusOptions options,
                                                int currentStep = 0, int maximumStep = 0)
    {
      return new ProgressStatus(facilityId, messageId, Interlocked.Increment(ref s_lastOperationToken), options,
                                currentStep, maximumStep);
    }

    public static ProgressOperationState ProgressContinue(IProgressStatus progressStatus, int currentStep, int maximumStep)
    {
      return ((ProgressStatus)progressStatus).Continue(currentStep, maximumStep);
    }

    public static void ProgressComplete(IProgressStatus progressStatus)
    {
      ((ProgressStatus)progressStatus).SetOperationState(ProgressOperationState.Completed);
    }

    /// <summary>
    /// Asks the operation to stop; honoured only when it was begun with EnableCancel.
    /// </summary>
    public static void RequestCancel(IProgressStatus progressStatus)
    {
      if (progressStatus.CanCancel)
      {
        ((ProgressStatus)progressStatus).SetOperationState(ProgressOperationState.CancelRequested);
      }
    }

    /// <summary>
    /// Lets the operation run on, dropping a pending pause or cancel request.
    /// </summary>
    public static void RequestRun(IProgressStatus progressStatus)
    {
      ((ProgressStatus)progressStatus).SetOperationState(ProgressOperationState.Running);
    }
  }
}
