/*
 * Hands out one FTDI USB firmware connection shared by every instance of this factory. The first
 * GetInstance call creates it under a lock with that factory's logger; every later call returns
 * the same object, and the loggers of later factories are not used for it.
 */
using System;
using GALRARIX.Hw.Communication.Fw.Interfaces;
using GALRARIX.Hw.Communication.FtdiUsbTransport;
using GALRARIX.Hw.Communication.PellalinFwProtocol;
using GALRARIX.CommonComponents.Logging;

namespace Hw.Communication.MiniMax
{
    public sealed class MiniMaxFwConnectionFactory
    {
        private static readonly Object SyncRoot = new Object();
        private static volatile IFwConnection _instance;

        private readonly ISoftwareLog _logger;

        public MiniMaxFwConnectionFactory(ISoftwareLog logger)
        {
            if (logger == null) throw new ArgumentNullException("logger");
            _logger = logger;
        }

        public IFwConnection GetInstance()
        {
            // Double-checked: the unlocked read skips the lock once created, and the locked
            // recheck stops two threads from both constructing.
            if (_instance != null) return _instance;

            lock (SyncRoot)
            {
                if (_instance != null) return _instance;
                _instance = new FwConnection(new FtdiUsbPortConnection(_logger), _logger);
            }
            return _instance;
        }
    }
}
