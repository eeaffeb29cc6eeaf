/*
 * Supplies a legend user control for graph sections and two value converters for bindings.
 * Clicking an expander grid flips the ToggleImage held in that grid's Tag. A recursive search
 * collects every visual descendant that matches a predicate. Print pagination asks
 * PaginationHelper for candidate page-break rows. One converter picks one of two DataTemplates by
 * a boolean, and the other passes its parameter through only when the bound value is false.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;

namespace SoftMaxProApp.Legend {
    public partial class GraphSectionLegend : UserControl {

        public GraphSectionLegend() {
            InitializeComponent();
        }

        /// <summary>
        /// The sender must be a Grid whose Tag holds a ToggleImage; with any other sender or Tag
        /// the click changes nothing.
        /// </summary>
        private void ExpanderButton_MouseDown(object sender, MouseButtonEventArgs e) {
            Grid grid = sender as Grid;
            if (grid != null) {
                var toggleImage = grid.Tag as ToggleImage;
                if (toggleImage != null) {
                    toggleImage.IsOn = !toggleImage.IsOn; // toggle the button
                }
            }
        }

        // finds visual children recursively
        public delegate bool FindChildrenHandler(DependencyObject child);
        /// <summary>
        /// The search is depth-first and pre-order: it tests each child, then searches that child's
        /// subtree whether or not it matched. Matches nested under non-matching elements are still
        /// found, and results come in visual-tree order. A null parent leaves the list unchanged.
        /// </summary>
        public static void _FindChildren(ref List<DependencyObject> list, DependencyObject parent, FindChildrenHandler handler) {
            if (parent == null) {
                return;
            }

            // Get the number of children
            int count = VisualTreeHelper.GetChildrenCount(parent);

            // for each child we check it against the handler
            // if it matches, we add it to our list and look for children
            for (int i = 0; i < count; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                // Does the child match?
                if (handler(child)) {
                    // Add child to result
                    list.Add(child);
                }

                // Investigate childs child
                // We need to do that in any case
                _FindChildren(ref list, child, handler);
            }
        }

        /// <summary>
        /// Each call gets a fresh list, so the result is empty when parent is null or nothing
        /// matches.
        /// </summary>
        public static List<DependencyObject> FindChildren(
                DependencyObject parent,
                FindChildrenHandler handler) {
            List<DependencyObject> resultList = new List<DependencyObject>();
            _FindChildren(ref resultList, parent, handler);
            return resultList;
        }

        /// <summary>
        /// Hands both the element being printed and this legend to PaginationHelper and turns its
        /// candidate list into an array.
        /// </summary>
        public double[] GetPageBreakRowCandidatesForPrinting(FrameworkElement frameworkElementForPrinting) {
            return PaginationHelper.GetPageBreakRowCandidates(frameworkElementForPrinting, this).ToArray();
        }
    }

    [ValueConversion(typeof(bool), typeof(DataTemplate))]
    public class FitTypeBoolToTemplateConverter : IValueConverter {

        /// <summary>
        /// Example: with parameter {A, B}, true returns A and false returns B. A null or non-array
        /// parameter gives null. The array needs at least two elements and value must be a bool,
        /// otherwise GetValue or the unboxing cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (parameter != null) {
                Array array = parameter as Array;
                if (array != null) {
                    DataTemplate one = array.GetValue(0) as DataTemplate;
                    DataTemplate second = array.GetValue(1) as DataTemplate;
                    if ((bool)value) {
                        return one;
                    } else {
                        return second;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Binding back is not supported; this always returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }

    [ValueConversion(typeof(bool), typeof(object))]
    public class InverseBoolToNullContentConverter : IValueConverter {
        /// <summary>
        /// Returns the parameter only for a bool false. True or null values give null, and so does
        /// a null parameter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value != null && !(bool)value) {
                if (parameter != null) {
                    return parameter;
                } else {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Binding back is not supported; this always returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
