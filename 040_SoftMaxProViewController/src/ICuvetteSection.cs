using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Constants;
using DocumentModelWrapper;
using Measurement = DocumentModelWrapper.Measurement;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// This interface represents an abstraction for Experimental "Cuvette grid" Section containing CuvetteViewModels collection which are used for Kinetic or Spectra reads.
    /// </summary>
    internal interface ICuvetteSection : IExperimentsChildSection, ISection, ISectionPublic, IAuditableSection, IReaderDataSectionInfo
    {
        /// <summary>
        /// Returns reduced data as display text for the given row and column of the section's grid.
        /// </summary>
        string GetReducedData(ushort rowIndex, ushort columnIndex);
        /// <summary>
        /// Collection of CuvetteViewModels containing cuvette data for further manipulation.
        /// </summary>
        new ObservableCollection<CuvetteViewModel> CuvetteSet { get; }

        /// <summary>Gets the index of Selected Cuvette</summary>
        Collection<int> SelectedCuvetteIndices { get; }

        /// <summary>
        /// Gets a value indicating whether the cuvette set section has ref data or not.
        /// </summary>
        bool CuvetteSetHasRef { get; }

        /// <summary>
        /// This method gets Last read count from CuvetteViewModel object
        /// </summary>
        /// <param name="cuvetteViewModel">Cuvette view model.</param>
        /// <returns>Last read count</returns>
        int GetLastReadCount(CuvetteViewModel cuvetteViewModel);
        /// <summary>
        /// Gives the time of one measurement, addressed by cuvette, then kinetic point, then
        /// spectral point.
        /// </summary>
        double GetMeasurementTime(ushort cuvetteIndex, ushort kineticIndex, ushort spectralIndex);
        /// <summary>
        /// Gives the temperature for the same three-part address as the time.
        /// </summary>
        float GetMeasurementTemperature(ushort selectedCuvetteIndex, ushort timeIndex, ushort spectralIndex);
        /// <summary>
        /// Raw and reference values use the same address; reference data applies only when
        /// CuvetteSetHasRef is true.
        /// </summary>
        Measurement GetMeasurementRaw(ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex);
        Measurement GetMeasurementRef(ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex);
        /// <summary>Do any of the select cuvette have data?</summary>
        /// <remarks>Meant for deciding if there is data to clear.  Also only valid when not reading.</remarks>
        bool AnySelectedCuvetteHasDataAndNotReading();
        /// <summary>
        /// Reports whether the cuvette at this index holds any data; the paste and clear decisions
        /// rely on it.
        /// </summary>
        bool GetCuvetteHasData(ushort cuvetteIndex);
        /// <summary>
        /// Writes values into the document model, one sample or reference measurement at a time.
        /// Afterward SetLastReadCount and UpdateReadInfoLegendAfterDataPasteOperation update the
        /// read state.
        /// </summary>
        void SetMeasurementValue(ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex, Measurement docModelMeasurement);
        void SetMeasurementRefValue(ushort cuvetteIndex, ushort timeIndex, ushort spectralIndex, Measurement docModelRefMeasurement);
        /// <summary>
        /// Adds a cuvette and returns its index.
        /// </summary>
        int AddCuvette();

        /// <summary>Wrapper to get cuvetteID for doc model</summary>
        /// <param name="cuvetteId">Cuvette index</param>
        /// <exception cref="InvalidOperationException">Thrown if cuvetteId has invalid value.</exception>
        int GetCuvetteIndex(int cuvetteId);

        /// <summary>Wrapper to update doc model reading data fields</summary>
        /// <param name="targetCuvetteIndex">Cuvette index</param>
        /// <param name="mAvailableTimePoint">Number of available time point</param>
        void SetLastReadCount(int targetCuvetteIndex, int mAvailableTimePoint);

        /// <exception cref="ArgumentNullException"><paramref name="pastedCuvetteIndices"/> is null</exception>
        void UpdateReadInfoLegendAfterDataPasteOperation(IEnumerable<int> pastedCuvetteIndices);
    }
}
