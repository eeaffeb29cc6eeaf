/*
 * Abstract base for controllers that drive a grid of image displays. It holds a representative
 * grid item and a region manager and raises property-change notices when either changes. It reads
 * an optional status overlay flag from the settings suite given to it. Grid settings, plane
 * locations and load state are left to derived classes.
 */
using System;
using BelleRo.Controls;
using BelleRo.Utilities;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.DataVisualizationControls
{
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public abstract class GridDisplayControllerBase : UIViewController
	{
		#region Constructor
		/// <summary>
		/// Passes null settings, so IsStatusOverlayEnabled stays null.
		/// </summary>
		protected GridDisplayControllerBase(string id, string title, string description)
			: this(id, title, description, null)
		{
		}

		protected GridDisplayControllerBase(string id, string title, string description, ParameterSuite uiSettings)
			:
				base(id, title, description)
		{
			if (uiSettings != null)
			{
				IParameterBase ip;
				// The return value is ignored; the cast below leaves the property null whenever ip
				// is not a ValueParameter<Boolean>.
				uiSettings.TryGetValue("IsImageStatusInformationDisplayed", out ip);
				IsStatusOverlayEnabled = ip as ValueParameter<Boolean>;
			}

		}
		#endregion Constructor


		#region Members
		DVGridItem _representativeItem;
		RegionManager _regionsManager;
		#endregion Members

		#region Properties
		public DVGridItem RepresentativeItem
		{
			get { return _representativeItem; }
			// Raises the change notice only when the new value differs from the stored one, so
			// repeated sets of the same item stay silent.
			protected set
			{
				if (_representativeItem != value)
				{
					_representativeItem = value;
					RaisePropertyChangedEvent("RepresentativeItem");
				}
			}
		}		

		public RegionManager RegionManager
		{
			get { return _regionsManager; }
			protected set
			{
				if (_regionsManager != value)
				{
					_regionsManager = value;
					RaisePropertyChangedEvent("RegionManager");
				}
			}
		}
		public ValueParameter<Boolean> IsStatusOverlayEnabled { get; private set; }
		/// <summary>
		/// Not assigned in this class, so it stays null until a derived class sets it.
		/// </summary>
		public ValueParameter<Double> AspectRatio { get; protected set; }

		public abstract DVGridSettings GridSettings { get; }
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public abstract ReadOnlyCollection<ReadOnlyCollection<PlaneLocation>> GridPlaneLocations { get; }
		public abstract Boolean AreAllVisibleImagesLoaded { get; }
		#endregion Properties
	}
}
