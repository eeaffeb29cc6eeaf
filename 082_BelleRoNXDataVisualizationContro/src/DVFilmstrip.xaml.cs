/*
 * An ItemsControl showing a horizontal strip of items that can scroll to its right end when the
 * items change. A double-click on an item publishes that item's content as SelectedThumbnail, and
 * a new SelectedIndex scrolls just far enough to bring that item into view. Both scroll paths find
 * the ScrollViewer by searching the visual tree when they run and do nothing if none is found.
 */
#region Using Directives

using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

#endregion

namespace BelleRo.NX.DataVisualizationControls
{
	public partial class DVFilmstrip : ItemsControl
	{
		public DVFilmstrip()
		{
			InitializeComponent();
		}

		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);
			// Runs for every collection change, not only additions, since the change type is not
			// checked.
			if (ScrollToAddedItem)
			{
				var sv = _FindVisualChild<ScrollViewer>(this);
				if (sv != null)
				{
					sv.ScrollToRightEnd();
				}
			}
		}

		/// <summary>
		/// Depth-first search: each child is tested, then searched fully, before its next sibling
		/// is tested. The first match is returned, or null if there is none.
		/// </summary>
		private childItem _FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(obj, i);
				if (child != null && child is childItem)
					return (childItem)child;
				else
				{
					childItem childOfChild = _FindVisualChild<childItem>(child);
					if (childOfChild != null)
						return childOfChild;
				}
			}
			return null;
		}

		#region Columns

		/// <summary>
		/// Defaults to 2; this class has no change callback for it.
		/// </summary>
		public static readonly DependencyProperty ColumnsProperty =
			DependencyProperty.Register(
				"Columns",
				typeof(Int32),
				typeof(DVFilmstrip),
				new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.None));

		public Int32 Columns
		{
			get { return (Int32)GetValue(ColumnsProperty); }
			set { SetValue(ColumnsProperty, value); }
		}

		#endregion Columns

		#region ScrollToAddedItem

		public static readonly DependencyProperty ScrollToAddedItemProperty =
			DependencyProperty.Register(
				"ScrollToAddedItem",
				typeof(Boolean),
				typeof(DVFilmstrip),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None));

		public Boolean ScrollToAddedItem
		{
			get { return (Boolean)GetValue(ScrollToAddedItemProperty); }
			set { SetValue(ScrollToAddedItemProperty, value); }
		}

		#endregion ScrollToAddedItem

		#region SelecteThumbnail

		public static readonly DependencyProperty SelectedThumbnailProperty =
			DependencyProperty.Register(
				"SelectedThumbnail",
				typeof(object),
				typeof(DVFilmstrip),
				new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));

		public object SelectedThumbnail
		{
			get { return GetValue(SelectedThumbnailProperty); }
			set { SetValue(SelectedThumbnailProperty, value); }
		}

		#endregion SelecteThumbnail

		#region Handle Double Click

		private void _HandleMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Only a double-click counts, and the sender is cast to ContentPresenter, so the
			// handler must be attached to item presenters.
			if (e.ClickCount == 2)
			{
				SelectedThumbnail = ((ContentPresenter)sender).Content;
			}
		}

		#endregion Handle Double Click

		#region Handle ClickCount to Slide

		/// <summary>
		/// Assumes all items share the extent equally. Example: extent 1000 with 10 items puts
		/// index 3 at 300 to 400. With offset 350 it scrolls back to 300; with offset 0 and
		/// viewport 250 the right edge 400 is past 250, so it scrolls to 150. An item already in
		/// view causes no scroll.
		/// </summary>
		private void _ScrollToIndex(int itemIndex)
		{
			var sv = _FindVisualChild<ScrollViewer>(this);
			if (sv == null || itemIndex < 0 || itemIndex >= Items.Count)
			{
				return;
			}
			double itemPosition = sv.ExtentWidth*itemIndex/Items.Count;
			if (itemPosition < sv.HorizontalOffset)
			{
				sv.ScrollToHorizontalOffset(itemPosition);
			}
			else
			{
				double nextEdge = sv.ExtentWidth*(itemIndex + 1)/Items.Count;
				if (nextEdge > sv.HorizontalOffset + sv.ViewportWidth)
				{
					double targetOffset = Math.Max(nextEdge - sv.ViewportWidth, 0);
					sv.ScrollToHorizontalOffset(targetOffset);
				}
			}
		}

		private static void _HandleSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var filmstrip = d as DVFilmstrip;
			if (filmstrip != null)
			{
				var newIndex = (int)e.NewValue;
				filmstrip._ScrollToIndex(newIndex);
			}
		}

		#endregion Handle ClickCount to Slide

		#region SelectedIndex

		/// <summary>
		/// Defaults to -1, meaning no item, which the callback ignores. The wrapper is typed
		/// object, but stored values must be int because the callback casts them.
		/// </summary>
		public static readonly DependencyProperty SelectedIndexProperty =
			DependencyProperty.Register(
				"SelectedIndex",
				typeof(int),
				typeof(DVFilmstrip),
				new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.None, _HandleSelectedIndexChanged));

		public object SelectedIndex
		{
			get { return GetValue(SelectedIndexProperty); }
			set { SetValue(SelectedIndexProperty, value); }
		}
		#endregion SelectedIndex
	}
}
