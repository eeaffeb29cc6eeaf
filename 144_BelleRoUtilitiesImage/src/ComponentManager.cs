using System;
using BelleRo.Utilities.BaseTypes;
using System.Collections.Generic;

namespace BelleRo.Utilities.Image
{
  /// <summary>
  /// Holds the process-wide exception reporter; until Initialize runs, and again after Shutdown,
  /// reports go to a reporter that discards them.
  /// </summary>
  public static class ComponentManager
  {    
    public static IExceptionReporter ExceptionReporter 
    {
      get { return s_reporter; }
      private set { s_reporter = value; }
    }

    static IExceptionReporter s_reporter = new DummyReporter();

    /// <summary>
    /// Initializer has to be called explicitly. Why? Initialization order needs to be controlled at higher level.
    /// </summary>
    public static void Initialize(IExceptionReporter reporter)
    {      
      // No null check: passing null leaves ExceptionReporter null for later callers.
      ExceptionReporter = reporter;      
    }
    
    public static void Shutdown()
    {
      ExceptionReporter = new DummyReporter();
    }
  }

  /// <summary>
  /// Reporter that ignores all exceptions. Used until a real reporter is supplied through Initialize.
  /// </summary>
  class DummyReporter : IExceptionReporter
  {
    public bool VerboseMode
    {
      get
      {
        return false;
      }
      set
      {
      }
    }

    public void ResetSettings()
    {
    }

    public void HandleException(Exception ex, ExceptionStatus status)
    {
    }

    public void SetHandlingOptions(ExceptionStatus status, ExceptionHandlingOptions options)
    {
    }

    /// <summary>
    /// Settings stays empty because SetHandlingOptions ignores its input.
    /// </summary>
    private readonly Dictionary<ExceptionStatus, ExceptionHandlingOptions> _settings = new Dictionary<ExceptionStatus, ExceptionHandlingOptions>();
    public Dictionary<ExceptionStatus, ExceptionHandlingOptions> Settings
    {
      get { return _settings; }
    }
  }

}
