namespace Pellalin.NX.Logic
{
	#region Using Statements
	
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	
	using Pellalin.Analysis.Logic;
	
	using BelleRo.ExperimentManager;
	using BelleRo.Measurement;
	using BelleRo.Utilities;
	using BelleRo.Utilities.BaseTypes;
	
	#endregion

    #region PellalinNXLogicFailureException Definition
    
    /// <summary>
    /// This exception is thrown when a failure occurs in the Pellalin.NX.Logic assembly.
    /// </summary>
    [Serializable]
    public class PellalinNXLogicFailureException : Exception
    {
        #region Constructors
        
        /// <summary>
        /// Creates a new instance of the <c>PellalinNXLogicFailureException</c> class. 
        /// </summary>
        public PellalinNXLogicFailureException()
        {
        }

        /// <summary>
        /// Creates a new instance of the <c>PellalinNXLogicFailureException</c> class. 
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public PellalinNXLogicFailureException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates a new instance of the <c>PellalinNXLogicFailureException</c> class. 
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception. </param>
        public PellalinNXLogicFailureException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Creates a new instance of the <c>PellalinNXLogicFailureException</c> class. 
        /// </summary>
        /// <param name="info">The <c>SerializationInfo</c> that holds the serialized object data 
        /// about the exception being thrown.</param>
        /// <param name="context">The <c>StreamingContext</c> that contains contextual information 
        /// about the source or destination.</param>
        protected PellalinNXLogicFailureException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        #endregion //Constructors
    }
    
    #endregion //PellalinNXLogicFailureException Definition

    /// <summary>
    /// Static utilities for dealing with Datasets.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
    public static class DatasetUtilities
    {
        /// <summary>
        /// Creates a properly constructed <see cref="PlateExperiment"/> given a path and list of 
        /// lists of images.
        /// </summary>
        /// <param name="path">The path to use in creating the experiment.</param>
        /// <param name="xCount">The number of sites in the x direction.</param>
        /// <param name="yCount">The number of sites in the y direction.</param>
        /// <param name="channelWavelengthsNM">Channel wavelengths in nanometers of any images passed in.</param>
        /// <param name="imageLists">The images expressed as a list of lists.  The first list provides the images for the
        /// first channel, the second for the second channel, ... </param>
        /// <returns>A properly constructed <see cref="PlateExperiment"/>.</returns>
        public static PlateExperiment ExperimentFromImages(string path, int xCount, int yCount, double[] channelWavelengthsNM, params IList<string>[] imageLists)
        {
            // Validation runs before any experiment is created, so a bad argument never leaves a
            // partly built experiment on disk.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException(UserStrings.Error_ArgumentNullOrEmpty, "path");
            }

            // A null imageLists array itself throws here from Any, not with this message; only
            // null entries inside it reach the ArgumentNullException.
            if (imageLists.Any(l => l == null))
            {
                throw new ArgumentNullException("imageLists");
            }

            if (xCount < 1)
            {
                throw new ArgumentOutOfRangeException("xCount", UserStrings.Error_SiteNumberOutOfRange);
            }

            if (yCount < 1)
            {
                throw new ArgumentOutOfRangeException("yCount", UserStrings.Error_SiteNumberOutOfRange);
            }

            if (channelWavelengthsNM == null || channelWavelengthsNM.Length < 1)
            {
                throw new ArgumentOutOfRangeException("channelWavelengthsNM", UserStrings.Error_ChannelOutOfRange);
            }

            // Each list must hold one image per site per channel. Example: 3 x 2 sites with 2
            // channels needs exactly 12 paths in every list.
            if (imageLists.Any(l => l.Count() != xCount * yCount * channelWavelengthsNM.Length))
            {
                throw new ArgumentException(UserStrings.Error_ImageListNumberNotMatch, "imageLists");
            }

