/*
 * Turns one imported plate into IImportPlateData, the grid shape, read wells, well-scan points and
 * per-well data points the import framework asks for. Counts and the error flag are copied from
 * the importer when the object is built, and the read-area wells and scan-point positions are
 * worked out then too. Well values are not cached: each GetWellData call asks the importer for a
 * fresh measurement.
 */
using System.Collections.Generic;
using GALRARIX.Import.Interfaces;
using GALRARIX.Import.Interfaces.Utility;

namespace GALRARIX.FileImport.PlateFormat
{
    /// <summary>
    /// Provides access to imported plate read data imported from SoftMax Pro .SPP format files.
    /// </summary>
    class PlateFormatPlateData : IImportPlateData
    {
        private readonly ISmpPlateImportData mSmpPlateImporter;
        private int mNumCols;
        private int mNumRows;
        private IEnumerable<XYPair> mReadWellPositions;
        private int mNumWellPoints;
        private int mNumTimePoints;
        private int mNumWavelengths;
        private bool mDataContainsNaNAndErrors;
        private IEnumerable<XYPair> mWellPointPositions;

        /// <summary>
        /// Constructs an instance of the object.
        /// </summary>
        /// <param name="smpPlateImporter"> imported SoftMax Pro plate data</param>
        internal PlateFormatPlateData(ISmpPlateImportData smpPlateImporter)
        {
            mSmpPlateImporter = smpPlateImporter;
            mNumCols = smpPlateImporter.PlateColumns;
            mNumRows = smpPlateImporter.PlateRows;
            mNumWellPoints = smpPlateImporter.WellScanPoints;
            mNumTimePoints = smpPlateImporter.KineticTimePoints;
            mNumWavelengths = smpPlateImporter.NumberOfWavelengths;
            mDataContainsNaNAndErrors = smpPlateImporter.DataContainsNaNAndErrors;

            // Builds the read wells row by row, shifting the importer's 1-based start row and
            // column to 0-based; e.g. start row 2 with 3 read rows and start column 1 with 2 read
            // columns gives (1,0),(1,1),(2,0),(2,1),(3,0),(3,1). A zero row or column count leaves
            // the list empty.
            var wells = new List<XYPair>();
            for (int row = smpPlateImporter.ReadAreaStartRow; row < smpPlateImporter.ReadAreaStartRow + smpPlateImporter.NumberOfReadRows; row++)
            {
                for (int col = smpPlateImporter.ReadAreaStartColumn; col < smpPlateImporter.ReadAreaStartColumn + smpPlateImporter.NumberOfReadColumns; col++)
                {
                    wells.Add(new XYPair(row-1, col-1));
                }
            }
            mReadWellPositions = wells;

            var readType = ReadType.Unknown;
            System.Enum.TryParse(smpPlateImporter.ReadTypeString, true, out readType);
            // Scan-point positions are only worked out for well scans; for any other read type
            // mWellPointPositions stays null and GetWellPointPositions returns null.
            if (readType == ReadType.WellScan)
            {
                var wellPointPositions = new List<XYPair>();
                // GetNumWellPoints reads mNumWellPoints, so the copy of WellScanPoints above must
                // happen before this loop or it would run zero times.
                for (var i = 0; i < GetNumWellPoints(); i++)
                {
                    int wellRow, wellCol;
                    mSmpPlateImporter.GetXYPosForWellPoint(i, out wellRow, out wellCol);
                    wellPointPositions.Add(new XYPair(wellRow, wellCol));
                }
                mWellPointPositions = wellPointPositions;
            }
        }

        /// <inheritdoc/>
        public int GetNumCols()
        {
            return mNumCols;
        }

        /// <inheritdoc/>
        public int GetNumRows()
        {
            return mNumRows;
        }

        /// <inheritdoc/>
        public IEnumerable<XYPair> GetReadWellPositions()
        {
            return mReadWellPositions;
        }

        /// <inheritdoc/>
        public int GetNumWellPoints()
        {
            return mNumWellPoints;
        }

        /// <inheritdoc/>
        public int GetNumTimePoints()
        {
            return mNumTimePoints;
        }

        /// <inheritdoc/>
        public int GetNumWavelengths()
        {
            return mNumWavelengths;
        }

        /// <inheritdoc/>
        public IEnumerable<string> GetAdditionalDataIdentifiers()
        {
            // Returns null rather than an empty sequence, so callers must check before
            // enumerating.
            return null;
        }

        /// <inheritdoc/>
        public bool GetDataContainsNaNAndErrors()
        {
            return mDataContainsNaNAndErrors;
        }

        /// <inheritdoc/>
        public IEnumerable<XYPair> GetWellPointPositions()
        {
            return mWellPointPositions;
        }

        /// <inheritdoc/>
        public IRawDataPoint GetWellData(int rowIndex, int colIndex, int wellPointIndex, int timePointIndex, int wavelengthIndex)
        {
            // The importer takes the wavelength index before the time-point index, the reverse of
            // this method's parameters, so the arguments are reordered here and passed in that
            // same order to the data point.
            return new WellPointDataPoint(mSmpPlateImporter.GetImportedMeasurement(rowIndex, colIndex, wellPointIndex, wavelengthIndex, timePointIndex), rowIndex, colIndex, wellPointIndex, wavelengthIndex, timePointIndex);
        }
    }
}
