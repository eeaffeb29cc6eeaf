using System;
using System.Collections.Generic;
using BelleRo.Utilities.BaseTypes;

namespace SoftMaxPro.LMBPlugIn.SettingsUI
{
	/// <summary>
	/// provides a very simple reporter
	/// </summary>
	public class Reporter : IExceptionReporter
	{
		#region IExceptionReporter Members

		/// <summary>
		/// provides a No-Op implementation of ResetSettings
		/// </summary>
		public void ResetSettings()
		{
			// do nothing
		}

		/// <summary>
		/// provides a No-Op implementation of HandleException
		/// </summary>
		/// <param name="ex"></param>
		/// <param name="status"></param>
		public void HandleException(Exception ex, ExceptionStatus status)
		{
			// do nothing
		}

		/// <summary>
		/// provides a No-Op implementation of SetHandlingOptions
		/// </summary>
		public void SetHandlingOptions( ExceptionStatus status, ExceptionHandlingOptions options )
		{
		}

		/// <summary>
		/// provides null implementation of VerboseMode
		/// </summary>
		public bool VerboseMode
		{
			//do nothing
			get;
			// An auto property, so a value set here is kept and read back, although nothing else
			// here reads it.
			set;
		}

		/// <summary>
		/// provides null implmentation of Settings
		/// </summary>
		public Dictionary<ExceptionStatus, ExceptionHandlingOptions> Settings
		{
			//do nothing
			get { return new Dictionary<ExceptionStatus, ExceptionHandlingOptions>(); }
		}

		#endregion
	}
}
