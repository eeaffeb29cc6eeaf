using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// PaginationHelper class loops through the elements of the visual tree to find the ones which have the pagination attached property.
    /// </summary>
    public static class PaginationHelper
    {
        #region public
        public delegate bool FindChildrenHandler(DependencyObject child);
        #endregion

        #region private
        /// <summary>
        /// Recursively pass through all child controls/elements
        /// </summary>
        private static void _FindChildren(ref List<DependencyObject> list, DependencyObject parent, FindChildrenHandler handler)
        {
            if (parent == null)
            {
                return;
            }

            int frameworkElementCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < frameworkElementCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (handler(child))
                {
                    list.Add(child);
                }

                _FindChildren(ref list, child, handler);
            }
        }
        #endregion

        #region functions
        /// <summary>
        /// Find the children of a control instance
        /// </summary>
        public static List<DependencyObject> FindChildren(DependencyObject parent, FindChildrenHandler handler)
        {
            List<DependencyObject> list = new List<DependencyObject>();
            // The parent itself is never tested. Only its descendants are.
            _FindChildren(ref list, parent, handler);
            return list;
        }

        /// <summary>
        /// Find the pagination locations in a the frameworkElementToSearch control.
        /// </summary>
        /// <param name="frameworkElementAtRoot">frameworkElementAtRoot is used to pass in the chart page</param>
        public static List<double> GetPageBreakRowCandidates(FrameworkElement frameworkElementAtRoot, FrameworkElement frameworkElementToSearch)
        {
            // get all children that have Pagination property that is not set to None
            List<DependencyObject> children = FindChildren(frameworkElementToSearch, (child) => (PaginationLocation.Undefined != Pagination.GetLocation(child)));

            // construct list of vertical pixel offsets for possible page breaks
            List<double> breakRows = new List<double>();
            foreach (DependencyObject child in children)
            {
                FrameworkElement element = child as FrameworkElement;
                if (null != element)
                {
                    PaginationLocation location = Pagination.GetLocation(element);
                    if (PaginationLocation.Top == location)
                    {
                        // Top breaks use the element's top edge and Bottom breaks its bottom edge,
                        // both mapped into the root's coordinates. Both elements must share a
                        // visual tree, or TranslatePoint throws.
                        double offset = element.TranslatePoint(new Point(0, 0), frameworkElementAtRoot).Y;
                        breakRows.Add(offset);
                    }
                    else if (PaginationLocation.Bottom == location)
                    {
                        // Uses ActualHeight, so layout must already have run. An element that has
                        // not been measured reports 0 and gives the same offset as Top.
                        double offset = element.TranslatePoint(new Point(0, element.ActualHeight), frameworkElementAtRoot).Y;
                        breakRows.Add(offset);
                    }
                }
            }
            
            // have a list of break row offsets sorted ascending
            breakRows.Sort();

            return breakRows;
        }
        #endregion
    }
}
