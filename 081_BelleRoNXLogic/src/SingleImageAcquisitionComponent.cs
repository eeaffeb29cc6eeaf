using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using BelleRo.Acquisition;
using BelleRo.ErrorHandling;
using BelleRo.ExperimentManager;
using BelleRo.Globals;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.NX.Logic
    {
    /// <summary>
    /// Single image acquisition component
    /// </summary>
    /// <threadsafety static="true" instance="true"/>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Disposable members are cleaned up the in the always called Shutdown method.")]
    public class SingleImageAcquisitionComponent : ILogicComponent, INotifyPropertyChanged
        {
        #region Static member fields

        /// <summary>
        /// The notification helper used to publish error messages for this component
        /// </summary>
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_FacilityID);

        /// <summary>
        /// Our log
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(SingleImageAcquisitionComponent));

        #endregion

        #region Constants

        /// <summary>
        /// Error message when no channel series data is available
        /// </summary>
        private const string _NoChannelSeriesDataAvailableMessage    = "There is no channel series data available to save.";

        /// <summary>
        /// Error message when saving channel series data that has already been saved
        /// </summary>
        private const string _ChannelSeriesAlreadySavedMessage       = "The channel series data has already been saved.";

        /// <summary>
        /// Error message when there is a copy error
        /// </summary>
        private const string _CopyFileErrorMessage                   = "A file copy error occurred while saving the single image acquisition data.";

        /// <summary>
        /// Error message when a null channel is permitted to be saved
        /// </summary>
        private const string _SaveNullChannelErrorMessage            = "Could not save null channel.";

        /// <summary>
        /// The serializable identifier for the SaveAsIndividuals property
        /// </summary>
        private const string _SaveAsIndividualsID         = "SaveAsIndividuals";

        /// <summary>
        /// The serializable identifier for the SaveIntoGroups property
        /// </summary>
        private const string _SaveIntoGroupsID            = "SaveIntoGroups";

        /// <summary>
        /// The constant that indicates an invalid size.
        /// </summary>
        private const int    _InvalidSize                 = -1;

        /// <summary>
        /// The serializable identifier for the SaveImages property
        /// </summary>
        private const string _SaveImagesID                = "SaveImages";

        /// <summary>
        /// The serializable identifier for the SavingStateAccess property
        /// </summary>
        private const string _SavingStateAccessId         = "SavingStateAccess";

        /// <summary>
        /// Facility name for notification service
        /// </summary>
        private const string _FacilityID = "SingleImageComponentFacility";

        #endregion Constants

        #region Public constants

        /// <summary>
        /// The series identifier for the current acquisition data being updated from the multidimensional acquisition
        /// </summary>
        public const int MultidimensionalSeriesId = (-1);

        #endregion Public constants

        #region Internal member fields

        /// <summary>
        /// Target dataset for saved single images
        /// </summary>
        private IDataset                      _targetDataset;

        /// <summary>
        /// Target width for the last image acquired to the target dataset
        /// </summary>
        private int                           _targetWidth;

        /// <summary>
        /// Target height for the last image acquired to the target dataset
        /// </summary>
        private int                           _targetHeight;

        /// <summary>
        /// Target bit depth for the last image acquired to the target dataset
        /// </summary>
        private int                           _targetBitDepth;

        /// <summary>
        /// Our unique token that allows us to acquire single images even if multidimensional acquisition is active
        /// </summary>
        private int                           _singleImageAcquisitionToken;

        /// <summary>
        /// Active cache request hint
        /// </summary>
        private ApplicationHint               _requestHint;

        /// <summary>
        /// Request hint to use when updated display data from the target dataset
        /// </summary>
        private ApplicationHint               _datasetPlaneHint;

        /// <summary>
        /// The identifier of the series of channels that is currently being actively acquired
        /// </summary>
        private int                           _activeSeriesId;

        /// <summary>
        /// The single-image acquisition data of the current single-image acquisition
        /// </summary>
        private SingleImageChannelSeriesData  _activeAcquisitionData;

        /// <summary>
        /// The single-image acquisition data of the current multi-dimensional acquisition
        /// </summary>
        private SingleImageChannelSeriesData _multiDimensionalAcquisitionData;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique identifier of the component.
        /// </summary>
        public string UniqueId
            {
            get
                {
                return "BelleRoComponent.SingleImageAcquisition";
                }
            }

        /// <summary>
        /// Gets a value indicating whether this instance is component active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is component active; otherwise, <c>false</c>.
        /// </value>
        public bool IsComponentActive
            {
            get;
            private set;
            }

        /// <summary>
        /// Gets the configuration settings.
        /// </summary>
        /// <value>
        /// The configuration settings.
        /// </value>
        public ParameterSuite ConfigurationSettings
            {
            get { return null; }
            }

        /// <summary>
        /// Gets the configuration settings property name used to access the configuration setting for this component via the SystemConfigurationManager.
        /// </summary>
        /// <value>
        /// String that contains the configuration settings property name.
        /// </value>
        public string ConfigurationSettingsPropertyName
            {
            get { return "SingleImageAcquisitionConfiguration"; }
            }

        /// <summary>
        /// The active series of single-image channel data
        /// </summary>
        /// <threadsafety static="true" instance="true" />
        public ObservableCollection<SingleImageChannelSeriesData> SeriesData
            {
            get;
            private set;
            }

        /// <summary>
        /// The target dataset into which acquired single images should be inserted
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IDataset TargetDataset
            {
            get
                {
                return _targetDataset;
                }

            set
                {
                // Re-assigning the same dataset is ignored so no second pixel request is issued
                // and no duplicate change notice is raised.
                if (value == _targetDataset)
                    {
                    return;
                    }

                if (null == value)
                    {
                    // Clearing to zero (not -1) means the next save always fails the compatibility
                    // check against a null dataset and creates a new one.
                    _targetDataset = null;
                    _targetWidth = 0;
                    _targetHeight = 0;
                    _targetBitDepth = 0;
                    this._NotifyPropertyChanged("TargetDataset");
                    return;
                    }

                // Otherwise, we start by clearing our metadata and requesting the properties of the first plane
                _targetDataset = value;
                if (value.NumberOfPlanesInDataset > 0)
                    {
                    // Sizes are set to -1 until the first plane's pixels arrive, so no
                    // compatibility check in _ConfigureSavingDataset can match a real image while
                    // the request is pending, and the width stays nonzero so a save in that window
                    // does not overwrite it with the series size.
                    _targetWidth = _InvalidSize;
                    _targetHeight = _InvalidSize;
                    _targetBitDepth = _InvalidSize;
                    
                    // Retrieve the properties of the first plane in the dataset
                    IPlane plane = value.GetPlaneByLocation(new SinglePlaneLocation(0, 0, 0, 0));
                    // The plane properties arrive asynchronously through
                    // _TargetDatasetChangedCallback, which also raises the TargetDataset change
                    // notice, so listeners are told only once the size and depth are known.
                    plane.RequestPixelData(_TargetDatasetChangedCallback, _datasetPlaneHint);
                    }
                else // No planes in the dataset
                    {
                    // An empty dataset has no plane to read from; zero width marks it as "not yet
                    // sized", and the first save in _SaveAllDisplayChannels fills in width, height
                    // and bit depth from the saved series.
                    _targetWidth     = 0;
                    _targetHeight    = 0;
                    _targetBitDepth  = 0;
                    this._NotifyPropertyChanged("TargetDataset");
                    }
                }
            }

        /// <summary>
        /// Overall acquisition status for this acquisition.
        /// </summary>
        public AcquisitionStatusSuite AcquisitionStatus
            {
            get;
            private set;
            }

        /// <summary>
        /// The callback method when the target dataset has been updated.
        /// </summary>
        /// <param name="plane">The plane that generated the pixel data.</param>
        /// <param name="pixels">The pixels.</param>
        /// <param name="e">Any exceptions that were encountered.</param>
        private void _TargetDatasetChangedCallback( IPlane plane, Pixels pixels, Exception e )
            {
            // An error from the pixel request is rethrown on the callback's thread; the target
            // sizes then stay at -1 so saves go to a new dataset.
            if ( e != null )
                {
                throw e;
                }

            // The pixels are held only while the three properties are copied and released straight
            // after, keeping the hold balanced.
            pixels.Hold();
            this._targetWidth = pixels.Width;
            this._targetHeight = pixels.Height;
            this._targetBitDepth = pixels.BitDepth;
            pixels.Release();
            this._NotifyPropertyChanged("TargetDataset");
            }

        /// <summary>
        /// A boolean indicating whether the saved single images should be saved as individuals or stacks based on channel, or whether acquired single images of the same size and channels should be saved as stacks in the same dataset.
        /// </summary>
        public ValueParameter<bool> SaveAsIndividuals
            {
            get;
            private set;
            }

        /// <summary>
        /// A boolean indicating whether the saved single images should be saved as stacks based on compatible size and channels (or as one channel if there are an incompatible number of channels), or whether acquired single images should be saved as individuals.
        /// </summary>
        public ValueParameter<bool> SaveIntoGroups
            {
            get;
            private set;
            }

        /// <summary>
        /// Displayed information for the acquired single channel images
        /// </summary>
        public AcquisitionDisplaySeriesData DisplaySeries
            {
            get;
            private set;
            }

        /// <summary>
        /// Saves the displayed acquired images
        /// </summary>
        public CommandParameter SaveImages
            {
            get;
            private set;
            }
        
        /// <summary>
        /// Accessor for the access state of the save image channel command
        /// </summary>
        public StateAccessParameter SavingStateAccess
            {
            get;
            private set;
            }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleImageAcquisitionComponent" /> class.
        /// </summary>
        public SingleImageAcquisitionComponent()
            {
            this.SeriesData = new ObservableCollection<SingleImageChannelSeriesData>();
            }
        #endregion
     
        #region ILogicComponent members

        /// <summary>
        /// Initializes the component.
        /// </summary>
        /// <param name="container">The composition container.</param>
        public void Initialize(CompositionContainer container)
            {
            s_log.Info("SingleImageAcquisitionComponent: Initialization");
            
            // Initialize and Shutdown must alternate; a second Initialize would subscribe the
            // handlers twice and allocate new hints.
            if (this.IsComponentActive)
                {
                // throw a meaningful exception so that we're sure that the mistake will be detected.
                throw new LogicFailureException("The SingleImageAcquisitionComponent should not be initialized multiple times.");
                }

            // The token identifies acquisitions started through AcquireAllChannels;
            // _HandleAcquisitionCompleteEvent rejects completions carrying any other id.
            this._singleImageAcquisitionToken = OperationTokenService.GetNextToken();
            this._requestHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.NavigationImage, true);
            this._datasetPlaneHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.DisplayedImage, true);
            
            this.ClearAllSeriesData();
            
            // Create our parameters and access states
            this.AcquisitionStatus = new AcquisitionStatusSuite();
            this.SaveAsIndividuals = ValueParameter<bool>.Create(null, _SaveAsIndividualsID, UserStrings.SingleImageSaveAsIndividualsDisplayName, UserStrings.SingleImageSaveAsIndividualsDescription, false);
            this.SaveIntoGroups    = ValueParameter<bool>.Create(null, _SaveIntoGroupsID, UserStrings.SingleImageSaveIntoGroupsDisplayName, UserStrings.SingleImageSaveIntoGroupsDescription, true);
            this.SaveImages = CommandParameter.Create(null, _SaveImagesID, UserStrings.SingleImageSaveDisplayName, UserStrings.SingleImageSaveDescription, this._SaveImages);

            this.SavingStateAccess = StateAccessParameter.Create(null, _SavingStateAccessId);

            this.SavingStateAccess.AddModifiableDependencyOn(ApplicationLogic.Acquisition.SnapStateAccess);
            // Saving starts disabled and becomes available only through the SavingStateAccess
            // dependency, which itself depends on snap access and on the display series' own
            // saving state.
            this.SaveImages.SetIsModifiable(false);
            this.SaveImages.AddModifiableDependencyOn(this.SavingStateAccess); // Only save if recently acquired and has not been saved into a channel

            this.SaveIntoGroups.AddDependencyOn(this.SaveAsIndividuals, this._SetSaveAsIndividualsInverse);
            this.SaveAsIndividuals.AddDependencyOn(this.SaveIntoGroups, this._SetSaveIntoGroupsInverse);

            this.IsComponentActive = true;
            s_log.Info("SingleImageAcquisitionComponent: Initialization complete");

            // The display series is created after IsComponentActive is set, so DisplaySeries is
            // null until this point; events are subscribed last so no handler can run before
            // DisplaySeries exists.
            this._activeSeriesId = 0;
            this.DisplaySeries = new AcquisitionDisplaySeriesData(this._activeSeriesId);
            this.SavingStateAccess.AddModifiableDependencyOn( this.DisplaySeries.SavingStateAccess);

            this._SubscribeToEvents();
            }

        /// <summary>
        /// Save command to save images using the model logic to save the acquired images
        /// </summary>
        /// <param name="obj">An ignored argument where other commands expect an argument</param>
        /// <exception cref="LogicFailureException">Indicates a condition that was unexpected by the logic.</exception>
        private void _SaveImages(Object obj)
            {
            try
                {
                // The save goes through ApplicationLogic.SingleImageAcquisition rather than this
                // instance, so it acts on whichever component that property holds.
                ApplicationLogic.SingleImageAcquisition._SaveAllDisplayChannels(ApplicationLogic.SingleImageAcquisition.DisplaySeries);
                }
            // Provide user-specific description of LogicFailureException when saving images with write access error (happens when writing a new experiment if user does not have write access)
            catch (ExperimentSavePathWriteException exception)
                {
                // A write-path failure is reported with the path so the user sees where the
                // experiment could not be written; every other logic failure gets the generic
                // notice.
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Default);
                s_notificationHelper.Error(4202, exception.Path);
                }
            catch (LogicFailureException exception)
                {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.Default);
                s_notificationHelper.Error(8000);
                }
            }

        /// <summary>
        /// A method to update the SaveAsIndividuals facet when the value of SaveIntoGroups is changed
        /// </summary>
        /// <param name="facet">The facet representing what kinds of change occurred</param>
        private void _SetSaveIntoGroupsInverse(Facets facet)
            {
            // Only value changes are handled, and only when both flags are equal, so setting the
            // inverse does not trigger an endless back-and-forth between the two dependent
            // parameters.
            if ((facet == Facets.Value) &&
                (this.SaveAsIndividuals.GetValue() == this.SaveIntoGroups.GetValue()))
                {
                this.SaveAsIndividuals.SetValue(!this.SaveIntoGroups.GetValue());
                }
            }

        /// <summary>
        /// A method to update the SaveIntoGroups facet when the value of SaveAsIndividuals is changed
        /// </summary>
        /// <param name="facet">The facet representing what kinds of change occurred</param>
        private void _SetSaveAsIndividualsInverse(Facets facet)
            {
            // Same guard as _SetSaveIntoGroupsInverse; together they keep SaveAsIndividuals and
            // SaveIntoGroups always opposite.
            if ((facet == Facets.Value) &&
                (this.SaveIntoGroups.GetValue() == this.SaveAsIndividuals.GetValue()))
                {
                this.SaveIntoGroups.SetValue(!this.SaveAsIndividuals.GetValue());
                }
            }

        /// <summary>
        /// Shutdowns the component.
        /// </summary>
        public void Shutdown()
            {
            s_log.Info("SingleImageAcquisitionComponent: Shutdown");
            if (!this.IsComponentActive)
                {
                // throw a meaningful exception so that we're sure that the mistake will be detected.
                throw new LogicFailureException("The SingleImageAcquisitionComponent should not be shutdown when it is not initialized.");
                }

            // Events are unsubscribed before the series data is cleared so no late plane can add
            // data to a collection that is being disposed.
            this.AcquisitionStatus.Shutdown();
            this._UnsubscribeFromEvents();
            this.ClearAllSeriesData();

            // Only the navigation hint is closed here; _datasetPlaneHint is created in Initialize
            // but not closed in Shutdown.
            if (this._requestHint != null)
                {
                ApplicationLogic.ResponsivenessLogic.CloseHint( this._requestHint );
                }

            this.IsComponentActive = false;
            s_log.Info("SingleImageAcquisitionComponent: Shutdown complete");
            }

        /// <summary>
        /// Called after all components have been initialized.
        /// </summary>
        public void PostInitialize()
            {
            }

        /// <summary>
        /// Called just prior to shutting down all components.
        /// </summary>
        public void PreShutdown()
            {
            }

        /// <summary>
        /// Updates the configuration.
        /// </summary>
        public void UpdateConfiguration()
            {
            }

        /// <summary>
        /// Applies the configuration.
        /// </summary>
        public void ApplyConfiguration()
            {
            }

        # endregion

        #region Acquired data subscription and unsubscription

        /// <summary>
        /// Subscribes to single image acquisition events
        /// </summary>
        private void _SubscribeToEvents()
            {
            ProtocolManager protocolManager = AcquisitionManager.Manager.ProtocolManager;
            protocolManager.SingleImagePlaneReady                += _HandleAcquiredPlaneReadyEvent;
            protocolManager.AcquisitionStarted                   += _HandleAcquisitionStartedEvent;
            protocolManager.SingleImageAcquisitionComplete       += _HandleAcquisitionCompleteEvent;
            protocolManager.SeriesAcquiredPlaneReady             += _HandleSeriesAcquiredPlaneReadyEvent;
            protocolManager.SnapAcquiredPlaneReady               += this._HandleSnapAcquiredImageReadyEvent;

            ExperimentComponent experimentComponent = ApplicationLogic.ExperimentComponent;
            experimentComponent.ExperimentDatasetCollectionChanged += _HandleTargetDatasetMightBeDeleted;
            experimentComponent.ActiveExperimentClosing += this._HandleTargetDatasetWillBeClosed;
            }

        /// <summary>
        /// Respond to the acquired image from a snap.
        /// </summary>
        /// <param name="sender">The entity that generated this event.</param>
        /// <param name="e">The parameters related to the event.</param>
        private void _HandleSnapAcquiredImageReadyEvent(object sender, AcquiredPlaneReadyEventArgs e)
            {
            // The event data is held for the whole handler and released at the end, so the image
            // stays valid while it is copied into the series.
            e.Hold();
            
            SingleImageChannelSeriesData data = this._multiDimensionalAcquisitionData;

            // Snapped images join the multidimensional series only while a protocol is active and
            // that series already exists; otherwise each snap starts its own series.
            bool doNotUseMultiDimensions =
                !AcquisitionManager.Manager.AcquisitionStatusMonitor.IsProtocolActive || // Multidimensional acquisition is not active, so we can't actively snap with it
                (data == null);                                                          // We don't have multidimensional acquisition data yet
            if (doNotUseMultiDimensions)
                {
                // Determine if the data should be placed in a new group
                bool placeInNewSeriesGroup = this.SeriesData.Count > 0;

                // Start the single-image-acquisition as a new series
                data = new SingleImageChannelSeriesData(e.NumberOfChannels, MultidimensionalSeriesId, false, placeInNewSeriesGroup);

                // Register the series data with our list
                AppContext.Invoke((Action<SingleImageChannelSeriesData>)((SingleImageChannelSeriesData d) => this.SeriesData.Add(d)), data );
                }
            else if (data.ChannelData.Count != e.NumberOfChannels)
                {
                // If it turns out our assumption of the number of channels was wrong (that should never be the case, but if it is), then ...

                // ... remove our existing data ...
                AppContext.Invoke((Action<SingleImageChannelSeriesData>)((SingleImageChannelSeriesData d) => this.SeriesData.Remove(d)), data);

                // ... recalculate whether the data should live in a new group ...
                bool placeInNewGroup = this.SeriesData.Count > 0;

                // ... dispose of the old data ...
                data.Dispose( );

                // ... and create replacement data
                data = new SingleImageChannelSeriesData(e.NumberOfChannels, MultidimensionalSeriesId, false, placeInNewGroup);
                AppContext.Invoke( (Action<SingleImageChannelSeriesData>)((SingleImageChannelSeriesData d) => this.SeriesData.Add(d)), data);
                }
            else if (this.SeriesData.Last() != data)
                {
                // If the data isn't last in the series data, re-add it to move it to the end
                AppContext.Invoke((Action<SingleImageChannelSeriesData>)((SingleImageChannelSeriesData d) => { this.SeriesData.Remove(data); this.SeriesData.Add(data); }), data);
                }

            // Deleting the old thumbnail forces LoadThumbnail to regenerate it from the newly
            // captured image instead of showing a cached one.
            if (( e.ThumbnailFileName != null ) && File.Exists( e.ThumbnailFileName ))
                {
                // This will force a reload of the thumbnail image so we can see the re-captured saved image.
                File.Delete( e.ThumbnailFileName );
                }
            // Unlike the multidimensional handler, the snap keeps its source file name, so its
            // channels can later be copied by _SaveAllDisplayChannels.
            data.SetChannel(e.SourceFileName, true, e.PlaneLocation.ChannelStep, e.ImageData);
            data.LoadThumbnail(this._requestHint);

            this.DisplaySeries.UpdateFromData(data);

            // The snap series becomes the multidimensional series, so later snaps and series
            // planes append to it rather than creating new entries.
            this._multiDimensionalAcquisitionData = data;
            this._RaiseAcquisitionDisplayUpdated(false);
            e.Release();
            }

        /// <summary>
        /// Unsubscribes from single image acquisition events
        /// </summary>
        private void _UnsubscribeFromEvents()
            {
            ExperimentComponent experimentComponent = ApplicationLogic.ExperimentComponent;
            experimentComponent.ExperimentDatasetCollectionChanged -= _HandleTargetDatasetMightBeDeleted;
            experimentComponent.ActiveExperimentClosing -= this._HandleTargetDatasetWillBeClosed;

            ProtocolManager protocolManager = AcquisitionManager.Manager.ProtocolManager;
            protocolManager.SingleImagePlaneReady                -= _HandleAcquiredPlaneReadyEvent;
            protocolManager.AcquisitionStarted                   -= _HandleAcquisitionStartedEvent;
            protocolManager.SingleImageAcquisitionComplete       -= _HandleAcquisitionCompleteEvent;
            protocolManager.SeriesAcquiredPlaneReady             -= _HandleSeriesAcquiredPlaneReadyEvent;
            protocolManager.SnapAcquiredPlaneReady               -= this._HandleSnapAcquiredImageReadyEvent;
            }

        #endregion

        #region Misc methods

        /// <summary>
        /// Clears the series data for the overall controller for all acquired single images
        /// </summary>
        public void ClearAllSeriesData()
            {
            // The items are copied out before Clear so they can be disposed after the UI
            // collection no longer references them; the whole block runs on the application
            // context because SeriesData is bound to the UI.
            Action invoke = () =>
                {
                List<SingleImageChannelSeriesData> list = new List<SingleImageChannelSeriesData>();
                list.AddRange(this.SeriesData);
                this.SeriesData.Clear();
                this._multiDimensionalAcquisitionData = null;
                
                // Dispose of all data in the clear
                list.ForEach( i => i.Dispose() );
                };
            AppContext.Invoke(invoke);
            }

        /// <summary>
        /// Clears the display
        /// </summary>
        public void ClearDisplay()
            {
            DisplaySeries.ClearDisplay();
            }

        #endregion Misc methods

        #region Plane acquisition

        /// <summary>
        /// Acquires all selected channels from the acquisition with the service's unique acquisition ID.
        /// </summary>
        /// <returns>The acquisition ID for subsequent acquisitions</returns>
        public int AcquireAllChannels()
            {
            BelleRo.Acquisition.AcquisitionManager mgr = AcquisitionManager.Manager;
            // BeginAcquire with this token lets single images be acquired even while
            // multidimensional acquisition is active; the returned token is the same value on
            // every call.
            mgr.ProtocolManager.BeginAcquire(this._singleImageAcquisitionToken); //use our specified unique token
            return this._singleImageAcquisitionToken;
            }

        /// <summary>
        /// Save all the acquired images at once from the currently displayed data
        /// </summary>
        /// <param name="seriesData">The series data to save</param>
        /// <exception cref="LogicFailureException">Indicates a condition that was unexpected by the logic.</exception>
        private void _SaveAllDisplayChannels(AcquisitionDisplaySeriesData seriesData)
            {
            if (seriesData == null)
                {
                throw new LogicFailureException(_NoChannelSeriesDataAvailableMessage);
                }

            // A series whose saving state is no longer modifiable has already been written; saving
            // it again would add duplicate planes.
            if (!seriesData.SavingStateAccess.GetIsModifiable())
                {
                throw new LogicFailureException(_ChannelSeriesAlreadySavedMessage);
                }

            // A null dataset means nothing is saved and no error is raised.
            IDataset targetDataset = this._ConfigureSavingDataset(seriesData);
            if (targetDataset != null)
                {
                try
                    {
                    // The new stage step index equals the current count, so with 3 existing steps
                    // the planes go into step 3 and file names read "SingleImage_t0003_c{n}.tif".
                    int stageStep = targetDataset.NumberOfStageSteps;
                    targetDataset.StartAddStageStep(stageStep);

                    IList<SingleImageSingleChannelData> channelsToSave = seriesData.GetAcquiredChannelData();

                    for (int channelStep = 0; channelStep < channelsToSave.Count; channelStep++)
                        {
                        PlaneLocation location = new PlaneLocation(0, 0, channelStep, stageStep);
                        string filePath = this._GetFilePath(location);

                        SingleImageSingleChannelData channelData = channelsToSave[channelStep];
                        // A missing channel aborts the whole stage step; the catch below rolls
                        // back planes already added in this step.
                        if (channelData == null)
                            {
                            throw new LogicFailureException(_SaveNullChannelErrorMessage);
                            }

                        // Copy the last acquired image corresponding to the current channel to the desired location.
                        this._DuplicatePixelsFile(channelData.FileName, filePath);

                        targetDataset.AddPlaneInStageStep(location, filePath, null);
                        // A zero width marks a dataset created empty; the first saved series
                        // defines its size and depth, so later saves with the same size can reuse
                        // it.
                        if (this._targetWidth == 0)
                            {
                            // If the target dataset has not been created with image parameters, we do so using these parameters.
                            this._targetWidth = seriesData.Width;
                            this._targetHeight = seriesData.Height;
                            this._targetBitDepth = seriesData.BitDepth;
                            }
                        }

                    // The saved state is changed only after the stage step commits, so a failed
                    // save leaves the series available to save again.
                    targetDataset.EndAddStageStep(commitImmediately: true);
                    seriesData.SavingStateAccess.SetIsModifiable(false);
                    }
                catch (Exception exception)
                    {
                    // Any failure, including file copy errors, rolls back the partly built stage
                    // step before being reported and rethrown to _SaveImages.
                    targetDataset.RollbackStageStep();

                    ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.SaveCurrentExperimentFilePath);

                    // rethrow the exception to be handled by the relaying function
                    throw;
                    }
                }
            }

        /// <summary>
        /// Gets the file path for the specified location
        /// </summary>
        /// <param name="location">The location</param>
        /// <returns>The path to the image corresponding to the location</returns>
        private string _GetFilePath(PlaneLocation location)
            {
            string fileName = string.Format(CultureInfo.InvariantCulture, "SingleImage_t{0:0000}_c{1}.tif",
                                location.StageStep,
                                location.ChannelStep);

            ExperimentBase experimentBase = ApplicationLogic.ExperimentComponent.ActiveExperiment;
            // The file goes next to the experiment file; a path with no directory gives an empty
            // directory, so the name resolves relative to the current directory.
            string filepath = Path.Combine(Path.GetDirectoryName(experimentBase.FullPath) ?? String.Empty, fileName);
            return filepath;
            }

        /// <summary>
        /// Determines if the supplied display data is compatible with the target dataset. If it is incompatible or there is no target dataset, a new one will be created using the experiment component logic.
        /// </summary>
        /// <param name="series">The series to be saved</param>
        /// <returns>A compatible dataset for the series to be saved</returns>
        private IDataset _ConfigureSavingDataset(AcquisitionDisplaySeriesData series)
            {
            if (series == null)
                {
                throw new ArgumentNullException("series");
                }

            // Require a new experiment save if the dataset does not already exist or does not contain the acquired channels (not files because they may have changed position)
            bool requiresNewExperimentSave   = false;
            bool requiresDatasetParameterSet = false;

            IDataset targetDataset = this.TargetDataset;
            AcquisitionDisplaySeriesData displaySeries = series;

            // A series missing any channel always gets its own new dataset, but TargetDataset is
            // left unchanged, so later complete series can still go to the previous target.
            if (!_AreAllChannelsAcquired(series))
                {
                requiresNewExperimentSave = true;
                }
            else if (null == TargetDataset ||
                     !_ChannelsMatch(TargetDataset.Channels, displaySeries.Channels) ||
                     _targetWidth != displaySeries.Width ||
                     _targetHeight != displaySeries.Height ||
                     _targetBitDepth != displaySeries.BitDepth ||
                     SaveAsIndividuals.GetValue())
                {
                // Clearing first drops the old sizes; the new dataset is assigned back below so
                // following compatible saves reuse it.
                TargetDataset = null;
                requiresNewExperimentSave  = true;
                requiresDatasetParameterSet = true;
                }

            ExperimentComponent experimentComponent = ApplicationLogic.ExperimentComponent;

            // In this case, let's make sure that we have an experiment for saving the data
            Experiment experiment = experimentComponent.ActiveExperiment as Experiment ?? experimentComponent.CreateNewExperiment();
            // Writability is checked before any dataset is created, so a read-only location fails
            // before the experiment is changed.
            experimentComponent.ValidateExperimentFileWritable();

            if (requiresNewExperimentSave)
                {
                // The new dataset holds only the channels actually acquired, with one of the first
                // count argument.
                targetDataset = experiment.CreateNewDataset(displaySeries.GetAcquiredChannels().Values.ToList(), 1, 0, true, true);
                }

            if (requiresDatasetParameterSet)
                {
                // If there was not an acceptable target dataset, note the properties of the new dataset for future saves
                TargetDataset = targetDataset;
                }

            return targetDataset;
            }

        /// <summary>
        /// Determines if the supplied display data has acquired all channels for the overall template data
        /// </summary>
        /// <param name="displayData">The display data to check against the overall template data</param>
        /// <returns>whether the display data has acquired all channels for the overall template data</returns>
        private bool _AreAllChannelsAcquired(AcquisitionDisplaySeriesData displayData)
            {
            IList<SingleImageSingleChannelData> data = displayData.ChannelData;
            // An empty channel list counts as fully acquired.
            return data.All(channel => (channel != null));
            }

        /// <summary>
        /// Determines if all channels in each dictionary are of an identical data by name and wavelength
        /// </summary>
        /// <param name="a">Dictionary a containing channels</param>
        /// <param name="b">Dictionary b containing channels</param>
        /// <returns>Whether the dictionaries of channels are identical</returns>
        private bool _ChannelsMatch(ICollection<KeyValuePair<int, Channel>> a, IDictionary<int, Channel> b)
            {
            // Channels match only if keys, names and wavelengths all agree; order of enumeration
            // does not matter because lookup is by key.
            if (a.Count != b.Count())
                {
                return false;
                }
            foreach (var kvp in a)
                {
                Channel channelA = kvp.Value;
                Channel channelB;
                if (!b.TryGetValue(kvp.Key, out channelB))
                    {
                    return false;
                    }

                if ((channelA.Name != channelB.Name) ||
                    (!channelA.Wavelength.Equals(channelB.Wavelength)))
                    {
                    return false;
                    }
                }

            return true;
            }

        /// <summary>
        /// Copies a file to a new location
        /// </summary>
        /// <param name="sourceFileName">The source file</param>
        /// <param name="destinationFileName">The destination file name</param>
        /// <exception cref="LogicFailureException">Indicates a condition that was unexpected by the logic.</exception>
        private void _DuplicatePixelsFile(string sourceFileName, string destinationFileName)
            {
            try
                {
                // File.Copy without overwrite fails if the destination exists, which surfaces as
                // an IOException and becomes a LogicFailureException that rolls back the stage
                // step.
                File.Copy(sourceFileName, destinationFileName);
                }
            catch (IOException exception)
                {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.OperationFailed);
                throw new LogicFailureException(_CopyFileErrorMessage, exception);
                }
            catch (NotSupportedException exception)
                {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.OperationFailed);
                throw new LogicFailureException(_CopyFileErrorMessage, exception);
                }
            catch (UnauthorizedAccessException exception)
                {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.OperationFailed);
                throw new LogicFailureException(_CopyFileErrorMessage, exception);
                }
            }

        /// <summary>
        /// Handles potential changes in the image dataset without explicit component interaction
        /// </summary>
        /// <param name="sender">The entity that generated this event.</param>
        /// <param name="e">The parameters related to the event.</param>
        private void _HandleTargetDatasetMightBeDeleted(object sender, ExperimentDatasetCollectionChangedEventArgs e)
            {
            // Only removal of the exact target dataset clears it; other dataset changes keep the
            // target.
            if ((e.EventType == ExperimentDatasetCollectionChangedEventType.Remove) && // If a dataset was removed
                (e.Dataset == this.TargetDataset)) // And the removed dataset was the target dataset
                {
                this.TargetDataset = null; // We must clear the target experiment
                }
            }

        /// <summary>
        /// Handles potential changes in the image dataset without explicit component interaction
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void _HandleTargetDatasetWillBeClosed(object sender, EventArgs e)
            {
            // Closing the experiment always drops the target, since its datasets belong to the
            // closing experiment.
            this.TargetDataset = null; // We must clear the target experiment
            }
        #endregion
        
        #region Acquired data event logic

        /// <summary>
        /// Handles the acquired plane ready event.
        /// </summary>
        /// <param name="sender">The acquisition manager.</param>
        /// <param name="e">Contains the acquired image, the acquisition token, and the channel number.</param>
        private void _HandleAcquiredPlaneReadyEvent(object sender, AcquiredPlaneReadyEventArgs e)
            {
            e.Hold();
            // Display listeners are notified before the plane is stored, so the update is raised
            // ahead of the new data being added.
            if (e.IsForDisplay)
                {
                this._RaiseAcquisitionDisplayUpdated(false);
                }
            // Acquisition id 0 marks planes not started through this component's token; each such
            // plane becomes its own series entry.
            if (0 == e.AcquisitionId) // This is an acquisition not requested by this service
                {
                this._HandleSingleChannelPlaneReady(e); // This is for a single channel acquisition, not necessarily internal to this service
                }
            else
                {
                this._HandleSingleImageAcquisitionPlaneReady(e); // This is for a multiple channel acquisition requested internal to this service
                }

            e.Release();
            }

        /// <summary>
        /// Handles the multidimensional acquisition planes during the acquisition
        /// </summary>
        /// <param name="sender">The acquisition manager.</param>
        /// <param name="e">Contains the acquired image, the acquisition token, and the channel number.</param>
        private void _HandleSeriesAcquiredPlaneReadyEvent(object sender, AcquiredPlaneReadyEventArgs e)
            {
            e.Hold();
            if (e.IsForDisplay)
                {
                this._HandleMultidimensionalAcquisitionPlaneReady(e);
                }
            e.Release();
            }

        /// <summary>
        /// Handles the acquired plane ready event.
        /// </summary>
        /// <param name="e">Contains the acquired image, the acquisition token, and the channel number.</param>
        private void _HandleSingleChannelPlaneReady(AcquiredPlaneReadyEventArgs e)
            {
            // A display plane arriving while a multichannel acquisition is in progress is treated
            // as a logic error.
            if (this._activeAcquisitionData != null && e.IsForDisplay)
                {
                throw new LogicFailureException("Received a plane for a single channel acquisition when multiple channel acquisition is active");
                }

            e.Hold();

            // Once the displayed series has been saved, the display is cleared so the new image
            // does not mix with saved data.
            if (!DisplaySeries.SavingStateAccess.GetIsModifiable() /* Data has been saved and should not be updated */    )
                {
                DisplaySeries.ClearDisplay();
                }
            this._RaiseAcquisitionDisplayUpdated(false);
            
            // Check whether the acquired data should be included in the acquired data series or whether it
            // should be in a new series because of the acquired parameters changing
            bool changed = this._ImageParametersChanged(e);

            if (changed)
                {
                // If the overall series has changed ...
                this._IncrementSeriesId();
                }

            // A new group is marked only when parameters changed and there is an earlier series to
            // separate from; the first series never starts a group.
            bool placeInSeries = changed && (this.SeriesData.Count > 0);
            SingleImageChannelSeriesData data = new SingleImageChannelSeriesData(e.NumberOfChannels, this._activeSeriesId, true, placeInSeries);
            data.SetChannel(e.SourceFileName, false, e.PlaneLocation.ChannelStep, e.ImageData);
            data.LoadThumbnail(this._requestHint);
            this.DisplaySeries.UpdateFromData(data);

            // In order to update the UI in a safe way, we invoke it on the proper context (i.e. thread)
            Action<SingleImageChannelSeriesData> invoke = d => this.SeriesData.Add( d );
            AppContext.Invoke( invoke, data );
            e.Release();
            }

        /// <summary>
        /// Increments the series id for the new series
        /// </summary>
        private void _IncrementSeriesId()
            {
            _activeSeriesId++;
            }

        /// <summary>
        /// Handles the multidimensional acquisition planes during the acquisition
        /// </summary>
        /// <param name="e">Contains the acquired image, the acquisition token, and the channel number.</param>
        /// <exception cref="LogicFailureException">Indicates a condition that was unexpected by the logic.</exception>
        private void _HandleMultidimensionalAcquisitionPlaneReady(AcquiredPlaneReadyEventArgs e)
            {
            e.Hold();

            // Create acquisition data for the active acquisition if it doesn't already exist
            if (this._multiDimensionalAcquisitionData == null)
                {
                // Determine whether the data should be placed in a new group
                this._multiDimensionalAcquisitionData = new SingleImageChannelSeriesData(e.NumberOfChannels, MultidimensionalSeriesId, true, this.SeriesData.Count > 0);
                AppContext.Invoke((Action<SingleImageChannelSeriesData>)((SingleImageChannelSeriesData d) => this.SeriesData.Add(d)), this._multiDimensionalAcquisitionData);
                }
            // If it turns out our assumption of the number of channels is wrong (that should never be the case, but if it is),
            // Then remove our existing data, recalculate whether the data should live in a new group,
            // and create replacement data
            else
                {
                // If the channel counts don't match
                if (this._multiDimensionalAcquisitionData.ChannelData.Count != e.NumberOfChannels)
                    {
                    // ... remove our existing data ...
                    AppContext.Invoke((Action<SingleImageChannelSeriesData>)((SingleImageChannelSeriesData d) => this.SeriesData.Remove(d)), this._multiDimensionalAcquisitionData);

                    // ... recalculate whether the data should live in a new group ...
                    bool placeInNewGroup = this.SeriesData.Count > 0;

                    // ... and create replacement data
                    this._multiDimensionalAcquisitionData = new SingleImageChannelSeriesData(e.NumberOfChannels, MultidimensionalSeriesId, true, placeInNewGroup);
                    AppContext.Invoke((Action<SingleImageChannelSeriesData>)((SingleImageChannelSeriesData d) => this.SeriesData.Add(d)), this._multiDimensionalAcquisitionData);
                    }
                else if (this.SeriesData.Last() != this._multiDimensionalAcquisitionData)
                    {
                    // Otherwise if the multidimensional data is not the last item in our list
                    // re-add it to move it to the end to display in the proper order
                    AppContext.Invoke((Action<SingleImageChannelSeriesData>)((SingleImageChannelSeriesData d) => { this.SeriesData.Remove(this._multiDimensionalAcquisitionData); this.SeriesData.Add(this._multiDimensionalAcquisitionData); }), this._multiDimensionalAcquisitionData);
                    }
                }

            // Now apply the acquired image to the multidimensional acquisition
            SingleImageChannelSeriesData data = this._multiDimensionalAcquisitionData;
            // Multidimensional planes are stored without a source file name, so they are not saved
            // through _SaveAllDisplayChannels.
            data.SetChannel(null, false, e.PlaneLocation.ChannelStep, e.ImageData);
            data.LoadThumbnail(this._requestHint);
            this.DisplaySeries.UpdateFromData(data);
            e.Release();
            }

        /// <summary>
        /// Handles the single image acquisition planes during the acquisition
        /// </summary>
        /// <param name="e">Contains the acquired image, the acquisition token, and the channel number.</param>
        /// <exception cref="LogicFailureException">Indicates a condition that was unexpected by the logic.</exception>
        private void _HandleSingleImageAcquisitionPlaneReady(AcquiredPlaneReadyEventArgs e)
            {
            e.Hold();

            // Create acquisition data for the active acquisition if it doesn't already exist
            if (this._activeAcquisitionData == null)
                {
                // Check whether the acquired data should be included in the acquired data series or whether it
                // should be in a new series because of the acquired parameters changing
                bool changed = this._ImageParametersChanged(e);
                if (changed)
                    {
                    // If the overall series has changed, increment the series number
                    this._IncrementSeriesId();
                    }
                // Determine whether the data should be placed in a new group
                bool placeInNewGroup = changed && (this.SeriesData.Count > 0);
                this._activeAcquisitionData = new SingleImageChannelSeriesData(e.NumberOfChannels, this._activeSeriesId, true, placeInNewGroup);
                AppContext.Invoke( (Action<SingleImageChannelSeriesData>)((SingleImageChannelSeriesData d) => this.SeriesData.Add(d)), this._activeAcquisitionData);
                }

            // Validate that the acquired plane is as expected
            if (this._activeAcquisitionData.ChannelData.Count != e.NumberOfChannels)
                {
                throw new LogicFailureException("Received a plane for a multi-channel acquisition with the wrong number of channels indicated");
                }
            
            // Now apply the acquired image to the multichannel acquisition
            SingleImageChannelSeriesData data = this._activeAcquisitionData;
            data.SetChannel(e.SourceFileName, false, e.PlaneLocation.ChannelStep, e.ImageData);
            data.LoadThumbnail(this._requestHint);
            this.DisplaySeries.UpdateFromData(data);
            e.Release();
            }

        /// <summary>
        /// Returns whether the received image parameters of the acquired plane are of different parameters than the last image
        /// </summary>
        /// <param name="e">The acquisition event whose parameters should be evaluated</param>
        /// <returns>Whether the parameters changed</returns>
        private bool _ImageParametersChanged(AcquiredPlaneReadyEventArgs e)
            {
            e.Hold();

            // If none of the channels have yet started being displayed, they are obviously different
            if (this.SeriesData.Count == 0 )
                {
                e.Release();
                return true;
                }
            
            // Comparison is only against the most recent series: channel count first, then width,
            // height and bit depth.
            SingleImageChannelSeriesData data = this.SeriesData.Last();

            if (e.NumberOfChannels != data.ChannelData.Count)
                {
                e.Release();
                return true;
                }

            Pixels pixelData = e.ImageData.Pixels;
            bool changed = pixelData.Width != data.Width || pixelData.Height != data.Height || (pixelData.BitDepth != data.BitDepth);
            e.Release();
            return changed;
            }

        /// <summary>
        /// Handles the acquisition started event.
        /// </summary>
        /// <param name="sender">The acquisition manager.</param>
        /// <param name="e">Contains the number of channels, the duration, the point count, the start time, and the acquisition token.</param>
        private void _HandleAcquisitionStartedEvent(object sender, AcquisitionStartedEventArgs e)
            {
            switch (e.Mode)
                {
                case AcquisitionModeType.SingleImageAcquisition:
                    // A new single image acquisition may only start after the previous one has
                    // completed and cleared _activeAcquisitionData.
                    if (this._activeAcquisitionData != null)
                        {
                        throw new LogicFailureException("Attempted to start single image acquisition when previous single image acquisition has not completed");
                        }
                    // The field is already null here because of the check above.
                    this._activeAcquisitionData = null; // This is processed in the UI thread; in case something went wrong last time, now we're sure we're starting a new series.
                    this._RaiseAcquisitionDisplayUpdated(false);
                    break;
                case AcquisitionModeType.Panorama:
                    // We don't do anything when the panorama acquisition starts.
                    break;
                default:
                    // Other modes, such as multidimensional runs, reset the acquisition status and
                    // tell listeners to open it.
                    this.AcquisitionStatus.HandleAcquisitionStarted();
                    this._RaiseAcquisitionDisplayUpdated(true);
                    break;
                }
            }

        /// <summary>
        /// An event indicating that acquisition data has been updated
        /// </summary>
        public event EventHandler<AcquisitionDataUpdatedEventArgs> AcquisitionDataUpdated;

        /// <summary>
        /// Raises the acquisition data updated event
        /// </summary>
        /// <param name="openAcquisitionStatus">whether the acquisition status objects should reset</param>
        private void _RaiseAcquisitionDisplayUpdated(bool openAcquisitionStatus)
            {
            // The handler is copied to a local so a subscriber removed on another thread cannot
            // null it between check and call.
            var handler = this.AcquisitionDataUpdated;
            if (handler != null)
                {
                handler( this, new AcquisitionDataUpdatedEventArgs( openAcquisitionStatus ) );
                }
            }

        /// <summary>
        /// Handles the acquisition complete event.
        /// </summary>
        /// <param name="sender">The acquisition manager.</param>
        /// <param name="e">Contains the number of channels, the duration, the point count, the start time, and the acquisition token.</param>
        /// <exception cref="LogicFailureException">Indicates a condition that was unexpected by the logic.</exception>
        private void _HandleAcquisitionCompleteEvent(object sender, AcquisitionCompleteEventArgs e)
            {
            // If single image acquisition is not supposed to be active
            if (this._activeAcquisitionData == null)
                {
                throw new LogicFailureException("Attempted to complete a single image acquisition when single image acquisition has not been started");
                }

            // If the acquisition completing is not the one we're waiting for ,,,
            if (e.AcquisitionId != this._singleImageAcquisitionToken)
                {
                throw new LogicFailureException("Received a single image acquisition complete message with an invalid acquisition ID");
                }

            // Otherwise it is...
            SingleImageChannelSeriesData data = this._activeAcquisitionData;
            // Clearing the field first lets the next AcquisitionStarted for single images pass its
            // check; the thumbnail is then reloaded with all channels.
            this._activeAcquisitionData = null;

            data.LoadThumbnail(this._requestHint);
            }
        #endregion

        /// <summary>
        /// Selects the given single image acquisition channel series for display
        /// </summary>
        /// <param name="data">The data to select</param>
        public void SelectDataForDisplay( SingleImageChannelSeriesData data)
            {
            this.DisplaySeries.UpdateFromData(data);
            }
        
        #region INotifyPropertyChanged members

        /// <summary>
        /// set PropertyChangedEventHandler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the PropertyChanged event, if any of its subscribers are present.
        /// </summary>
        /// <param name="name">Name of the property that changed.</param>
        private void _NotifyPropertyChanged(String name)
            {
            // The handler is copied to a local so an unsubscribe on another thread cannot null it
            // between check and call.
            var handler = this.PropertyChanged;
            if (handler != null)
                {
                handler(this, new PropertyChangedEventArgs(name));
                }
            }
        #endregion INotifyPropertyChanged members
    }
}
