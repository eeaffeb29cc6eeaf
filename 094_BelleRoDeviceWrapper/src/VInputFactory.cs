using System;
using System.IO;
using System.Globalization;
using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;
using static BelleRo.Utilities.ExceptionReporter;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Globals;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.DeviceWrapper
{
    /// <summary>
    /// VInput Wrapper Factory.
    /// </summary>
    public sealed class VInputFactory
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="VInputFactory"/> class from being created.
        /// </summary>
        [CodeCoverageIgnore()]
        private VInputFactory() { }

        /// <summary>
        /// Creates and loads the vinput driver to enable validation input.
        /// </summary>
        /// <param name="configurationFolder">The fully qualified path name to the folder where the wrapper can create a configuration file .</param>
        /// <param name="driverDirectoryName">Name of the driver directory.</param>
        /// <param name="driverName">Name of the driver.</param>
        /// <returns>A wrapped device driver that meet the requirements of the driverFileName.</returns>
        public static VInputWrapper CreateAndLoad(string configurationFolder, string driverDirectoryName, string driverName)
        {
            VInputWrapper returnWrapper;
            string imageDir = AppContext.GetAssemblyExecutableImageDirectoryName();
            // Drivers are looked up under vinput\<driverDirectoryName> inside the executable's
            // folder.
            string vinputDir = Path.Combine(imageDir, string.Format(CultureInfo.InvariantCulture, @"vinput\{0}", driverDirectoryName));
            // The .vin extension is always added, so driverName must be given without an
            // extension.
            string driverFileName = string.Format(CultureInfo.InvariantCulture, @"{0}.vin", driverName);

            // Set the configuration folder.
            string currentDir = Directory.GetCurrentDirectory();
            Module1.SetVInputConfigurationFolder(configurationFolder);
            returnWrapper = new VInputWrapper();
            try
            {
                // The current directory is set to the image folder so that the driver can resolve
                // its dependent libraries while Load runs.
                Directory.SetCurrentDirectory(imageDir);
                returnWrapper.Load(vinputDir, driverFileName);
            }
            catch (DeviceWrapperFailureException dwfe)
            {
                Reporter.HandleException(dwfe, ExceptionStatus.Error);
                // The partly built wrapper is torn down before the exception is wrapped and thrown
                // again.
                Module1.UnloadVInputWrapper(returnWrapper);
                returnWrapper = null;
                throw new DeviceWrapperFailureException(string.Format(CultureInfo.InvariantCulture, @"VInputFactory failed to load driver: {0}\{1}", vinputDir, driverFileName), dwfe);
            }
            finally
            {
                // The directory is restored on success and on failure alike, including exceptions
                // of other types.
                Directory.SetCurrentDirectory(currentDir);
            }
            return returnWrapper;
        }
    }
}
