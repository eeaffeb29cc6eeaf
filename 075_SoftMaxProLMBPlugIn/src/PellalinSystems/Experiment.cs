/*
 * Two IExperiment implementations count the datasets an experiment has produced against how many
 * it expects. ExistingExperiment derives every path from a ProcessDatasetParams and fixes its
 * expected count at construction. Experiment reads names and counts from IExperimentParams and its
 * result set path from NewExperimentParams supplied later. In both, SetDatasetCreated advances a
 * counter under a lock and IsDone compares it with the expected count, so completion is reached
 * only by calling SetDatasetCreated once per dataset.
 */
using System;
using System.IO;
using System.Linq;
using GALRARIX.ImagingDeviceInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    /// <summary>
    /// Instance of the interface used for existing experiments. 
    /// </summary>
    internal class ExistingExperiment : IExperiment
    {
        #region ctor
        /// <summary>
        /// Accepts null parameters or missing acquisition info and then expects zero datasets, so
        /// IsDone is true at once; the path properties still dereference the parameters.
        /// </summary>
        internal ExistingExperiment(ProcessDatasetParams datasetParams)
        {
            _datasetParams = datasetParams;
            _datasetIndex = 0;
            if (_datasetParams == null || _datasetParams.AcquisitionInfo == null ||
                _datasetParams.AcquisitionInfo.ImageDescriptionList == null)
            {
                _datasetCount = 0;
            }
            else
            {
                // Counts wells, not images: six image descriptions covering only wells (1,1) and
                // (2,1) give a count of two, because Distinct compares the anonymous objects by
                // their WellX and WellY values.
                _datasetCount = _datasetParams.AcquisitionInfo.ImageDescriptionList.Select(
                    x => new { x.SiteInfo.WellX, x.SiteInfo.WellY }).Distinct().Count();
            }
        }
        #endregion

        #region IExperimentInfo

        public string ResultSetName
        {
            get { return _datasetParams.ExperimentInfo.Name; }
        }

        public string ResultSetPath
        {
            get { return _datasetParams.ExperimentInfo.BaseDirectory; }
        }

        public string RelativeToResultSetImagesPath
        {
            get { return _datasetParams.ExperimentInfo.ImagesDirectoryRelative; }
        }

        public string ExperimentPath
        {
            // Walks up from the result set path: ResultSetPath D:\Exp1\Plate1\Results gives
            // PlatePath D:\Exp1\Plate1 and so ExperimentPath D:\Exp1.
            get { return Path.GetDirectoryName(PlatePath); }
        }

        /// <summary>
        /// This is the last segment of ExperimentPath, i.e. the name of the directory two levels
        /// above the result set path, not a full path.
        /// </summary>
        public string ExperimentName
        {
            get { return Path.GetFileName(ExperimentPath); }
        }

        public string ImagesPath
        {
            get
            {
                //images path is the last part of the relative path combined with the plate path
                string tempPath = Path.GetFileName(RelativeToResultSetImagesPath);
                // A relative path ending in a separator, such as Images\, has an empty last
                // segment and is returned unchanged, while Images\Run1 gives PlatePath combined
                // with Run1; a null relative path also lands here and returns null.
                if (string.IsNullOrEmpty(tempPath))
                {
                    return RelativeToResultSetImagesPath;
                }
                else
                {
                    return Path.Combine(PlatePath, tempPath);
                }
            }
        }

        public string PlatePath
        {
            get { return Path.GetDirectoryName(ResultSetPath); }
        }

        #endregion

        #region IExperimentState

        public bool IsDone()
        {
            lock (_lockObject)
            {
                // The expected count is readonly after construction; the lock pairs this read of
                // the index with the increments in SetDatasetCreated.
                return _datasetIndex >= DatasetsExpected();
            }
        }

        public void SetDatasetCreated()
        {
            lock (_lockObject)
            {
                _datasetIndex++;
            }
        }

        public int DatasetsCreated()
        {
            lock (_lockObject)
            {
                return (_datasetIndex);
            }
        }

        public int DatasetsExpected()
        {
            return _datasetCount;
        }

        #endregion

        #region State

        private readonly ProcessDatasetParams _datasetParams;
        private int _datasetIndex;
        private readonly Int32 _datasetCount;

        private readonly object _lockObject = new object();

        #endregion
    }

    /// <summary>
    /// Recipe to be executed by Image Acquisition. Multiple datasets may be acquired for a single recipe.
    /// </summary>
    internal class Experiment : IExperiment
    {
        #region ctor

        public Experiment(IExperimentParams createExpParams)
        {
            _createExpParams = createExpParams;
            _datasetIndex = 0;
        }

        /// <summary>
        /// Must run before ResultSetPath or ToString is used, since both read the parameters set
        /// here, which stay null until then.
        /// </summary>
        public void SetNewExperiment(NewExperimentParams expParams)
        {
            _expParams = expParams;
        }

        #endregion

        #region IExperimentInfo

        public string ResultSetName
        {
            get { return _createExpParams.Name; }
        }

        public string ResultSetPath
        {
            get { return _expParams.ExperimentPath; }
        }

        public string RelativeToResultSetImagesPath
        {
            // Goes through the existing-experiment parameters of the creation parameters, not
            // through the values given to SetNewExperiment.
            get { return _createExpParams.GetExistingExperimentParams().ExperimentInfo.ImagesDirectoryRelative; }
        }

        public string ExperimentPath
        {
            get { throw new NotImplementedException(); }
        }

        public string ExperimentName
        {
            get { throw new NotImplementedException(); }
        }

        public string ImagesPath
        {
            get { throw new NotImplementedException(); }
        }

        public string PlatePath
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IExperimentState

        public bool IsDone()
        {
            lock (_lockObject)
            {
                return _datasetIndex >= DatasetsExpected();
            }
        }

        public void SetDatasetCreated()
        {
            lock (_lockObject)
            {
                _datasetIndex++;
            }
        }

        public int DatasetsCreated()
        {
            lock (_lockObject)
            {
                return (_datasetIndex);
            }
        }

        public int DatasetsExpected()
        {
            // Asked of the creation parameters on every call rather than cached, so IsDone follows
            // any change in their count.
            return _createExpParams.GetDatasetCount();
        }

        public override string ToString()
        {
            return "Experiment: ResultSetName: " + ResultSetName + ", ResultSetPath : " + ResultSetPath;
        }

        #endregion

        #region State

        private readonly IExperimentParams _createExpParams;
        private NewExperimentParams _expParams;
        private int _datasetIndex;

        private readonly object _lockObject = new object();

        #endregion

    }
}
