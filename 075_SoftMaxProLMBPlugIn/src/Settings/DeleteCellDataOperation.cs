/*
 * Gives the host an external operation command that deletes the cell data of the experiment linked
 * to the operation's plate, but only after the user confirms in a Yes/No message box. The host
 * reads the identifier, name and description, then calls Execute. Execute turns the plate info
 * into the factory's experiment info and gets the data management object. It then calls that
 * object's cell-data delete method.
 */
using Pellalin.Analysis.Logic;
using SoftMaxPro.LMBPlugIn.PellalinSystems;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    class DeleteCellDataOperation : IExternalOperationCommand
    {
        /// <summary>
        /// Fixed identifier returned by OperationID; it differs from the image-deletion command's
        /// identifier.
        /// </summary>
        private const string c_operationID = "MiniMax.DeleteCellData";

        #region IExternalOperationCommand Members
        public string OperationID
        {
            get
            {
                return c_operationID;
            }
        }

        public string Name
        {
            get 
            {
                return Properties.Resources.DeleteCellDataOperationName; 
            }
        }

        public string Description
        {
            get 
            {
                return Properties.Resources.DeleteCellDataOperationDescription; 
            }
        }

        public void Execute(IExternalOperationParam operationParams)
        {
            // With no parameter object or plate there is no experiment to look up, so the command
            // returns without doing anything.
            if ((operationParams == null) || (operationParams.PlateInfo == null))
            {
                return;
            }

            // No is the default button, and any answer other than Yes cancels before any data is
            // touched.
            if (System.Windows.MessageBoxResult.Yes != System.Windows.MessageBox.Show(Properties.Resources.DeleteCellResultsText, ApplicationSettingsHelper.GetSmpApplicationName(),
                    System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.No))
            {
                return;
            }

            // The plate info is converted twice before the factory takes it; a null factory result
            // skips the delete.
            IDataManagement dataManagement = ExperimentDataManagementFactory
                .ExperimentDataManagement(operationParams.PlateInfo.ToExperimentInfo().ToExperimentInfo());
            if (null != dataManagement)
            {
                dataManagement.DeleteCellData();
            }
        }
        #endregion
    }
}
