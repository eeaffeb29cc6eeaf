using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BelleRo.ExperimentManager;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

// ReSharper disable InconsistentNaming

namespace BelleRo.NX.Logic
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class ExperimentLogicBase : ParameterSuite
    {
        public ExperimentLogicBase() : base(Guid.NewGuid().ToString())
        {
            // This is a little messy -- in some cases, the UI wants to bind to the ParameterSuite object, in
            // others, the UI needs to know about some other (potentially related) lists/subsections of data.  Yeah,
            // that sounds a little vague, but there are cases where the Logic object might have more than just
            // Parameters to describe what it is doing -- for example, a list of arbitrary objects.  And that's the
            // case here - we have a list of images that are representative of the list/tree of datasets.
            // 
            // For this reason, the RepresentativeDatasetThumbnails is encapsulated in its own collection class, and
            // made public so that the UI can find it, and a UI developer who was super duper clever could still
            // replace the logic-generated RepresentativeThumbnails collection with their own.

            RepresentativeThumbnailCollection = new RepresentativeThumbnailCollection();
        }

        BelleRo.ExperimentManager.ExperimentBase _experimentBase;
        ApplicationHint _requestHint;

        public ExperimentBase ActiveExperiment
        {
            get { return _experimentBase; }
            // Assigning unsubscribes from and disposes the previous experiment, so the logic owns
            // disposal of whatever is assigned. Setting null leaves AvailableDatasetsList as it
            // is.
            set
            {
                if (_experimentBase != null)
                {
                    _experimentBase.ExperimentDatasetCollectionChanged -=
                        _HandleExperimentDatasetCollectionChanged;
                    _experimentBase.Dispose();
                    _requestHint = null;
                    RepresentativeThumbnailCollection.ClearRepresentativeThumbnails();
                }
                _experimentBase = value;
                if (_experimentBase == null)
                {
                    _requestHint = null;
                    return;
                }
                _experimentBase.ExperimentDatasetCollectionChanged +=
                    _HandleExperimentDatasetCollectionChanged;
            }
        }

        [SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        protected void UpdateExperimentDatasetMeasurementManagers(ExperimentBase experiment, bool isAdded)
        {
            foreach (var dataset in experiment.Datasets)
            {
                if (isAdded)
                    AddDatasetMeasurementManager(dataset);
                else
                    _RemoveDatasetMeasurementManager(dataset);
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Datasets")]
        public ObservableCollection<IDataset> AvailableDatasetsList { get; private set; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        protected virtual void AddDatasetMeasurementManager(IDataset dataset)
        {
        }

        void _RemoveDatasetMeasurementManager(IDataset dataset)
        {
            var oldManager = dataset.MeasurementManager;
            if (oldManager != null)
            {
                // The hint is closed before the manager is detached, while it is still reachable
                // through the dataset.
                ApplicationLogic.ResponsivenessLogic.CloseHint(oldManager.MetadataHint as ApplicationHint);
            }
            dataset.SetMeasurementManager(null);
        }


        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public ObservableCollection<ThumbnailContainer> RepresentativeDatasetThumbnails
        {
            get { return RepresentativeThumbnailCollection.RepresentativeDatasetThumbnails; }
        }

        internal RepresentativeThumbnailCollection RepresentativeThumbnailCollection { get; private set; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Datasets")]
        protected void ConfigureAvailableDatasetsList(ExperimentDatasetCollectionChangedEventType eventType,
                                                      IDataset changedDataset, int index)
        {

            // This logic sets the AvailableDatasetsList observable collection and synchronizes it to the list
            // of datasets
            //		        we sync the AvailableDatasetsList with the ActiveExperiment.Datasets list.

            if (_requestHint == null)
            {
                // One hint is shared by every thumbnail request until the experiment changes,
                // which clears it.
                _requestHint = ApplicationLogic.ResponsivenessLogic.GetNewHint(CacheRequestType.NavigationImage, true);
            }

            if (ActiveExperiment != null)
            {
                // The first call with an experiment builds the whole list and all thumbnails,
                // ignoring eventType and changedDataset, since the experiment's datasets already
                // include the change.
                if (AvailableDatasetsList == null)
                {
                    AvailableDatasetsList = new ObservableCollection<IDataset>(ActiveExperiment.Datasets);
                    RaisePropertyChangedEvent("AvailableDatasetsList");
                    RepresentativeThumbnailCollection.PopulateRepresentativeThumbnails(AvailableDatasetsList, _requestHint);
                    return;
                }

                // Something changed in the Experiment datasets - sync the it with the
                //      AvailableDatasetList.
                //      We do this by noting what 
                //      has been added or removed.

                switch (eventType)
                {
                    case ExperimentDatasetCollectionChangedEventType.Reset:
                        // We just changed everything (and need to remove images and re-add
                        // everything.

                        // What's new?

                        var newDatasets = from dataset in ActiveExperiment.Datasets
                                          where
                                              (!AvailableDatasetsList.Contains(dataset))
                                          select dataset;

                        // New datasets are appended at the end, not at their position in the
                        // experiment; the thumbnails are then rebuilt in full.
                        foreach (var dataset in newDatasets)
                        {
                            AvailableDatasetsList.Add(dataset);
                        }

                        // What needs to go?
                        var datasetsToRemove = new Collection<IDataset>();

                        var removedDatasets = from dataset in AvailableDatasetsList
                                              where (!ActiveExperiment.Datasets.Contains(dataset))
                                              select dataset;
                        foreach (var dataset in removedDatasets)
                        {
                            datasetsToRemove.Add(dataset);
                        }
                        // Removals are collected first because removing from AvailableDatasetsList
                        // while enumerating the query over it would throw.
                        foreach (var dataset in datasetsToRemove)
                        {
                            AvailableDatasetsList.Remove(dataset);
                        }

                        RepresentativeThumbnailCollection.PopulateRepresentativeThumbnails(AvailableDatasetsList, _requestHint);
                        break;

                    case ExperimentDatasetCollectionChangedEventType.Add:
                        if (AvailableDatasetsList.Contains(changedDataset))
                            break;

                        AvailableDatasetsList.Add(changedDataset);
                        // The index positions the thumbnail only; the dataset itself is appended
                        // to the end of AvailableDatasetsList.
                        RepresentativeThumbnailCollection.AddRepresentativeThumbnail(
                            changedDataset, _requestHint, index);

                        break;

                    case ExperimentDatasetCollectionChangedEventType.Remove:
                        if (!AvailableDatasetsList.Contains(changedDataset))
                            break;

                        AvailableDatasetsList.Remove(changedDataset);
                        RepresentativeThumbnailCollection.RemoveRepresentativeThumbnail(changedDataset);
                        break;

                }
            }
            else
            {
                // Clearing the list makes the next call with an experiment rebuild it from
                // scratch. The hint is kept; only its Revision advances.
                AvailableDatasetsList = null;
                if (_requestHint != null)
                    ++_requestHint.Revision;
            }
        }

        static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(ExperimentLogicBase));

        void _HandleExperimentDatasetCollectionChanged(object sender, ExperimentDatasetCollectionChangedEventArgs e)
        {
            s_log.Debug("_HandleExperimentDatasetCollectionChanged called");
            switch(e.EventType)
            {
                case ExperimentDatasetCollectionChangedEventType.Add:
                    AddDatasetMeasurementManager(e.Dataset);
                    break;
                
                case ExperimentDatasetCollectionChangedEventType.Reset:
                    // Reset only adds managers for datasets that lack one; managers of datasets
                    // dropped by the reset are not removed here.
                    var missingMeasurementManagers = from d in ActiveExperiment.Datasets where d.MeasurementManager == null select d;
                    foreach (var d in missingMeasurementManagers)
                        AddDatasetMeasurementManager(d);
                    break;

                case ExperimentDatasetCollectionChangedEventType.Remove:
                    _RemoveDatasetMeasurementManager(e.Dataset);
                    break;
            }

            // Measurement managers are updated on the calling thread. The list sync and the public
            // event go through AppContext.Invoke, with the sync dispatched first so it precedes
            // the event.
            var configureMethod = new Action<ExperimentDatasetCollectionChangedEventType, IDataset, int>(
                ConfigureAvailableDatasetsList);

            BelleRo.Utilities.BaseTypes.AppContext.Invoke(configureMethod, new object[] { e.EventType, e.Dataset, e.DatasetIndex });

            var raiseEventMethod = new Action<ExperimentDatasetCollectionChangedEventArgs>(
                _RaiseExperimentDatasetCollectionChangedEvent);

            BelleRo.Utilities.BaseTypes.AppContext.Invoke(raiseEventMethod, new object[] { e });
        }

        /// <summary>
        /// Requires ActiveExperiment to be set.
        /// </summary>
        public virtual void Delete()
        {
            ActiveExperiment.ExperimentDatasetCollectionChanged -= _HandleExperimentDatasetCollectionChanged;
            ActiveExperiment.Dispose();
            ActiveExperiment = null;
        }


        // _HandleExperimentDatasetCollectionChanged catches the source event, does some filtering, and then
        // gives us a reusable and usable logic event.  The real reason for this complicated setup is so that
        // parameters can be provided to the consumer, but also because the underlying change event itself comes
        // through a foreign thread, and this event will take care of the Invoke()-style workaround for that fact.
        // The long-term intent is to make it easier/more consitent to have this event raised, so that uniform  
        // invoke-type marshaling can be handled behind the scenes by the object rasing the event itself.
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public event EventHandler<ExperimentDatasetCollectionChangedEventArgs> ExperimentDatasetCollectionChanged;
        void _RaiseExperimentDatasetCollectionChangedEvent( ExperimentDatasetCollectionChangedEventArgs args)
        {
            // Copied to a local so a handler unsubscribing between the check and the call cannot
            // cause a NullReferenceException. The sender is this logic object, not the experiment.
            var localEvent = ExperimentDatasetCollectionChanged;
            if (localEvent != null)
                localEvent(this, args);
        }
    }
}
