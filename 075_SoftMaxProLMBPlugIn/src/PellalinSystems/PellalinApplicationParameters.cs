using System;
using GALRARIX.ImagingDeviceInterface;
using System.IO;
using System.Reflection;
using SoftMaxPro.Constants;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	class PellalinApplicationParameters : IApplicationParameters
	{
		/// <summary>
		/// The name of the for application. e.g. the c# application name.
		/// </summary>
		/// <returns>A valid application name. e.g. PellalinImageTransfer</returns>
		public virtual string AppName()
		{
			return LMBPlugInSettings.Default.ImageAnalysisAppName;
		}

		/// <summary>
		/// A valid wkdir.
		/// </summary>
		/// <returns>Working directory</returns>
		public virtual String WorkingDirectory()
		{
            // Plain string concatenation, so the configured subpath must start with its own
            // directory separator.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + LMBPlugInSettings.Default.ImageAnalysisAppWorkDir;
		}

		/// <summary>
		/// Application arguements.
		/// </summary>
		/// <returns>appropriate arguments.</returns>
		public virtual string Args()
		{
		    var args = "-notray -acquisitionplugin Plugins\\ImageAcquisitionCameraPlugIn\\";
		    return args + $" -applicationDataFolder \"{SMPConstants.GetSmpApplicationDataFolder()}\"";
		}

		/// <summary>
		/// The Path of the Pellalin application.
		/// </summary>
		/// <returns>A valid application path.</returns>
		public virtual string AppPath()
		{			
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + LMBPlugInSettings.Default.ImageAnalysisAppRelativePath;
		}

		/// <summary>
		/// Number of times to attempt a startup.
		/// </summary>
		/// <returns>Positive Integer</returns>
		public int TimesToTryStartApplication()
		{
			return LMBPlugInSettings.Default.ImagingSystemConnectionRetry;
		}

		/// <summary>
		/// Is Close on Disconnect.
		/// </summary>
		public bool IsCloseOnDisconnect()
		{
			return LMBPlugInSettings.Default.PellalinAppCloseOnDisconnect;
		}

		public bool IsSameAs(IApplicationParameters applicationParameters)
		{
			return Equals(applicationParameters);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PellalinApplicationParameters);
		}

		public bool Equals(PellalinApplicationParameters otherApplicationParameters)
		{
			if (otherApplicationParameters == null) return false;
			if (ReferenceEquals(this, otherApplicationParameters)) return true;

			// Equality is by value across every setting, so two separately created instances with
			// the same settings count as the same application.
			return AppName().Equals(otherApplicationParameters.AppName()) && WorkingDirectory().Equals(otherApplicationParameters.WorkingDirectory()) && AppPath().Equals(otherApplicationParameters.AppPath()) && Args().Equals(otherApplicationParameters.Args()) && TimesToTryStartApplication().Equals(otherApplicationParameters.TimesToTryStartApplication()) && IsCloseOnDisconnect().Equals(otherApplicationParameters.IsCloseOnDisconnect());
		}

		public override int GetHashCode()
		{
			// The hashes are combined with &, so equal objects still get equal hashes, which is
			// all the contract requires.
			return AppName().GetHashCode() & WorkingDirectory().GetHashCode() & AppPath().GetHashCode() & Args().GetHashCode() & IsCloseOnDisconnect().GetHashCode() & TimesToTryStartApplication().GetHashCode();
		}
	}
}
