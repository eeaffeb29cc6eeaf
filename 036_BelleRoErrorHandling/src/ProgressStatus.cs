/*
 * Holds the step, maximum and state of one long operation and raises PropertyChanged so a display
 * can follow it. ProgressStatusService creates it with a fresh token, routes the worker's progress
 * reports to Continue, and routes cancel, run and complete requests to SetOperationState. Both
 * methods change the fields under one lock and raise events only after releasing it. The getters
 * read the fields without the lock.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using BelleRo.Globals;

namespace BelleRo.ErrorHandling
{
  /// <summary>
  /// One long operation begun through ProgressStatusService. The worker moves its step forward;
  /// a cancel request waits here until the worker's next ProgressContinue takes it up.
  /// </summary>
  internal class ProgressStatus : IProgressStatus
  {
    /// <summary>
    /// Guards the step, maximum, activity time and state, so a state request from another thread
    /// cannot interleave with a step update.
    /// </summary>
    private readonly object                _lock = new object();
    private readonly ProgressStatusOptions _options;
    private          int                   _currentStep;
    private          int                   _maximumStep;
    /// <summary>
    /// Updated only by Continue, so the elapsed time in FormattedStep advances only when the worker
    /// reports.
    /// </summary>
    private          DateTime              _lastActivityTimestamp;
    /// <summary>
    /// Completed is final: SetOperationState ignores later requests, and Continue changes only
    /// Running or CancelRequested.
    /// </summary>
    private          ProgressOperationState _operationState = ProgressOperationState.Running;

    internal ProgressStatus(int facilityId, int messageId, int operationToken, ProgressStatusOptions options,
                            int currentStep, int maximumStep)
    {
      FacilityId             = facilityId;
      MessageId              = messageId;
      OperationToken         = operationToken;
      _options               = options;
      _currentStep           = currentStep;
      _maximumStep           = maximumStep;
      // The last activity starts equal to the start, so the elapsed time reads 00:00:00 until the
      // first Continue.
      StartTimestamp         = DateTime.Now;
      _lastActivityTimestamp = StartTimestamp;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public int      FacilityId     { get; private set; }
    public int      MessageId      { get; private set; }
    public int      OperationToken { get; private set; }
    public DateTime StartTimestamp { get; private set; }

    public DateTime LastActivityTimestamp
    {
      get { return _lastActivityTimestamp; }
    }

    public int CurrentStep
    {
      get { return _currentStep; }
    }

    public int MaximumStep
    {
      get { return _maximumStep; }
    }

    public string StageDescription
    {
      get { return string.Empty; }
    }

    /// <summary>
    /// The facility's text for the message, or the facility name and message id without one.
    /// </summary>
    public string FormattedTitle
    {
      get
      {
        string text = MessageLookupService.LookupMessage(FacilityId, MessageId);
        // An empty text means the facility has none for this id, so the title falls back to name
        // and number.
        if (text.Length > 0)
        {
          return text;
        }
        IMessageLookup facility = MessageLookupService.GetFacility(FacilityId);
        // Where no facility object is found, the numeric facility id takes the name's place:
        // facility 7 and message 1000 give "7 1000".
        return (facility != null ? facility.FacilityName : FacilityId.ToString(CultureInfo.InvariantCulture)) + " " +
               MessageId.ToString(CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// "3 / 10", or "30 %" with the Percentage option; with ShowElapsedTime the time since the
    /// start follows.
    /// </summary>
    public string FormattedStep
    {
      get
      {
        // Integer division rounds down: step 1 of 3 gives "33 %". A maximum of 0 falls back to the
        // fraction form, e.g. "0 / 0", so nothing divides by zero.
        string step = (_options & ProgressStatusOptions.Percentage) != 0 && _maximumStep > 0
                        ? string.Format(CultureInfo.CurrentCulture, "{0} %", 100 * _currentStep / _maximumStep)
                        : string.Format(CultureInfo.CurrentCulture, "{0} / {1}", _currentStep, _maximumStep);
        if ((_options & ProgressStatusOptions.ShowElapsedTime) != 0)
        {
          // 90 seconds between start and last activity appends " (00:01:30)".
          step += string.Format(CultureInfo.CurrentCulture, " ({0:hh\\:mm\\:ss})", _lastActivityTimestamp - StartTimestamp);
        }
        return step;
      }
    }

    public string PauseButtonText
    {
      get { return _operationState == ProgressOperationState.Paused ? "Resume" : "Pause"; }
    }

    public string CancelButtonText
    {
      get { return "Cancel"; }
    }

    public string OperationStateText
    {
      get { return _operationState.ToString(); }
    }

    public double StepTimeoutInSeconds
    {
      get { return 0.0; }
    }

    public double TotalTimeoutInSeconds
    {
      get { return 0.0; }
    }

    public bool CanPause
    {
      get { return (_options & ProgressStatusOptions.EnablePause) != 0; }
    }

    public bool CanCancel
    {
      get { return (_options & ProgressStatusOptions.EnableCancel) != 0; }
    }

    public bool IsCompleted
    {
      get { return _operationState == ProgressOperationState.Completed; }
    }

    public bool IsStalled
    {
      get { return false; }
    }

    public ProgressOperationState OperationState
    {
      get { return _operationState; }
    }

    /// <summary>
    /// Records the step. A pending cancel request becomes Canceled; without the
    /// StageNotAutoCompleted option the stage completes once the step reaches a maximum above 0.
    /// </summary>
    internal ProgressOperationState Continue(int currentStep, int maximumStep)
    {
      ProgressOperationState state;
      lock (_lock)
      {
        _currentStep           = currentStep;
        _maximumStep           = maximumStep;
        _lastActivityTimestamp = DateTime.Now;
        // A pending cancel is checked first, so it wins even when this step reaches the maximum.
        if (_operationState == ProgressOperationState.CancelRequested)
        {
          _operationState = ProgressOperationState.Canceled;
        }
        else if (_operationState == ProgressOperationState.Running && maximumStep > 0 && currentStep >= maximumStep &&
                 (_options & ProgressStatusOptions.StageNotAutoCompleted) == 0)
        {
          _operationState = ProgressOperationState.Completed;
        }
        // The state is captured inside the lock, so the caller gets the result of this step even
        // if another thread changes the state before the events run.
        state = _operationState;
      }
      // Events are raised after the lock is released, so handlers never run while it is held.
      _RaisePropertyChanged("CurrentStep");
      _RaisePropertyChanged("MaximumStep");
      _RaisePropertyChanged("FormattedStep");
      _RaisePropertyChanged("OperationState");
      return state;
    }

    /// <summary>
    /// Sets the state, unless the operation has already completed.
    /// </summary>
    internal void SetOperationState(ProgressOperationState state)
    {
      lock (_lock)
      {
        // Returning here also skips the events, since nothing changed.
        if (_operationState == ProgressOperationState.Completed)
        {
          return;
        }
        _operationState = state;
      }
      _RaisePropertyChanged("OperationState");
      _RaisePropertyChanged("OperationStateText");
      _RaisePropertyChanged("IsCompleted");
    }

    private void _RaisePropertyChanged(string propertyName)
    {
      // Copying the handler first means an unsubscribe between the check and the call cannot leave
      // a null delegate to invoke.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
