using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.ImagingDeviceInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	/// <summary>
	/// Implementation of the external application using standard .net framework.
	/// </summary>
    class ExternalApplicationImpl : IExternalApplication
    {
	    private readonly IApplicationParameters _applicationParameters;

	    internal ExternalApplicationImpl(IApplicationParameters parameters)
	    {
		    _applicationParameters = parameters;
	    }

	    // This comment is necessary due to CA1822: http://msdn.microsoft.com/en-us/library/ms182265.aspx
	    /// <summary>
	    /// Returns true if the task is running
	    /// </summary>
		public bool IsRunning()
		{
			// Find all running applications with the same name as the application we're trying to start.
			return Process.GetProcessesByName(_applicationParameters.AppName()).Any();
		}

		/// <summary>
		/// Closes all instances of the appropriate named application..
		/// </summary>
		public void CloseApplication()
		{
			// Find all running applications with the same name as the application we're trying to start.
			foreach (var process in Process.GetProcessesByName(_applicationParameters.AppName()))
			{
				try
				{
					LoggerHelper.Debug(string.Format(CultureInfo.CurrentCulture, "Process {0} being closed.", process.ProcessName), false);
					// Try to kill things nicely first.
					if (process.CloseMainWindow())
					{
						if (process.WaitForExit(10000))
						{
							LoggerHelper.Debug(string.Format(CultureInfo.CurrentCulture, "Process {0} close succeeded.", process.ProcessName), false);
							continue;
						}
						LoggerHelper.Debug(
								string.Format(CultureInfo.CurrentCulture, "Process {0} close failed: WaitForExit timed out.", process.ProcessName), false);
					}
					else
					{
						LoggerHelper.Debug(
							string.Format(CultureInfo.CurrentCulture, "Process {0} close failed: CloseMainWindow returned false.", process.ProcessName), false);
					}
				}
				catch (Exception e)
				{
					// Error if there's a problem killing.
					LoggerHelper.Error(
						string.Format(CultureInfo.CurrentCulture, "Process {0} close failed: {1}", process.ProcessName, e.Message),
						true);
				}

				// Kill the task, hard!
				try
				{
					// A Win32Exception from Kill still goes on to WaitForExit, because the process
					// may already be exiting; other exceptions skip to the next process.
					process.Kill();
				}
				catch (Win32Exception e)
				{
					// Since we're closing/killing tasks and its possible that they can
					// complete on their own, we will ignore the error that the process has already been killed.
					LoggerHelper.Error(
						string.Format(CultureInfo.CurrentCulture, "Process {0} kill failed, will try WaitForExit: {1}", process.ProcessName, e), true);
				}
				catch (Exception e)
				{
					LoggerHelper.Error(
						string.Format(CultureInfo.CurrentCulture, "Process {0} kill failed: {1}", process.ProcessName, e),
						true);
					continue;
				}

				// Always wait for the exit.
				try
				{
					if (process.WaitForExit(10000))
					{
						LoggerHelper.Debug(string.Format(CultureInfo.CurrentCulture, "Process {0} kill succeeded.", process.ProcessName), false);
					}
					else
					{
						LoggerHelper.Debug(string.Format(CultureInfo.CurrentCulture, "Process {0} WaitForExit timed out.", process.ProcessName), false);
					}
				}
				catch (Exception e)
				{
					LoggerHelper.Error(
						string.Format(CultureInfo.CurrentCulture, "Process {0} WaitForExit failed: {1}", process.ProcessName, e),
						true);
				}
			}
		}
		/// <summary>
		/// Starts the appropriate named application.
		/// </summary>
		public void StartApplication()
		{
            // Check for the existence of the EXE before attempting to start it
            if (!File.Exists(_applicationParameters.AppPath()))
            {
                // Checks the executable path before starting so a missing install raises the
                // acquisition-not-found error, not a Process.Start failure.
                throw new ComponentException(new ComponentError(AcquisitionErrors.MiniMaxAcquisitionNotFound, null));
            }
            var processStartInfo = new ProcessStartInfo(_applicationParameters.AppPath()) { WorkingDirectory = _applicationParameters.WorkingDirectory(), Arguments = _applicationParameters.Args() };
            Process.Start(processStartInfo);
		 }
	    public string ApplicationPath()
	    {
		    return _applicationParameters.AppPath();
	    }
	    public bool IsCloseOnDisconnect()
	    {
		    return _applicationParameters.IsCloseOnDisconnect();
	    }
	    public int TimesToTryStart()
	    {
		    return _applicationParameters.TimesToTryStartApplication();
	    }
	    public bool IsSameAs(IExternalApplication externalApplication)
	    {
		    // This is reference equality, since Equals is not overridden here; the factories reuse
		    // instances to keep this true.
		    return Equals(externalApplication);
	    }
    }
}
