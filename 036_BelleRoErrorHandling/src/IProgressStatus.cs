/*
 * Describes the live status of a long-running operation: its facility, message and operation ids,
 * start and last-activity times, a step counter against a maximum, display texts for the title,
 * step, state and buttons, step and total timeouts, and pause, cancel, completion and stall flags.
 * Property-change events let a view follow the operation as it advances. The paired contract class
 * sets the rules every implementer must keep: non-negative ids and step numbers, non-null display
 * strings and timeouts of zero or more.
 */
using System;
using System.Diagnostics.Contracts;
using System.ComponentModel;
using BelleRo.Globals;

namespace BelleRo.ErrorHandling
{
  [ContractClass(typeof(IProgressStatusContract))]
  public interface IProgressStatus : INotifyPropertyChanged
  {
    int              FacilityId             { get; }
    int              MessageId              { get; }
    int              OperationToken         { get; }
    /// <summary>
    /// StartTimestamp marks when the operation began; LastActivityTimestamp is a separate value for
    /// the latest recorded activity.
    /// </summary>
    DateTime         StartTimestamp         { get; }
    DateTime         LastActivityTimestamp  { get; }
    /// <summary>
    /// The contracts only require CurrentStep and MaximumStep to be non-negative each; no clause
    /// ties CurrentStep to MaximumStep.
    /// </summary>
    int              CurrentStep            { get; }
    int              MaximumStep            { get; }
    /// <summary>
    /// StageDescription and the Formatted and button texts are non-null per the contract, so a view
    /// can bind them without null checks.
    /// </summary>
    string           StageDescription       { get; }
    string           FormattedTitle         { get; }
    string           FormattedStep          { get; }
    string           PauseButtonText        { get; }
    string           CancelButtonText       { get; }
    string           OperationStateText     { get; }
    /// <summary>
    /// Both timeouts are in seconds as doubles; the contract allows 0.0 and requires nothing above
    /// it.
    /// </summary>
    double           StepTimeoutInSeconds   { get; }
    double           TotalTimeoutInSeconds  { get; }
    bool             CanPause               { get; }
    bool             CanCancel              { get; }
    bool             IsCompleted            { get; }
    bool             IsStalled              { get; }
    ProgressOperationState OperationState   { get; }
  }

  /// <summary>
  /// Code Contracts applies these Ensures clauses to each IProgressStatus implementation; the
  /// bodies contain no status logic.
  /// </summary>
  [ContractClassFor(typeof(IProgressStatus))]
  abstract class IProgressStatusContract : IProgressStatus
  {
    #region IProgressStatus Members

    public int FacilityId
    {
      get
      {
        Contract.Ensures(Contract.Result<int>() >= 0);
        return default(int);
      }
    }

    public int MessageId
    {
      get
      {
        Contract.Ensures(Contract.Result<int>() >= 0);
        return default(int);
      }
    }

    public int OperationToken
    {
      get
      {
        Contract.Ensures(Contract.Result<int>() >= 0);
        return default(int);
      }
    }

    public DateTime StartTimestamp
    {
        get { 
          Contract.Ensures(Contract.Result<DateTime>() != null);
        return default(DateTime);
      }
    }

    public DateTime LastActivityTimestamp
    {
      get { Contract.Ensures(Contract.Result<DateTime>() != null);
        return default(DateTime);
      }
    }

    public int CurrentStep
    {
      get
      {
        Contract.Ensures(Contract.Result<int>() >= 0);
        return default(int);
      }
    }

    public int MaximumStep
    {
      get
      {
        Contract.Ensures(Contract.Result<int>() >= 0);
        return default(int);
      }
    }

    public string StageDescription
    {
      get
      {
        Contract.Ensures(Contract.Result<string>() != null);
        return default(string);
      }
    }

    public string FormattedTitle
    {
      get
      {
        Contract.Ensures(Contract.Result<string>() != null);
        return default(string);
      }
    }

    public string FormattedStep
    {
      get
      {
        Contract.Ensures(Contract.Result<string>() != null);
        return default(string);
      }
    }

    public string PauseButtonText
    {
      get
      {
        Contract.Ensures(Contract.Result<string>() != null);
        return default(string);
      }
    }

    public string CancelButtonText
    {
      get
      {
        Contract.Ensures(Contract.Result<string>() != null);
        return default(string);
      }
    }

    public string OperationStateText
    {
      get
      {
        Contract.Ensures(Contract.Result<string>() != null);
        return default(string);
      }
    }

    public double StepTimeoutInSeconds
    {
      get
      {
        Contract.Ensures(Contract.Result<double>() >= 0.0);
        return default(double);
      }
    }

    public double TotalTimeoutInSeconds
    {
      get
      {
        Contract.Ensures(Contract.Result<double>() >= 0.0);
        return default(double);
      }
    }

    /// <summary>
    /// CanPause, CanCancel, IsCompleted, IsStalled and OperationState have no postconditions, so
    /// every value of these types is allowed.
    /// </summary>
    public bool CanPause
    {
      get
      {
        return default(bool);
      }
    }

    public bool CanCancel
    {
      get
      {
        return default(bool);
      }
    }

    public bool IsCompleted
    {
      get
      {
        return default(bool);
      }
    }

    public bool IsStalled
    {
      get
      {
        return default(bool);
      }
    }

    public ProgressOperationState OperationState
    {
      get
      {
        return default(ProgressOperationState);
      }
    }
    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
  }

}
