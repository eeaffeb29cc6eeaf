/*
 * Gives a table view fixed answers to the measurement-data questions and ignores each request to
 * show a plane, a segmentation or an object.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Controls;
using BelleRo.NX.Logic;
using BelleRo.Utilities.BaseTypes;


namespace Pellalin.NX.ViewModels
{
  internal class TableMeasurementDataController : IMeasurementDataController, IMeasuredObjectDisplay
  {
    //*********************************************************************
    // Constructor:  TableMeasurementDataController
    //*********************************************************************
    public TableMeasurementDataController()
    {
    }

    //*********************************************************************
    // Property:  Measurements
    //*********************************************************************
    [SuppressMessage("Microsoft.Performance",
      "CA1811:AvoidUncalledPrivateCode",
      Justification = "Using in XAML binding.")]
    public MeasurementQueryData Measurements { get; set; }

    #region IMeasurementDataController Members

    /// <summary>
    /// Result data is always reported as available.
    /// </summary>
    public bool IsResultDataAvailable
    {
      get { return true; }
    }

    /// <summary>
    /// Summary data is never reported as available.
    /// </summary>
    public bool IsSummaryDataAvailable
    {
      get { return false; }
    }

    /// <summary>
    /// The results scroll bar is always shown.
    /// </summary>
    public bool IsResultsScrollBarVisible
    {
      get { return true; }
    }
    #endregion

    #region IMeasuredObjectDisplay Members

    /// <summary>
    /// Plane display requests are ignored in this table view.
    /// </summary>
    public void DisplayPlane(PlaneLocation location)
    {
      // no op
    }

    /// <summary>
    /// Segmentation display requests are ignored in this table view.
    /// </summary>
    public void DisplaySegmentation(PlaneLocation location, int objectId)
    {
      // no op
    }

    /// <summary>
    /// Requests to bring an object into view are ignored in this table view.
    /// </summary>
    public void BringObjectIntoView(DataRow dataRow)
    {
      // no op

    }
    #endregion
  }
}
