using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using BelleRo.CacheManager;
using BelleRo.ExperimentManager;
using BelleRo.FileEngine;
using BelleRo.Globals;
using BelleRo.ErrorHandling;
using BelleRo.PersistentStorage;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Parameters;
using BelleRo.Measurement;
using System.Linq;

namespace BelleRo.NX.Logic
{

    /// <summary>
    /// Provides operations for managing a user experiment.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ExperimentComponent : ExperimentLogicBase, ILogicComponent
    {
        #region ILogicComponent Members

        public string UniqueId
        {
            get
            {
                return "BelleRoComponent.ExperimentComponent";
            }
        }

        public bool IsComponentActive { get; private set; }

        public ParameterSuite ConfigurationSettings
        {
            get
            {
                return Settings;
            }
        }

        public string ConfigurationSettingsPropertyName
        {
            get
            {
                return "ExperimentConfiguration";
            }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Constructs an ExperimentComponent object.
        /// </summary>
        public ExperimentComponent()
        {
            Settings = new ExperimentComponentSettings();

            //Instantiate the DirectAccess parameters.
            DirectAccessDatasetNamePrefix = ValueParameter<string>.Create(this, "DatasetsNamePrefix", string.Empty, string.Empty, string.Empty);    
        }

        /// <summary>
        /// Makes the settings dataset name prefix legal and applies it to the experiment when the direct access parameter changes.
        /// </summary>
        /// <param name="obj">The facet that changed.</param>
        private void _HandleDirectAccessDatasetNamePrefixChange(Facets obj)
        {
            if (obj == Facets.Value)
            {
                // The direct access prefix is written to the settings in its legal form before it
                // reaches the experiment, so an illegal prefix typed through the direct access
                // parameter never reaches Experiment.DatasetNamePrefix.
                string legalPrefix = PathParameter.GetLegalFileName((string)DirectAccessDatasetNamePrefix.Value);
                Settings.DatasetNamePrefix.Value = legalPrefix;
                // This writes to Experiment directly and skips the checks in ApplyConfiguration,
                // so the prefix applies at once without the other paths being compared.
                Experiment.DatasetNamePrefix = legalPrefix;
            }
        }

        /// <summary>
        /// Copies the settings dataset name prefix to the direct access parameter when it changes.
        /// </summary>
        /// <param name="obj">The facet that changed.</param>
        private void _HandleSettingsDatasetNamePrefixChange(Facets obj)
        {
            if (obj == Facets.Value)
            {
                DirectAccessDatasetNamePrefix.Value = Settings.DatasetNamePrefix.Value;
            }
        }
        #endregion

        #region LogicComponent Methods

        /// <summary>
        /// Called by the Logic Component Framework at startup.  
        /// It is safe to perform configuration for DI here.
        /// </summary>
        /// <param name="container">The CompositionContainer owned by the Bootstrapper</param>
        public void Initialize(CompositionContainer container)
        {
            // Each prefix parameter depends on the other, so a value change on either side is
            // copied to the other. The copy back stops once the values match, since only a Value
            // facet change triggers a handler.
            Settings.DatasetNamePrefix.AddDependencyOn(DirectAccessDatasetNamePrefix, _HandleDirectAccessDatasetNamePrefixChange);
            // Register the reverse link after the forward one; both must be removed again in
            // Shutdown, or the handlers keep this component reachable.
            DirectAccessDatasetNamePrefix.AddDependencyOn(Settings.DatasetNamePrefix, _HandleSettingsDatasetNamePrefixChange);
            

            // Add the settings to the collection of BelleRoApplication settings
            ApplicationParameterSuite.Add(this);

            //  Initialize defaults
            ActiveExperiment = null;
            FileDialogFilterIndex = 1;

            _SubscribeToEvents();

            // Settings must be loaded after the dependencies are registered, so a stored prefix is
            // also copied into DirectAccessDatasetNamePrefix.
            UemStorage.LoadAndTrackConfiguration(Settings, true);
            SynchronousImageIODataAccess.SetHint(ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.DisplayedImage, true));
            // RecentExperiments is taken from the loaded settings, so it must follow
            // LoadAndTrackConfiguration; _SetExperiment and DeleteExperiment use it and fail on
            // null before Initialize runs.
            this.RecentExperiments = Settings.RecentExperimentsList;

            // IsComponentActive turns true only after every step above succeeds; if an earlier
            // step throws, the component stays inactive.
            IsComponentActive = true;
        }

        /// <summary>
        /// Applies the Experiment settings to the Experiment object
        /// </summary>
        public void ApplyConfiguration()
        {
            ApplyConfiguration(ExceptionHandling.ReportExceptionAsNotification);
        }

        /// <summary>
        /// Appies the Experiment settings to the Experiment object
        /// </summary>
        public void ApplyConfiguration(ExceptionHandling method)
        {            
            // Format preferences are applied every time, even when the path and prefix block below
            // finds nothing changed; each boolean maps to 1 for true and 0 for false.
            ImageIO.SetFormatPreference(FormatId.LeicaLif, ImageFormatPreference.PrefTileScanImageSetInvertXMode, (Settings.LeicaTileScanInvertXMode.GetValue()) ? 1 : 0);
            ImageIO.SetFormatPreference(FormatId.LeicaLif, ImageFormatPreference.PrefTileScanImageSetInvertYMode, (Settings.LeicaTileScanInvertYMode.GetValue()) ? 1 : 0);
            ImageIO.SetFormatPreference(FormatId.LeicaLif, ImageFormatPreference.PrefTileScanImageSetSwapXYMode, (Settings.LeicaTileScanSwapXYMode.GetValue()) ? 1 : 0);
            ImageIO.SetFormatPreference(FormatId.OlympusFluoViewOif, ImageFormatPreference.PrefOifOpenMode, (Settings.OlympusOifSeriesOpenMode.GetValue()) ? 1 : 0);            
            
            // Note: if ExperimentConfiguration is enhanced with another parameter (or more), a copy of the 
            // if statement below will need to be added in each of the ||s. Otherwise it is possible that
            // when that parameter is updated, ApplyConfiguration will do nothing.
            if (Settings.ExperimentLoadDirectoryPath.GetValue() != ExperimentLoadDirectoryPath ||
                Settings.OpenImageDirectoryPath.GetValue() != OpenImageDirectoryPath ||
                Settings.ExperimentSaveDirectoryPath.GetValue() != Experiment.ExperimentSaveFolderPath ||
                Settings.ExperimentNamePrefix.GetValue() != Experiment.ExperimentNamePrefix ||
                Settings.DatasetNamePrefix.GetValue() != Experiment.DatasetNamePrefix)
            {
                // Only the first illegal setting is reported, in this order: load path, save path,
                // experiment prefix, image path, dataset prefix. If any one is illegal, none of
                // the five values is applied, not even the legal ones.
                if (!Settings.ExperimentLoadDirectoryPath.IsLegal)
                {
                    // Any handling mode other than ReportExceptionAsNotification throws instead,
                    // so callers that pass another mode must catch ArgumentException.
                    if (method == ExceptionHandling.ReportExceptionAsNotification)
                    {
                        s_notificationHelper.Post(
                            4005,
                            NotificationSeverity.Warning,
                            Settings.ExperimentLoadDirectoryPath.GetValue());
                    }
                    else
                    {
                        throw new ArgumentException("Illegal characters in experiment load path: " + Settings.ExperimentLoadDirectoryPath.GetValue());
                    }
                }
                else if (!Settings.ExperimentSaveDirectoryPath.IsLegal)
                {
                    if (method == ExceptionHandling.ReportExceptionAsNotification)
                    {
                        s_notificationHelper.Post(
                            4007,
                            NotificationSeverity.Warning,
                            Settings.ExperimentSaveDirectoryPath.GetValue());
                    }
                    else
                    {
                        throw new ArgumentException("Illegal characters in experiment save path: " + Settings.ExperimentSaveDirectoryPath.GetValue());
                    }
                }
                else if (!Settings.ExperimentNamePrefix.IsLegal)
                {
                    if (method == ExceptionHandling.ReportExceptionAsNotification)
                    {
                        s_notificationHelper.Post(
                            4008,
                            NotificationSeverity.Warning,
                            Settings.ExperimentNamePrefix.GetValue());
                    }
                    else
                    {
                        throw new ArgumentException("Illegal characters in experiment name prefix: " + Settings.ExperimentNamePrefix.GetValue());
                    }
                }
                else if (!Settings.OpenImageDirectoryPath.IsLegal)
                {
                    if (method == ExceptionHandling.ReportExceptionAsNotification)
                    {
                        s_notificationHelper.Post(
                            4006,
                            NotificationSeverity.Warning,
                            Settings.OpenImageDirectoryPath.GetValue());
                    }
                    else
                    {
                        throw new ArgumentException("Illegal characters in dataset link path: " + Settings.OpenImageDirectoryPath.GetValue());
                    }
                }
                else if (!Settings.DatasetNamePrefix.IsLegal)
                {
                    if (method == ExceptionHandling.ReportExceptionAsNotification)
                    {
                        s_notificationHelper.Post(
                           4009,
                           NotificationSeverity.Warning,
                           Settings.DatasetNamePrefix.GetValue());
                    }
                    else
                    {
                        throw new ArgumentException("Illegal characters in dataset name prefix: " + Settings.DatasetNamePrefix.GetValue());
                    }
                }
                else
                {
                    // All five values are copied together only when every check passed. This keeps
                    // the component and Experiment consistent with the stored settings.
                    OpenImageDirectoryPath = Settings.OpenImageDirectoryPath.GetValue();                    
                    Experiment.DatasetNamePrefix = Settings.DatasetNamePrefix.GetValue();  
                    ExperimentLoadDirectoryPath = Settings.ExperimentLoadDirectoryPath.GetValue();
                    Experiment.ExperimentSaveFolderPath = Settings.ExperimentSaveDirectoryPath.GetValue();
                    Experiment.ExperimentNamePrefix = Settings.ExperimentNamePrefix.GetValue();
                }    
            }         
        }

        // Direct Access Dataset Name Prefix
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public ValueParameter<string> DirectAccessDatasetNamePrefix { get; private set; }

        /// <summary>
        /// Updates the Configuration Settings to match the Experiment Object
        /// </summary>
        public void UpdateConfiguration()
        {
            // This is the reverse of ApplyConfiguration; it writes no legality checks, so illegal
            // values held by the component go straight into the settings.
            Settings.OpenImageDirectoryPath.SetValue(OpenImageDirectoryPath);
            Settings.DatasetNamePrefix.SetValue(Experiment.DatasetNamePrefix);
            Settings.ExperimentLoadDirectoryPath.SetValue(ExperimentLoadDirectoryPath);
            Settings.ExperimentSaveDirectoryPath.SetValue(Experiment.ExperimentSaveFolderPath);
            Settings.ExperimentNamePrefix.SetValue(Experiment.ExperimentNamePrefix);
            // Any nonzero stored preference reads as true, matching the 1 and 0 written by
            // ApplyConfiguration.
            Settings.LeicaTileScanInvertXMode.SetValue((ImageIO.GetFormatPreference(FormatId.LeicaLif, ImageFormatPreference.PrefTileScanImageSetInvertXMode) == 0) ? false : true);
            Settings.LeicaTileScanInvertYMode.SetValue((ImageIO.GetFormatPreference(FormatId.LeicaLif, ImageFormatPreference.PrefTileScanImageSetInvertYMode) == 0) ? false : true);
            Settings.LeicaTileScanSwapXYMode.SetValue((ImageIO.GetFormatPreference(FormatId.LeicaLif, ImageFormatPreference.PrefTileScanImageSetSwapXYMode) == 0) ? false : true);
            Settings.OlympusOifSeriesOpenMode.SetValue((ImageIO.GetFormatPreference(FormatId.OlympusFluoViewOif, ImageFormatPreference.PrefOifOpenMode) == 0) ? false : true);  
        }

        /// <summary>
        /// Called by the Logic Component Framework at BelleRo application shutdown.
        /// </summary>
        public void Shutdown()
        {
            s_log.Debug("Entering: ExperimentComponent.Shutdown");

            // The experiment must close before RecentExperiments is cleared, because
            // _SetExperiment reaches RecentExperiments only when the new experiment is not null;
            // closing passes null, so the order is still needed for the closing event handlers.
            CloseExperiment();
            this.RecentExperiments = null;

            _UnsubscribeFromEvents();

            ApplicationParameterSuite.Remove(this);

            // Remove both links set in Initialize, in the reverse order of registration.
            DirectAccessDatasetNamePrefix.RemoveDependencyOn(Settings.DatasetNamePrefix);

            Settings.DatasetNamePrefix.RemoveDependencyOn(DirectAccessDatasetNamePrefix);

            IsComponentActive = false;

            s_log.Debug("Leaving: ExperimentComponent.Shutdown");
        }

        public void PostInitialize()
        {
        }

        public void PreShutdown()
        {
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when BelleRo is closing the current Experiment.
        /// </summary>
        /// In support of logic module cleanup when the experiment is closing.   Because the 
        /// logic component framework is being shutdown internally,  logic modules
        /// might be incredibly surprised when the COM ports go away without any warning.
        /// In response to this, the experiment manager provides an event to give logic
        /// modules a chance to handle cleanup gracefully.
        public event EventHandler<EventArgs> ActiveExperimentClosing;

        /// <summary>
        /// RaiseActiveExperimentClosingEvent is called when the current experiment is closing.
        /// </summary>
        private void _RaiseActiveExperimentClosingEvent()
        {
            s_log.Debug("Raising ActiveExperimentClosing");

            // Copying the delegate to a local keeps a handler removed on another thread from
            // causing a null call between the check and the invoke.
            var handler = ActiveExperimentClosing;
            if (handler != null)
            {
                // The sender is always null; handlers must not rely on it to find this component.
                handler(null, new EventArgs());
            }
        }

        /// <summary>
        /// Occurs when BelleRo has changed the current ative experiment.  
        /// </summary>
        /// In support of logic module preparation when the experiment is changing.   Because the 
        /// logic component framework is tearing down and building back up some logic
        /// modules might be incredibly surprised without any warning.
        /// In response to this, the experiment manager provides an event to give logic
        /// modules a chance to handle cleanup and preparation for the changed state.
        /// 
        /// The event args include the experiment that is about to become active.   To be clear,
        /// if BelleRo is closing the current experiment without opening a new one,  
        /// then the event args will reference a null.
        public event EventHandler<ActiveExperimentChangedEventArgs> ActiveExperimentChanged;

        /// <summary>
        /// RaiseActiveExperimentChangedEvent is called when the person at the keyboard has created or loaded an experiment.            
        /// </summary>
        /// <param name="experiment">Newly created and live Experiment object.</param>
        private void _RaiseActiveExperimentChangedEvent(Experiment experiment)
        {
            s_log.Debug("Raising ActiveExperimentChanged");

            // The dataset list is reset through AppContext.Invoke before listeners run, so they
            // see a list that already matches the new experiment, or an empty one on close.
            Action<ExperimentDatasetCollectionChangedEventType, IDataset, int> assignment = ConfigureAvailableDatasetsList;
            AppContext.Invoke(
                assignment,
                ExperimentDatasetCollectionChangedEventType.Reset,
                null,
                0);

            var handler = ActiveExperimentChanged;
            if (handler != null)
            {
                // On close, experiment is null and NewExperiment is null too.
                handler(null, new ActiveExperimentChangedEventArgs(experiment));
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Registers for events floated by the services offered in Bellero
        /// </summary>
        private static void _SubscribeToEvents()
        {
        }

        /// <summary>
        /// Un-Registers for events floated by the services offered in Bellero
        /// </summary>
        private static void _UnsubscribeFromEvents()
        {
        }

        /// <summary>
        /// Gets the dataset by index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IDataset GetDatasetByIndex(int index)
        {
            // Check for no experiment,  invalid index
            if (null == ActiveExperiment || index < 0 || index >= ActiveExperiment.DatasetCount)
            {
                // An index equal to DatasetCount is out of range; for 3 datasets the valid indexes
                // are 0 to 2.
                return null;
            }

            return ActiveExperiment.GetDatasetByIndex(index);
        }

        /// <summary>
        /// Gets the dataset by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IDataset GetDatasetByName(string name)
        {
            if (null != ActiveExperiment)
            {
                return ActiveExperiment.GetDatasetByName(name);
            }

            return null;
        }

        /// <summary>
        /// Returns the channel Step, given dataset and channel name.
        /// </summary>
        /// <param name="source">The source to be given.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"> when source param is null</exception>
        public static int GetChannelStepByChannelName(IPlaneSource source, string name)
        {
            if (null == source)
            {
                throw new ArgumentNullException("source");
            }

            // Only a concrete Dataset has channels here; any other IPlaneSource returns -1.
            Dataset dataset = source as Dataset;

            if (null != dataset)
            {
                var channelList = dataset.Channels;

                foreach (KeyValuePair<int, Channel> channel in channelList.Where(channel => channel.Value.Name == name))
                {
                    // The first matching channel wins when several share a name; the order is that
                    // of the Channels enumeration.
                    return channel.Key;
                }
            }

            // -1 means no channel with that name, or a source that is not a Dataset.
            return -1;
        }
        
        /// <summary>
        /// Deletes the dataset.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <exception cref="InvalidOperationException">Thrown if the dataset name doesn't exist within the experiment.</exception>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public void DeleteDataset(string name)
        {
            // With no active experiment this does nothing and raises no error, even though the doc
            // comment lists one.
            if (null != ActiveExperiment)
            {
                ActiveExperiment.DeleteDatasetByName(name);
            }
        }

        private const int _CannotDeleteAllFilesInExperiment = 1050; 

        /// <summary>
        /// Deletes the experiment (.xml) and the .mmex folder.
        /// </summary>
        /// <param name="path">The path.</param>
        public void DeleteExperiment(string path)               
        {
        // If the experiment is active, do not delete        
            if (ActiveExperiment != null && ActiveExperiment.FullPath == path)            
            {                
                // The open experiment is not deleted and not removed from the recent list; the
                // path check is an exact string comparison.
                return;            
            }            
            
            try            
            {                
                ExperimentBase.DeleteExperimentFile(path);            
            }            
            catch (ExperimentManagerFailureException ex)            
            {                
                // The notification names the folder that holds the file, not the file.
                s_notificationHelper.Post(_CannotDeleteAllFilesInExperiment, NotificationSeverity.Error, System.IO.Path.GetDirectoryName(path));                
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.ReportingFacility);            
            }            
            
            // The entry is removed from the recent list even if deleting failed and the error was
            // reported.
            RecentExperiments.Remove(path);        
        }

        
        /// <summary>
        /// Gets the list of dataset names of the current experiment
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "The ExperimentModel exposes a List")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public List<string> DatasetNameList
        {
            get
            {
                if (ActiveExperiment != null)
                {
                    return ActiveExperiment.GetDatasetNameList();
                }

                return new List<string>();
            }
        }

        /// <summary>
        /// Gets the experiment fully qualified path
        /// </summary>
        public string FullPath
        {
            get
            {
                if (null != ActiveExperiment)
                {
                    return ActiveExperiment.FullPath;
                }

                return string.Empty;
            }
        }        

        #endregion

        #region Experiment Management

        /// <summary>
        /// Creates the new experiment.
        /// </summary>
        /// <returns>Experiment</returns>
        public Experiment CreateNewExperiment()
        {
            // Throws ExperimentSavePathWriteException before anything changes when the save folder
            // cannot be written to; the active experiment stays as it was.
            _ValidateExperimentSaveFolder();

            Experiment experiment = Experiment.CreateExperiment();

            if (null != experiment)
            {
                _SetExperiment(experiment);
            }

            // If CreateExperiment returns null, this returns the old active experiment, not null.
            return ActiveExperiment as Experiment;                      
        }

        /// <summary>
        /// Closes the current experiment,  making Bellero aware that the work has been completed.
        /// </summary>
        public void CloseExperiment()
        {
            _SetExperiment(null);
        }

        /// <summary>
        /// Loads an exisiting experiment using the fileName passed as parameter
        /// </summary>
        /// <param name="fileName">The file holding the experiment that must be loaded</param>
        /// <returns>The successfully loaded Experiment else return null</returns>       
        public Experiment LoadExperiment(string fileName)
        {
            s_stopwatch = System.Diagnostics.Stopwatch.StartNew();

            try
            {                
                s_log.DebugFormat("** elapsed time LoadExperiment 1 {0}", s_stopwatch.ElapsedMilliseconds);
                // If loading fails, the previous experiment stays active and is returned.
                Experiment experiment = Experiment.LoadExperiment(fileName);
                s_log.DebugFormat("** elapsed time LoadExperiment 2 {0}", s_stopwatch.ElapsedMilliseconds);
                _SetExperiment(experiment);                
                s_log.DebugFormat("** elapsed time LoadExperiment 3 {0}", s_stopwatch.ElapsedMilliseconds);
            }
            catch (ExperimentManagerFailureException ex)
            {
                ExceptionReporter.Reporter.HandleException(ex, ExceptionStatus.Handled);

                string context = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", fileName, ex.Message);

                s_notificationHelper.Post(
                    4200,
                    NotificationSeverity.Error,
                    context);
            }

            return ActiveExperiment as Experiment;                        
        }

        /// <summary>
        /// Sets the Experiment object.
        /// </summary>
        /// <param name="experiment">The experiment</param>
        private void _SetExperiment(ExperimentBase experiment)
        {
            // Listeners for the closing event run while the old experiment is still
            // ActiveExperiment, and its measurement managers are detached afterwards.
            if (ActiveExperiment != null)
            {
                _RaiseActiveExperimentClosingEvent();
                UpdateExperimentDatasetMeasurementManagers(ActiveExperiment, false);
                s_log.Debug("Experiment closed. The cache has " + Cache.ItemsCount + ". Total memory consumption= " + Cache.CurrentCacheMemoryUsage);
            }

            // ActiveExperiment is replaced before the new experiment's managers are attached and
            // before the changed event, so handlers see the new state.
            ActiveExperiment = experiment;

            if (experiment != null)
            {                
                UpdateExperimentDatasetMeasurementManagers(experiment, true);                 

                RecentExperiments.UpdateExperiment(experiment.FullPath);
            }

            Action<Experiment> action = _RaiseActiveExperimentChangedEvent;
            // The changed event is raised through AppContext.Invoke, so listeners run in that
            // context, not necessarily on the calling thread.
            AppContext.Invoke(action, experiment);
        }

        /// <summary>
        /// Links the given image file as a Dataset
        /// </summary>
        /// <param name="fileNames">File names to link</param>
        /// <param name="experimentCreateMode">The experiment create mode.</param>
        /// <param name="imageSeriesType">Type of the image series.</param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public void AsynchronousLinkImageOrImageSeriesAsDataset(IEnumerable<string> fileNames,
            ExperimentCreateMode experimentCreateMode, ImageSeriesType imageSeriesType)
        {
            BackgroundJobRunner asynchronousJobRunner = ThreadManager.CreateJobRunner("LinkImageAsDatasetJob");

            // Do work
            Action<object, DoWorkEventArgs> doWorkEventHandler = delegate(object o, DoWorkEventArgs args)
            {
                try
                {
                    // Save folder and experiment manager failures are reported here, then rethrown
                    // as LogicFailureException so that completedHandler posts notification 4203.
                    // Other exceptions also reach completedArgs.Error without the report.
                    SynchronousLinkImageOrImageSeriesAsDataset(fileNames, experimentCreateMode, imageSeriesType);
                }
                catch (ExperimentSavePathWriteException ex1)
                {
                    ExceptionReporter.Reporter.HandleException(ex1, ExceptionStatus.ReportingFacility);
                    throw new LogicFailureException(ex1.Message);
                }
                catch (ExperimentManagerFailureException ex2)
                {
                    ExceptionReporter.Reporter.HandleException(ex2, ExceptionStatus.ReportingFacility);
                    throw new LogicFailureException(ex2.Message);
                }
            };

            // When completed,  let the world know.
            Action<object, RunWorkerCompletedEventArgs> completedHandler = delegate(object o,
                RunWorkerCompletedEventArgs completedArgs)
            {
                if (completedArgs.Error != null)
                {
                    s_notificationHelper.Error(4203,
                        completedArgs.Error.Message);
                }
            };

            asynchronousJobRunner.BeginJob(doWorkEventHandler, completedHandler);
        }

        /// <summary>
        /// Links a file as a new database
        /// </summary>
        /// <param name="filesToLink">The fully qualified file to open.</param>
        /// <param name="experimentCreateMode">The experiment create mode.</param>
        /// <param name="imageSeriesType">Type of the image series.</param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public void SynchronousLinkImageOrImageSeriesAsDataset(IEnumerable<string> filesToLink,
            ExperimentCreateMode experimentCreateMode, ImageSeriesType imageSeriesType)
        {
            //Get the file name to open
            if (null == filesToLink)
            {
                return;
            }

            string[] filesToOpen = filesToLink.ToArray();

            // Only the first entry is checked for null; later null entries go on to the link
            // calls.
            if (!filesToOpen.Any() || filesToOpen.First() == null)
            {
                return;
            }

            //Assert precondition
            _ValidateExperimentSaveFolder();
            // The first file sets the remembered image folder, even if later files are in other
            // folders.
            OpenImageDirectoryPath = System.IO.Path.GetDirectoryName(filesToOpen.First());
            Experiment experiment = ActiveExperiment as Experiment;

            // A new experiment is created when one is forced, or when the active one is not an
            // Experiment. If that creation yields null, the link call below fails.
            if ((experimentCreateMode == ExperimentCreateMode.ForceCreateNewExperiment) || (null == experiment))
            {
                experiment = CreateNewExperiment();
            }

            if (imageSeriesType == ImageSeriesType.NotImageSeries)
            {
                experiment.LinkImagesAsDatasets(filesToOpen);
            }
            else
            {
                experiment.LinkImageSeriesAsDataset(filesToOpen, imageSeriesType);
            }
        }

