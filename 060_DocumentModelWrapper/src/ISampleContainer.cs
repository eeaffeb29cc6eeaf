using SoftMaxProGrid;
using SoftMaxProGrid.Calculations;

namespace DocumentModelWrapper
{
    /// <summary>
    /// Contract for a plate or other container of wells; members return raw native pointers, so the
    /// interface and its implementers need an unsafe context.
    /// </summary>
    public unsafe interface ISampleContainer
    {
        /// <summary>
        /// Returns a pointer into native sample model memory, not a managed copy.
        /// </summary>
        SampleModel.CSampleContainerSection* GetSampleContainerSection();
        /// <summary>
        /// Gets an array of Blank Locations
        /// </summary>
        WellLocation[] GetBlankLocations();
        /// <summary>
        /// Clears all Blank flags on the plate.
        /// </summary>
        void ClearBlanks();
        /// <summary>
        /// This method marks a single location or a range of locations as Blank. If both first row and column and
        /// last row and column are specified, a range of locations is marked.
        /// </summary>
        void SetBlank(ushort firstRowIndex, ushort firstColIndex, ushort lastRowIndex, ushort lastColIndex);
        /// <summary>
        /// Marks only the one well at the given row and column.
        /// </summary>
        void SetBlank(ushort rowIndex, ushort colIndex);
        /// <summary>
        /// This method returns the average value over all blanked locations for a single kinetic interval and spectral
        /// channel.
        /// </summary>
        Measurement GetPlateBlankAverageMeasurement(ushort kineticIndex, ushort spectralIndex);
        /// <summary>
        /// Refreshes the measurement for one index only.
        /// </summary>
        void MeasurementUpdate(int index);
        /// <summary>
        /// Refreshes measurements without restricting them to a single index.
        /// </summary>
        void MeasurementUpdate();
        /// <summary>
        /// Returns one well's reading for one kinetic interval and one spectral channel.
        /// </summary>
        Measurement GetMeasurement(ushort rowIndex, ushort colIndex, ushort kineticIndex,
            ushort spectralIndex);
    }
}
