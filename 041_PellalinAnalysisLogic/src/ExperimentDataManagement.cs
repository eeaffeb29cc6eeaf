using System.Diagnostics.CodeAnalysis;
using GALRARIX.ImagingDeviceInterface;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// Data management factory class.
    /// </summary>
    public static class ExperimentDataManagementFactory
    {
        /// <summary>
        /// Creates a data management object for a specified experiment info.
        /// </summary>
        /// <param name="experimentInfo">Experiment Info</param>
        /// <returns>IDataManagement</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Safely ignored for ExperimentInfo")]
        public static IDataManagement ExperimentDataManagement(ExperimentInfo experimentInfo)
        {
            return new ExperimentDataManagement(experimentInfo);
        }
    }

    /// <summary>
    /// Data management object for a RCC experiment.
    /// </summary>
    internal class ExperimentDataManagement : IDataManagement
    {
        private readonly ExperimentInfo _experimentInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperimentDataManagement" /> class.
        /// </summary>
        /// <param name="experimentInfo">Experiment info</param>
        internal ExperimentDataManagement(ExperimentInfo experimentInfo)
        {
            _experimentInfo = experimentInfo;
        }

        /// <summary>
        /// Delete cell data associated with this experiment.  Does not remove the parent folder.
        /// </summary>
        public void DeleteCellData()
        {
            CleanFolder.CleanPlateCellData(_experimentInfo.BaseDirectory);
        }

        /// <summary>
        /// Deletes experiment associated with this experiment.  Fully removes the parent
        /// folder.
        /// </summary>
        public void Delete()
        {
            CleanFolder.CleanPlateDataFolder(_experimentInfo.BaseDirectory);
            DeleteImages();
        }

        /// <summary>
        /// Deletes the images.
        /// </summary>
        public void DeleteImages()
        {
            var path = ExperimentInfoHelper.GetFullImageFolderPath(_experimentInfo);
            CleanFolder.CleanPlateImageData(path);
        }
    }
}
