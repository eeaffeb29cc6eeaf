#region Using directives
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using BelleRo.CacheManager;

using BelleRo.ErrorHandling;

using BelleRo.ExperimentManager;

using BelleRo.Globals;

using BelleRo.Licensing;

using BelleRo.Measurement;

using BelleRo.PersistentStorage;

using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

using BelleRo.ImageAnalysis.Core;


#endregion // Using directives
namespace BelleRo.NX.Logic
{
[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
public class MeasurementComponent : ParameterSuite
	, IMeasurementComponent
	{
	#region MeasurementComponent is a singleton
	internal MeasurementComponent()
		: base ("MeasurementComponent")
		{
		}
	#endregion // MeasurementComponent is a singleton
	#region ILogicComponent Members

	#region UniqueId property

	public string UniqueId
		{
		get
			{
			return "BelleRoComponent.Measurement";
			}
		}

	#endregion // UniqueId property

	#region IsComponentActive property

	public bool IsComponentActive { get; private set; }

	#endregion // IsComponentActive property
	#region initialize
	/// <summary>
	/// Initializes the component and adds itself to the ApplicationParameterSuite.
	/// This is meant to be called by the AuxComponentImplementation
	/// it is not to be called directly by the client!
	/// </summary>
	/// <param name="container">The CompositionContainer passed in from the
	/// MefLoader.</param>
	public void Initialize(CompositionContainer container)
		{
		// Initialize runs only once while the component is active, so repeated calls do nothing
		// until Shutdown.
		if (IsComponentActive == false)
			{
			ApplicationParameterSuite.Add(this);
			ThresholdDisplaySettings = new ThresholdDisplaySettings("ThresholdDisplaySettings");
			TransformSettings = new TransformSettings();
			TransformSettings.Initialize();
			TransformQuerySettings = new TransformDefaultQueries();
			TransformGraphSettings = TransformChartDefaults.Create(_GraphID);
			TransformScatterPlotSettings = TransformChartDefaults.Create(_ScatterPlotID);
			TransformHistogramChartSettings = TransformChartDefaults.Create(_HistogramChartID);
			RegionInfoSettings = new RegionInfoSettings();
			
			MinThresholdToRegionConvertSize = ValueParameter<int>.Create(this, "MinConvertSize",
				UserStrings.MinThresholdToRegionConvertSizeDisplayName,
				UserStrings.MinThresholdToRegionConvertSizeDescription, 2);
			MinThresholdToRegionConvertSize.SetIsPersistent(true);

			UseInterpolationForLineScan = ValueParameter<bool>.Create(this, "UseInterpolation",
				UserStrings.UseInterpolationForLineScanDisplayName,
				UserStrings.UseInterpolationForLineScanDescription, false);
			UseInterpolationForLineScan.SetIsPersistent(true);

			DatabaseModule.Initialize(container);

			ExcelMeasurementExporter = new ExcelMeasurementExporter();
			// When Excel is missing, the exporter is initialized with null. A failure to get the
			// Excel export service is reported, and initialization carries on.
			if (ExcelMeasurementExporter.IsExcelInstalled)
				{
				try
					{
					ExcelMeasurementExporter.Initialize(container.GetExportedValue<IExcelDataExporter>());
					}
				catch( ArgumentNullException e)
					{
					ExceptionReporter.Reporter.HandleException( e, ExceptionStatus.Continue );
					}
				}
			else
				{
				ExcelMeasurementExporter.Initialize(null);
				}

			FileMeasurementExporter = new FileMeasurementExporter();
			FileExportParameters = new FileMeasurementExportParameters();

			_SubscribeToEvents();

			// Saved settings are loaded and tracked only when storage is ready. Otherwise the
			// defaults created above stay in place.
			if (UemStorage.IsInitialized)
				{
				UemStorage.LoadAndTrackConfiguration(TransformQuerySettings, true);
				UemStorage.LoadAndTrackConfiguration(TransformGraphSettings, TransformGraphSettings.ID, true);
				UemStorage.LoadAndTrackConfiguration(TransformScatterPlotSettings, TransformScatterPlotSettings.ID, true);
				UemStorage.LoadAndTrackConfiguration(TransformHistogramChartSettings, TransformHistogramChartSettings.ID, true);
				UemStorage.LoadAndTrackConfiguration(FileExportParameters, FileExportParameters.ID, true);
				UemStorage.LoadAndTrackConfiguration(ThresholdDisplaySettings, ThresholdDisplaySettings.ID, true);
				UemStorage.LoadAndTrackConfiguration(MinThresholdToRegionConvertSize, true);
				UemStorage.LoadAndTrackConfiguration(UseInterpolationForLineScan, true);
				UemStorage.LoadAndTrackConfiguration(RegionInfoSettings, true);
				}

			IsComponentActive = true;
			}
		}
	#endregion

	#region ApplyConfiguration
	public void ApplyConfiguration()
		{
		}
	#endregion // ApplyConfiguration

	#region UpdateConfiguration
	public void UpdateConfiguration()
		{
		
		}
	#endregion // UpdateConfiguration

	#region shutdown
	/// <summary>
	/// does any necessary clean up. This is called by the
	/// AuxComponentImplementation. Not to be called directly by the client!
	/// </summary>
	public void Shutdown()
		{
		// Shutdown does nothing unless Initialize has completed.
		if (IsComponentActive == false)
			{
			return;
			}

		ApplicationParameterSuite.Remove(this);
		ExcelMeasurementExporter.Shutdown();
		ExcelMeasurementExporter = null;
		FileMeasurementExporter = null;
		FileExportParameters = null;

		_UnsubscribeFromEvents();

		// Clear runs after the events are unsubscribed and before the database module shuts down.
		Clear();

		DatabaseModule.Shutdown();

		TransformSettings.Shutdown();
		TransformSettings = null;
		TransformQuerySettings = null;
		TransformGraphSettings = null;
		TransformScatterPlotSettings = null;
		TransformHistogramChartSettings = null;

		IsComponentActive = false;
		}

	#endregion // shutdown

	#region PostInitialize

	/// <summary>
	/// PostInitialize is called after all other components have been Initialized and all other
	/// components PostInitialized have been called.
	/// </summary>
	public void PostInitialize()
		{
		}

	#endregion // PostInitialize

	#region PreShutdown

	/// <summary>
	/// PreShutdown is called before any components have been shut down.
	/// </summary>
	public void PreShutdown()
		{
		}

	#endregion // PreShutdown

	#region _SubscribeToEvents
	private void _SubscribeToEvents()
		{
		}
	#endregion // _SubscribeToEvents

	#region _UnsubscribeFromEvents
	private void _UnsubscribeFromEvents()
		{
		}
	#endregion // _UnsubscribeFromEvents

	#endregion // ILogicComponent Members

	#region Properties of the component
	
	#region ConfigurationSettings property
	public ParameterSuite ConfigurationSettings
		{
		get
			{
			return null;
			}
		}
	#endregion

	#region ConfigurationSettingsPropertyName
	/// <summary>
	/// ConfigurationSettingsPropertyName is the name
	/// that will be used to identify the ConfigurationSettingsProperty
	/// to any consumers.
	/// </summary>
	public string ConfigurationSettingsPropertyName
		{
		get
			{
			return "MeasurementConfiguration";
			}
		}
	#endregion // ConfigurationSettingsPropertyName

	#region MeasurementNameId
	/// <summary>
	/// The id of the input parameter holding the name of a measurement set.
	/// </summary>
	public string MeasurementNameId
		{
		get
			{
			return "CustomNameId";
			}
		}
	#endregion // MeasurementNameId

	#region MeasurementDescriptionId
	/// <summary>
	/// The id of the input parameter holding the description of a measurement set.
	/// </summary>
	public string MeasurementDescriptionId
		{
		get
			{
			return "DescriptionId";
			}
		}
	#endregion // MeasurementDescriptionId

	#region TransformSettings
	/// <summary>
	/// Gets the TransformSettings instance
	/// </summary>
	public TransformSettings TransformSettings { get; private set; }

	#endregion

	#region Transform Query Defaults

	/// <summary>
	/// Gets a TransformDefaultQueries instance for TransformQuerySettings StorageBase
	/// </summary>
	public TransformDefaultQueries TransformQuerySettings { get; private set; }

	#endregion // Transform Query Defaults

	#region Transform Data Graph Defaults

	/// <summary>
	/// Gets a TransformChartDefaults instance for TransformGraphSettings StorageBase
	/// </summary>
	public TransformChartDefaults TransformGraphSettings { get; private set; }

	#endregion // Transform Data Graph Defaults

	#region Transform Data Scatter Plot Defaults

	/// <summary>
	/// Gets a TransformChartDefaults instance for TransformScatterPlotSettings StorageBase.
	/// </summary>
	public TransformChartDefaults TransformScatterPlotSettings { get; private set; }

	#endregion // Transform Data Scatter Plot Defaults

	#region Transform histogram chart defaults

	/// <summary>
	/// Gets a TransformChartDefaults instance for TransformHistogramChartSettings StorageBase.
	/// </summary>
	public TransformChartDefaults TransformHistogramChartSettings { get; private set; }

	#region Chart UniqueID

	const string _HistogramChartID = "HistogramChart";
	const string _ScatterPlotID = "ScatterPlot";
	const string _GraphID = "Graph";

	#endregion // Chart UniqueID

	#endregion // Transform histogram chart defaults

	#region ExcelMeasurementExporter property

	/// <summary>
	/// Gets or sets the ExcelMeasurementExporter value.
	/// </summary>
	public ExcelMeasurementExporter ExcelMeasurementExporter { get; private set; }

	#endregion // ExcelMeasurementExporter property

	#region FileMeasurementExporter property

	/// <summary>
	/// A FileMeasurementExporter which is configured for the UI.
	/// </summary>
	public FileMeasurementExporter FileMeasurementExporter { get; private set; }

	#endregion // FileMeasurementExporter property

	#region FileExportParameters property

	/// <summary>
	/// The settings saved by the FileMeasurementExporter.
	/// </summary>
	public FileMeasurementExportParameters FileExportParameters { get; private set; }

	#endregion // FileExportParameters property

	#region MeasurePlanesError

	public Exception MeasurePlanesError { get; private set; }

	#endregion // MeasurePlanesError

	#region MeasureThresholdTransformInputParameters

	/// <summary>
	/// The MeasureThresholdTransformInputParameters is a convenience shortcut to the TransformSettings.MeasureThresholdTransformInputParameters
	/// </summary>
	public ParameterSuite MeasureThresholdTransformInputParameters
		{
		get
			{
			return TransformSettings.MeasureThresholdTransformInputParameters;
			}
		}

	#endregion // MeasureThresholdTransformInputParameters

	#region MeasureThresholdTransformInputSource

	/// <summary>
	/// The MeasureThresholdTransformInputSource is a convenience shortcut to the TransformsSettings.MeasureThresholdTransformInputSource
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
	public StringParameterSuite MeasureThresholdTransformInputSource
		{
		get
			{
			return TransformSettings.MeasureThresholdTransformInputSource;
			}
		}

	#endregion // MeasureThresholdTransformInputSource

	#region ThresholdDisplaySettings property

	public ThresholdDisplaySettings ThresholdDisplaySettings { get; private set; }

	#endregion // ThresholdDisplaySettings property

	#region MinThresholdToRegionConvertSize

	public ValueParameter<int> MinThresholdToRegionConvertSize { get; private set; }

	#endregion // MinThresholdToRegionConvertSize

	#region UseInterpolationForLineScan

	public ValueParameter<bool> UseInterpolationForLineScan { get; private set; }

	#endregion // UseInterpolationForLineScan

	#region RegionInfoSettings

	public RegionInfoSettings RegionInfoSettings { get; private set; }

	#endregion // RegionInfoSettings

	#endregion // Properties of the component

	#region Public methods of the component


	#region DeleteMeasurement()

	/// <summary>
	/// Deletes the measurement set with the given id
	/// </summary>
	public void DeleteMeasurement(IDataset dataset, Object measurementId)
		{
		// The id must be a boxed int, or the cast throws InvalidCastException. A dataset without a
		// DatasetMeasurementManager is ignored.
		int measurementSetId = (int)measurementId;
		DatasetMeasurementManager man = dataset.MeasurementManager as DatasetMeasurementManager;
		if (null == man)
			{
			return;
			}

		// This is checked before the delete because the selected entry no longer exists afterward.
		// When the deleted set was selected, the selection moves to index 0.
		bool deletingSelected = measurementSetId == man.MeasurementSetDictionary.SelectedParameter.MeasurementSetId.GetValue();

		man.DeleteMeasurementSet(measurementSetId);
		if (deletingSelected)
			{
			man.MeasurementSetDictionary.SelectedIndex = 0;
			}
		}
	#endregion // DeleteMeasurement()

	#region TransformIsRemoved Event
	public event EventHandler<TransformRemovedEventArgs> TransformIsRemoved;

	private void _RaiseTransformRemovedEvent(string transformName)
		{
		EventHandler<TransformRemovedEventArgs> evt = this.TransformIsRemoved;

		if (evt != null)
			{
			evt(this, new TransformRemovedEventArgs(transformName));
			}
		}
	#endregion

	#region RemoveTransform()
	public void RemoveTransform(TransformBase transformFunction)
		{
		if (transformFunction == null)
			{
			throw new ArgumentNullException("transformFunction");
			}

		TransformCatalog.Catalog.RemoveTransformByUniqueId(transformFunction.UniqueId);
		_RaiseTransformRemovedEvent(transformFunction.Properties.DisplayName);
		}

	#endregion // RemoveTransform()
	#region SaveTransform()
	public ITransformFunction SaveTransform(CustomTransform transform)
		{
		// we may have an instance of a transform with the same ID that
		// is in the Catalog. This should be fine since now we want to
		// overwrite it anyway.
		_RemoveExistingTransform(transform);

		// The flag is set on both the caller's instance and the clone, so the saved copy and the
		// caller's transform agree.
		transform.Properties.IsStandAloneMeasurement.SetValue(true);
		CustomTransform transformCopy = transform.Clone();

		// Change the lookup from ObjectID to include the new (custom) transform. 
		transformCopy.Properties.IsStandAloneMeasurement.SetValue(true);
		TransformCatalog.Catalog.AddTransform(transformCopy);
		return transformCopy;
		}
	#endregion

	#region DoesTransformExist
	public bool DoesTransformExist(ITransformFunction transform)
		{
		return TransformCatalog.Catalog.DoesTransformExistInCatalog(transform);
		}
	#endregion

	#region WriteTransformToDisk

	public void WriteTransformToDisk(CustomTransform transform, string fileName)
		{
		if (transform == null)
			{
			throw new ArgumentNullException("transform");
			}
		if (fileName == null)
			{
			throw new ArgumentNullException("fileName");
			}

		try
			{
			transform.Properties.IsStandAloneMeasurement.SetValue(true);
			UemStorage.ExportParameterToDisk(transform.Definition, fileName);
			}
		catch (UemFailureException e)
			{
			// The failure is reported, then wrapped in LogicFailureException with a user-facing
			// message.
			ExceptionReporter.Reporter.HandleException( e, ExceptionStatus.Rethrow );
			throw new LogicFailureException(UserStrings.ExceptionFailedToWriteCustomMeasurement, e);
			}
		}
	#endregion // WriteTransformToDisk


	#region ReadTransformFromDisk
	public CustomTransform ReadTransformFromDisk(string fileName)
		{
		// Without the license this returns null rather than throwing, so callers must check for
		// null.
		if (!License.IsFeatureEnabled("Analysis Builder"))
			{
			return null;
			}

		if (fileName == null)
			{
			throw new ArgumentNullException("fileName");
			}

		var newTransform = CustomTransform.CreateNewTransform(0);

		try
			{
			var definition = new CustomTransformDefinition();
			UemStorage.ImportParameterFromDisk(definition, fileName);
			newTransform.SetTransformDefinition(definition);
			}
		catch (UemFailureException e)
			{
			ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Rethrow);
			throw new LogicFailureException(UserStrings.ExceptionFailedToReadCustomMeasurement, e);
			}

		return newTransform;
		}
	#endregion // ReadTransformFromDisk

	#region AddTransformToCatalogWithOverwrite
	public void AddTransformToCatalogWithOverwrite(ITransformFunction transform)
		{
		_RemoveExistingTransform(transform);
		TransformCatalog.Catalog.AddTransform(transform);
		}
	#endregion

	#region _RemoveExistingTransform
	private void _RemoveExistingTransform(ITransformFunction transform)
		{
		// The lookup is by display name, and only custom transforms are removed. A built-in
		// transform with the same name stays in the catalog.
		var exisitingTransform = TransformCatalog.Catalog.GetTransformByName(transform.Properties.DisplayName) as CustomTransform;
		if (exisitingTransform != null)
			{
			RemoveTransform(exisitingTransform);
			}
		}
	#endregion // _RemoveExistingTransform
	
	#endregion // Public methods of the component

	#region IStoppableOperation Members
	// this stoppable operation is for the MeasurePlanes

	#region OperationDescription
	public string OperationDescription
		{
		get { return UserStrings.MeasurementOperationIsRunning; }
		}
	#endregion // OperationDescription

	#region IsOperationRunning
	public bool IsOperationRunning
		{
		// The operation counts as running only while the latest job runner is busy.
		get { return _measurePlanesJob != null && _measurePlanesJob.IsBusy; }
		}
	#endregion // IsOperationRunning

	#region AllowOperationToBeCanceled
	public bool AllowOperationToBeCanceled
		{
		get { return true; }
		}
	#endregion // AllowOperationToBeCanceled

	#region CancelOperation
	public void CancelOperation()
		{
		// This only sets a flag. The running loop sees it before the next plane, so the current
		// plane finishes first.
		lock (_measurementCancellationLock)
			{
			_cancelAllMeasurements = true;
			}
		}
	#endregion // CancelOperation

	#region IsOperationCancelSupported
	public bool IsOperationCancelSupported
		{
		get { return true; }
		}
	#endregion // IsOperationCancelSupported

	#region _RaiseOperationStateChanged
	private void _RaiseOperationStateChanged()
		{
		GlobalEvents.PublishUI<StoppableOperationStateChanged, OperationStateChangedParameters>(
			new OperationStateChangedParameters( "Measurement",
				IsOperationRunning ? OperationState.Running : OperationState.Idle  ) );
		}
	#endregion // _RaiseOperationStateChanged

	#endregion // IStoppableOperation Members

	#region Implementation of MeasureComponent
	#region Private Fields
	readonly NotificationHelper _notificationHelper = new NotificationHelper("Measurement Component");
	readonly object _measurementCancellationLock = new object();
	private const string _ResourceFacilityName = "Measurement Component";
	const int _LogicFailureNotificationId = 1000;
	const int _TransformFunctionFailureNotificationId = 1002;
	const int _FunctionFailedNotificationId = 1003;
	const int _MeasurePlanesProgressId = 1004;
	#endregion // Private Fields

	#region bool AreBasicMeasurementsActive
	public bool AreBasicMeasurementsActive
		{
		get
			{
			return License.IsFeatureEnabled("Measurements");
			}
		}
	#endregion // bool AreBasicMeasurementsActive

	#region bool CanCreateMeasurementSets
	public bool CanCreateMeasurementSets
		{
		get
			{
				return !ApplicationLogic.IsCustomModuleEditor;
			}
		}
	#endregion // bool CanCreateMeasurementSets

	#region _MeasurePlanes()
	private void _MeasurePlanes(IDataset dataset, PlaneLocation startPlane, PlaneLocation endPlane,
		ITransformFunction transformFunction, TransformParameters parameters,
		PlaneSegmentation sourceSegmentation,
		IEnumerable<IParameterBase> sourceChannels)
		{
		// do some error checking parameters
		if (dataset == null)
			{
			throw new ArgumentNullException("dataset");
			}
		if (transformFunction == null)
			{
			throw new ArgumentNullException("transformFunction");
			}
		
		if (startPlane == null)
			{
			throw new ArgumentNullException("startPlane");
			}
		if (endPlane == null)
			{
			throw new ArgumentNullException("endPlane");
			}
		
		if (parameters == null)
			{
			throw new ArgumentNullException("parameters");
			}
		
		// this resets the isCancel variable to false in case a user needs to test a transform and later needs to run all the plans of the dataset
		lock (_measurementCancellationLock)
			{
			this._cancelAllMeasurements = false;
			}
		// now that the parameters are good, we need to get each channel name to a channel number
		var channelNumbers = sourceChannels.Cast<ValueParameter<string>>().Where(nameParameter => nameParameter.UiIsAvailable).Select(nameParameter => this._ChannelNameToNumber(dataset, nameParameter.GetValue())).ToList();
		var transformProperties = transformFunction.Properties;
		
			// if we use AreAllChannelsUsed = true (which means all of them)
			// then we need to change the TransformProperties.AllowAdditionalPlanes = true
			// and make sure all channels are in the channelNumbers list we just created
			// behind the scenes this assembles the proper UniqueMetadataPlane list for sources
			// in PlaneMeasurementData (we do this for both the image and segmentation sources)
		IParameterBase allAreUsedParameter;
		// The key "AreAllChannelsUsed" is optional; without it, AllowAdditionalPlanes keeps its
		// current value. If the key is present it must hold a ValueParameter<bool>. This changes
		// the properties of the transform passed in, not a copy.
		if (parameters.InputParameters != null && parameters.InputParameters.TryGetValue("AreAllChannelsUsed", out allAreUsedParameter))
			{
			var boolParameter = allAreUsedParameter as ValueParameter<bool>;
			if (boolParameter == null)
				{
				throw new LogicFailureException("Invalid input parameters");
				}
			if (boolParameter.GetValue())
				{
				transformProperties.AllowAdditionalPlanes.SetValue(true);
				// add any channel numbers that are not already in the channelNumbers list;
				// if all channel numbers are already in the list, nothing changes
				foreach (var channel in dataset.Channels.Where(channel => !channelNumbers.Contains(channel.Key)))
					{
					// Channels not already picked are appended after the chosen ones, so the
					// chosen channels keep the first positions. Position 0 matters because
					// Function takes the segmentation metadata and the stored channel from the
					// first entry.
					channelNumbers.Add(channel.Key);
					}
				}
			else
				{
				transformProperties.AllowAdditionalPlanes.SetValue(false);
				}
			}
		// want this in here for measurement collection
		var loopFunction = new LoopFunction( dataset, transformFunction, parameters );

		try
			{
			// if sourceSegmentation is null then it's
			// a null object
			if ( sourceSegmentation != null )
				sourceSegmentation.Hold();
			loopFunction.PreLoopFunction();

			// Main Loop Function
			_LoopAllPlanesInDataset( dataset, startPlane, endPlane,
				loopFunction, channelNumbers, sourceSegmentation );
			// The measurement set is ended only when the loop completes normally. If an exception
			// escapes, only FinallyLoopFunction runs, which disposes the inserter.
			loopFunction.PostLoopFunction();
			}
		finally
			{
			loopFunction.FinallyLoopFunction();
			if ( sourceSegmentation != null )
				sourceSegmentation.Release();
			}
		}
	#endregion // _MeasurePlanes()

	#region _LoopAllPlanesInDataset()
	private void _LoopAllPlanesInDataset(IDataset datasetInterface, PlaneLocation startPlane, PlaneLocation endPlane,
		LoopFunction loopFunction, IList<int> channelNumbers, PlaneSegmentation sourceSegmentation)
		{
		if (datasetInterface == null)
			{
			throw new ArgumentNullException("datasetInterface");
			}
		var dataset = datasetInterface as Dataset;
		if (dataset == null)
			{
			throw new ArgumentNullException("datasetInterface");
			}

		// Count of planes in the inclusive box from start to end; e.g. Z 0..2, time 0..1, stage
		// 0..0 gives 3 * 2 * 1 = 6. Each end must be at or past its start on every axis, or the
		// count is zero or negative.
		int planeCount = (endPlane.ZStep - startPlane.ZStep + 1)
			* (endPlane.TimeStep - startPlane.TimeStep + 1)
			* (endPlane.StageStep - startPlane.StageStep + 1);
		int planeIndex = 0;
		IProgressStatus progress = ProgressStatusService.ProgressBegin(_notificationHelper.FacilityId,
			_MeasurePlanesProgressId, ProgressStatusOptions.EnableCancel);
		ProgressStatusService.ProgressContinue(progress, 0, planeCount);
		try
			{
			bool keepRunning = true;
			// Only the outer Z loop tests keepRunning, so after a cancel the inner loops still
			// step through their remaining indexes. The keepRunning check inside skips their work
			// and stops progress updates.
			for (int z = startPlane.ZStep; z <= endPlane.ZStep && keepRunning; z++)
				{
				for (int time = startPlane.TimeStep; time <= endPlane.TimeStep; time++)
					{
					for (int stage = startPlane.StageStep; stage <= endPlane.StageStep; stage++)
						{
						try
							{
							if (keepRunning)
								{
								// planeIndex goes up only for planes that reach this point, so the
								// bar stops where the cancel was seen.
								ProgressOperationState state = ProgressStatusService.ProgressContinue(progress, planeIndex++, planeCount);
								// A cancel from the progress bar and one from CancelOperation both
								// end the run. The flag is read here without the lock.
								if (state == ProgressOperationState.Canceled || _cancelAllMeasurements)
									{
									keepRunning = false;
									}
								else
									{
									if ( sourceSegmentation != null )
										sourceSegmentation.Hold();
									// Hold and Release bracket each plane, so the segmentation
									// stays held while the transform uses it. If Function throws,
									// the Release below still runs.
									try
										{
										loopFunction.Function(z, time, stage, channelNumbers, sourceSegmentation);
										}
									finally
										{
										if ( sourceSegmentation != null )
											sourceSegmentation.Release();
										}
									}
								}
							}
						catch (LogicFailureException e)
							{
							ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Continue);
							_notificationHelper.Error(_LogicFailureNotificationId, e.Message);
							}
						catch (TransformFunctionException e)
							{
							ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Continue);
							_notificationHelper.Error(_TransformFunctionFailureNotificationId, e.Message);
							}
						}
					}
				}
			}
		finally
			{
			ProgressStatusService.ProgressComplete(progress);
			}
		}
	#endregion // _LoopAllPlanesInDataset()

	class LoopFunction
		{
		#region Private Fields
		readonly IDataset _dataset;
		DataInserter _inserter;
		readonly ITransformFunction _transform;
		readonly TransformParameters _parameters;
		readonly PlaneMeasurementData _planeMeasurementData;
		readonly ApplicationHint _imageHint;
		#endregion // Private Fields

		#region PlaneMeasurementData_GetImageAndMetadata
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
		[SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
		void _GetImageAndMetadata(SinglePlaneLocation location,
			out Pixels pixels, out PlaneMetadata metadata)
			{
			// limit the location to the planes that the dataset has
			location.ChannelStep = Math.Min(_dataset.NumberOfChannelSteps - 1, location.ChannelStep);
			location.ZStep = Math.Min(_dataset.NumberOfZSteps - 1, location.ZStep);
			location.TimeStep = Math.Min(_dataset.NumberOfTimeSteps - 1, location.TimeStep);
			location.StageStep = Math.Min(_dataset.NumberOfStageSteps - 1, location.StageStep);

			pixels = SynchronousPlaneDataAccess.GetPixelsFromDataset(_dataset, location, _imageHint);
			metadata = SynchronousPlaneDataAccess.GetMetadataFromDataset(_dataset, location, _imageHint);
			}
		#endregion // PlaneMeasurementData_GetImageAndMetadata

		#region LoopFunction()
		public LoopFunction(IDataset dataset, ITransformFunction transform, TransformParameters parameters)
			{
			_dataset = dataset;
			
			var man = _dataset.MeasurementManager as DatasetMeasurementManager;
			if (null == man)
				{
				throw new LogicFailureException("MeasurementManager not set correctly");
				}
			_inserter = man.GetDataInserter();
			
			_transform = transform;
			_parameters = parameters;
			// need different processing for CustomTransforms
			
			// can't put this into an if since it uses the following arrays
			// we map the sourceName to a channel in the dataset

			// key is the source name, value is the channelNumber
			var _sourceNameToChannelMap = new Dictionary<string, Int32>();
			
			var customTransform = _transform as CustomTransform;
			if (null != customTransform)
				{
				var definition = customTransform.Definition;
				var sourceNames = definition.TransformInputImageNames;
				// The custom definition's source names are matched to the caller's InputImageNames
				// by position, so the caller needs at least as many entries. A channel name that
				// matches nothing maps to channel 0 through FirstOrDefault.
				for (var index = 0; index < sourceNames.Count; ++index)
					{
					var datasetChannelName = parameters.InputImageNames[index].GetValue();
					var channelNumber = _dataset.Channels.Cast<KeyValuePair<int, Channel>>()
						.Where(item => item.Value.Name == datasetChannelName)
						.Select(item => item.Key)
						.FirstOrDefault();
					
					_sourceNameToChannelMap[definition.TransformInputImageNames[index].GetValue()] =
						channelNumber;
					}
				}

			_planeMeasurementData = new PlaneMeasurementData(_sourceNameToChannelMap, _transform.Properties,
				_parameters, _GetImageAndMetadata);
			_inserter.RenumberObjectIdPerPlane = _transform.Properties.RenumberObjectIDPerPlane.GetValue();

			// we make a request for all the sources after this to improve responsiveness
			_imageHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.DisplayedMeasurement, true);
			}
		#endregion // LoopFunction()

		#region PreLoopFunction()
		public void PreLoopFunction()
			{
			// there is a slight chance that nameParameter will be null
			var name = string.Empty;
			
			IParameterBase pb;
			var haveName = _parameters.TryGetValue(ApplicationLogic.Measurement.MeasurementNameId, out pb);
			var nameParameter = pb as ValueParameter<string>;
			if ((haveName == true) && (nameParameter != null))
				{
				name = nameParameter.GetValue();
				}
			var decription = string.Empty;
			
			IParameterBase pbDesc;
			var haveDescription = _parameters.TryGetValue(ApplicationLogic.Measurement.MeasurementDescriptionId, out pbDesc);
			var descriptionParameter = pbDesc as ValueParameter<string>;
			if ((haveDescription == true) && (descriptionParameter != null))
				{
				decription = descriptionParameter.GetValue();
				}

			// setting name and description to empty string is what the database does so go with that
			// rather than doing a null check
			
			var transformDisplayName = _transform.UniqueId;
			// need to overwrite the EvenPlanes and OddPlanes transform names
			// for CustomTransform's since that was being stored otherwise
			if (_transform is CustomTransform)
				{
				transformDisplayName = _transform.Properties.DisplayName;
				}

			_inserter.StartMeasurementSet(transformDisplayName, _transform.Properties.DisplayName, name, decription);
			}
		#endregion // PreLoopFunction()

		#region Function()
		public void Function(int z, int time, int stage, IList<int> channelNumbers,
			PlaneSegmentation sourceSegmentation)
			{
			if ( sourceSegmentation != null )
				sourceSegmentation.Hold();
			try
			{
			var sourcePixelsList = new List<Pixels>();
			var sourceMetadataList = new List<PlaneMetadata>();
			var sourceLocationList = new List<SinglePlaneLocation>();

			SinglePlaneLocation spl;
			Pixels pixels;
			PlaneMetadata metadata;
			// InputImageNames[i] must equal dataset.Channels[i] for now
			foreach (var channelNumber in channelNumbers)
				{
				spl = new SinglePlaneLocation(z, time, channelNumber, stage);

				pixels = SynchronousPlaneDataAccess.GetPixelsFromDataset(_dataset, spl, _imageHint);
				metadata = SynchronousPlaneDataAccess.GetMetadataFromDataset(_dataset, spl, _imageHint);
				sourcePixelsList.Add(pixels);
				sourceMetadataList.Add(metadata);
				sourceLocationList.Add(spl);
				}

			var sourceNames = _planeMeasurementData.InputParameters.InputImageNames
				.OfType<ValueParameter<string>>().Where(n => n.UiIsAvailable).Select(n => n.GetValue()).ToList();
			
			// this sets up source planes for maximum speed during the Run call below
			_planeMeasurementData.SetSourcePlanes(sourceNames, sourcePixelsList,
				sourceMetadataList, sourceLocationList);
			
			
			if (sourceSegmentation != null)
				{
				// The segmentation takes the metadata of the first channel, or empty metadata when
				// there are no channels.
				var sourceSegmentationMetadata = channelNumbers.Count > 0
					? sourceMetadataList[0] : new PlaneMetadata(new Dictionary<string, object>());
				
				_planeMeasurementData.AddSourceSegmentationData(TransformBase.DefaultSourceMaskName,
					sourceSegmentation, sourceSegmentationMetadata);
				}
			
			_transform.Run(_planeMeasurementData.InputParameters, _planeMeasurementData, _planeMeasurementData);
			
			// A plane is recorded under its first channel, or channel 0 when the list is empty.
			_inserter.StartPlane(z, time, channelNumbers.Count > 0 ? channelNumbers[0] : 0, stage);

			_inserter.AddInputParameters(_planeMeasurementData.InputParameters.InputParameters);
			_inserter.AddObjectMeasurements(_planeMeasurementData.ObjectMeasurementLabels, _planeMeasurementData.ObjectMeasurementResults);

			foreach (var segmentation in _planeMeasurementData.ResultSegmentations.Where(s => s != null))
				{
				_inserter.AddSegmentation(segmentation);
				}
			_inserter.EndPlane();
			// we have to call CleanUp or a memory leak will pop up after 
			// we are done accumulating segmentation results
			_planeMeasurementData.CleanUp();
			}
			finally
			{
			if (sourceSegmentation != null)
				sourceSegmentation.Release();
			}
			}
		#endregion // Function()

		#region PostLoopFunction()
		public void PostLoopFunction()
			{
			_inserter.EndMeasurementSet();
			}
		#endregion // PostLoopFunction()

		#region FinallyLoopFunction
		public void FinallyLoopFunction()
			{
			// Disposal always happens, even after a failure. The inserter is set to null, so this
			// object cannot be reused after that.
			_inserter.Dispose();
			_inserter = null;
			}
		#endregion // FinallyLoopFunction
		}
	#endregion // Implementation of MeasureComponent

	#region _ChannelNameToNumber
	int _ChannelNameToNumber( IThumbnailSource dataset, string name )
		{
		// given a channel name in this dataset - get its channel number on disk
		if (dataset == null)
			{
			throw new ArgumentNullException("dataset");
			}

		// The first channel with a matching name wins.
		foreach ( var channel in dataset.Channels.Where( item => item.Value.Name == name ) )
			{
			return channel.Key;
			}
		throw new ArgumentException( "name " + name + " is not a channel in the dataset " + dataset.Name, "name" );
		}
	#endregion

	#region _DoMeasurementWork

	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
		Justification = "This is a background task which could fail without any notice for many reasons.")]
	void _DoMeasurementWork(object sender, System.ComponentModel.DoWorkEventArgs eventArgs)
		{
		var measurementArguments = eventArgs.Argument as RunMeasurementArguments;

		if (measurementArguments == null)
			{
			throw new ArgumentException("DoMeasurementWork requires the eventArgs to be RunMeasurementArguments", "eventArgs");
			}

		try
			{
			// The arguments are held before anything else, so the finally block can always release
			// them. An argument of the wrong type throws before the try and is not held.
			measurementArguments.Hold();
			// if measurementArguments.SourceSegmentation is null then it's
			// a null object
			if ( measurementArguments.SourceSegmentation != null)
				{
				measurementArguments.SourceSegmentation.Hold();
				}

			bool isCancel;
			// The flag is read under the lock because CancelOperation may set it from another
			// thread.
			lock (_measurementCancellationLock)
				{
				isCancel = _cancelAllMeasurements;
				}
			if (!isCancel)
				{
				_MeasurePlanes(measurementArguments.Dataset,
					measurementArguments.StartPlane, measurementArguments.EndPlane,
					measurementArguments.TransformFunction, measurementArguments.TransformInputs,
					measurementArguments.SourceSegmentation,
					measurementArguments.MeasurementSources);
				}
			}
		catch (Exception e)
			{
			ExceptionReporter.Reporter.HandleException(e, ExceptionStatus.Continue);
			MeasurePlanesError = e;

			if (_ExceptionHandlingMethod == ExceptionHandling.ReportExceptionAsNotification)
				{
				var functionName = measurementArguments.TransformFunction == null
					? "Null"
					: measurementArguments.TransformFunction.Properties.DisplayName;
				_notificationHelper.Error(_FunctionFailedNotificationId, functionName, e.ToString());
				}
			}
		finally
			{
			if ( measurementArguments.SourceSegmentation != null)
				measurementArguments.SourceSegmentation.Release();
			measurementArguments.Release();
			}
		}
	#endregion // _DoMeasurementWork

	#region RunMeasurementsAsync()
	public void RunMeasurementsAsync(RunMeasurementArguments measurementArguments, ExceptionHandling method)
		{
		// don't allow Do measurements when we don't have a license
		if (!License.IsFeatureEnabled("Analysis Builder")
			&& measurementArguments.TransformFunction is CustomTransform)
			{
			return;
			}

		// The flag, the last error and the reporting mode are reset together, so a cancel that
		// arrives while they are being reset cannot be half applied.
		lock (_measurementCancellationLock)
			{
			_cancelAllMeasurements = false;
			MeasurePlanesError = null;
			_ExceptionHandlingMethod = method;
			}

		// A new job runner is made for each call. The field points to the latest one, which
		// IsOperationRunning reports on.
		_measurePlanesJob = Utilities.Core.ThreadManager.CreateJobRunner("MeasurePlanes");
		
		_measurePlanesJob.BeginJob(_DoMeasurementWork, null, measurementArguments);

		_RaiseOperationStateChanged();
		}
	#endregion // RunMeasurementsAsync()

	#region Instance fields

	private bool _cancelAllMeasurements;
	private BackgroundJobRunner _measurePlanesJob;

	private ExceptionHandling _ExceptionHandlingMethod { get; set; }


	#endregion // Instance fields
	}
}
