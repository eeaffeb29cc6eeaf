using SoftMaxPro.ReaderInterface.ExternalDataSupport;

using SoftMaxPro.ViewController;

namespace SoftMaxPro.ViewController.ExternalDataSupport
{
    using System.Linq;
    using SoftMaxPro.ReaderInterface;

    /// <summary>
    /// Finds the display-options plugin for a data source's external data and reads or stores that
    /// plugin's parameters on the data source.
    /// </summary>
    public class DisplayOptionsOperationUtility : IDisplayOptionsOperationUtility
    {
        private readonly IPluginManagerUtility mPluginManagerUtility;


        public static IDisplayOptionsOperationUtility Generate(IPluginManagerUtility pluginManagerUtility )
        {
            return new DisplayOptionsOperationUtility(pluginManagerUtility);
        }

        private DisplayOptionsOperationUtility(IPluginManagerUtility pluginManagerUtility)
        {
            this.mPluginManagerUtility = pluginManagerUtility;
        }

        /// <summary>
        /// This method is intended to get Parameters for DisplayOptions. DisplayOptions maybe customed for each plugin.
        /// Retrieve DisplayOptions instance that maybe kept in IExternalDataSource.
        /// If IExternalDataSource doesn't contain ExternalData, get DisplayOptions by DefaultId of IExternalDataSource
        /// if DisplayOptions instance is found, call IExternalDataSource to get corresponding Parameters of current operation.
        /// Let client consume the Parameters in order to create DisplayOptions
        /// </summary>
        /// <returns>If success return parameters of DisplayOptions</returns>
        public string GetParametersForDisplayOptions(global::SoftMaxPro.ReaderInterface.ExternalDataSupport.IExternalDataSource externalDataSource)
        {
            if (externalDataSource == null)
                return string.Empty;

            var externalData = externalDataSource.GetExternalData();
            if (externalData == null && string.IsNullOrEmpty(externalDataSource.DefaultExternalDataId))
            {
                return string.Empty;
            }

            // The ID of the current external data takes priority. The source's default ID is used
            // only when no external data is present.
            var externalDataId = (externalData == null) ? externalDataSource.DefaultExternalDataId : externalData.ID;
            // Only the first plugin registered for this ID is used. If there is none, the result
            // is an empty string.
            var displayOptionsOperation = this.mPluginManagerUtility.GetFirstPlugin<IDisplayOptionsContorolOperation>(externalDataId);

            return displayOptionsOperation == null ? string.Empty
                : externalDataSource.GetParametersForExternalOperation(displayOptionsOperation.OperationInfo.OperationID);
        }

        /// <summary>
        /// This method is intended to handle DisplayOptions operation, inlcuding show DisplayOptions and Apply Parameters for display results.
        /// First of all, show DisplayOptions window: retrieve DisplayOptions instance that maybe kept in IExternalDataSource.
        /// If IExternalDataSource doesn't contain ExternalData, get DisplayOptions by DefaultId of IExternalDataSource
        /// if DisplayOptions instance is found, call IExternalDataSource to get corresponding Parameters of current operation. Let DisplayOptions do its work.
        /// Afterwards retrieve DisplayOptions serializedConfig, keep it in IExternalDataSource by calling SetParametersForExternalOperation.
        /// </summary>
        /// <param name="externalDataSource">External Data Source</param>
        /// <param name="plateInfo">Pate Info AU</param>
        public bool ShowDisplayOptionsAndApplyParametersToDataSource(IExternalDataSource externalDataSource, IPlateInfo plateInfo)
        {
            // Returns false without showing anything when there is no source, no usable ID or no
            // plugin. It returns true once the plugin has run and its configuration has been
            // stored.
            if (externalDataSource == null)
                return false;

            // try to get external data in IExternalDataSource transferred by reader, or get  external data by DefaultId of IExternalDataSource that passed from reader.
            var exterrnalData = externalDataSource.GetExternalData();
            if (exterrnalData == null && string.IsNullOrEmpty(externalDataSource.DefaultExternalDataId))
            {
                return false;
            }

            var externalDataId = (exterrnalData == null) ? externalDataSource.DefaultExternalDataId : exterrnalData.ID;
            var displayOptionsOperation = this.mPluginManagerUtility.GetFirstPlugin<IDisplayOptionsContorolOperation>(externalDataId);
            if (displayOptionsOperation == null)
                return false;

            var parameters = externalDataSource.GetParametersForExternalOperation(displayOptionsOperation.OperationInfo.OperationID);

            // When only the default ID was found, the external data passed to the plugin is null.
            displayOptionsOperation.Execute(global::SoftMaxPro.ViewController.ExternalDataSupport.ExternalDataControlOperationsParamFactory.Generate(externalDataSource.ExternalDataControl, exterrnalData, plateInfo, parameters));

            // Save our result to IExternalDataSource, so extender carries it on.
            externalDataSource.SetParametersForExternalOperation(displayOptionsOperation.OperationInfo.OperationID, displayOptionsOperation.SerializedConfig);

            return true;
        }
    }
}
