using GALRARIX.CommonComponents.PlateUtility;

namespace SoftMaxPro.ViewController
{
    /// <summary>Handles the arrival of read data.</summary>
    public delegate void DataReadyEventHandler(int dataSetIndex, RowColumnBase[] rowColumns, int StartWavelength, int NumberOfWavelengths, bool dataLost);
}
