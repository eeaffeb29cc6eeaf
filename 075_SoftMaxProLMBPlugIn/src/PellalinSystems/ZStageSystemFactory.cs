/*
 * On every call, first points the data-directory finder at the application data folder. A
 * simulated request gets a fresh ZStageSystemSimulated each time, while real requests share one
 * PellalinSystem created lazily with double-checked locking on a volatile field.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
     /// <summary>
    /// This provides a <c>IZStageSystem</c> based on the simulated flag.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class ZStageSystemFactory
    {
        private static volatile PellalinSystem _instance;
        private static readonly object SyncRoot = new Object();

        public static IZStageSystem GetPellalinSystem(bool simulated)
        {
            ProgramData.SmmDirectoryFinder.InitializeWithApplicationDataFolder(SoftMaxPro.Constants.SMPConstants.ApplicationDirectory.ApplicationDataFolder);

            if (simulated)
            {
                return new ZStageSystemSimulated();
            }
            if (_instance == null)
            {
                lock (SyncRoot)
                {
                    // The second check inside the lock stops two threads that both saw null from
                    // creating two instances.
                    if (_instance == null)
                        _instance = new PellalinSystem();
                }
            }
            return _instance;
        }
    }
}
