using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BelleRo.FileEngine;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.ExperimentManager
{
	/// <summary>
	/// Interface required to be supported by all dataset info file components, such as info file v1 and info file v2
	/// </summary>
    public interface IInfoFile
    {
		/// <summary>
		/// Reads an existing dataset info file from the given path and fills this object with its
		/// channel, location and size details.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
		void ReadDatasetInfoFile(string infoFilePath);

		/// <summary>
		/// Writes the channels, locations and step counts collected on this object to the given
		/// path.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
		void WriteDatasetInfoFile(string infoFilePath);

		/// <summary>
		/// Sets how many z steps and stage steps make up one time point, and so how the planes are
		/// grouped in time.
		/// </summary>
		void SetStepsPerTimePoint(int numberOfZSteps, int numberOfStageSteps);

		/// <summary>
		/// Sets how many z steps and time points fall under one stage step, for datasets that are
		/// grouped by stage position first.
		/// </summary>
		void SetStepsPerStageStep(int numberOfZSteps, int numberOfTimePoints);

		void AddChannel(int channelStep, string name, double wavelength, int pixelWidth, int pixelHeight, int bitDepth);

		/// <summary>
		/// When onePlanePerFile is false, several planes share the image file at imageFilePath.
		/// </summary>
		void AddLocation(PlaneTuple location, string imageFilePath, bool onePlanePerFile);

		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
		DateTime DatasetCreationDateTime
		{
			get;
		}

		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
		void GetDatasetChannelInfo(out List<int> channelSteps, out List<string> names, out List<double> wavelengths);

		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		IList<PlaneTuple> GetDatasetLocationInfo();
		
		Pixels ReadPlanePixels(PlaneTuple position);

		Dictionary<string, Object> ReadPlaneMetadata(PlaneTuple position);

		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters")]
		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
		void GetDatasetSize(out int channelSteps, out int zSteps, out int stageSteps, out int timeSteps);

		string DatabaseFileName { get; set; }

		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
		string DatasetDirectory { get; }

		/// <summary>
		/// Returns the collected rollback file names and empties the list, so a second call returns
		/// only names added after the first.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		IList<string> GetAndClearRollbackFileNames();

		string GetPlaneFileName(PlaneTuple position);
	}

	/// <summary>
	/// Type of series defined by an extension (or lack of extension) 
	/// </summary>
	public enum ImageSeriesType
	{
		/// <summary>It is not a recognized image series</summary>
		NotImageSeries = 0,
		/// <summary>It is a channel series - TITLE_CSNN.EXTENSION or TITLE_chSNN.EXTENSION</summary>
		ChannelSeries,
		/// <summary>It is a time series - TITLE_TSNN.EXTENSION or TITLE_tmSNN.EXTENSION</summary>
		TimeSeries,
		/// <summary>It is a z series - TITLE_ZSNN.EXTENSION</summary>
		ZSeries,
		/// <summary>It is a stage series - TITLE_STSNN.EXTENSION or TITLE_pSNN.EXTENSION</summary>
		StageSeries
	};

	/// <summary>
	/// Delegate to handle interacting with the underlying image files
	/// </summary>
	/// <param name="filePath">full file path and name</param>
	/// <param name="setNumber">stack number within the file</param>
	/// <param name="filePosition">position within the file</param>
	/// <param name="maxWidth">maximum width</param>
	/// <param name="maxHeight">maximum height</param>
	/// <returns>contains image data, width, height, pixel depth</returns>
	public delegate Pixels ReadPixels(string filePath, int setNumber, PlaneTuple filePosition, int maxWidth, int maxHeight);
}
