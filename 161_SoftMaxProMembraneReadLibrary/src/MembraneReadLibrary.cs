/*
 * Turns plate info into an experiment path and a plate path through one shared converter. The
 * public factory returns the instance that the internal converter creates once in a static field.
 * Convert hands path building to MembraneDataFolderUtility and wraps both paths in a read-only
 * DataPathInfo.
 */
using System;
using Apex.Extensibility.Data;
using GALRARIX.ImageUtility.BitmapSources;
using SoftMaxPro.MembraneReadLibrary.NaNHandling;
using SoftMaxPro.MembraneReadLibrary.LogManipulation;
using SoftMaxPro.MembraneReadLibrary.BackgroundManipulation;
using SoftMaxPro.MembraneReadLibrary.Normalization;
using SoftMaxPro.MembraneReadLibrary.ResolutionManipulation;

namespace SoftMaxPro.MembraneReadLibrary
{
    /// <summary>
    /// Holds the two paths set at construction; both getters return them unchanged.
    /// </summary>
    internal class DataPathInfo : IDataPathInfo
    {
        private readonly string _experimentPath;
        private readonly string _platePath;

        public DataPathInfo(string experimentPath, string platePath)
        {
            _experimentPath = experimentPath;
            _platePath = platePath;
        }

        public string GetPlatePath()
        {
            return _platePath;
        }

        public string GetExperimentPath()
        {
            return _experimentPath;
        }
    }

    public class MemabranePlateInfoConverterFactory
    {
        public static IPlateInfoConverter Generate()
        {
            return s_converter;
        }

        /// <summary>
        /// Every call to Generate returns this same converter instance.
        /// </summary>
        private static IPlateInfoConverter s_converter = MemabraneReadPlateInfoConverter.Generate();
    }

    internal class MemabraneReadPlateInfoConverter : IPlateInfoConverter
    {
        internal static IPlateInfoConverter Generate()
        {
            return s_plateConverter;
        }

        /// <summary>
        /// The private constructor means instances only come from the static field below.
        /// </summary>
        private MemabraneReadPlateInfoConverter()
        {

        }

        public IDataPathInfo Convert(SoftMaxPro.ReaderInterface.IPlateInfo plateInfo)
        {
            string experimentFolderPath = MembraneDataFolderUtility.GetExperimentFolder(plateInfo);
            // The plate path is the experiment path plus the plate name, so the two returned paths
            // always agree.
            string plateFolderPath = MembraneDataFolderUtility.GetPlateFolder(plateInfo);

            return new DataPathInfo(experimentFolderPath, plateFolderPath);
        }

        private static readonly IPlateInfoConverter s_plateConverter = new MemabraneReadPlateInfoConverter();
    }
}
