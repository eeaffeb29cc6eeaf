/*
 * Keeps an observable list of thumbnail containers, one per dataset, and refreshes a thumbnail
 * once its dataset gains planes. Every change to the list runs inside an action passed to
 * AppContext.Invoke. An optional DatasetThumbnailFilter picks each dataset's plane, and an
 * optional DatasetLabelProvider picks its display name. A dataset with no time steps or no stage
 * steps gets a PlaneCollectionChanged handler. On the first change, that handler detaches,
 * refreshes the thumbnail and attaches to the acquisition's DatasetAcquired event, which refreshes
 * the thumbnail once more and then detaches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using BelleRo.StatusOutput;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using AppContext = BelleRo.Utilities.BaseTypes.AppContext;

namespace BelleRo.NX.Logic
{
    internal class RepresentativeThumbnailCollection
    {
        /// <summary>
        /// Logger for the class
        /// </summary>
        private static readonly IStatusLog s_log = StatusOutputManager.GetLoggerByType(typeof(RepresentativeThumbnailCollection));

        /// <summary>
        /// Holds the hint from the most recent subscription. Both change handlers reuse it for
        /// every dataset they refresh.
        /// </summary>
        private ApplicationHint _handlerRequestHint; // used only on the handling cached objects that are not loaded yet

        public ObservableCollection<ThumbnailContainer> RepresentativeDatasetThumbnails { get; private set; }

        public RepresentativeThumbnailCollection()
        {
            RepresentativeDatasetThumbnails = new ObservableCollection<ThumbnailContainer>();
        }

        /// <summary>
        /// When null, every container gets the same fixed location instead of a per-dataset one.
        /// </summary>
        internal Func<IDataset, PlaneLocation> DatasetThumbnailFilter { get; set; }
        /// <summary>
        /// When null, containers get a null display name and relabeling is skipped.
        /// </summary>
        internal Func<IDataset, string> DatasetLabelProvider { get; set; }

        /// <summary>
        /// Rebuilds the whole list: the old containers are removed and disposed, then one container
        /// is added per dataset in enumeration order.
        /// </summary>
        public void PopulateRepresentativeThumbnails(IEnumerable<IDataset> availableDatasetList, ApplicationHint requestHint)
        {
            Action populateAction = () =>
                {
                    //// First remove all existing items and dispose
                    var oldList = new List<ThumbnailContainer>(RepresentativeDatasetThumbnails);
                    // The copy lets the old containers be disposed after Clear has emptied the
                    // list they came from, so the list never holds a disposed container.
                    RepresentativeDatasetThumbnails.Clear();
                    foreach (var oldItem in oldList)
                    {
                        oldItem.Dispose();
                    }

                    PlaneLocation representativePlaneId;

                    foreach (var dataset in availableDatasetList)
                    {
                        if (null == DatasetThumbnailFilter)
                        {
                            representativePlaneId = new PlaneLocation(-1, -1, -1, -1);
                        }
                        else
                        {
                            representativePlaneId = DatasetThumbnailFilter(dataset);
                        }

                        _SubscribeToDatasetChangeIfEmpty(dataset, requestHint);

                        string toolTipText = string.Format(CultureInfo.CurrentCulture, UserStrings.FilmstripDatasetTooltipFormat, dataset.Name);
                        string displayName = (DatasetLabelProvider != null) ? DatasetLabelProvider(dataset) : null;
                        RepresentativeDatasetThumbnails.Add(new ThumbnailContainer(representativePlaneId, toolTipText, dataset, requestHint, displayName));
                    }
                };

            AppContext.Invoke(populateAction);
        }

        /// <summary>
        /// A dataset counts as empty when it has zero time steps or zero stage steps, and only then
        /// is the handler attached.
        /// </summary>
        private void _SubscribeToDatasetChangeIfEmpty(IPlaneSource dataset, ApplicationHint requestHint)
        {
            if (0 == dataset.NumberOfTimeSteps || 0 == dataset.NumberOfStageSteps)
            {
                _handlerRequestHint = requestHint;
                dataset.PlaneCollectionChanged += _HandleDatasetPlanesChanged;
            }
        }

        /// <summary>
        /// Acts only while a container for the dataset is still in the list, which is why callers
        /// run it before removing that container.
        /// </summary>
        private void _UnsubscribeFromDatasetChange(IPlaneSource dataset)
        {
            if (null == dataset)
            {
                s_log.Error("Dataset null in ExperimentComponent._UnsubscribeFromDatasetChange");
                return;
            }

            if (RepresentativeDatasetThumbnails.Any(item => item.Dataset == dataset))
            {
                dataset.PlaneCollectionChanged -= _HandleDatasetPlanesChanged;

                if (null != ApplicationLogic.Acquisition)
                {
                    // The acquisition event has a single handler shared by all datasets, and it is
                    // detached here as well.
                    ApplicationLogic.Acquisition.DatasetAcquired -= _HandleDatasetAcquired;
                }
            }
        }

        /// <summary>
        /// Works once per attachment: on the first change for a dataset that has a container, it
        /// detaches itself, refreshes that thumbnail, then waits on DatasetAcquired for one more
        /// refresh. A sender that is not an IDataset, or that has no container, is ignored and
        /// stays subscribed.
        /// </summary>
        private void _HandleDatasetPlanesChanged(object sender, DatasetPlanesChangedEventArgs e)
        {
            if (sender is IDataset sourceDataset)
            {
                var newThumbnailContainerInstance = RepresentativeDatasetThumbnails.FirstOrDefault(i => i.Dataset == sourceDataset);
                if (newThumbnailContainerInstance != null)
                {
                    sourceDataset.PlaneCollectionChanged -= _HandleDatasetPlanesChanged;
                    newThumbnailContainerInstance.UpdateThumbnail(_handlerRequestHint); //// get the thumbnail using the same request hint as passed before
                    if (null != ApplicationLogic.Acquisition)
                    {
                        ApplicationLogic.Acquisition.DatasetAcquired += _HandleDatasetAcquired;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores datasets without a container. For a dataset that has one, it detaches before
        /// refreshing, so it refreshes at most once per attachment.
        /// </summary>
        private void _HandleDatasetAcquired(object sender, DatasetAcquiredEventArgs e)
        {
            var newThumbnailContainerInstance = RepresentativeDatasetThumbnails.FirstOrDefault(i => i.Dataset == e.Dataset);
            if (newThumbnailContainerInstance != null)
            {
                if (null != ApplicationLogic.Acquisition)
                {
                    ApplicationLogic.Acquisition.DatasetAcquired -= _HandleDatasetAcquired;
                }

                newThumbnailContainerInstance.UpdateThumbnail(_handlerRequestHint); //// get the thumbnail using the same request hint as passed before
            }
        }

        /// <summary>
        /// Inserts at index, which must lie between 0 and the list count, or Collection.Insert
        /// throws ArgumentOutOfRangeException. Every container is then relabeled.
        /// </summary>
        public void AddRepresentativeThumbnail(IDataset addedDataset, ApplicationHint requestHint, int index)
        {
            Action<IDataset> addRepresentativeThumbnailAction = arg =>
                {
                    PlaneLocation representativePlaneId;

                    if (null == DatasetThumbnailFilter)
                    {
                        representativePlaneId = new PlaneLocation(-1, -1, -1, -1);
                    }
                    else
                    {
                        representativePlaneId = DatasetThumbnailFilter(arg);
                    }

                    _SubscribeToDatasetChangeIfEmpty(arg, requestHint);

                    string toolTipText = string.Format(CultureInfo.CurrentCulture, UserStrings.FilmstripDatasetTooltipFormat, arg.Name);
                    string displayName = (DatasetLabelProvider != null) ? DatasetLabelProvider(arg) : null;
                    RepresentativeDatasetThumbnails.Insert(index, new ThumbnailContainer(representativePlaneId, toolTipText, arg, requestHint, displayName));
                    _RelabelThumbnails();
                };

            AppContext.Invoke(addRepresentativeThumbnailAction, addedDataset);
        }

        public void RemoveRepresentativeThumbnail(IDataset removedDataset)
        {
            Action<IDataset> removeRepresentativeThumbnail = arg =>
                {
                    var thumbnailToRemove = RepresentativeDatasetThumbnails.FirstOrDefault(container => container.Dataset == arg);
                    if (thumbnailToRemove != null)
                    {
                        // Unsubscribes before Remove, because _UnsubscribeFromDatasetChange acts
                        // only on datasets still in the list.
                        _UnsubscribeFromDatasetChange(thumbnailToRemove.Dataset);
                        RepresentativeDatasetThumbnails.Remove(thumbnailToRemove);
                        // Disposed only after it has left the list.
                        thumbnailToRemove.Dispose();
                        _RelabelThumbnails();
                    }
                };

            AppContext.Invoke(removeRepresentativeThumbnail, removedDataset);
        }

        /// <summary>
        /// Asks the provider again for every container after an insert or a removal. Without a
        /// provider, labels are left as they are.
        /// </summary>
        private void _RelabelThumbnails()
        {
            if (null != DatasetLabelProvider)
            {
                foreach (var thumbnail in RepresentativeDatasetThumbnails)
                {
                    thumbnail.DisplayName = DatasetLabelProvider(thumbnail.Dataset);
                }
            }
        }

        /// <summary>
        /// Unsubscribes every dataset while its container is still listed, then clears the list,
        /// and only then disposes the old containers.
        /// </summary>
        public void ClearRepresentativeThumbnails()
        {
            Action clearRepresentativeThumbnails = () =>
                {
                    var oldList = new List<ThumbnailContainer>(RepresentativeDatasetThumbnails);
                    foreach (var oldItem in oldList)
                    {
                        _UnsubscribeFromDatasetChange(oldItem.Dataset);
                    }

                    RepresentativeDatasetThumbnails.Clear();
                    foreach (var oldItem in oldList)
                    {
                        oldItem.Dispose();
                    }
                };

            AppContext.Invoke(clearRepresentativeThumbnails);
        }
    }
}