            // Only PellalinAnalysisAppLogicFailureException is reported and wrapped; argument errors
            // and I/O exceptions pass through unchanged.
            try
            {
                var experiment = PlateExperiment.CreateExperiment(path, xCount, yCount, "analysis_setup", true);
                // Each image list becomes its own well dataset in the same experiment, in the
                // order the lists were passed.
                foreach (var imageList in imageLists)
                {
                    _AddDataset(experiment, xCount, yCount, channelWavelengthsNM, imageList);
                }

                return experiment;
            }
            catch (PellalinAnalysisAppLogicFailureException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.GeneralError);
                throw new PellalinNXLogicFailureException(UserStrings.Error_ExperimentFromImages, exception);
            }
        }

        /// <summary>
        /// Builds one well dataset from a single image list and registers it as the experiment's
        /// newest dataset, which _AddWellSitesAndImages relies on.
        /// </summary>
        private static void _AddDataset(ExperimentBase experiment, int xCount, int yCount, IList<double> channelWavelengthsNM, IList<string> imageList)
        {
            if (experiment == null)
            {
                throw new ArgumentNullException("experiment");
            }

            if (channelWavelengthsNM == null || channelWavelengthsNM.Count < 1)
            {
                throw new ArgumentException("must be non null and include at least on value", "channelWavelengthsNM");
            }
            
            List<Channel> channelList = new List<Channel>();
            for (int channelIndex = 0; channelIndex < channelWavelengthsNM.Count; channelIndex++)
            {
                var wavelength = channelWavelengthsNM[channelIndex];
                // Wavelengths of 1 or less are treated as transmitted light; others are named by
                // their invariant-culture value, e.g. 488 gives "488".
                var channelName = wavelength > 1 ? wavelength.ToString(CultureInfo.InvariantCulture) : UserStrings.TransmittedLightChannelName;
                channelList.Add(new Channel(channelIndex, channelName, wavelength));
            }

            // The dataset and its thumbs folder are placed next to the experiment file, so the
            // experiment path must include a directory.
            string experimentDirectory = Path.GetDirectoryName(experiment.FullPath);
            if (string.IsNullOrEmpty(experimentDirectory))
            {
                throw new PellalinNXLogicFailureException(UserStrings.Error_ExperimentDirectoryNullOrEmpty);
            }

            // Only names already on disk are avoided; datasets added earlier in the same call are
            // unseen unless AddDataset writes their file immediately.
            var pattern = string.Format(CultureInfo.InvariantCulture, "*{0}", ".dataset");
            var existingNames = Directory.GetFiles(experimentDirectory, pattern).Select(Path.GetFileNameWithoutExtension);
            // Materialized once so the name search below does not enumerate the directory again on
            // every pass.
            var existingNamesArray = existingNames as string[] ?? existingNames.ToArray();

            var nameIndex = 0;
            string datasetName;

            // Picks the lowest free name of the form "well{n}": with well0 and well1 present,
            // well2 is chosen.
            do
            {
                datasetName = _DefaultNameGenerator(nameIndex);
                nameIndex++;
            } while (existingNamesArray.Contains(datasetName));

            experiment.AddDataset(
                WellDataset.Create(experimentDirectory, Path.Combine(experimentDirectory, "thumbs"), datasetName,
                                   channelList, 1, xCount, yCount));
            // Must follow AddDataset, because sites are added to the last dataset in the
            // experiment.
            _AddWellSitesAndImages(experiment, xCount, yCount, channelWavelengthsNM.Count, imageList);
        }

        private static string _DefaultNameGenerator(int nameIndex)
        {
            return string.Format(CultureInfo.InvariantCulture, "well{0}", nameIndex);
        }

        private static void _AddWellSitesAndImages(ExperimentBase experiment, int xCount, int yCount,
            int channelCount, IList<string> imageList)
        {
            if (experiment == null)
            {
                throw new ArgumentNullException("experiment");
            }

            if (imageList == null)
            {
                throw new ArgumentNullException("imageList");
            }
            
            // Rejects both null and empty paths, since each one is turned into a full path below.
            if (imageList.Any(string.IsNullOrEmpty))
            {
                throw new PellalinNXLogicFailureException("imageList for creating a site has empty elements");
            }

            // Assumes the dataset just added is last and is a WellDataset; the cast throws
            // otherwise.
            var dataset = experiment.DatasetCount - 1;
            var wellDataset = (WellDataset) experiment.GetDatasetByIndex(dataset);
            var manager = DatasetMeasurementManager.CreateAndLinkManager(wellDataset, null, false);

            var siteImageList = new Dictionary<int, string>();
            var imageIndex = 0;

            // Images are consumed in row-major site order with channels innermost: for 2 channels,
            // list entries 0 and 1 belong to site (0,0), 2 and 3 to site (1,0).
            for (var y = 0; y < yCount; ++y)
            {
                for (var x = 0; x < xCount; ++x)
                {
                    for (int j = 0; j < channelCount; j++)
                    {
                        siteImageList[j] = Path.GetFullPath(imageList[imageIndex]);
                        ++imageIndex;
                    }
                    
                    wellDataset.AddSite(x, y, siteImageList);

                    for (var channel = 0; channel < channelCount; ++channel)
                    {
                        manager.AddMetadataToDataTable(wellDataset.GetSitePlaneLocation(x, y, channel), null);
                    }

                    // The dictionary is reused per site and is cleared only after AddSite and the
                    // metadata loop have used it.
                    siteImageList.Clear();
                }
            }

            // Metadata rows are collected per plane first and pushed to the dataset once after all
            // sites exist.
            manager.UpdateDatasetMetadata();
        }

        /// <summary>
        /// Nulls out all the Datasets within an <see cref="ExperimentBase"/>, even if it is closed.
        /// </summary>
        /// <param name="experiment">The <see cref="ExperimentBase"/> containing the Datasets that need 
        /// to be cleaned up.</param>
        public static void CleanupExperiment(ExperimentBase experiment)
        {
            // Throws on a null experiment. Clearing the manager does not require the experiment to
            // be open.
            foreach (var dataset in experiment.Datasets)
            {
                CleanupDataset(dataset);
            }
        }

        /// <summary>
        /// Nulls out the MeasurementManager for a Dataset without requiring the Dataset to be open.
        /// </summary>
        /// <param name="dataset">The <seealso cref="IDataset"/> for which to null out the MeasurementManager.</param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        public static void CleanupDataset(IDataset dataset)
        {
            dataset.SetMeasurementManager(null);
        }
    }
}
