/*
 * WPF control that picks a curve fit in two steps: a category combo box, then a fit combo box
 * filtered to that category. Setting ItemsSource rebuilds the category list and tries to keep the
 * previous category and selection. The SelectedItem, SelectedCategory and ItemFocused dependency
 * properties are kept in step with the two combo boxes. The shared _internalChangeToCategory flag
 * stops the selection handlers and property callbacks from feeding changes back into each other
 * while one of them is updating the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
	public partial class GraphCurveFitPicker : UserControl
	{
		/// <summary>
		/// Any value that is not an IEnumerable&lt;CurveFitOptionComboItem&gt;, null included,
		/// clears both combo boxes and Items.
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(GraphCurveFitPicker),
			new PropertyMetadata(null, (DependencyObject o, DependencyPropertyChangedEventArgs args) =>
			{
				var graphCurveFitPicker = (GraphCurveFitPicker) o;

				var newCurveFitOptionComboItems = args.NewValue as IEnumerable<CurveFitOptionComboItem>;

				if (newCurveFitOptionComboItems == null)
				{
					graphCurveFitPicker.CategoryCombobox.ItemsSource = null;
					graphCurveFitPicker.FitSelectionCombobox.ItemsSource = null;
					graphCurveFitPicker.Items = null;
					return;
				}

				// Captured before the category list is replaced, so that category can be selected
				// again if it still exists.
				var previousSelectionCategory = graphCurveFitPicker.CategoryCombobox.SelectedItem;

				graphCurveFitPicker.Items = newCurveFitOptionComboItems.ToList();
				// Distinct categories in order of first appearance; for example, items in
				// categories A, B, A give [A, B].
				graphCurveFitPicker.Categories = graphCurveFitPicker.Items.GroupBy(item => item.Category).Select(grouping => grouping.Key).ToList();
				graphCurveFitPicker.CategoryCombobox.ItemsSource = graphCurveFitPicker.Categories;

				var categoryToSelect = previousSelectionCategory;
				// When the previous category is gone or was null, the first category is chosen, or
				// null if there are no categories.
				if (!graphCurveFitPicker.Categories.Contains<object>(previousSelectionCategory))
					categoryToSelect = graphCurveFitPicker.Categories.FirstOrDefault();
				graphCurveFitPicker.CategoryCombobox.SelectedItem = categoryToSelect;

				// The fit list is refilled here as well, because if the category selection did not
				// change, CategoryComboboxOnSelectionChanged does not run.
				var selectedAsCurveFitCategory = graphCurveFitPicker.CategoryCombobox.SelectedItem as string;
				var enumerable = graphCurveFitPicker.Items.Where(item => item.Category == selectedAsCurveFitCategory).ToList();
				graphCurveFitPicker.FitSelectionCombobox.ItemsSource = enumerable;


				// For a Parametric selection, when the GraphSection in DataContext reports one fit
				// model for all plots, the item's Id and DisplayText are overwritten with the Id
				// of that section's selected curve fit.
				var selectedItem = graphCurveFitPicker.SelectedItem;
				var graphSection = graphCurveFitPicker.DataContext as SoftMaxPro.ViewController.GraphSection;
				if (selectedItem?.Option == DocumentModelWrapper.FitModel.Parametric
					&& graphSection?.IsAllPlotHasSameFitModel == true && !string.Equals(selectedItem.Id, graphSection.SelectedCurveFit.Id))
				{
					selectedItem.Id = selectedItem.DisplayText = graphSection.SelectedCurveFit.Id;
				}
				var updateSelectedItem = selectedItem;
				// The previous selection is kept only if the new items contain it; otherwise the
				// first new item is used, or null when the list is empty.
				if (!graphCurveFitPicker.Items.Contains(updateSelectedItem))
					updateSelectedItem = newCurveFitOptionComboItems.FirstOrDefault();
				graphCurveFitPicker.SelectedItem = updateSelectedItem;
				graphCurveFitPicker.FitSelectionCombobox.SelectedItem = updateSelectedItem;
			}));

		/// <summary>
		/// Changes to SelectedItem made from outside are pushed into both combo boxes by
		/// OnSelectedItemPropertyChangedCallback.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(CurveFitOptionComboItem), typeof(GraphCurveFitPicker),
			new PropertyMetadata(null, OnSelectedItemPropertyChangedCallback));

		/// <summary>
		/// The item under the mouse or last chosen; it has no callback and only reports outward.
		/// </summary>
		public static readonly DependencyProperty ItemFocusedProperty =
			DependencyProperty.Register("ItemFocused", typeof(CurveFitOptionComboItem), typeof(GraphCurveFitPicker), new PropertyMetadata(null));

		/// <summary>
		/// An outside change selects that category in the combo box, which runs
		/// CategoryComboboxOnSelectionChanged and resets the fit list and selection to the
		/// category's first item.
		/// </summary>
		public static readonly DependencyProperty SelectedCategoryProperty = DependencyProperty.Register("SelectedCategory", typeof(string), typeof(GraphCurveFitPicker),
			new PropertyMetadata(null, (DependencyObject o, DependencyPropertyChangedEventArgs args) =>
			{
				var picker = o as GraphCurveFitPicker;
				if (picker == null)
					return;
				// Skipped when the change came from this control's own handlers.
				if (picker._internalChangeToCategory)
					return;

				picker._internalChangeToCategory = true;
				picker.CategoryCombobox.SelectedItem = args.NewValue;
				picker._internalChangeToCategory = false;
			}));

		/// <summary>
		/// Re-entrancy guard shared by both SelectionChanged handlers and the SelectedItem and
		/// SelectedCategory callbacks; it is raised before a group of linked updates and lowered
		/// after them.
		/// </summary>
		private bool _internalChangeToCategory;

		public GraphCurveFitPicker()
		{
			InitializeComponent();
			CategoryCombobox.SelectionChanged += CategoryComboboxOnSelectionChanged;
			FitSelectionCombobox.SelectionChanged += FitSelectionSectionChanged;
		}

		/// <summary>
		/// Narrows the fit list to the new category and makes its first item selected, focused and
		/// published, and updates SelectedCategory. The raised flag stops the fit handler and both
		/// property callbacks from sending these values back.
		/// </summary>
		private void CategoryComboboxOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			var selectedAsCurveFitCategory = CategoryCombobox.SelectedItem as string;
			var curveFitOptionComboItems = Items.Where(item => item.Category == selectedAsCurveFitCategory).ToList();
			FitSelectionCombobox.ItemsSource = curveFitOptionComboItems;

			_internalChangeToCategory = true;
			var curveFitOptionComboItem = curveFitOptionComboItems.FirstOrDefault();
			FitSelectionCombobox.SelectedItem = curveFitOptionComboItem;
			SelectedItem = curveFitOptionComboItem;
			ItemFocused = curveFitOptionComboItem;
			SelectedCategory = selectedAsCurveFitCategory;
			_internalChangeToCategory = false;
		}

		/// <summary>
		/// A user pick in the fit combo sets SelectedItem with the flag raised, so its callback
		/// does not reselect the combo boxes. Changes made while the flag is already up are skipped
		/// entirely, ItemFocused included.
		/// </summary>
		private void FitSelectionSectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			var curveFitOptionComboItem = FitSelectionCombobox.SelectedItem as CurveFitOptionComboItem;
			if (_internalChangeToCategory)
				return;

			_internalChangeToCategory = true;
			SelectedItem = curveFitOptionComboItem;
			_internalChangeToCategory = false;
			ItemFocused = curveFitOptionComboItem;
		}

		/// <summary>
		/// Hovering an element reports its bound item as focused; an element bound to anything else
		/// sets ItemFocused to null.
		/// </summary>
		private void UIElement_OnMouseEnter(object sender, EventArgs e)
		{
			var element = sender as FrameworkElement;
			if (element == null)
				return;

			ItemFocused = element.DataContext as CurveFitOptionComboItem;
		}

		public List<string> Categories { get; set; }
		/// <summary>
		/// Working copy of ItemsSource that the category filter reads from.
		/// </summary>
		private List<CurveFitOptionComboItem> Items { get; set; }

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable<CurveFitOptionComboItem>)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// An outside SelectedItem selects its category first, so the fit list is refilled before
		/// the item itself is selected in it. A null value leaves both combo boxes unchanged.
		/// </summary>
		private static void OnSelectedItemPropertyChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			var picker = (GraphCurveFitPicker)o;
			if (picker._internalChangeToCategory)
				return;

			var curveFitOptionComboItem = args.NewValue as CurveFitOptionComboItem;
			if (curveFitOptionComboItem != null)
			{
				picker._internalChangeToCategory = true;
				picker.CategoryCombobox.SelectedItem = curveFitOptionComboItem.Category;
				picker.FitSelectionCombobox.SelectedItem = args.NewValue;
				picker.SelectedItem = curveFitOptionComboItem;
				picker._internalChangeToCategory = false;
			}
		}

		public CurveFitOptionComboItem SelectedItem
		{
			get { return (CurveFitOptionComboItem)GetValue(SelectedItemProperty); }
			set
			{
				// Compares with Equals, so a value equal to the current one is never written and
				// raises no callback.
				if (Equals(SelectedItem, value))
					return;

				SetValue(SelectedItemProperty, value);
			}
		}

		public CurveFitOptionComboItem ItemFocused
		{
			get { return (CurveFitOptionComboItem)GetValue(ItemFocusedProperty); }
			set { SetValue(ItemFocusedProperty, value); }
		}

		public string SelectedCategory
		{
			get { return (string)GetValue(SelectedCategoryProperty); }
			set
			{
				// Assigning the same string is dropped before it reaches the dependency property.
				if (SelectedCategory == value)
					return;

				SetValue(SelectedCategoryProperty, value);
			}
		}

		/// <summary>
		/// Clicking the info element runs the bound item's MoreInformationCommand; when the element
		/// is bound to anything other than an item, nothing happens.
		/// </summary>
		private void MoreInformationOnMouseDown(object sender, MouseButtonEventArgs e)
		{
			((sender as FrameworkElement)?.DataContext as CurveFitOptionComboItem)?.MoreInformationCommand.Execute(null);
		}
	}
}
