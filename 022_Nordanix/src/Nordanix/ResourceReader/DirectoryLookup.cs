namespace Nordanix.ResourceReader
{
	using System;
	using System.IO;

	/// <summary>
	/// The folders the framework reads its settings, templates, skins, filters, firmware and help
	/// from. Every folder is returned with a trailing separator, so a file name can be appended
	/// directly.
	/// </summary>
	public static class DirectoryLookup
	{
		private static string _filtersDir;
		private static string _firmwareDir;

		/// <summary>
		/// Versioned subfolder of the common application data folder; the host sets it at start.
		/// </summary>
		public static string VersionSubFolder { get; set; } = string.Empty;

		/// <summary>
		/// Folder of the running application.
		/// </summary>
		public static string GetBaseDir
		{
			get { return WithSeparator(AppDomain.CurrentDomain.BaseDirectory); }
		}

		/// <summary>
		/// Settings folder shared by all users: the common application data folder plus
		/// VersionSubFolder.
		/// </summary>
		public static string GetAllUsersBaseDir
		{
			get { return WithSeparator(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), VersionSubFolder)); }
		}

		public static string GetTemplateDir
		{
			get { return GetAllUsersBaseDir + "Templates" + Path.DirectorySeparatorChar; }
		}

		public static string GetSkinsDir
		{
			get { return GetAllUsersBaseDir + "Skins" + Path.DirectorySeparatorChar; }
		}

		public static string GetHelpDir
		{
			get { return GetBaseDir + "Help" + Path.DirectorySeparatorChar; }
		}

		/// <summary>
		/// Filter definitions folder; setting it remembers the folder the user last picked.
		/// </summary>
		public static string GetFiltersDir
		{
			get { return _filtersDir ?? GetAllUsersBaseDir + "Filters" + Path.DirectorySeparatorChar; }
			set { _filtersDir = WithSeparator(value); }
		}

		/// <summary>
		/// Firmware files folder; setting it remembers the folder the user last picked.
		/// </summary>
		public static string GetFirmwareDir
		{
			get { return _firmwareDir ?? GetAllUsersBaseDir + "Firmware" + Path.DirectorySeparatorChar; }
			set { _firmwareDir = WithSeparator(value); }
		}

		/// <summary>
		/// Raw data file used in simulated mode, e.g. "SimulatedFileAbsorbance" gives
		/// "...\SimulatedFileAbsorbance.asc" in the all users folder.
		/// </summary>
		public static string GetSimulationFile(string name)
		{
			return GetAllUsersBaseDir + name + ".asc";
		}

		private static string WithSeparator(string dir)
		{
			return dir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? dir : dir + Path.DirectorySeparatorChar;
		}
	}
}
