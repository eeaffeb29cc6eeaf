namespace SoftMaxPro.LMBPlugIn
{
  using System;
  using GALRARIX.CommonComponents.ErrorHandling;

  /// <summary>
  /// Error handling base class that cleans up after each error and unhooks events when disposed
  /// </summary>
  internal abstract class ErrorHandlingImplDisposable : ErrorHandlingImp, IDisposable
  {
    /// <summary>
    /// Handle cleanup operartions here
    /// </summary>
    protected abstract void OnErrorCleanUp();

    /// <summary>
    /// Unhook any events
    /// </summary>
    protected abstract void UnhookEvents();

    /// <summary>
    /// Value indicating whether the object is disposed.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="ErrorHandlingImplDisposable"/> class.
    /// </summary>
    protected internal ErrorHandlingImplDisposable()
    {
      // Registration failures are logged and swallowed so that constructing a handler never throws
      // because of it.
      try
      {
        LMBErrorRegistration.RegisterErrors();
      }
      catch (Exception ex)
      {
        LoggerHelper.Error(ex.ToString(), true);
      }
    }

    /// <summary>Sets the last error.</summary>
    /// <param name="err">The err.</param>
    /// <returns>Return Error from Common Library</returns>
    public virtual new int SetLastError(IComponentError err)
    {
      // Each overload records the error in the base first and cleans up afterwards, so cleanup
      // always sees the new last error and the base id is returned unchanged.
      int errId = base.SetLastError(err);
      // Cleanup runs even when logOnly is true.
      OnErrorCleanUp();
      return errId;
    }

    /// <summary>Sets the last error.</summary>
    /// <param name="errorId">The error id.</param>
    /// <param name="ex">The err ex.</param>
    /// <param name="logOnly">if set to <c>true</c> [log only].</param>
    /// <returns>Return Error from Common Library</returns>
    public virtual new int SetLastError(Enum errorId, Exception ex, bool logOnly = false)
    {
      int err = base.SetLastError(errorId, ex, logOnly);
      OnErrorCleanUp();
      return err;
    }

    /// <summary>Sets the last error.</summary>
    /// <param name="errorId">The error id.</param>
    /// <param name="logOnly">if set to <c>true</c> [log only].</param>
    /// <returns>Return Error from Common Library</returns>
    public virtual new int SetLastError(Enum errorId, bool logOnly = false)
    {
      int err = base.SetLastError(errorId, logOnly);
      OnErrorCleanUp();
      return err;
    }

    /// <summary>
    /// Set the error
    /// </summary>
    /// <param name="error">The error</param>
    /// <param name="logOnly">Indicates to log only or not</param>
    /// <returns>Error Id</returns>
    public virtual new int SetLastError(IComponentError error, bool logOnly)
    {
      int err = base.SetLastError(error, logOnly);
      OnErrorCleanUp();
      return err;
    }

    /// <summary>
    /// Set the error
    /// </summary>
    /// <param name="errorId">The error</param>
    /// <param name="values">Array of values</param>
    /// <param name="logOnly">Indicates to log only or not</param>
    /// <returns>Error Id</returns>
    public virtual new int SetLastError(Enum errorId, object[] values, bool logOnly = false)
    {
      int err = base.SetLastError(errorId, values, logOnly);
      OnErrorCleanUp();
      return err;
    }

    /// <summary>
    /// Set the error
    /// </summary>
    /// <param name="errorId">The error</param>
    /// <param name="values">Array of values</param>
    /// <param name="ex">The exception</param>
    /// <param name="logOnly">Indicates to log only or not</param>
    /// <returns>Error Id</returns>
    public virtual new int SetLastError(Enum errorId, object[] values, Exception ex, bool logOnly = false)
    {
      int err = base.SetLastError(errorId, values, ex, logOnly);
      OnErrorCleanUp();
      return err;
    }

    #region IDisposable Methods

    public void Dispose()
    {
      this.Dispose(true);

      // Take this object off of the finalization queue
      //  so that the finalization code will not be called.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Guarded by _disposed, so a second Dispose call does not unhook events again.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (_disposed)
      {
        return;
      }

      // Events are only unhooked on an explicit Dispose, not from a finalizer path.
      if (disposing)
      {
        this.UnhookEvents();
      }

      _disposed = true;
    }

    #endregion
  }
}
