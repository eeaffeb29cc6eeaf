using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace DocumentModelInterface
{
    /// <summary>
    /// Members shared by plates and cuvettes; every bool is marshalled as one unsigned byte, so
    /// native callers must use a one-byte type.
    /// </summary>
    public interface IPlateOrCuvetteDataAccess : ISampleContainerInterface
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetDataTimed();

        void SetDataTimed([MarshalAs(UnmanagedType.U1)] bool value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool GetTimeIntervalIsConstant();

        void SetTimeIntervalIsConstant([MarshalAs(UnmanagedType.U1)] bool value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool GetDataSpectral();

        void SetDataSpectral([MarshalAs(UnmanagedType.U1)] bool value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool GetDataIsFP();

        void SetDataIsFP([MarshalAs(UnmanagedType.U1)] bool value);

        [return: MarshalAs(UnmanagedType.U1)]
        bool GetDataIsWellScan();

        void SetDataIsWellScan([MarshalAs(UnmanagedType.U1)] bool value);

        /// <summary>
        /// Gets a [VARIANT_BOOL] indicating whether or not the data collected were
        /// collected as "dual reads".
        ///
        /// A "dual read" is a read in which the data are collected at two or more "lines"
        /// (e.g., wavelengths, shutter positions, etc).  In the Well Document Model, the
        /// dimensions of the numeric data structures in well documents are
        ///  (d1) Rows x (d2) Cols x (d3) Timepoints x (d4) Lines x [2].  A dual read
        /// differs from a spectral read, in that the data in the document, in a dual read,
        /// are strictly from one line (one site in the data array) or the other (another
        /// site in the data array).  In contrast, in a spectral read, a detector is 
        /// located below each well, which acquires independent data simultaneously at
        /// two or more wavelengths.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetDataIsDualRead();

        /// <summary>
        /// Describes how stored data are laid out, so it is set together with the DataTimed and
        /// DataSpectral flags, which the initialize methods leave untouched.
        /// </summary>
        void SetDataIsDualRead([MarshalAs(UnmanagedType.U1)] bool value);

        /// <summary>
        ///
        /// Initialize the data structures so they can accomodate the indicated storage
        /// of timepoints and spectral points.  Does not affect the parameters like
        /// DataTimed, etc.
        /// 
        /// Note that (numberTimepoints * numberSpectralPoints) should be >= 2
        /// 
        /// </summary>
        void InitializeNumericalWellData(UInt16 numberTimeSamples, UInt16 numberSpectralSamples);

        double GetTimeInterval();

        void SetTimeInterval(double value);

        /// <summary>
        /// Same sizing rule as the overload above.
        /// </summary>
        void InitializeNumericalWellData(UInt16 numberTimeSamples, UInt16 numberSpectralSamples, double timeInterval);

        /// <summary>
        /// Extends the data structures so they can accomodate the indicated storage
        /// of timepoints and spectral points.  Does not affect the parameters like
        /// DataTimed, etc.
        /// 
        /// Note that (numberTimepoints * numberSpectralpoints) should be >= 2.
        ///  
        /// </summary>
        void ExtendNumericalWellData(UInt16 numberTimeSamples);

        double GetTemperatureSetPoint();

        void SetTemperatureSetPoint(double temperature);

        string GetReadStartTime();

        void SetReadStartTime(string readStartTime);

        int GetNumPointsRead(UInt16 rowIndex, UInt16 colIndex);

        /// <summary>
        /// This overload has no well coordinates, unlike the per-well setter below.
        /// </summary>
        void SetNumPointsRead(int pointsRead);

        /// <summary>
        /// GetNumPointsRead returns this per-well value, which EraseUnreadData compares with the
        /// number expected.
        /// </summary>
        void SetNumPointsRead(UInt16 rowIndex, UInt16 colIndex, int pointsRead);


        /// <summary>
        /// Erase unread data points when the number read did not match the number expected.
        /// </summary>
        void EraseUnreadData();
 
        /// <summary>
        /// Returns an array of integerized doubles that concatenate
        ///  the measurement labels for the wells.  Separated by "|"
        ///  This is assumed to be a reduced measurement from a 
        ///  muli-wavelength condition kinetic read.
        /// </summary>
        double[] GetWavelengthCombinationReduced(UInt16 rowIndex, UInt16 colIndex);

        /// <summary>
        /// Returns the reduced measurement value that results from one or more measurements
        /// in a single-spectral point, multiple-timepoint kinetics read.  The reduction
        /// transformation is defined by the FilterBlock object
        /// </summary>
        double GetReducedMeasurementValue(UInt16 rowIndex, UInt16 colIndex);

        /// <summary>
        /// Clears what the three SetProperty overloads store; the overloads differ only in value
        /// type.
        /// </summary>
        void ClearProperties();

        void SetProperty(string key, string value);

        /// <summary>
        /// Marshalled as a single unsigned byte.
        /// </summary>
        void SetProperty(string key, [MarshalAs(UnmanagedType.U1)] bool value);

        void SetProperty(string key, Double value);

        string GetReadByUserName();

        void SetReadByUserName(string userName);

        double GetCurrentTimePoint();
    }
}
