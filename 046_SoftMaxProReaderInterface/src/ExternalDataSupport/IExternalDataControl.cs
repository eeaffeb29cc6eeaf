using System.Collections.Generic;
using System.Windows;
using GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.ReaderInterface.ExternalDataSupport
{
    /// <summary>
    /// A plug-in ("SoftMaxPro.ExternalGridWellViewControl") that hands out the control showing a
    /// plate's external data.
    /// </summary>
    public interface IExternalDataControls
    {
        IExternalDataControl GetExternalWellContol();
    }

    /// <summary>
    /// The control that shows a plate's external data (e.g. a membrane image) and keeps its display
    /// settings.
    /// </summary>
    public interface IExternalDataControl
    {
        string ControlUniqueID { get; }
        string SerializedSettings { get; set; }
        bool IsDirty { get; set; }
        UIElement GetControlUI();
        UIElement GetControlHeaderUI();
        void UpdateData(IExternalDataControlParam data);
        void DisplayData(IExternalDataControlParam data);
    }

    /// <summary>
    /// What an external data control shows: the data source, the plate and the wells.
    /// </summary>
    public interface IExternalDataControlParam
    {
        IPlateInfo PlateInfo { get; }
        IExternalDataSource GetExternalDataSource();
        IEnumerable<RowColumnBase> GetWells();
    }

    /// <summary>
    /// A plate section that holds external data, its control and the saved parameters of its
    /// operations.
    /// </summary>
    public interface IExternalDataSource
    {
        string DefaultExternalDataId { get; }
        IExternalDataControl ExternalDataControl { get; }
        bool IsAcquiringData { get; }
        IExternalData GetExternalData();
        string GetParametersForExternalOperation(string operationId);
        void SetParametersForExternalOperation(string operationId, string operationParameters);
    }
}
