/*
 * Builds the parameters for creating an imaging experiment from the MiniMax settings and, when
 * given, the read args: the experiment info, the channel list, one image description per site and
 * channel, and the serialized analysis settings. Both factory methods use the protected
 * constructor and then Initialize. The new-experiment path also deletes the experiment's
 * directories, which needs Initialize to have run first because the paths come from the
 * ExperimentInfo it sets. GetExistingExperimentParams() then returns the built object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.LMBPlugIn.Properties;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
	class ExperimentParams : IExperimentParams
	{
		/// <summary>
		/// Set by the parameterless constructor, then replaced as a whole by Initialize.
		/// </summary>
		private CreateExperimentParams _createExperimentParams;
        private readonly IMiniMaxSettings _minimaxSettings;
        private readonly IReadArgsBase _readArgs;

		/// <summary>
		/// Name of this experiment.
		/// </summary>
		public string Name
		{
			get { return _createExperimentParams.ExperimentInfo.Name; }
		}
		internal static IExperimentParams GetExistingExperimentParams(IReadArgsBase readArgs, IMiniMaxSettings minimaxSettings)
		{
			//using existing args
			var experimentParams = new ExperimentParams(readArgs, minimaxSettings);
			experimentParams.Initialize();
			return experimentParams;
		}

		/// <summary>
		/// Same as GetExistingExperimentParams, but it also deletes any directories already at the
		/// experiment's paths so the experiment can be overwritten.
		/// </summary>
		internal static IExperimentParams GetNewExperimentParams(IReadArgsBase readArgs, IMiniMaxSettings minimaxSettings)
		{
			var experimentParams = new ExperimentParams(readArgs, minimaxSettings);
			experimentParams.Initialize();
			experimentParams.CleanFolders();
			return experimentParams;
		}

		/// <summary>
		/// Filled by CreateAcquisitionSequence with the selected row/columns, so GetDatasetCount
		/// returns 0 until Initialize has run.
		/// </summary>
		private List<RowColumnBase> _datasetRowColumn = new List<RowColumnBase>();

		private ExperimentParams()
		{
			_createExperimentParams = new CreateExperimentParams();
		}


	    void Initialize()
	    {
	        _createExperimentParams = new CreateExperimentParams
	        {
	            ExperimentInfo = new ExperimentInfo
	            {
	                Name = Resources.New_Experiment
	            },
	        };

	        var acquisitionparams = new ImageAcquisitionParams();
	        var channels = _minimaxSettings.GetChannels();
	        acquisitionparams.Channels = channels;

	        _createExperimentParams.AcquisitionInfo = acquisitionparams;
	        // Called after AcquisitionInfo is assigned. It also records the selected read area as
	        // a side effect.
	        acquisitionparams.ImageDescriptionList = CreateAcquisitionSequence(channels);
	        // The read args may have optional experiment parameters, fill them in if they exist.
	        if (_readArgs != null)
	        {
	            // Replaces the whole ExperimentInfo built above, including the default name, when
	            // read args are present.
	            _createExperimentParams.ExperimentInfo =
	                _readArgs.PlateInfo.ToExperimentInfo().ToExperimentInfo();
	        }
	        _createExperimentParams.AnalysisInfo = new AnalysisParams();

	        if (_minimaxSettings.ImageAnalysisSettings != null)
	        {
	            _createExperimentParams.AnalysisInfo.SerializedData =
	                _minimaxSettings.ImageAnalysisSettings.AnalysisSuiteSettings;
	        }
	    }


		/// <summary>
		/// Delete folders to support overwrite of existing experiment
		/// </summary>
		void CleanFolders()
		{
			// Holds the directory being worked on, so each rethrown message names the path that
			// failed.
			var path = "unknown";
			try
			{
				path = _createExperimentParams.ExperimentInfo.BaseDirectory;
				if (Directory.Exists(path))
				{
					Directory.Delete(path, true);
				}

				// When the images directory lies under the base directory it is already gone and
				// Exists is false. When ImagesDirectoryRelative is rooted, Path.Combine returns it
				// unchanged and it is deleted here.
				path = Path.Combine(_createExperimentParams.ExperimentInfo.BaseDirectory, _createExperimentParams.ExperimentInfo.ImagesDirectoryRelative);
				if (Directory.Exists(path))
				{
					Directory.Delete(path, true);
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				// Each handled exception is rethrown with the same type, a message that includes
				// the path, and the original as the inner exception.
				throw new UnauthorizedAccessException(string.Format(CultureInfo.InvariantCulture, "Unable to delete directory \"{0}\": {1}", path, ex.Message), ex);
			}
			catch (PathTooLongException ex)
			{
				throw new PathTooLongException(string.Format(CultureInfo.InvariantCulture, "Unable to delete directory \"{0}\": {1}", path, ex.Message), ex);
			}
			catch (IOException ex)
			{
				throw new IOException(string.Format(CultureInfo.InvariantCulture, "Unable to delete directory \"{0}\": {1}", path, ex.Message), ex);
			}
		}

	    protected ExperimentParams(IReadArgsBase readArgs, IMiniMaxSettings minimaxSettings)
			: this()
		{
			_minimaxSettings = minimaxSettings;
			_readArgs = readArgs;
		}

		/// <summary>
		/// The number of datasets/experiments
		/// </summary>
		public int GetDatasetCount()
		{
			// Counts the selected wells, not the image descriptions. With 3 wells and 2 sites × 2
			// channels it is still 3.
			return _datasetRowColumn.Count();
		}

		/// <summary>
		/// Generate the acquisition sequence
		/// </summary>
		/// <param name="channels">Channels selected</param>
		/// <returns>A list of image description objects.</returns>
		private List<ImageDescription> CreateAcquisitionSequence(IEnumerable<ChannelInfo> channels)
		{
			var sites = _minimaxSettings.ImagingWellAreaSettings.Sites;
            var readArea = _minimaxSettings.ReadAreaSettings.SelectedRowColumns;

			_datasetRowColumn = readArea.ToList();

			// Sites are put into row read order before images are generated, so the image list
			// follows that order.
			var orderedSites = ReadOrder.GenerateRowReadOrder(sites, readArea);
			var imageDescriptions = new List<ImageDescription>();

			// Images are grouped by site first, then channel. With 2 ordered sites and 3 channels
			// this gives 6 descriptions: all 3 channels for the first site, then all 3 for the
			// second.
			foreach (var site in orderedSites)
			{
				foreach (var channel in channels)
				{
					var imageDescription = new ImageDescription { Channel = channel };

					var exEm = new ExcitationEmissionWavelengthPair(channel.ExcitationWavelength, channel.EmissionWavelength);
					Settings.MiniMaxImagingChannelAcquisitionSettings channelSetting = _minimaxSettings.ImageSetupSettings.ChannelAcquisitionSettings.Find(exEm);

					// Defaults just in case the channel can't be found in the list
					var fineFocusUm = 0;
					var exposureMs = 0;

					if (channelSetting != null)
					{
						fineFocusUm = channelSetting.ChannelAcquisitionInfo.FineFocusUm;
						exposureMs = channelSetting.ChannelAcquisitionInfo.ExposureMs;
					}

                    // Both values stay 0 when no acquisition setting matches the channel's
                    // excitation/emission pair.
                    imageDescription.ExposureTime = exposureMs;
                    imageDescription.PositionZ = fineFocusUm;

                    imageDescription.SiteInfo = site;

					imageDescriptions.Add(imageDescription);
				}
			}
			return imageDescriptions;
		}

		public CreateExperimentParams GetExistingExperimentParams()
		{
			return _createExperimentParams;
		}
	}
}
