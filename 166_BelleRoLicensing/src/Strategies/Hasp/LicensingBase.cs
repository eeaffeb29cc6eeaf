using System;
using System.Threading;

using GALRARIX.CommonComponents.Logging;

namespace BelleRo.Licensing.Strategies.Hasp
{
    /// <summary>
    /// Provides support for concrete subclasses implementing the run-time part of licensing
    /// </summary>
    internal abstract class LicensingBase : ILicensingStrategy
    {
        #region Properties

        /// <summary>
        /// Determines whether the licensing subsystem is initialized
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Time to wait in milliseconds between successive attempts to initialize
        /// the license (on failures)
        /// </summary>
        private const int _LicensingCheckDelayMs = 200;

        /// <summary>
        /// Manually reset event initially unset; becomes and remains set when the
        /// licensing subsystem initializes
        /// </summary>
        /// <remarks>Note that a named event object (i.e. an IPC event object 
        /// identified by "_KeyExistsEventID") is used rather than a "normal" event 
        /// object because the current design of license subsystem does not
        /// provide the necessary threading framework to allow for a normal unnamed
        /// event to be initialized in the singleton this class represents.  License
        /// initialization can occur concurrently on multiple threads and can occur 
        /// in code executing on a thread created externally (i.e. part of an 
        /// external API), outside the control of this code.</remarks>
        private const string _KeyExistsEventID = "{932D84EB-FD45-4e18-BA5B-D9A8EDE57234}";
        /// <summary>
        /// Shared by all instances and kept open for the life of the process, so the named event
        /// persists while this process runs.
        /// </summary>
        private static EventWaitHandle s_keyExistsEvent = null;

        #endregion

        #region Methods

        #region ILicensing

        /// <summary>
        /// Initializes the licensing subsystem, retrying a limited number of times on failure
        /// </summary>
        /// <remarks> Typically used by derived singleton classes</remarks>
        public void Initialize()
        {
            Exception exception = null;
            // Makes three attempts. A 200 ms pause follows every failure, including the last, so a
            // missing key costs about 600 ms before the exception is thrown.
            for (int retries = 0; retries < 3 ; retries++)
            {
                exception = _AttemptToInitialize();
                if (exception == null)
                {
                    // The flag is set before the system-wide event is signalled, so the flag is
                    // already true whenever the event is set.
                    IsInitialized = true;
                    _ConfigureKeyExistsEventObject();
                    return;
                }
                Thread.Sleep(_LicensingCheckDelayMs);
            }

            // Only the exception from the last attempt is thrown; those from earlier attempts are
            // discarded.
            throw exception;
        }

        /// <summary>
        /// Turns a failed attempt into a return value, so the retry loop can decide whether to wait
        /// and retry.
        /// </summary>
        private Exception _AttemptToInitialize()
        {
            try
            {
                ConcreteInitialize();
                return null;
            }
            catch (Exception exception)
            {
                return exception;
            }
        }

        /// <summary>
        /// Shuts down the licensing subsystem
        /// </summary>
        /// <remarks> Typically used by derived singleton classes</remarks>
        public void Shutdown()
        {
            // Calling Shutdown twice, or before Initialize, throws instead of releasing resources
            // that were never allocated.
            if (false == IsInitialized)
            {
                throw new LicensingException("Licensing.Shutdown called for uninitialized Licensing subsystem");
            }
            // The flag is cleared first, so a failure inside ConcreteShutdown still leaves the
            // subsystem reported as uninitialized.
            IsInitialized = false;
            ConcreteShutdown();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finishes initialization of the event object to indicate that the key is now
        /// present.  Has no effect if the object has already been initialized.
        /// </summary>
        static private void _ConfigureKeyExistsEventObject()
        {
            //Only need to configure the event object once...
            if (null == s_keyExistsEvent)
            {
                // The event is named, so this call opens it if another process or thread already
                // created it, and creates it unset otherwise. Once set, it stays set because it is
                // manual-reset.
                s_keyExistsEvent = new EventWaitHandle(false, EventResetMode.ManualReset, _KeyExistsEventID);
                // A zero timeout only tests whether the event is signalled and never blocks.
                if (false == s_keyExistsEvent.WaitOne(0))
                {
                    s_keyExistsEvent.Set();
                }
            }
        }

        /// <summary>
        /// Provides a concrete subclass-specific implementation of resource 
        /// allocation needed to perform licensing
        /// </summary>
        /// <remarks>
        /// Will throw a "LicensingException" if the subsystem cannot be initialized
        /// Typically the derived Singleton class' native implementation should call this 
        /// native implementation from its public "Initialize" method.</remarks>
        abstract protected void ConcreteInitialize();

        /// <summary>
        /// Provides a concrete subclass-specific implementation of resource 
        /// de-allocation needed to perform the handling of insertion/removal events
        /// </summary>
        /// <remarks>Typically the derived Singleton class' native implementation should
        /// call its base class' (i.e. this classes) "Shutdown" method</remarks>
        abstract protected void ConcreteShutdown();

        #endregion

        #endregion

    }

}
