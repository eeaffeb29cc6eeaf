using BelleRo.Utilities.BaseTypes;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using BelleRo.Globals;
using BelleRo.Utilities.Image;

namespace BelleRo.Utilities
{
	/// <summary>
	/// This is the abstract class that defines the data of a grid item that is bound to the GridItem
	/// user control.  
	/// </summary>
	[System.CLSCompliant(true)]
	public abstract class GridDisplayItem : INotifyPropertyChanged, IIsVisible
	{
		/// <summary>
		/// The existing PlaneLocation class is used to define the Plane
		/// For example, it could be Z = 2, Time = 3, Stage = 4, Channel = 1
		/// This is set at creaton time and never changed.
		/// </summary>
		private readonly PlaneLocation _location;

		/// <summary>
		/// This member variable is part of the IGridItemVM interface.
		/// documentation can be found there.
		/// </summary>
		private double _currentZoom;

		/// <summary>
		/// This member variable is part of the IGridItemVM interface.
		/// documentation can be found there.
		/// </summary>
		private double _visibleAspectRatio;

		/// <summary>
		/// This member variable is part of the IGridItemVM interface.
		/// documentation can be found there.
		/// </summary>
		private string _gridItemToolTip;

		/// <summary>
		/// Constructor sets the essential fields
		/// </summary>
		protected GridDisplayItem(PlaneLocation location)
		{
			// The location may be null; LocationDescription handles that case.
			this._location = location;
		}

		#region Properties implementing IGridItemVM

		/// <summary>
		/// Gets the Location in location space this item represents
		/// </summary>
		public PlaneLocation Location
		{
			get { return this._location; }
		}

		/// <summary>
		/// Gets a human-readable description of the Location
		/// this grid item is looking at
		/// </summary>
		public string LocationDescription
		{
			get
			{
				// A null location gives an empty description rather than an exception for data
				// binding.
				if (this._location == null)
				{
					return string.Empty;
				}

				return this._location.ToString();
			}
		}

		/// <summary>
		/// Gets or sets the tool tip that is shown when
		/// the user is hovering over the grid item
		/// </summary>
		public string GridItemToolTip
		{
			get
			{
				return this._gridItemToolTip;
			}

			// Raises PropertyChanged on every set, even if the value is unchanged.
			protected set
			{
				this._gridItemToolTip = value;
				this.RaisePropertyChangedEvent("GridItemToolTip");
			}
		}

		/// <summary>
		/// Gets or sets the width of the UI canvas that this
		/// item will be displayed on
		/// </summary>
		public double DisplayWidth { get; set; }

		/// <summary>
		/// Gets or sets the height of the canvas that this
		/// item will be displayed on
		/// </summary>
		public double DisplayHeight { get; set; }

		/// <summary>
		/// Gets or sets the width of the item in pixels
		/// </summary>
		public int ItemWidth { get; set; }

		/// <summary>
		/// Gets or sets the height of the item in pixels
		/// </summary>
		public int ItemHeight { get; set; }

		/// <summary>
		/// Gets or sets the current display zoom for the data visualization grid
		/// </summary>
		public double CurrentZoom
		{
			get
			{
				return this._currentZoom;
			}

			set
			{
				// Exact comparison of doubles; only a real change raises PropertyChanged, so
				// repeated bindings do not loop.
				if (this._currentZoom != value)
				{
					this._currentZoom = value;
					this.RaisePropertyChangedEvent("CurrentZoom");
				}
			}
		}