        /// <summary>
        /// Checks that there is write access to the top folder
        /// throws ExperimentSavePathWriteException if there is no access
        /// </summary>
        private static void _ValidateExperimentSaveFolder()
        {
            // Static check on the shared save folder; it does not depend on the active experiment.
            if (!Experiment.IsExperimentSaveFolderPathWritable)
            {
                throw new ExperimentSavePathWriteException("Unable to write to experiment save folder " +
                    Experiment.ExperimentSaveFolderPath + ".  Check system configuration.", Experiment.ExperimentSaveFolderPath);
            }
        }

        /// <summary>
        /// Checks that there is write accress to the experiment filea
        /// throws ExperimentSavePathWriteException if there is no access
        /// </summary>
        internal void ValidateExperimentFileWritable()
        {
            // Requires an active experiment; with none, ActiveExperiment.FullPath fails before any
            // check.
            if (!FileUtilities.IsFileWritable(ActiveExperiment.FullPath, ExceptionReporter.Reporter))
            {
                throw new ExperimentSavePathWriteException("Unable to write to experiment file " +
                    ActiveExperiment.FullPath + ".  Check system configuration.");
            }
        }

        #endregion

        
        #region Private Constants

        /// <summary>
        /// Facility identifier used for notifications
        /// </summary>
        private const string _FacilityID = "ExperimentComponent";

