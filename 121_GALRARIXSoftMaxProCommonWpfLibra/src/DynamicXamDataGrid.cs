/*
 * Extends the Infragistics XamDataGrid so that its columns come from the DataGridVM found in
 * DataContext, and so that header labels can be dragged to reorder columns. When DataContext
 * changes, OnPropertyChanged detaches from the old view model and RefreshDataGrid rebuilds one
 * UnboundField per FieldVM in the first field layout. It binds each field's name, label, tooltip,
 * visibility, selection, path and width to its FieldVM, then mirrors later inserts, removes and
 * moves in the view model's field collection. The mouse handlers share flags: a press on a header
 * label records the source and the start point, a move of at least 3 units starts a drag, and Drop
 * asks the view model to move the field. Dispose detaches the handlers and clears DataContext.
 */
namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Media;
	using Infragistics;
	using Infragistics.Windows.DataPresenter;
	using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
	using GALRARIX.SoftMaxPro.CommonWpfLibrary.Converters;
	using System.Windows.Threading;
	using System.Collections.Specialized;


	public class DynamicXamDataGrid : XamDataGrid, IDisposable
	{
		/// <summary>
		/// Shared by all instances; within this class they are used only in SetBinding.
		/// </summary>
		private static IValueConverter boolToVisibilityConverter = new BoolToVisibilityConverter();
		private static IValueConverter nameToBindingPathConverter = new NameToBindingPathConverter();
		private static IValueConverter widthToFieldLengthConverter = new WidthToFieldLengthConverter();

		/// <summary>
		/// Header label captured on mouse down; it becomes the drag payload that the drop handlers
		/// read back from the data object.
		/// </summary>
		private LabelPresenter mLabelPresenterSource;
		/// <summary>
		/// Set by a press on a header and cleared by mouse up, by a double click, or once a drag
		/// begins, so each press starts at most one drag.
		/// </summary>
		private bool mCanDrag;
		/// <summary>
		/// Set by a double click so that the next Drop is ignored; the next single click clears it.
		/// </summary>
		private bool mDoubleClick;
		/// <summary>
		/// Press position relative to the grid, used as the origin of the drag distance test.
		/// </summary>
		private Point mOriginalPoint;
		/// <summary>
		/// True from any mouse press inside the grid until the button is released; while it is set,
		/// key presses are swallowed.
		/// </summary>
		private bool mIsMouseDown;

		public DynamicXamDataGrid()
		{
			// Guarantees that FieldLayouts[0] exists, because every field operation below indexes
			// it directly.
			if (FieldLayouts.Count == 0)
			{
				FieldLayouts.Add(new FieldLayout());
			}
			this.RequestBringIntoView += this.DynamicXamDataGrid_RequestBringIntoView;
			FieldLayouts.DataPresenter.AllowDrop = true;
			this.AllowDrop = true;
			PreviewMouseDown += DynamicXamDataGrid_PreviewMouseDown;
			PreviewMouseMove += DynamicXamDataGrid_PreviewMouseMove;
			PreviewMouseUp += DynamicXamDataGrid_PreviewMouseUp;
			Drop += DynamicXamDataGrid_Drop;
			PreviewDragOver += DynamicXamDataGrid_PreviewDragOver;
			PreviewMouseDoubleClick += DynamicXamDataGrid_PreviewMouseDoubleClick;
			ViewSettings.UseNestedPanels = true;
			ViewSettings.HeightInInfiniteContainers = Double.PositiveInfinity;

			// These handlers run in addition to the ones above; WPF calls all handlers on an event
			// in the order they were added.
			PreviewMouseDown += this.GroupSectionUserControl_PreviewMouseDown;
			PreviewMouseUp += this.GroupSectionUserControl_PreviewMouseUp;
			PreviewKeyDown += this.GroupSectionUserControl_PreviewKeyDown;
		}

		/// <summary>
		/// Marking the bubbling request as handled stops containers around the grid from scrolling
		/// in response to it.
		/// </summary>
		private void DynamicXamDataGrid_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			e.Handled = true;
		}

		private void GroupSectionUserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			this.mIsMouseDown = true;
		}

		private void GroupSectionUserControl_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Keys pressed while a mouse button is held are blocked, so keyboard input cannot
			// change the grid in the middle of a click or drag.
			if (this.mIsMouseDown)
			{
				e.Handled = true;
			}
		}

		private void GroupSectionUserControl_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			this.mIsMouseDown = false;
			this.mCanDrag = false;
		}

		private void DynamicXamDataGrid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			mDoubleClick = true;
			mCanDrag = false;
		}

		private void DynamicXamDataGrid_PreviewDragOver(object sender, DragEventArgs e)
		{
			// The payload is looked up by type. A label dragged from another grid gets no drop
			// effect, while drags that carry anything else are left alone.
			LabelPresenter dlp = (LabelPresenter)e.Data.GetData(typeof(LabelPresenter));
			if (dlp != null && !IsSameContainer(dlp))
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Two grids count as the same when their DataGridVM objects are Equal, so grids that share
		/// one view model accept each other's labels.
		/// </summary>
		private bool IsSameContainer(LabelPresenter dlp)
		{
			// Is it the same datagrid?
			if ((dlp.DataPresenter as DynamicXamDataGrid).GridVM.Equals(this.GridVM))
			{
				return true;
			}
			return false;
		}

		private void DynamicXamDataGrid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			mCanDrag = false;
		}

		private void DynamicXamDataGrid_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			// A drag starts only when a header press armed it, the left button is still down, and
			// the pointer has moved at least 3 units from the press point.
			if (mCanDrag &&
					e.LeftButton == MouseButtonState.Pressed &&
					DragDistanceReached(mOriginalPoint, e.GetPosition((IInputElement)sender)))
			{
				// Cleared before DoDragDrop, which blocks until the drop ends, so mouse moves
				// during the operation cannot start a second drag.
				mCanDrag = false;
				try
				{
					DragDrop.DoDragDrop(sender as DependencyObject, mLabelPresenterSource, DragDropEffects.Move);
				}
				catch (Exception)
				{
					// swallow any exceptions in case the user is just dragging too fast and he hit 
					// the edge of the window.
				}
			}
		}

		private void DynamicXamDataGrid_Drop(object sender, DragEventArgs e)
		{
			// After a double click, the next Drop is discarded and the flag is reset, so it never
			// moves a column.
			if (mDoubleClick)
			{
				mDoubleClick = false;
				return;
			}
			// Only drops on the header row count; the target label is found by walking up the
			// visual tree from the element that was hit.
			if (IsInHeaderLabelArea(e.OriginalSource))
			{
				LabelPresenter targetLabelPresenter = GetLabelPresenter(e.OriginalSource);
				if (targetLabelPresenter != null)
				{
					LabelPresenter sourceLabelPresenter = (LabelPresenter)e.Data.GetData(typeof(LabelPresenter));

					if (sourceLabelPresenter == null || !IsSameContainer(sourceLabelPresenter))
					{
						// Not the same datagrid!
						return;
					}

					if (sourceLabelPresenter.Equals(targetLabelPresenter))
					{
						// Dropped over itself
						return;
					}
					if (sourceLabelPresenter != targetLabelPresenter)
					{
						// Field.Index is used directly as a position in DataFields, so the grid's
						// field order must match the view model's order. For example, dropping
						// column 0 onto column 3 asks to move DataFields[0] to index 3, and the
						// paste event then reports the label found at index 3.
						int sourceIdx = sourceLabelPresenter.Field.Index;
						int targetIdx = targetLabelPresenter.Field.Index;
						// The cut event is raised before the permission check, so it fires even
						// when the move is refused.
						GridVM.RaiseColumnCutEvent(GridVM.DataFields.ToArray()[sourceIdx].HeaderLabel);
						if (GridVM.IsMoveFieldAllowed(GridVM.DataFields.ToArray()[sourceIdx], GridVM.DataFields.ToArray()[targetIdx]))
						{
							GridVM.MoveField(sourceIdx, targetIdx);
							GridVM.RaiseColumnPasteEvent(GridVM.DataFields.ToArray()[targetIdx].HeaderLabel);
						}
					}
				}
			}
		}

		/// <summary>
		/// Read from DataContext on every access rather than cached, so it follows DataContext
		/// changes.
		/// </summary>
		public DataGridVM GridVM
		{
			get { return DataContext as DataGridVM; }
		}

		private void DynamicXamDataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// A click count of 1 marks a fresh click, which ends the suppression left by an
			// earlier double click.
			if (e.ClickCount == 1)
			{
				mDoubleClick = false;
			}
			if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
			{
				if (IsInHeaderLabelArea(e.OriginalSource))
				{
					// This evaluates to true if clicked on Header Label Area but not the Column Chooser Button.
					LabelPresenter targetLabelPresenter = GetLabelPresenter(e.OriginalSource);
					if (targetLabelPresenter != null)
					{
						// A right click selects the column under the pointer and deselects all
						// others, unless that column is already selected; an existing
						// multi-selection therefore survives a right click on one of its columns.
						if (e.RightButton == MouseButtonState.Pressed)
						{
							UnboundField selectedField = targetLabelPresenter.Field as UnboundField;
							if (!(bool)selectedField.GetValue(Field.IsSelectedProperty))
							{
								selectedField.SetValue(Field.IsSelectedProperty, true);
								DeSelectOtherFields(selectedField);
							}
						}
						// Both left and right presses arm a drag, but PreviewMouseMove starts it
						// only while the left button is down.
						mCanDrag = true;
						mLabelPresenterSource = targetLabelPresenter;
						mOriginalPoint = e.GetPosition((IInputElement)sender);
					}
				}
			}
		}

		private void DeSelectOtherFields(UnboundField selectedField)
		{
			// Only the first field layout is scanned.
			foreach (Field field in FieldLayouts[0].Fields)
			{
				if (field != selectedField)
				{
					field.SetValue(Field.IsSelectedProperty, false); ;
				}
			}
		}

		public void DeselectAllDataGridColumns()
		{
			// A newly created UnboundField is never in the layout, so no field matches it and
			// every column is deselected.
			this.DeSelectOtherFields(new UnboundField());
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs eventArgs)
		{
			base.OnPropertyChanged(eventArgs);
			if (eventArgs.Property == DataContextProperty)
			{
				// Detaching stops the old view model from driving this grid's fields.
				if (eventArgs.OldValue != null && eventArgs.OldValue is DataGridVM)
				{
					(eventArgs.OldValue as DataGridVM).UnsubscribeFieldsChanged(Fields_CollectionChanged);
				}
				if (eventArgs.NewValue is DataGridVM)
				{
					// A null DataContext, or one that is not a DataGridVM, leaves the existing
					// fields and data source as they were.
					RefreshDataGrid(eventArgs.NewValue as DataGridVM);
				}
			}
		}

		private void Fields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					{

						// Only NewItems[0] is read; it is inserted at NewStartingIndex, and the
						// grid then scrolls to it.
						FieldVM newFieldVM = e.NewItems[0] as FieldVM;
						// The underlying Data Structure has been altered. New Column added.
						UnboundField newField = GetNewField(newFieldVM);
						FieldLayouts[0].Fields.Insert(e.NewStartingIndex, newField);
						SetBinding(newFieldVM, newField);
						ScrollColumnIntoView(e.NewStartingIndex);
						break;
					}
				// Removes the field at OldStartingIndex after detaching its width listener; this
				// relies on grid order matching view model order.
				case NotifyCollectionChangedAction.Remove:
					{
						// The underlying Data Structure has been altered. Column Removed.
						FieldLayouts[0].Fields[e.OldStartingIndex].PropertyChanged -= field_PropertyChanged;
						FieldLayouts[0].Fields.RemoveAt(e.OldStartingIndex);
						break;
					}
				case NotifyCollectionChangedAction.Move:
					{
						// The columns have been Moved due to Paste action.
						FieldLayouts[0].Fields.Move(e.OldStartingIndex, e.NewStartingIndex);
						break;
					}
				case NotifyCollectionChangedAction.Reset:
					{
						// Reset should never happen, but in case it does, do a full reset.
						foreach (UnboundField field in FieldLayouts[0].Fields)
						{
							field.PropertyChanged += field_PropertyChanged;
						}
						// All columns are cleared without being rebuilt from the view model.
						FieldLayouts[0].Fields.Clear();
						break;
					}
				default:
					break;
			}
		}

		private void ScrollColumnIntoView(int columnIndex)
		{
			// Sums the widths of the columns before columnIndex to find the left edge, truncating
			// each width to whole pixels. For example, widths 100.6 and 80 place column 2 at
			// offset 180.
			int offSetPixels = 0;
			for (int index = 0; index < columnIndex; index++)
			{
				offSetPixels += (int)FieldLayouts[0].Fields[index].Width.Value.Value;
			}
			// Scrolling happens only when the grid has ScrollInfo.
			if (ScrollInfo != null)
			{
				ScrollInfo.ScrollOwner.ScrollToHorizontalOffset(offSetPixels);
			}
		}

		/// <summary>
		/// Also hands the grid's Dispatcher to the view model. Fields are added in DataFields
		/// order, which Drop and the collection handler rely on when they treat field indices as
		/// view model indices.
		/// </summary>
		private void RefreshDataGrid(DataGridVM dataGridVM)
		{
			// Set the UI Dispatcher
			dataGridVM.UIDispatcher = this.Dispatcher;

			// Clear the old fields. If any.
			FieldLayouts[0].Fields.Clear();

			// Subscribe the Fields.CollectionChanged event before Fields are created
			dataGridVM.SubscribeFieldsChanged(Fields_CollectionChanged);

			// Setup the Fields and Bindings
			foreach (FieldVM fieldVM in dataGridVM.DataFields)
			{
				UnboundField newField = GetNewField(fieldVM);
				FieldLayouts[0].Fields.Add(newField);
				SetBinding(fieldVM, newField);
			}

			// Bin the data to the DataGrid Vm.
			DataSource = dataGridVM.DataRecords;

			// These Column Names cannot be adjusted into different lines
			FieldLayouts.DataPresenter.FieldSettings.LabelTextWrapping = TextWrapping.NoWrap;
			FieldLayouts.DataPresenter.FieldSettings.LabelTextTrimming = TextTrimming.CharacterEllipsis;
		}

		/// <summary>
		/// Visibility binds two-way through the bool converter with Collapsed as its parameter.
		/// Selection flows only from the grid to the view model. Width binds two-way through its
		/// converter, which also receives the FieldVM.
		/// </summary>
		private static void SetBinding(FieldVM fieldVM, UnboundField newfield)
		{
			BindingOperations.SetBinding(
				newfield,
				Field.NameProperty,
				new Binding("Name") { Source = fieldVM });
			BindingOperations.SetBinding(
				newfield,
				Field.LabelProperty,
				new Binding("HeaderLabel") { Source = fieldVM });
			BindingOperations.SetBinding(
				newfield,
				Field.ToolTipProperty,
				new Binding("ToolTipString") { Source = fieldVM });
			BindingOperations.SetBinding(
				newfield,
				Field.VisibilityProperty,
				new Binding("IsVisible")
				{
					Source = fieldVM,
					Mode = BindingMode.TwoWay,
					Converter = boolToVisibilityConverter,
					ConverterParameter = Visibility.Collapsed
				});
			BindingOperations.SetBinding(
				newfield,
				Field.IsSelectedProperty,
				new Binding("IsSelected") { Source = fieldVM, Mode = BindingMode.OneWayToSource });
			// The cell binding path comes from Name through the converter, and the TwoWay
			// BindingMode on the field lets cell edits write back through that path.
			BindingOperations.SetBinding(
				newfield,
				UnboundField.BindingPathProperty,
				new Binding("Name") { Source = fieldVM, Converter = nameToBindingPathConverter });
			newfield.BindingMode = BindingMode.TwoWay;
			BindingOperations.SetBinding(
				newfield,
				Field.WidthProperty,
				new Binding("Width")
				{
					Source = fieldVM,
					Converter = widthToFieldLengthConverter,
					ConverterParameter = fieldVM,
					Mode = BindingMode.TwoWay
				});
		}

		private static UnboundField GetNewField(FieldVM field)
		{
			UnboundField newField = new UnboundField();
			// Every column is typed as string.
			newField.DataType = typeof(String);
			// This will be used to update the FieldVM from the resizing of columns
			newField.Tag = field;
			// The handler is static, so this subscription holds no reference to the grid.
			newField.PropertyChanged += field_PropertyChanged;

			return newField;
		}

		private static void field_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Copies CellWidthResolved into the FieldVM kept in Tag; every other property change
			// is ignored.
			if (e.PropertyName.Equals("CellWidthResolved"))
			{
				((sender as UnboundField).Tag as FieldVM).Width = (sender as UnboundField).CellWidthResolved;
			}
		}

		private static bool DragDistanceReached(Point p1, Point p2)
		{
			var dx = Math.Abs(p1.X - p2.X);
			var dy = Math.Abs(p1.Y - p2.Y);
			// Uses straight-line distance. For example, moving 2 right and 2 down gives about 2.83
			// and starts nothing, while moving 3 right gives exactly 3 and starts a drag.
			return Math.Sqrt(dx * dx + dy * dy) >= 3;
		}

		private bool IsInHeaderLabelArea(object obj)
		{
			// Walks up the visual tree from the hit element until it finds a HeaderLabelArea or
			// passes the root; a source that is not a DependencyObject gives false.
			bool returnValue = false;
			if (obj is DependencyObject)
			{
				DependencyObject dpo = (DependencyObject)obj;
				if (dpo is HeaderLabelArea)
				{
					returnValue = true;
				}
				else
				{
					DependencyObject parent = VisualTreeHelper.GetParent(dpo);
					if (parent != null)
					{
						returnValue = IsInHeaderLabelArea(parent);
					}
				}
			}
			return returnValue;
		}

		private LabelPresenter GetLabelPresenter(object obj)
		{
			// Returns the nearest LabelPresenter at or above the element, or null if there is
			// none.
			LabelPresenter returnValue = null;
			if (obj is DependencyObject)
			{
				DependencyObject dpo = (DependencyObject)obj;
				DependencyObject parent = VisualTreeHelper.GetParent(dpo);
				if (dpo is LabelPresenter)
				{
					returnValue = dpo as LabelPresenter;
				}
				else if (parent != null)
				{
					returnValue = GetLabelPresenter(parent);
				}
			}
			return returnValue;
		}

		/// <summary>
		/// The disposed flag makes cleanup run once; later calls do nothing.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool disposed;

		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// Free any other managed objects here.
					this.UnsubscribeEvents();
				}
				// Cleared in both paths; through OnPropertyChanged this also unsubscribes the old
				// view model.
				this.DataContext = null;
			}
			disposed = true;
		}

		#region UnsubscribeEvents

		/// <summary>
		/// Detaches from the current view model and removes every handler the constructor attached.
		/// </summary>
		private void UnsubscribeEvents()
		{
			if (this.GridVM != null)
			{
				this.GridVM.UnsubscribeFieldsChanged(Fields_CollectionChanged);
			}

			PreviewMouseDown -= DynamicXamDataGrid_PreviewMouseDown;
			PreviewMouseMove -= DynamicXamDataGrid_PreviewMouseMove;
			PreviewMouseUp -= DynamicXamDataGrid_PreviewMouseUp;
			Drop -= DynamicXamDataGrid_Drop;
			PreviewDragOver -= DynamicXamDataGrid_PreviewDragOver;
			PreviewMouseDoubleClick -= DynamicXamDataGrid_PreviewMouseDoubleClick;
			PreviewMouseDown -= this.GroupSectionUserControl_PreviewMouseDown;
			PreviewMouseUp -= this.GroupSectionUserControl_PreviewMouseUp;
			PreviewKeyDown -= this.GroupSectionUserControl_PreviewKeyDown;
			this.RequestBringIntoView -= this.DynamicXamDataGrid_RequestBringIntoView;
		}
		#endregion
	}
}
