/*
 * Checks a device's internal modules against an update file and updates them behind a modal
 * progress dialog. Generate builds the updater, and the constructor fixes the file path once;
 * NeedsUpdate and RunUpdates both pass that path and the device type to the modules updater.
 */
using Nordanix.Controls;
using Nordanix.ResourceReader;
using Apex.Device.Modules;
using Apex.Extensibility.Interfaces;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Apex.Device
{
	public class DeviceUpdater : IDeviceUpdater
	{
		private string mUpdateFile;

		private IDeviceModulesUpdater mModulesUpdater;

		private V2Config mConfiguration;

		/// <summary>
		/// Returns null instead of throwing when an argument is null or the family value is below
		/// 10.
		/// </summary>
		public static IDeviceUpdater Generate(IDirectCommunication comm, V2Config config, string updateFile)
		{
			if (comm == null || config == null)
			{
				return null;
			}
			if ((int)config.InstrumentIdentity.Family < 10)
			{
				return null;
			}
			return new DeviceUpdater(comm, config, updateFile);
		}

		private DeviceUpdater(IDirectCommunication comm, V2Config config, string updateFile)
		{
			mUpdateFile = updateFile;
			mConfiguration = config;
			mModulesUpdater = DeviceModulesUpdater.Generate(comm, config);
			// A file name not found as given is retried under SystemUpdater in the all-users base
			// directory.
			if (!File.Exists(mUpdateFile))
			{
				mUpdateFile = string.Format(CultureInfo.InvariantCulture, "{0}{1}\\{2}", DirectoryLookup.GetAllUsersBaseDir, "SystemUpdater", updateFile);
			}
		}

		public bool NeedsUpdate
		{
			get
			{
				// A missing file or modules updater reports no update rather than failing.
				if (!File.Exists(mUpdateFile) || mModulesUpdater == null)
				{
					return false;
				}
				return mModulesUpdater.UpdateNeeded((int)mConfiguration.DeviceType, mUpdateFile) > 0;
			}
		}

		public void RunUpdates()
		{
			if (mModulesUpdater == null)
			{
				return;
			}
			BackgroundProgressForm backgroundProgressForm = new BackgroundProgressForm(mModulesUpdater.UpdateAllModules);
			backgroundProgressForm.Argument = new DeviceModuleUpdaterArgs(mUpdateFile, (int)mConfiguration.DeviceType);
			backgroundProgressForm.Text = global::Nordanix.Controls.Properties.Resources.UpdatingInternalModules;
			// Blocks until UpdateAllModules finishes, after which any error is shown.
			backgroundProgressForm.ShowDialog();
			if (backgroundProgressForm.Result.Error != null)
			{
				MessageBox.Show(backgroundProgressForm.Result.Error.Message);
			}
		}
	}
}
