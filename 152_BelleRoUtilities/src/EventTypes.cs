/*
 * Defines payload classes for workspace UI notifications and the event types that carry them, most
 * derived from SynchronousUIEvent and four from CompositePresentationEvent. Event classes add no
 * members; they only bind a payload type, so subscribers pick an event by its class. Most payloads
 * take their values at construction and keep them through private setters.
 * UiGetWorkspaceBitmapParameters, UiGetWindowLayoutParameters, the Success flag and the movie
 * callback have public setters, so whoever receives the payload can write values back into it.
 */
using System.Collections.Generic;
using BelleRo.StatusOutput;

namespace BelleRo.Utilities
{
	/// <summary>
	/// Built only through the three static factories, which set exactly one of three modes: refresh
	/// only, clear all selections, or an ordinary change of selection.
	/// </summary>
	[System.CLSCompliant(true)]
	public class DataTableSelectionChangedParameters
	{
		public object Sender { get; private set; }

		public System.Data.DataTable Data { get; private set; }

		/// <summary>
		/// Null in refresh-only and clear-all payloads, so read it only after checking the flags.
		/// </summary>
		public System.Collections.Generic.IEnumerable<int> DeselectedList { get; private set; }

		/// <summary>
		/// Null in refresh-only payloads; in clear-all payloads it holds whatever list the caller
		/// passed.
		/// </summary>
		public System.Collections.Generic.IEnumerable<int> SelectedList { get; private set; }

		public bool OnlyRefreshGridDisplay { get; private set; }

		public bool ClearAllSelections { get; private set; }

		public static DataTableSelectionChangedParameters CreateRefreshOnlyParameters(
			object sender,
			System.Data.DataTable data)
		{
			// The object initializer can set OnlyRefreshGridDisplay despite its private setter
			// because it runs inside the class; both lists stay null.
			var result = new DataTableSelectionChangedParameters(sender, data, null, null)
			{
				OnlyRefreshGridDisplay = true
			};
			return result;
		}

		public static DataTableSelectionChangedParameters CreateClearAllSelectionsParameters(
			object sender,
			System.Data.DataTable data,
			System.Collections.Generic.IEnumerable<int> selectedList)
		{
			// The deselected list is forced to null; only the selected list is kept.
			var result = new DataTableSelectionChangedParameters(sender, data, null, selectedList)
			{
				ClearAllSelections = true
			};
			return result;
		}

		public static DataTableSelectionChangedParameters CreateTableSelectionParameters(
			object sender,
			System.Data.DataTable data,
			System.Collections.Generic.IEnumerable<int> deselectedList,
			System.Collections.Generic.IEnumerable<int> selectedList)
		{
			// Neither flag is set, so both stay false and the two lists describe the change.
			var result = new DataTableSelectionChangedParameters(sender, data, deselectedList, selectedList);
			return result;
		}

		private DataTableSelectionChangedParameters(
			object sender,
			System.Data.DataTable data,
			System.Collections.Generic.IEnumerable<int> deselectedList,
			System.Collections.Generic.IEnumerable<int> selectedList)
		{
			this.Sender = sender;
			this.Data = data;
			this.DeselectedList = deselectedList;
			this.SelectedList = selectedList;
		}
	}

	[System.CLSCompliant(true)]
	public class DataTableColumnOrderChanged : SynchronousUIEvent<DataTableColumnOrderChangedParameters>
	{
	}

	[System.CLSCompliant(true)]
	public class DataTableColumnOrderChangedParameters
	{
		public System.Data.DataTable Table { get; private set; }

		public string ColumnName { get; private set; }

		/// <summary>
		/// Taken as given; nothing here checks it against the table's column count.
		/// </summary>
		public int NewColumnIndex { get; private set; }

		public DataTableColumnOrderChangedParameters(System.Data.DataTable table, string columnName, int newColumnIndex)
		{
			this.Table = table;
			this.ColumnName = columnName;
			this.NewColumnIndex = newColumnIndex;
		}
	}

	[System.CLSCompliant(true)]
	public class ControllerClosing : SynchronousUIEvent<ControllerClosingParameters>
	{
	}

