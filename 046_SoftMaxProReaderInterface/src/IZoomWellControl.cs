using System;
using System.Collections.Generic;
using GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// A reader's own control that shows selected wells enlarged (a window or a user control).
    /// </summary>
    public interface IZoomWellControl : IDisposable
    {
        bool IsUserControl { get; }
        bool IsWindow { get; }
        IDisposable GetWellControlUI(IZoomWellControlSettings zoomWellControlSettings);
        string GetSerializedSettings { get; }
        string ControlUniqueID { get; }
    }

    /// <summary>
    /// The wells to zoom and the zoom control's saved configuration.
    /// </summary>
    public interface IZoomWellControlSettings
    {
        string Serializedconfiguration { get; }
        IEnumerable<RowColumnBase> WellSelection { get; }
    }

    /// <summary>
    /// A named measurement value that a reader delivers.
    /// </summary>
    public interface IReaderAccessor
    {
        string AccessorName { get; }
        string DisplayName { get; }
        string Unit { get; }
    }

    /// <summary>
    /// A measurement of the settings and whether it is selected.
    /// </summary>
    public interface IReaderAccessorProperties
    {
        IReaderAccessor Accessor { get; }
        bool IsAccessorSelected { get; }
    }

    /// <summary>
    /// Lets a reader follow the renames, moves, copies and deletes of plates and experiments that hold its data.
    /// </summary>
    public interface IReaderDataOperations
    {
        bool IsDataOperationsAllowedDuringRead();
        bool RenamePlateEvent(IPlateInfo source, IPlateInfo destination);
        bool RenameExperimentEvent(IPlateInfo source, IPlateInfo destination);
        bool DeletePlateEvent(IPlateInfo source, bool showDialog);
        bool MovePlateEvent(IPlateInfo source, IPlateInfo destination, bool showDialog);
        bool CopyPlateEvent(IPlateInfo source, IPlateInfo destination, bool showDialog);
        bool DeleteExperimentEvent(IPlateInfo source, bool showProgressDialog);
        bool IsNameValidForDataOperation(string name, out string errorMessage);
    }

    /// <summary>
    /// Data a reader keeps with a plate besides the read values, identified by ID.
    /// </summary>
    public interface IExternalData
    {
        string ID { get; }
        byte[] GetData();
        IExternalData Clone();
    }
}
