/*
 * Keeps one static directory finder. InitializeWithApplicationDataFolder builds and stores it from
 * an application data folder, and Get returns it but throws until the first initialization. Each
 * later initialization replaces the stored finder.
 */
using System;
using System.Globalization;
using System.IO;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public class SmmDirectoryFinder : ISmmDirectoryFinder
    {
		private static ISmmDirectoryFinder _directoryFinder = null;

		public static ISmmDirectoryFinder Get()
		{
			if (_directoryFinder == null)
			{
				throw new InvalidOperationException("Attempt to use ISmmDirectoryFinder before it was set");
			}
			return _directoryFinder;
		}

        public static ISmmDirectoryFinder InitializeWithApplicationDataFolder(string applicationDataFolder)
        {
            if (string.IsNullOrWhiteSpace(applicationDataFolder))
                throw new ArgumentException("applicationDataFolder");

            var w = new[] { '\\', ' ' };
            applicationDataFolder = applicationDataFolder.TrimEnd(w);

            // Strips a trailing "MiniMax" without regard to case, so passing the parent folder or
            // its MiniMax folder gives the same paths. For example, "C:\Data\MiniMax\ " trims to
            // "C:\Data\MiniMax", then becomes "C:\Data". That yields MiniMaxDirectory
            // "C:\Data\MiniMax", ErrorFileFolder "C:\Data" and CurrentMiniMaxCalDirectory
            // "C:\Data\MiniMax\SMMxxxxx".
            if (applicationDataFolder.EndsWith(@"MiniMax", true, CultureInfo.InvariantCulture))
            {
                var idx = applicationDataFolder.LastIndexOf(@"MiniMax", StringComparison.InvariantCultureIgnoreCase);
                applicationDataFolder = applicationDataFolder.Substring(0, idx);
                applicationDataFolder = applicationDataFolder.TrimEnd(w);
            }

            _directoryFinder = new SmmDirectoryFinder()
            {
                MiniMaxDirectory = Path.Combine(applicationDataFolder, "MiniMax"),
                ErrorFileFolder = applicationDataFolder,
                CurrentMiniMaxCalDirectory = Path.Combine(applicationDataFolder, "MiniMax", "SMMxxxxx"),
            };

            return _directoryFinder;
        }

		private SmmDirectoryFinder()
		{
		}

        public string MiniMaxDirectory { get; private set; }

        public string ErrorFileFolder { get; private set; }

        public string CurrentMiniMaxCalDirectory { get; private set; }
    }
}
