/*
 * Opens the modal well-image dialogs used by the plug-in's controls and finds the window that
 * should own them. Each public Show method builds a view model inside a using block and prepares
 * it. It then passes the model to a private Display method. That method creates the window, gives
 * it an owner, keeps it out of the taskbar, activates it, blocks in ShowDialog and disposes the
 * window in finally. The view model therefore outlives its window and is disposed last, when the
 * using block ends. Exceptions raised after the view model is built are logged with the current
 * method's type and name rather than thrown.
 */
#region Usings
using System.Collections.Generic;
using System.Windows;
using BelleRo.Utilities;
using System;
using System.Globalization;
using System.Reflection;    // For MethodBase.

using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.LMBPlugIn.Settings.WellSites;
#endregion

namespace SoftMaxPro.LMBPlugIn.PellalinControls
{
    internal static class PellalinUIControlsHelper
    {
        /// <summary>
        /// Returns the Window hosting the element. When the element is null or not inside any
        /// window, it returns the application's main window instead, so the dialog still gets an
        /// owner.
        /// </summary>
        internal static Window GetParentWindow(DependencyObject frameworkElement)
        {
            Window parentWindow = null;
            if (frameworkElement != null)
            {
                parentWindow = Window.GetWindow(frameworkElement);
            }
            return parentWindow ?? Application.Current.MainWindow;
        }

        /// <summary>
        /// Walks up the logical tree starting at the element's parent and returns the first Window
        /// ancestor, or null on reaching the root. The element itself is never returned, even if it
        /// is a Window. Ancestors that exist only in the visual tree are not visited.
        /// </summary>
        public static Window FindParentWindow(DependencyObject child)
        {
            DependencyObject parent = LogicalTreeHelper.GetParent(child);

            if (parent == null)
            {   return null;
            }                                                 

            return  (parent as Window) ?? FindParentWindow(parent);
        }

        /// <summary>
        /// Shows the well view for a dataset. The channel values are set on the view model before
        /// the window is created.
        /// </summary>
        internal static void ShowViewWellDialog(IDataset imageDataset, Window parentWindow, IEnumerable<double> channelToDisplay)
        {
            using (WellViewWindowViewModel viewModel = new WellViewWindowViewModel(imageDataset, true))
            {
                try
                {
                    viewModel.SetChannelToDisplay(channelToDisplay);
                    DisplayWellViewDialog(viewModel, parentWindow); 
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(String.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType,
                                                      MethodBase.GetCurrentMethod().Name, ex), true);
                }
            }
        }

        /// <summary>
        /// Opens Zoom Well for single Site
        /// </summary>
        /// <param name="imageDataset"></param>
        /// <param name="parentWindow"></param>  
        /// <param name="channelIndexToDisplay"></param>
        internal static void ShowSingleSiteWellViewDialog(IDataset imageDataset, Window parentWindow, int channelIndexToDisplay)
        {
            // The zoom view model loads the dataset into its MaxWellViewModel when constructed,
            // with singleSite passed as true.
            using (WellViewWindowZoomViewModel viewModel = new WellViewWindowZoomViewModel(imageDataset, true))
            {
                try 
                {
                    for (int iChannelIndex = 0; iChannelIndex < imageDataset.Channels.Count; iChannelIndex++)
                    {
                        viewModel.MaxWellViewModel.SetChannelIsDisplayedByIndex(channelIndexToDisplay, true);
                    }
                    // Turns on the requested channel index before the zoom window is built.
                    viewModel.MaxWellViewModel.SetChannelIsDisplayedByIndex(channelIndexToDisplay, true);
                    DisplayWellZoomDialog(viewModel, parentWindow);
                }

                catch (Exception ex)
                {
                    LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType,
                                                      MethodBase.GetCurrentMethod().Name, ex), true);
                }
            }
        }

        /// <summary>
        /// Shows one image file as a one-site, one-channel well view. The path and the channel are
        /// each wrapped in a single-item list and paired with a site map for a single site.
        /// </summary>
        internal static void ShowSingleSiteWellViewDialog(string imagePath, double channel, Window parentWindow)
        {
            List<string> imageFiles = new List<string> { imagePath };
            List<double> channels = new List<double> { channel };

            using (WellViewWindowViewModel viewModel = new WellViewWindowViewModel(imageFiles, SiteMap.CreateSiteMap(Sites.OneSite), channels))
            {
                try
                {
                    DisplayWellViewDialog(viewModel, parentWindow);
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType,
                                                      MethodBase.GetCurrentMethod().Name, ex), true);
                }
            }
        }

        /// <summary>
        /// Setting Owner keeps the dialog above the parent window. ShowDialog blocks until the user
        /// closes it, and the window is disposed in finally even if showing failed.
        /// </summary>
        private static void DisplayWellZoomDialog(WellViewWindowZoomViewModel viewModel, Window parentWindow)
        {
            WellViewZoomWindow window = null;
            try
            {
                window = new WellViewZoomWindow(viewModel);
                window.Owner = parentWindow;
                window.ShowInTaskbar = false;
                window.ShowActivated = true;
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType,
                                                  MethodBase.GetCurrentMethod().Name, ex), true);
            }
            finally
            {
                // The window is still null here only when its constructor threw, so there is
                // nothing to dispose.
                if (window != null)
                {
                    window.Dispose();
                }
            }
        }

        /// <summary>
        /// Same sequence as DisplayWellZoomDialog, but for the non-zoom WellViewWindow.
        /// </summary>
        private static void DisplayWellViewDialog(WellViewWindowViewModel viewModel, Window parentWindow)
        {
            WellViewWindow window = null;
            try
            {
                window = new WellViewWindow(viewModel);
                window.Owner = parentWindow;
                window.ShowInTaskbar = false;
                window.ShowActivated = true;
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                LoggerHelper.Error(string.Format(CultureInfo.CurrentCulture, LogMessageResources.ClassObjectException, MethodBase.GetCurrentMethod().DeclaringType,
                                                  MethodBase.GetCurrentMethod().Name, ex), true);
            }
            finally
            {
                if (window != null)
                {
                    window.Dispose();
                }
            }
        }
    }
}