        /// <summary>
        /// Stopwatch used to time experiment loading
        /// </summary>
        private static System.Diagnostics.Stopwatch s_stopwatch;

        /// <summary>
        /// Status log obtained from the StatusOutputManager
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ExperimentComponent));

        /// <summary>
        /// NotificationHelper helper object to help with the communication with GUI layer
        /// </summary>
        private static readonly NotificationHelper s_notificationHelper = new NotificationHelper(_FacilityID);

        #endregion

        #region Public Properties

        /// <summary>
        /// Provides the path to the investigation that should be loaded when the next start command is issued.
        /// </summary>
        public string ExperimentLoadDirectoryPath { get; set; }
        
        /// <summary>
        /// Gets a path to the file that should be saved during MYSave and in the Experiment_New state
        /// </summary>
        public PathParameter NextAvailableExperimentFilePath
        {
            get { return Experiment.NextExperimentFilePath; }
        }

        /// <summary>
        /// Gets or sets the directory where the last image file was opened from
        /// </summary>
        public string OpenImageDirectoryPath { get; set; }

        /// <summary>
        /// Gets or sets the settings
        /// </summary>
        public ExperimentComponentSettings Settings { get; private set; }

        /// <summary>
        /// Gets or sets the open file dialog filter index.
        /// </summary>
        /// <value>
        /// The open file dialog filter index.
        /// </value>
        public int FileDialogFilterIndex { get; set; }

        /// <summary>
        /// Gets the file dialog file filter.
        /// </summary>
        /// <value>
        /// The file dialog file filter.
        /// </value>
        public string FileDialogFileFilter
        {
            get
            {
                return ImageIO.GetFileDialogFilterString();
            }
        }
        #endregion 

        /// <summary>
        /// Gets the recent experiments.
        /// </summary>
        /// <value>
        /// The recent experiments.
        /// </value>
        public RecentExperiments RecentExperiments { get; private set; }

        #region Download dataset

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        protected override void AddDatasetMeasurementManager(IDataset dataset)
        {
            // A measurement manager is attached only if at least one feature that uses
            // measurements is active; otherwise the dataset gets none.
            if (ApplicationLogic.Measurement.AreBasicMeasurementsActive ||
                ApplicationLogic.UniqueInstance.DoAnyStandAloneTransformsExist ||
                ApplicationLogic.AnalysisCreation.IsComponentActive ||
                ApplicationLogic.IsCustomModuleEditor)
            {
                // The hint is Anticipatory, unlike the DisplayedImage hint set in Initialize for
                // synchronous image access.
                var measurementRequestHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.Anticipatory, true);
                DatasetMeasurementManager.CreateAndLinkManager(dataset, measurementRequestHint, true);
            }
        }

        #endregion
    }

    /// <summary>
    /// Provides the event arguments for the ActiveExperimentChanged logic component event
    /// constructed when a new experiment is loaded and the current one is closed.
    /// </summary>
    public class ActiveExperimentChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ActiveExperimentChangedEventArgs class with the
        /// specified new experiment object.
        /// </summary>
        /// <param name="newExperiment">The new experiment object.</param>
        public ActiveExperimentChangedEventArgs(Experiment newExperiment)
        {
            NewExperiment = newExperiment;
        }

        /// <summary>
        /// Gets the new experiment object that is now active.
        /// </summary>
        public Experiment NewExperiment { get; private set; }
    }
}
