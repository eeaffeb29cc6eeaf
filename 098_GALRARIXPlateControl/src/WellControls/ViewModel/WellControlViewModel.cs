using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
// using GALRARIX.PlateUtilities.ViewModel; -- no type of it is used, and no assembly here holds it
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace GALRARIX.PlateControl.WellControls.ViewModel
{
	/// <summary>
	///     Well view model.
	/// </summary>
	public class WellControlViewModel : WellBase, IDisposable
	{
		#region Member variables

		private bool mIsDataVisible;
		private bool mIsSelected;
		private bool mIsVisible = true;
		private string mLabelData;
		private bool mIsLabelVisible;
		private bool mIsMasked;
		private PlateControlGroup mGroup;
		private double mLabelFontSize = 9.0;
		private Thickness mWellBorderThickness;
		private IEnumerable<Drawing> _mDrawings;
		/// <summary>
		/// Keys are headers, and setting the same header again overwrites its value.
		/// </summary>
		private Dictionary<string, string> _toolTipData = new Dictionary<string, string>();
		private bool mIsDisposed;

		#endregion Member variables

		#region Constructors

		/// <summary>
		///     Constructor
		/// </summary>
		public WellControlViewModel(int index, int rows, int columns) : base(index, rows, columns)
		{

		}

		public WellControlViewModel(int index, IWellPlate wellPlate) : base(index, wellPlate)
		{

		}

		public WellControlViewModel(int row, int column, int rows, int columns) : base(row, column, rows, columns)
		{

		}

		public WellControlViewModel(int row, int column, IWellPlate wellPlate) : base(row, column, wellPlate)
		{

		}

		public WellControlViewModel(WellBase baseIn) : base(baseIn)
		{

		}

		public WellControlViewModel(IWell baseIn) : base(baseIn)
		{

		}

		#endregion Constructors

		#region Public Members

		/// <summary>
		///     Gets or sets a value indicating whether this is an well data is visible
		/// </summary>
		public bool IsDataVisible
		{
			get { return mIsDataVisible; }
			set
			{
				// Unlike IsSelected, this setter has no equality check, so every set calls the
				// hook and raises PropertyChanged.
				var oldIsDataVisible = mIsDataVisible;
				mIsDataVisible = value;
				OnIsDataVisibleChanged(oldIsDataVisible, value);
				OnPropertyChanged("IsDataVisible");
			}
		}

		/// <summary>
		///     Called when IsDataVisible changes.
		/// </summary>
		/// <param name="oldIsDataVisible"> true if we old is data visible. </param>
		/// <param name="newIsDataVisible"> true if we new is data visible. </param>
		protected virtual void OnIsDataVisibleChanged(bool oldIsDataVisible, bool newIsDataVisible)
		{
		}

		/// <summary>
		///     Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value> <c>true</c> if this instance is selected; otherwise, <c>false</c> . </value>
		public bool IsSelected
		{
			get { return mIsSelected; }
			set
			{
				if (mIsSelected != value)
				{
					var oldIsSelected = mIsSelected;
					mIsSelected = value;
					OnIsSelectedChanged(oldIsSelected, value);
					OnPropertyChanged("IsSelected");
				}
			}
		}

		/// <summary>
		///     Called when IsSelected changes.
		/// </summary>
		/// <param name="oldIsSelected"> true if we old is selected. </param>
		/// <param name="newIsSelected"> true if we new is selected. </param>
		protected virtual void OnIsSelectedChanged(bool oldIsSelected, bool newIsSelected)
		{
		}

		/// <summary>
		///     Gets or sets a value indicating whether this instance is visible.
		/// </summary>
		/// <value> <c>true</c> if this instance is visible; otherwise, <c>false</c> . </value>
		public bool IsVisible
		{
			get { return mIsVisible; }
			set
			{
				if (mIsVisible != value)
				{
					var oldIsVisible = mIsVisible;
					mIsVisible = value;
					OnIsVisibleChanged(oldIsVisible, value);
					OnPropertyChanged("IsVisible");
				}
			}
		}

		/// <summary>
		///     Called when IsVisible changes.
		/// </summary>
		/// <param name="oldIsVisible"> true if we old is visible. </param>
		/// <param name="newIsVisible"> true if we new is visible. </param>
		protected virtual void OnIsVisibleChanged(bool oldIsVisible, bool newIsVisible)
		{
		}

		/// <summary>
		///     Gets or sets the label.
		/// </summary>
		/// <value> The label. </value>
		public string LabelData
		{
			get { return mLabelData; }
			set
			{
				if (mLabelData != value)
				{
					var oldLabel = mLabelData;
					mLabelData = value;
					OnLabelChanged(oldLabel, value);
					OnPropertyChanged("LabelData");
				}
			}
		}

		/// <summary>
		///     Called when Label changes.
		/// </summary>
		/// <param name="oldLabel"> The old label. </param>
		/// <param name="newLabel"> The new label. </param>
		protected virtual void OnLabelChanged(string oldLabel, string newLabel)
		{
		}

		/// <summary>
		///     Gets or sets a value indicating whether [show label].
		/// </summary>
		/// <value> <c>true</c> if [show label]; otherwise, <c>false</c> . </value>
		public bool IsLabelVisible
		{
			get { return mIsLabelVisible; }
			set
			{
				var oldIsLabelVisible = mIsLabelVisible;
				mIsLabelVisible = value;
				OnIsLabelVisibleChanged(oldIsLabelVisible, value);
				OnPropertyChanged("IsLabelVisible");
			}
		}

		/// <summary>
		///     Called when IsLabelVisible changes.
		/// </summary>
		/// <param name="oldIsLabelVisible"> true if we old is label visible. </param>
		/// <param name="newIsLabelVisible"> true if we new is label visible. </param>
		protected virtual void OnIsLabelVisibleChanged(bool oldIsLabelVisible, bool newIsLabelVisible)
		{
		}

		/// <summary>
		///     Gets or sets a value indicating whether this instance is masked.
		/// </summary>
		public bool IsMasked
		{
			get { return mIsMasked; }
			set
			{
				var oldIsMasked = mIsMasked;
				mIsMasked = value;
				OnIsMaskedChanged(oldIsMasked, value);
				OnPropertyChanged("IsMasked");
			}
		}

		/// <summary>
		///     Called when IsMasked changes.
		/// </summary>
		/// <param name="oldIsMasked"> true if we old is masked. </param>
		/// <param name="newIsMasked"> true if we new is masked. </param>
		protected virtual void OnIsMaskedChanged(bool oldIsMasked, bool newIsMasked)
		{
		}

		/// <summary>
		///     Get the group that this well belongs to.  Null if it does not belong to a group.
		/// </summary>
		public PlateControlGroup Group
		{
			get { return mGroup; }
			set
			{
				var oldGroup = mGroup;
				mGroup = value;
				OnGroupChanged(oldGroup, value);
				OnPropertyChanged("Group");
			}
		}

		/// <summary>
		///     Called when Group changes.
		/// </summary>
		/// <param name="oldGroup"> The old group. </param>
		/// <param name="newGroup"> The new group. </param>
		protected virtual void OnGroupChanged(PlateControlGroup oldGroup, PlateControlGroup newGroup)
		{
		}

		/// <summary>
		///     Gets the tool tip.
		/// </summary>
		/// <value> The tool tip. </value>
		public string ToolTip
		{
			get
			{
				if (_toolTipData.Count != 0)
				{
					// Example: "A1", then one "Header: value" line for each entry. The order
					// follows the dictionary's enumeration order.
					return Name + Environment.NewLine + string.Join(Environment.NewLine, _toolTipData.Select(pair => string.Format("{0}: {1}", pair.Key, pair.Value)));
				}

				return Name;
			}
		}

		/// <summary>
		///     Sets the tool tip data.
		/// </summary>
		/// <param name="header"> The header. </param>
		/// <param name="value"> The value. </param>
		public void SetToolTipData(string header, string value)
		{
			if (_toolTipData.ContainsKey(header))
			{
				_toolTipData[header] = value;
			}
			else
			{
				_toolTipData.Add(header, value);
			}

			// Uses the expression-based overload, so the property name survives a rename.
			OnPropertyChanged(() => ToolTip);
		}

		/// <summary>
		///     Clears the tool tip data.
		/// </summary>
		public void ClearToolTipData()
		{
			_toolTipData.Clear();
			OnPropertyChanged(() => ToolTip);
		}

		public double LabelFontSize
		{
			get { return mLabelFontSize; }
			set
			{
				mLabelFontSize = value;
				OnPropertyChanged("LabelFontSize");
			}
		}

		public FontWeight LabelFontWeight { get; set; }

		public int RowNumber => Row;
		public int ColumnNumber => Column;

		public bool HasSandPvalues { get; set; }

		public Thickness WellBorderThickness
		{
			get { return mWellBorderThickness; }
			set
			{
				mWellBorderThickness = value;
				OnPropertyChanged("WellBorderThickness");
			}
		}

		public IEnumerable<Drawing> MarkUpDrawings
		{
			get { return _mDrawings; }
			set
			{
				_mDrawings = value;
				OnPropertyChanged("MarkUpDrawings");
			}
		}

		/// <summary>
		/// Each property goes through its setter, so hooks and notifications fire. Drawings and
		/// Group are shared by reference; tool-tip data is copied into a new dictionary.
		/// </summary>
		public void CopyFrom(WellControlViewModel wellControlViewModel)
		{
			MarkUpDrawings = wellControlViewModel.MarkUpDrawings;
			IsVisible = wellControlViewModel.IsVisible;
			IsLabelVisible = wellControlViewModel.IsLabelVisible;
			LabelData = wellControlViewModel.LabelData;
			LabelFontSize = wellControlViewModel.LabelFontSize;
			IsDataVisible = wellControlViewModel.IsDataVisible;
			IsSelected = wellControlViewModel.IsSelected;
			IsMasked = wellControlViewModel.IsMasked;
			HasSandPvalues = wellControlViewModel.HasSandPvalues;
			LabelFontWeight = wellControlViewModel.LabelFontWeight;
			Group = wellControlViewModel.Group;
			// The field is replaced directly, so no ToolTip change is raised.
			_toolTipData = wellControlViewModel._toolTipData.ToDictionary(pair => pair.Key, pair => pair.Value);
		}

		/// <summary>
		///     Clear
		/// </summary>
		public virtual void Clear()
		{
			ClearToolTipData();
		}


		/// <summary>
		/// Refresh data...
		/// </summary>
		public virtual void Refresh()
		{
		}

		#region --> Dispose <--

		protected bool IsDisposed
		{
			get { return mIsDisposed; }
			set { mIsDisposed = value; }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only sets the flag. Derived classes override this to release their own resources, and it
		/// is a no-op if called again.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed)
			{
				return;
			}

			IsDisposed = true;
		}

		#endregion --> Dispose <--

		#endregion Public Members
	}
}
