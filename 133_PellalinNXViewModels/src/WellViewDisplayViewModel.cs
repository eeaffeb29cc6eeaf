using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BelleRo.Measurement;
using BelleRo.Utilities;
using BelleRo.Utilities.Parameters;
using BelleRo.NX.Logic;
using Pellalin.NX.Logic;
using System.Collections.Generic;
using BelleRo.ExperimentManager;
using System.Diagnostics.CodeAnalysis;
using Pellalin.Analysis.Logic;

namespace Pellalin.NX.ViewModels
{
	/// <summary>
	/// View model for an individual image and measurement display, displaying all
	/// the images from a well simultaneously.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class WellViewDisplayViewModel : ParameterSuite
	{
		const string _TempFolderName = "WellViewImageDisplayTemp";

		WellImageDisplayViewModel _wellImageDisplay;
		string _tempExperimentFolder;

		/// <summary>
		/// Gets the view model that drives the WellImageDisplayControl
		/// </summary>
		public WellImageDisplayViewModel WellImageDisplay
		{
			get { return _wellImageDisplay; }
			set
			{
				if (ReferenceEquals(_wellImageDisplay, value))
					return;
				_wellImageDisplay = value;
				RaisePropertyChangedEvent("WellImageDisplay");
			}
		}

		/// <summary>
		/// Initializes a new instance of the WellViewDisplayViewModel.
		/// </summary>
		public WellViewDisplayViewModel()
			: base("WellViewDisplayViewModel", "Well View")
		{
			WellImageDisplay = new WellImageDisplayViewModel(new MeasurementQueryData());
		}

		/// <summary>
		/// Sets the control to display a series of images. Will dynamically generate a well using the images provided.
		/// </summary>
		/// <param name="imagePaths">A list of imagepaths. Each path represents a site.</param>
		/// <param name="siteXCount">The number of sites in the X direction.</param>
		/// <param name="siteYCount">The number of sites in the Y direction</param>
		/// <param name="channelWavelengthsNM">The wavelength of each channel in the image. Must be in NM.</param>
		public void SetWellImages(String[] imagePaths, int siteXCount, int siteYCount, double[] channelWavelengthsNM)
		{
			// Checks only the entries for null; a null array itself fails here when Any enumerates
			// it, not through this guard.
			if (imagePaths.Any(l => l == null))
				throw new ArgumentNullException("imagePaths");

			if (siteXCount < 1)
				throw new ArgumentOutOfRangeException("siteXCount");

			if (siteYCount < 1)
				throw new ArgumentOutOfRangeException("siteYCount");

			// At least one wavelength is required because each channel of the generated well is
			// tinted from it.
			if (channelWavelengthsNM == null || channelWavelengthsNM.Length < 1)
				throw new ArgumentOutOfRangeException("channelWavelengthsNM");

			// The generated experiment is written under the temp folder, so the folder must exist
			// before ExperimentFromImages runs.
			_CreateTempExperimentFolder();

			// All image paths form one well, so the resulting experiment holds a single dataset at
			// index 0.
			PlateExperiment experiment = DatasetUtilities.ExperimentFromImages(_tempExperimentFolder, siteXCount, siteYCount, channelWavelengthsNM, new IList<string>[] { imagePaths });
			IDataset dataset = experiment.GetDatasetByIndex(0);

			// A single path is treated as a lone site rather than a grid of sites.
			_wellImageDisplay.SetWell(dataset, dataset.Name, imagePaths.Length == 1);
		}

		/// <summary>
		/// Shows the segmentation in the ImageDisplay.
		/// </summary>
		public void ShowSegmentation()
		{
			if (_wellImageDisplay == null)
				return;

			_RefreshSegmentation(_wellImageDisplay);
		}

		void _RefreshSegmentation(WellImageDisplayViewModel display)
		{
			int defaultMeasurementId = _GetDefaultMeasurementId(display);

			// An id of zero means no measurement set was found, so the segmentation is left as it
			// is.
			if (defaultMeasurementId != 0)
				display.GridDisplayController.UpdateSegmentation(defaultMeasurementId, false);
		}

		/// <summary>
		/// Returns the first nonzero measurement set id in the dataset's catalog, or 0 when there
		/// is no dataset, no DatasetMeasurementManager, no catalog or no such item.
		/// </summary>
		int _GetDefaultMeasurementId(WellImageDisplayViewModel display)
		{
			int measurementId = 0;
			var dataSet = display.GridDisplayController.Dataset;
			if (dataSet != null)
			{
				DatasetMeasurementManager measurementManager = dataSet.MeasurementManager as DatasetMeasurementManager;
				if (measurementManager != null)
				{
					MeasurementCatalog catalog = measurementManager.GetMeasurementCatalog();
					if (catalog != null)
					{
						MeasurementCatalogItem resultsDetailsCatalogItem = catalog.FirstOrDefault(i => i.MeasurementSetId.GetValue() != 0);
						if (resultsDetailsCatalogItem != null)
							measurementId = resultsDetailsCatalogItem.MeasurementSetId.GetValue();
					}
				}
			}
			return measurementId;
		}

		/// <summary>
		/// Sets the well to be displayed.
		/// </summary>
		/// <param name="dataset">The well dataset.</param>
		/// <param name="singleSite">if set to <c>true</c> this well is just one site in a larger experiment</param>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
		public void SetWell(IDataset dataset, bool singleSite)
		{
			// The folder path is resolved once per instance and reused, so later calls only return
			// early.
			_CreateTempExperimentFolder();

			var wellDataset = dataset;
			_wellImageDisplay.SetWell(dataset, wellDataset.Name, singleSite);
		}

		void _CreateTempExperimentFolder()
		{
			// Once set, the path is kept until a successful delete clears it.
			if (!String.IsNullOrEmpty(_tempExperimentFolder))
				return;

			// The folder name is the entry assembly name plus a fixed suffix, so every instance of
			// the same application shares one folder under the system temp path.
			String currentAppData = Path.GetFullPath(Path.Combine(Path.GetTempPath(), Assembly.GetEntryAssembly().GetName() + _TempFolderName));
			if (!Directory.Exists(currentAppData))
				Directory.CreateDirectory(currentAppData);

			_tempExperimentFolder = currentAppData;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:Re-throwException")]
		void _DeleteTempExperimentFolder()
		{
			if (String.IsNullOrEmpty(_tempExperimentFolder))
				return;

			try
			{
				// Directory.Delete without the recursive flag throws if the folder still holds
				// files; the path is then kept and the failure is swallowed below.
				if (Directory.Exists(_tempExperimentFolder))
					Directory.Delete(_tempExperimentFolder);

				// Cleared only after a delete that did not throw, so a later Close can retry.
				_tempExperimentFolder = null;
			}
			catch (Exception)
			{
				//Exception is ignored because of design time warning; there is really no action you can take if the exception occurs, for example
				//in the event of an IO exception
			}
		}

		/// <summary>
		/// Closes the well view display view model.
		/// </summary>
		public void Close()
		{
			_DeleteTempExperimentFolder();
		}
	}
}
