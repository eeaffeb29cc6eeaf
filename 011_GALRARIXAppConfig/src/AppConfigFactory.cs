/*
 * Keeps one process-wide factory that wraps a single AppConfig. InitializeAppConfigFactory builds
 * and stores a new one under a write lock and must be called first, since GetAppConfigFactory
 * throws until it has been. Calling initialize again replaces the stored factory, while callers
 * that already hold the old one keep it.
 */
using System;
using System.Threading;
using GALRARIX.AppConfigInterface;

namespace GALRARIX.AppConfig
{
    public class AppConfigFactory : IAppConfigFactory
    {
        /// <summary>
        /// Guards the static _appConfigFactory field shared by the two static methods.
        /// </summary>
        private static readonly ReaderWriterLockSlim ReaderWriterLock = new ReaderWriterLockSlim();
        private static IAppConfigFactory _appConfigFactory;

        private readonly GALRARIX.AppConfig.AppConfig _appConfig;

        private AppConfigFactory(GALRARIX.AppConfig.AppConfig appConfig)
        {
            _appConfig = appConfig;
        }

        /// <summary>
        /// All four getters return the same AppConfig object, each typed as a different interface.
        /// </summary>
        public IApplicationVersion GetApplicationVersion()
        {
            return _appConfig;
        }

        public IApplicationDirectory GetApplicationDirectory()
        {
            return _appConfig;
        }

        public IReaderPluginsRegistry GetReaderPluginsRegistry()
        {
            return _appConfig;
        }

        public IApplicationNamedPipes GetApplicationNamedPipes()
        {
            return _appConfig;
        }


        public static IAppConfigFactory InitializeAppConfigFactory(string productVersionString,
                                                                   string applicationName,
                                                                   string abbreviatedApplicationName)
        {
            // If the AppConfig constructor throws, the field keeps its previous value and the
            // finally block still releases the lock.
            ReaderWriterLock.EnterWriteLock();
            try
            {
                _appConfigFactory = new AppConfigFactory(new GALRARIX.AppConfig.AppConfig(productVersionString,
                                                                  applicationName,
                                                                  abbreviatedApplicationName)
                    );
                return _appConfigFactory;
            }
            finally
            {
                ReaderWriterLock.ExitWriteLock();
            }
        }

        public static IAppConfigFactory GetAppConfigFactory()
        {
            // The null check is made before the read lock is taken.
            if (_appConfigFactory == null)
            {
                throw new InvalidOperationException("Attempt to get AppConfigFactory before it was initialized");
            }
            ReaderWriterLock.EnterReadLock();
            try
            {
                return _appConfigFactory;
            }
            finally
            {
                ReaderWriterLock.ExitReadLock();
            }
        }
    }
}
