using BelleRo.Utilities.BaseTypes;
using System;
using System.Collections.Generic;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// Provides access to static objects that can be used globally by parameter
    /// system components.
    /// </summary>
    public static class ComponentManager
    {
        /// <summary>
        /// Starts as a reporter that ignores everything, so components can report exceptions before
        /// Initialize is called or after Shutdown without a null check.
        /// </summary>
        private static IExceptionReporter s_reporter = new DummyReporter();
        /// <summary>
        /// The global exception reporter instance used by parameter
        /// system components.
        /// </summary>
        public static IExceptionReporter ExceptionReporter
        {
            get { return s_reporter; }
            private set { s_reporter = value; }
        }

        /// <summary>
        /// Initializes the parameter system with the specified exception reporter.
        /// </summary>
        /// <param name="reporter">Exception reporter to use for initialization.</param>
        public static void Initialize(IExceptionReporter reporter)
        {
            // The reporter is stored as given; passing null leaves every later HandleException
            // call through ExceptionReporter throwing a NullReferenceException.
            ExceptionReporter = reporter;
        }

        /// <summary>
        /// Performs a shutdown of the parameter system and resets it back to its original
        /// state.
        /// </summary>
        public static void Shutdown()
        {
            // Restores the do-nothing reporter rather than null, so reporting keeps working after
            // shutdown.
            ExceptionReporter = new DummyReporter();
        }
    }

    // dummy reporter, that does nothing
    class DummyReporter : IExceptionReporter
    {
        #region Fields

        /// <summary>
        /// Always empty: SetHandlingOptions and ResetSettings never change it, so Settings reports
        /// no options.
        /// </summary>
        private readonly Dictionary<ExceptionStatus, ExceptionHandlingOptions> _settings = 
            new Dictionary<ExceptionStatus, ExceptionHandlingOptions>();
        #endregion

        #region Structors

        public DummyReporter()
        {
        }

        #endregion

        #region Methods

        public void ResetSettings()
        {
        }

        #endregion

        #region IExceptionReporter Members
        public void HandleException(Exception ex, ExceptionStatus status)
        {
        }

        public void SetHandlingOptions(
            ExceptionStatus status,
            ExceptionHandlingOptions options)
        {
        }

        public Dictionary<ExceptionStatus, ExceptionHandlingOptions> Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Always reads false and ignores any value set.
        /// </summary>
        public Boolean VerboseMode
        {
            get { return false; }

            set
            {
            }
        }
        #endregion
    }
 }
