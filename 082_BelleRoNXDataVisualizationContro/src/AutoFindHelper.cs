/*
 * Starts and stops a continuous automatic region-creation mode on a region manager and passes
 * freshly calculated measurements to a callback. The constructor stores three delegates: one that
 * returns the current manager, one to run when creation should end, and one that receives
 * measurement data. BeginCreateAutoRegion subscribes to the manager's events and enables
 * continuous mode, and EndCreateAutoRegion disables it and unsubscribes. While subscribed, every
 * change to the region list recalculates the measurements, and either end-of-creation event runs
 * the end action.
 */
using System;
using System.Collections.Specialized;

namespace BelleRo.NX.DataVisualizationControls
{
	public class AutoFindHelper
	{
		/// <summary>
		/// All three delegates are required, and a null one throws ArgumentNullException before any
		/// field is assigned.
		/// </summary>
		public AutoFindHelper(Func<RegionManager> getRegionManager, Action endOfCreateAutoRegionAction, UpdateAutoRegionMeasurements newRegionMeasurements)
		{
			if (getRegionManager == null)
			{
				throw new ArgumentNullException("getRegionManager");
			}

			if (endOfCreateAutoRegionAction == null)
			{
				throw new ArgumentNullException("endOfCreateAutoRegionAction");
			}

			if (newRegionMeasurements == null)
			{
				throw new ArgumentNullException("newRegionMeasurements");
			}

			_getRegionManager = getRegionManager;
			_endOfCreateAutoRegionAction = endOfCreateAutoRegionAction;
			_newRegionMeasurements = newRegionMeasurements;
		}

		/// <summary>
		/// Returns false and subscribes nothing when no manager is available. C# events keep
		/// duplicate subscriptions, so calling this twice makes each handler fire twice, and one
		/// EndCreateAutoRegion call removes only one copy.
		/// </summary>
		public bool BeginCreateAutoRegion()
		{
			if (RegionManager != null)
			{
				RegionManager.StartRegionAction(RegionAction.CreateAutoRegion);
				RegionManager.RegionList.CollectionChanged += _HandleRegionListChangedEvent;

				// create continuous finder
				RegionManager.NewRegionTypeCreationStarted += _HandleNewRegionTypeCreationStarted;
				RegionManager.EndContinuousAutoRegionCreation += _HandleEndContinuousAutoRegionCreation;
				RegionManager.IsInContinuousCreationMode = true;

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Unsubscribing has to reach the same manager instance that BeginCreateAutoRegion
		/// subscribed to, because the property asks the delegate again on each access.
		/// </summary>
		public bool EndCreateAutoRegion()
		{
			if (RegionManager != null)
			{
				// stop continuous finder
				if (RegionManager.IsInContinuousCreationMode)
				{
					RegionManager.IsInContinuousCreationMode = false;
				}

				RegionManager.RegionList.CollectionChanged -= _HandleRegionListChangedEvent;
				RegionManager.NewRegionTypeCreationStarted -= _HandleNewRegionTypeCreationStarted;
				RegionManager.EndContinuousAutoRegionCreation -= _HandleEndContinuousAutoRegionCreation;
				
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// The callback is skipped when there is no manager or when CalculateMeasurementsRange
		/// returns null.
		/// </summary>
		public void UpdateRegionMeasurements()
        {
			if (RegionManager != null)
			{
				RegionMeasurementData data = RegionManager.CalculateMeasurementsRange();

				if (data != null)
				{
					_newRegionMeasurements(data);
				}
			}
		}

		/// <summary>
		/// There is no caching, so each access calls the supplied delegate again and may return a
		/// different manager or null.
		/// </summary>
		private RegionManager RegionManager
		{
			get
			{
				return _getRegionManager();
			}
		}

		private void _HandleEndContinuousAutoRegionCreation(object sender, EventArgs e)
		{
			_endOfCreateAutoRegionAction();
		}

		private void _HandleNewRegionTypeCreationStarted(object sender, EventArgs e)
		{
			_endOfCreateAutoRegionAction();
		}

		/// <summary>
		/// Any add, remove or replace in the region list triggers a full recalculation.
		/// </summary>
		private void _HandleRegionListChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateRegionMeasurements();
		}

		private readonly Func<RegionManager> _getRegionManager;
		private readonly Action _endOfCreateAutoRegionAction;
		private readonly UpdateAutoRegionMeasurements _newRegionMeasurements;
	}
}
