using System;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Indicates the type of operation occuring with an exception.
   /// </summary>
   [CLSCompliant(true)]
   public enum ExceptionStatus {

      /// <summary>
      /// Indicates the exception is being handled.
      /// </summary>
      Handled = 0,

      /// <summary>
      /// Indicates the exception is being rethrown.
      /// </summary>
      Rethrown,

      /// <summary>
      /// Indicates the exception is being wrapped in another exception.
      /// </summary>
      Wrapped,

      /// <summary>
      /// Indicates the exception is being sent out towards the workflow runtime.
      /// </summary>
      Workflow,

      /// <summary>
      /// Indicates the exception is being directly passed to a method or property caller.
      /// </summary>
      Passed,

      // The statuses the callers across the suite report with.
      BestPractice,
      CONTINUE,
      CaughtAndContinued,
      CaughtAndPropagating,
      CausingFailure,
      ConfigurationError,
      Continue,
      ContinueExecution,
      Continued,
      Correctable,
      Critical,
      CriticalError,
      CriticalErrorDetected,
      Debug,
      Default,
      Delayed,
      DisplayFailureMessage,
      DisplayFailureMessageAndShutdown,
      DontKnow,
      Error,
      ErrorDetected,
      ExceptionCaught,
      ExceptionHandled,
      ExceptionRethrown,
      Expected,
      ExpectedOutcome,
      Expected_UIHandled,
      Failure,
      Fatal,
      FatalApplicationFailure,
      FatalError,
      Final,
      GeneralError,
      GeneralException,
      HandledError,
      HandledRecovered,
      Hardware,
      HardwareError,
      Ignorable,
      Ignore,
      Ignored,
      Info,
      Information,
      InputParameter,
      Irrecoverable,
      LogAndIgnore,
      LogAndReport,
      LogOnly,
      LoggedContinue,
      LogicError,
      NoBailoutNecessary,
      NonCritical,
      NonCriticalError,
      NonFatal,
      NonSpecific,
      NonStandard,
      NonUserNodeIssue,
      Normal,
      OperationFailed,
      PreconditionError,
      Program,
      Raised,
      Recoverable,
      RecoverableContinue,
      RecoverableError,
      RecoveredFromError,
      ReportAsFailureToLocate,
      ReportAsProgrammerMistake,
      ReportingFacility,
      Rethrow,
      RethrowException,
      RethrowNewException,
      Retryable,
      SaveCurrentExperimentFilePath,
      SevereFailure,
      Success,
      SystemError,
      TechnicalDetails,
      Uncorrectable,
      Unexpected,
      UnexpectedInformationalError,
      UnexpectedLogicError,
      UnexpectedOutcome,
      Unhandled,
      Unknown,
      UnknownException,
      UnrecoverableError,
      UserInput,
      UserVisible,
      Warn,
      WarnOnly,
      Warning,
      WorkflowProcess,
      Zombie
      }
   }