	[System.CLSCompliant(true)]
	public class ControllerActivated : SynchronousUIEvent<object>
	{
	}

	[System.CLSCompliant(true)]
	public class UiShowModalDialog : Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<object>
	{
	}

	[System.CLSCompliant(true)]
	public class UiCloseModalDialog : Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<object>
	{
	}

	[System.CLSCompliant(true)]
	public class AbortedOperations : SynchronousUIEvent<object>
	{
	}

	[System.CLSCompliant(true)]
	public class UiShowModalWizard : Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<object>
	{
	}

	/// <summary>
	/// The payload is a plain bool, with no wrapper class.
	/// </summary>
	[System.CLSCompliant(true)]
	public class UiAllowDropFiles : SynchronousUIEvent<bool>
	{
	}

	/// <summary>
	/// Every property is publicly settable and has no constructor, so a handler can fill in the
	/// bitmap and sizes for the publisher to read back.
	/// </summary>
	[System.CLSCompliant(true)]
	public class UiGetWorkspaceBitmapParameters
	{
		public System.Windows.Media.Imaging.RenderTargetBitmap Bitmap { get; set; }

		public string BitmapFileName { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }
	}

	[System.CLSCompliant(true)]
	public class UiGetWorkspaceBitmap : SynchronousUIEvent<UiGetWorkspaceBitmapParameters>
	{
	}

	[System.CLSCompliant(true)]
	public class UiResetView : SynchronousUIEvent<object>
	{
	}

	[System.CLSCompliant(false)]
	public class UiCreateMovieParameters
	{
		public UiCreateMovieParameters(int compressionLevel, string fileName)
		{
			this.CompressionLevel = compressionLevel;
			this.FileName = fileName;
		}

		public int CompressionLevel { get; private set; }

		public string FileName { get; private set; }

		/// <summary>
		/// Unlike the other two properties, this one is settable after construction and may stay
		/// null.
		/// </summary>
		public AddFrameToMovie AddFrameToMovieCallback { get; set; }
	}

	[System.CLSCompliant(true)]
	public class UiExportToImageParameters
	{
		public UiExportToImageParameters(BelleRo.Globals.ExportImageSettings settings)
		{
			this.Settings = settings;
		}

		/// <summary>
		/// Starts false and stays so unless a handler sets it.
		/// </summary>
		public bool Success { get; set; }

		public BelleRo.Globals.ExportImageSettings Settings { get; private set; }
	}

	[System.CLSCompliant(true)]
	public class UiExportToImage : SynchronousUIEvent<UiExportToImageParameters>
	{
	}

	[System.CLSCompliant(false)]
	public class UiCreateMovie : SynchronousUIEvent<UiCreateMovieParameters>
	{
	}

	[System.CLSCompliant(false)]
	public class UiGetWindowLayout : SynchronousUIEvent<UiGetWindowLayoutParameters>
	{
	}

	/// <summary>
	/// Parameter for a UiGetWindowLayout event
	/// </summary>
	public class UiGetWindowLayoutParameters
	{
		/// <summary>
		/// Gets or sets the layout as an XML string
		/// </summary>
		public string WindowLayout { get; set; }
	}

	/// <summary>
	/// The payload is the dataset itself, not a parameter object.
	/// </summary>
	[System.CLSCompliant(true)]
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
		 "Microsoft.Naming",
		 "CA1702:CompoundWordsShouldBeCasedCorrectly",
		 MessageId = "Dataset")]
	public class ActiveDatasetChanged : SynchronousUIEvent<IDataset>
	{
	}

	[System.CLSCompliant(true)]
	public class OperationStateChangedParameters
	{
		public string OperationName { get; private set; }

		public OperationState OperationState { get; private set; }

		public OperationStateChangedParameters(string operationName, OperationState newState)
		{
			this.OperationName = operationName;
			this.OperationState = newState;
		}
	}

	/// <summary>
	/// Carries the operation's name and its new state.
	/// </summary>
	[System.CLSCompliant(true)]
	public class StoppableOperationStateChanged : SynchronousUIEvent<OperationStateChangedParameters>
	{
	}
}
