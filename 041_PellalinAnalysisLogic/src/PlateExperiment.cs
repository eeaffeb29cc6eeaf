/*
 * Stores a plate experiment as a .mexp file whose catalog holds the X and Y site counts shared by
 * its well datasets. The static factories build the path from a base directory and a name, refuse
 * an existing file unless overwriting is requested, and save at once; LoadExperiment fills a new
 * instance from an existing file. UseCatalog pushes the stored site counts onto every loaded
 * dataset, and CreateNewDataset creates datasets with the same grid next to the experiment file.
 * Saving goes through SaveToFile, which SuppressAutoSave can turn off and ForceSaveToFile
 * overrides for one call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.IO;
using BelleRo.ExperimentManager;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace Pellalin.Analysis.Logic
{
    public class PlateExperiment : ExperimentBase
    {
        #region Constructors/Creators and Experiment Access

        /// <summary>
        /// Appended to the raw name; for example, Run1 becomes Run1.mexp inside the base directory.
        /// </summary>
        private const string _FileNameSuffix = ".mexp";

        /// <summary>
        /// Private, so instances come only from the factories; a 1x1 site grid applies until the
        /// factory or the catalog sets the counts.
        /// </summary>
        private PlateExperiment()
        {
            MajorVersion = 1;
            MinorVersion = 1;
            ReleaseVersion = 0;

            _xSiteCount = 1;
            _ySiteCount = 1;
        }

        /// <summary>
        /// While true, SaveToFile writes nothing, although ForceSaveToFile still saves.
        /// </summary>
        public bool SuppressAutoSave { get; set; }

        /// <summary>
        /// Creates a new experiment.
        /// </summary>
        public static PlateExperiment CreateExperiment(string experimentsBaseDirectory, int xSiteCount, int ySiteCount, string rawName)
        {
            // Delegates with overwriteExisting false, so an existing file makes creation throw.
            return CreateExperiment(experimentsBaseDirectory, xSiteCount, ySiteCount, rawName, false);
        }

        /// <summary>
        /// Checks to see if an experiment exists
        /// </summary>
        /// <param name="experimentsBaseDirectory">Experiments directory</param>
        /// <param name="rawName">Experiment name</param>
        public static bool CheckExperimentExists(string experimentsBaseDirectory, string rawName)
        {
           // A missing base directory returns false without checking for the file.
           if (!Directory.Exists(experimentsBaseDirectory))
           {
               return false;
           }
           var sFullPath = _GetExperimentFileName(experimentsBaseDirectory, rawName);
           return File.Exists(sFullPath);
        }

        /// <summary>
        /// Checks to see if any experiment images exist
        /// </summary>
        /// <param name="experimentsImagesDirectory">Experiments images directory</param>
        /// <returns>true if the directory contains .tif images, false otherwise</returns>
        public static bool CheckExperimentImagesExist(string experimentsImagesDirectory)
        {
            // Looks for .tif files only in the directory itself, not in its subdirectories.
            return Directory.Exists(experimentsImagesDirectory) && (Directory.GetFiles(experimentsImagesDirectory, "*.tif").GetLength(0) > 0);
        }

        private static string _GetExperimentFileName(string experimentsBaseDirectory, string rawName)
        {
            return Path.Combine(experimentsBaseDirectory, rawName + _FileNameSuffix);
        }

        /// <summary>
        /// Creates a new experiment.
        /// </summary>
        public static PlateExperiment CreateExperiment(string experimentsBaseDirectory, int xSiteCount, int ySiteCount, string rawName, bool overwriteExisting)
        {
            string fullPath = _GetExperimentFileName(experimentsBaseDirectory, rawName);
            // With overwriteExisting true, the existing file is written again by the save below.
            if (!overwriteExisting && File.Exists(fullPath))
            {
                throw new PellalinAnalysisAppLogicFailureException(UserStrings.Error_ExperimentExists);
            }
            var experiment = new PlateExperiment { FullPath = fullPath , 
                _xSiteCount = xSiteCount, _ySiteCount = ySiteCount };
            // The name is the file name without .mexp, which is the raw name.
            experiment.Name = Path.GetFileNameWithoutExtension(experiment.FullPath);
            // Saved immediately, since a new instance starts with SuppressAutoSave false.
            experiment.SaveToFile();
            return experiment;
        }
        /// <summary>
        /// Loads an existing experiment from an .mexp file.
        /// </summary>
        public static PlateExperiment LoadExperiment(string filePath)
        {
            s_Log.Debug("LoadExperiment: Creating PELLALIN experiment from file " + filePath);
            var experiment = new PlateExperiment();
            experiment.LoadFromFile(filePath);
            return experiment;
        }

        #endregion Constructors/Creators and Experiment Access

        #region Public commands

        /// <summary>
        /// Creates a new WellDataset within the Experiment.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public WellDataset CreateNewDataset(string newDatasetName, IList<BelleRo.Utilities.Channel> channelList)
        {
            // Datasets live in the experiment file's directory, with thumbnails in its thumbs
            // subfolder.
            string imageDirectoryPath = Path.GetDirectoryName(FullPath);
            // Throws when FullPath has no directory part.
            if (string.IsNullOrEmpty(imageDirectoryPath))
            {
                throw new ArgumentException(UserStrings.Error_BadExperimentPath);
            }
            var wellDataset = WellDataset.Create(imageDirectoryPath,
                                                 Path.Combine(imageDirectoryPath, "thumbs"),
                                                 newDatasetName, channelList, 1, _xSiteCount, _ySiteCount);

            AddDataset(wellDataset);
            return wellDataset;
        }

        #endregion Public commands

        protected override void UseCatalog()
        {
            // Parsed with the invariant culture to match CreateCatalog's formatting; a non-numeric
            // value throws.
            _xSiteCount = Int32.Parse(Catalog[_XSiteCountCatalogKey], CultureInfo.InvariantCulture);
            _ySiteCount = Int32.Parse(Catalog[_YSiteCountCatalogKey], CultureInfo.InvariantCulture);
            // Every dataset is cast to WellDataset and given the stored grid.
            Datasets.ForEach(dataset => ((WellDataset)dataset).SetSiteDimensions(_xSiteCount, _ySiteCount));
        }

        #region Experiment Save/Create

        private const string _XSiteCountCatalogKey = "XSiteCount";
        private const string _YSiteCountCatalogKey = "YSiteCount";

        private int _xSiteCount;
        private int _ySiteCount;

        /// <summary>
        /// Writes the site counts as invariant-culture strings under the same keys that UseCatalog
        /// reads back.
        /// </summary>
        protected override IDictionary<string, string> CreateCatalog()
        {
            IDictionary<string, string> catalog = new Dictionary<string, string>
            {
                {_XSiteCountCatalogKey, _xSiteCount.ToString(CultureInfo.InvariantCulture)},
                {_YSiteCountCatalogKey, _ySiteCount.ToString(CultureInfo.InvariantCulture)}
            };
            return catalog;
        }

        /// <summary>
        /// Each dataset becomes an empty dataset element, with its name as id and its file name as
        /// infofile.
        /// </summary>
        protected override void WriteDatasetXmlElement(XmlWriter xmlWriter, IDataset dataset)
        {
            xmlWriter.WriteStartElement("dataset");
            xmlWriter.WriteAttributeString("id", dataset.Name);
            xmlWriter.WriteAttributeString("infofile", dataset.FileName);
            xmlWriter.WriteEndElement();
        }

        protected override Type DatasetType
        {
            get { return typeof(WellDataset); }
        }

        /// <summary>
        /// Every save goes through this check, including the one in CreateExperiment.
        /// </summary>
        protected override void SaveToFile()
        {
            if (!SuppressAutoSave)
            {
                base.SaveToFile();
            }
        }
        public void ForceSaveToFile()
        {
            // The flag is restored in finally, so a failing save does not leave auto-save switched
            // back on.
            bool saveAutoSave = SuppressAutoSave;
            SuppressAutoSave = false;
            try
            {
                SaveToFile();
            }
            finally
            {
                SuppressAutoSave = saveAutoSave;
            }
        }
        #endregion Experiment Save/Create

        private static readonly IStatusLog s_Log = StatusOutputManager.GetLoggerByType(typeof(PlateExperiment));
    }
}
