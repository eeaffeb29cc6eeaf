/*
 * Polls the logged-on tokens on a timer, asking each token for its entitlement. StartPolling
 * records the logon services and replaces any existing timer, while StopPolling and Dispose clear
 * the flag and dispose the timer. Every tick takes the same lock as start and stop, so ticks never
 * overlap each other or those calls.
 */
namespace GALRARIX.Licensing.Hasp.Logon
{
    using System;
    using System.Threading;

    using GALRARIX.CommonComponents.Logging;
    using GALRARIX.Licensing.Hasp.Utilities;

    internal class ThreadingTimerStatusPoller : IStatusPoller, IDisposable
    {
        private Timer _timer;
        private bool _polling;
        private readonly ISoftwareLog _logger;
        private ILicensingLogonServices _logonServices;
        private readonly object _key;

        public ThreadingTimerStatusPoller(ISoftwareLog logger)
        {
            _logger = logger ?? new NullLogger();
            _key = new object();
        }

        public void StartPolling(int frequencyMs, ILicensingLogonServices logonServices)
        {
            lock (_key)
            {
                _logonServices = logonServices;

                // A frequency of zero or less only records the logon services: no timer is created
                // and _polling keeps its value.
                if (frequencyMs <= 0)
                {
                    return;
                }

                if (_timer != null)
                {
                    _timer.Dispose();
                }

                // A due time of 0 fires the first tick at once. With 30000 ms, later ticks follow
                // at 30 s, 60 s and so on.
                _timer = new Timer(OnInternalTimerTick, null, 0, frequencyMs);
                _polling = true;
            }
        }

        public void StopPolling()
        {
            // This flag is cleared before taking the lock, so a tick already waiting on the lock
            // returns without polling.
            _polling = false;

            lock (_key)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                }

                _timer = null;
            }
        }

        private void OnInternalTimerTick(object state)
        {
            lock (_key)
            {
                if (!_polling)
                {
                    return;
                }

                // poll feature server about whether there has been a lock removal (as we don't get an event)
                try
                {
                    var tokens = _logonServices.GetLoggedOnTokens();
                    foreach (var token in tokens)
                    {
                        var entitlement = token.GetEntitlement();
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and not rethrown, because an unhandled exception on
                    // a timer thread would end the process.
                    _logger.Error("[License] OnInternalTimerTick threw unexpected exception", e);
                }
            }
        }

        public void Dispose()
        {
            StopPolling();
        }
    }
}