		/// <summary>
		/// Gets or sets the aspect ratio (width/height) of the displayable data visualization
		/// grid area
		/// </summary>
		public double VisibleAspectRatio
		{
			get
			{
				return this._visibleAspectRatio;
			}

			set
			{
				// Same change-only notification rule as CurrentZoom.
				if (this._visibleAspectRatio != value)
				{
					this._visibleAspectRatio = value;
					this.RaisePropertyChangedEvent("VisibleAspectRatio");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the grid item is visible or collapsed
		/// </summary>
		public abstract bool IsVisible { get; set; }

		/// <summary>
		/// A child class will override this so that the view model
		/// will display the correct pixels.  It may override the Getter only.
		/// </summary>
		public virtual Pixels ImagePixels
		{
			// Base default is no pixels; the setter discards its value so subclasses need only
			// override the getter.
			get
			{
				return null;
			}

			protected set
			{
				// do nothing, this class has no data array
			}
		}

		/// <summary>
		/// A child class will override this so that the view model
		/// will have the correct PixelsState for the
		/// current displayed content.  It may override the Getter only.
		/// </summary>
		public virtual DVGridItemPixelsState PixelsState
		{
			// Empty matches the null ImagePixels returned above.
			get
			{
				return DVGridItemPixelsState.Empty;
			}

			protected set
			{
				// do nothing, this class has no data array
			}
		}

		/// <summary>
		/// A child class will override this so that the view model
		/// will display the correct segmentation Pixels. It may override the Getter only.
		/// </summary>
		public virtual Pixels SegmentationPixels
		{
			get
			{
				return null;
			}

			protected set
			{
				// do nothing, this class has no data array
			}
		}

		/// <summary>
		/// A child class will override this so that the view model
		/// will have the correct SegmentationState for the
		/// current displayed content. It may override the Getter only.
		/// </summary>
		public virtual DVGridItemSegmentationState SegmentationState
		{
			get
			{
				// DoesNotExist matches the null SegmentationPixels returned above.
				return DVGridItemSegmentationState.DoesNotExist;
			}

			protected set
			{
				// do nothing, this class has no data array
			}
		}

		/// <summary>
		/// A child class will override this so that the view model
		/// will display the correct ThresholdPixels. It may override the Getter only.
		/// </summary>
		public virtual Pixels ThresholdPixels
		{
			get
			{
				return null;
			}

			protected set
			{
				// do nothing, this class has no data array
			}
		}

		/// <summary>
		/// A child class will override this so that the view model
		/// will have the correct ThresholdPixelState for the
		/// current displayed content. It may override the Getter only.
		/// </summary>
		public virtual DVGridItemThresholdPixelsState ThresholdPixelState
		{
			get
			{
				// Empty matches the null ThresholdPixels returned above.
				return DVGridItemThresholdPixelsState.Empty;
			}

			protected set
			{
				// do nothing, this class has no data array
			}
		}

		/// <summary>
		/// A child class will override this so that the view model
		/// will display the correct ResultPixels. It may override the Getter only.
		/// </summary>
		public virtual Pixels ResultPixels
		{
			get
			{
				return null;
			}

			protected set
			{
				// do nothing, this class has no data array
			}
		}

		/// <summary>
		/// A child class will override this so that the view model
		/// will have the correct ResultState for the
		/// current displayed content. It may override the Getter only.
		/// </summary>
		public virtual DVGridItemPixelsState ResultState
		{
			get
			{
				// Empty matches the null ResultPixels returned above.
				return DVGridItemPixelsState.Empty;
			}

			protected set
			{
				// do nothing, this class has no data array
			}
		}

		/// <summary>
		/// Gets a simple mechanism for handling mouse events on the
		/// grid item.  
		/// </summary>
		public IGridItemMouseHandler RegionManager { get; private set; }

		/// <summary>
		/// Gets the object that publishes to view model that are listenting for mouse events.
		/// </summary>
		public object MouseRouter { get; private set; }

		/// <summary>
		/// Handles the mouse click into the grid item drawing area
		/// </summary>
		/// <param name="pixelPosition">
		/// X and Y location of the pixel in the image that was clicked
		/// </param>
		/// <returns>
		/// Returns 0 indicating success.
		/// </returns>
		public abstract int PixelWasClicked(Point pixelPosition);

		#endregion

		#region INotifyPropertyChanged Members
		/// <summary>
		/// When data in the Grid Item changes, this event is sent
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event
		/// </summary>
		/// <param name="propertyName">This event is raised when the passed in property name changes</param>
		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		protected void RaisePropertyChangedEvent(string propertyName)
		{
			// Copied to a local so a handler removed on another thread between the check and the
			// call cannot cause a null call.
			PropertyChangedEventHandler eventHandler = this.PropertyChanged;

			if (eventHandler != null)
			{
				eventHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion INotifyPropertyChanged Members

		/// <summary>
		/// Two objects are needed to handle the user mouse gesture.
		/// The RegionNotifier is a simple wrapper around the IGridItemHandler interface, and
		/// it ensures that all users of IGridItemHandler (these are layers that need to respond
		/// to user events such as drawing a rectangle, writing measurement param values, etc) get a
		/// unified interface to write against.
		/// The router is a simple message passer used to notify the UI of changes in the GridItems.  At
		/// this time, it is only used to display the current pixel that has the mouse positioned over it
		/// and current mouse cursor.
		/// </summary>
		protected void SetMouseRouterAndHandler(IMouseRouter router, IGridItemMouseHandler handler)
		{
			// Both are assigned before either notification, so a listener reacting to one sees
			// both values already updated.
			this.MouseRouter = router;
			this.RegionManager = handler;

			this.RaisePropertyChangedEvent("MouseRouter");
			this.RaisePropertyChangedEvent("RegionManager");
		}
	}
}
