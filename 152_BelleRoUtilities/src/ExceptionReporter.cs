namespace BelleRo.Utilities
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Reflection;

	using BelleRo.Utilities.BaseTypes;
	using BelleRo.StatusOutput;

	/// <summary>
	///  The approved reporter
	///  is used for handling all exceptions by Utilities team. Key features
	/// 
	///  <list type="bullet">
	///  <item>
	///  <description>The approved reporter is implemented as singleton pattern. Reference:
	///  <see cref="Singleton{T}"/>.
	///  </description>
	///  </item>
	///  <item>
	///  <description>In the approved reporter, an exception handling option is predefined for
	///  each kind of exception.
	///  </description>
	///  </item>
	///  <item>
	///  <description>During compile time, there is no limit on the number of exception cases.
	///  You can always add or remove exception handling options for all or specific
	///  exceptions.
	///  </description>
	///  </item>
	///  <item>
	///  <description>During run time, you can always change the exception handling option for
	///  all or specific exceptions. It is not recommended, however, to make change
	///  in a single
	///  thread unless you are certain that change is approved and there is no side
	///  effect.
	///  </description>
	///  </item>
	///  </list>
	/// </summary>
	public class ExceptionReporter : IExceptionReporter
	{
		#region Fields

		/// <summary>
		/// This dictionary stores exception status and exception handling options.
		/// </summary>
		private static Dictionary<ExceptionStatus, ExceptionHandlingOptions> s_settingDictionary;

		/// <summary>
		/// Flag variable to indicate that the class is initialized with default settings.
		/// </summary>
		private static bool s_isInitialized;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets ExceptionReporter singleton.
		/// </summary>
		public static ExceptionReporter Reporter
		{
			get
			{
				return Singleton<ExceptionReporter>.UniqueInstance;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether verbose mode is enabled.
		/// If verbose output is desired, true should be set.
		/// </summary>
		public bool VerboseMode { get; set; }

		#endregion Properties

		/// <summary>
		/// Resets all settings to their default values.
		/// </summary>
		public void ResetSettings()
		{
			// Created lazily so the first call to any public member can build the table without a
			// constructor.
			if (s_settingDictionary == null)
			{
				s_settingDictionary = new Dictionary<ExceptionStatus, ExceptionHandlingOptions>();
			}

			// default for unknown exception is to log it as an error
			s_settingDictionary[ExceptionStatus.UnknownException] =
				ExceptionHandlingOptions.LogErrorWhenThrown;

			// default for General exception is to write to the log file
			s_settingDictionary[ExceptionStatus.GeneralException] =
						   ExceptionHandlingOptions.ConsolidatedLog;

			// default for input parameter is to write to the log file
			s_settingDictionary[ExceptionStatus.InputParameter] =
				  ExceptionHandlingOptions.ConsolidatedLog;

			// default for workflow process is to write to the log file
			s_settingDictionary[ExceptionStatus.WorkflowProcess] =
				ExceptionHandlingOptions.ConsolidatedLog;

			// default for severe failure is to write to the log file
			s_settingDictionary[ExceptionStatus.SevereFailure] =
			   ExceptionHandlingOptions.ConsolidatedLog;

			// Verbose mode is switched back on by every reset, overriding any value set earlier.
			VerboseMode = true;
			s_isInitialized = true;
		}

		/// <summary>
		/// Handles an exception reported without a status as one of unknown status.
		/// </summary>
		/// <param name="ex">The exception to handle</param>
		public void HandleException(Exception ex)
		{
			this.HandleException(ex, ExceptionStatus.UnknownException);
		}

		/// <summary>
		/// Handles specified exception according to exception handling options.	
		/// </summary>
		/// <param name="ex">The exception to handle</param>
		/// <param name="status">The exception status.</param>
		public void HandleException(Exception ex, ExceptionStatus status)
		{
			// Any call may be the first one, so the defaults are applied before the dictionary is
			// read.
			if (!s_isInitialized)
			{
				ResetSettings();
			}

			// ResetSettings fills only five statuses; any other status without an entry of its own
			// is handled as an unknown exception.
			ExceptionHandlingOptions exceptionHandlingOption;
			if (!s_settingDictionary.TryGetValue(status, out exceptionHandlingOption))
			{
				exceptionHandlingOption = s_settingDictionary[ExceptionStatus.UnknownException];
			}

			if (ex == null)
			{
				// no exception reported
				StackTrace trace = new StackTrace();
				// Frame 1 is the caller of HandleException, so the log entry is attributed to the
				// calling type.
				StackFrame frame = trace.GetFrame(1);
				MethodBase curMethod = frame.GetMethod();

				// Unlike the branch below, this does not guard against a null DeclaringType.
				IStatusLog statusLog = StatusOutputManager.GetLoggerByType(curMethod.DeclaringType);
				statusLog.ErrorFormat("Exception Reporter was called with exception = null. Stack trace:{0}", trace);
			}
			else
			{
				// only log the exception if one of the logging bits is set
				if ((exceptionHandlingOption
					& (ExceptionHandlingOptions.LogErrorWhenThrown | ExceptionHandlingOptions.ConsolidatedLog)) != 0)
				{
					StackTrace trace = new StackTrace();
					StackFrame frame = trace.GetFrame(1);
					MethodBase curMethod = frame.GetMethod();
					Type type = curMethod.DeclaringType;

					IStatusLog logger;

					// DeclaringType can be null for a method with no declaring type, such as a
					// global or dynamic one.
					if (type == null)
					{
						logger = StatusOutputManager.GetLoggerByName("Unknown type");
					}
					else
					{
						logger = StatusOutputManager.GetLoggerByType(curMethod.DeclaringType);
					}

					// LogErrorWhenThrown wins when both bits are set; ConsolidatedLog alone goes
					// to the debug level only.
					if ((exceptionHandlingOption
						& ExceptionHandlingOptions.LogErrorWhenThrown) != 0)
					{
						logger.ErrorFormat(
							"An exception of type {0} occurred:\n{1}",
							ex.GetType().ToString(),
							this._ExceptionToString(ex));
					}
					else
					{
						//// Silently put it into the debug log
						logger.DebugFormat(
							"An exception of type {0} that is part of the workflow occurred:\n{1}",
							ex.GetType().ToString(),
							this._ExceptionToString(ex));
					}
				}
			}
		}

		/// <summary>
		/// This function returns exception message and corresponding trace.
		/// </summary>
		/// <param name="ex">The exception to print</param>
		/// <returns>The exception message with all details for verbose output, simple
		/// output when disabled.</returns>
		private string _ExceptionToString(Exception ex)
		{
			string exceptionInfo;

			if (this.VerboseMode)
			{
				// Recurses down the inner-exception chain, so a chain of n exceptions yields n
				// message and stack-trace blocks.
				exceptionInfo = ex.Message + "\nStack trace:\n" + ex.StackTrace;

				// include inner exceptions recursively
				if (ex.InnerException != null)
				{
					exceptionInfo += "\nInner Exception:\n" + this._ExceptionToString(ex.InnerException);
				}
			}
			else
			{
				// non-verbose mode
				exceptionInfo = ex.ToString();
			}

			return exceptionInfo;
		}

		/// <summary>
		/// Sets the specified exception options for the specified exception status.
		/// </summary>
		/// <param name="status">The exception status</param>
		/// <param name="options">The exception options</param>
		public void SetHandlingOptions(
							  ExceptionStatus status,
							  ExceptionHandlingOptions options)
		{
			if (!s_isInitialized)
			{
				ResetSettings();
			}

			// Overwrites any existing option for the status, including the defaults.
			s_settingDictionary[status] = options;
		}

		/// <summary>
		/// Gets a copy of the current 'Status->Handling Options'
		/// exception settings dictionary.
		/// </summary>
		public Dictionary<ExceptionStatus, ExceptionHandlingOptions> Settings
		{
			get
			{
				if (!s_isInitialized)
				{
					ResetSettings();
				}

				// Returns a copy so callers cannot change the shared static table; later settings
				// changes do not show up in it.
				return new Dictionary<ExceptionStatus, ExceptionHandlingOptions>(s_settingDictionary);
			}

		}
	}
}
