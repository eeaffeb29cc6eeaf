using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;
using SoftMaxPro.Services;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Logger;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.Services;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxProApp.Properties;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for DocumentPane.xaml
    /// </summary>
    public partial class DocumentPane : IDisposable
    {
        Document mDocument = null;
        private readonly IDocumentViews _views;

        private const int MINRIGHTMARGIN = 290;
        private const int MINTABWIDTH = 250;
        private int mTabWidth = 250; // default the same size with min width

        private ClassicViewViewModel mClassicViewViewModel;

        private bool _subscribedDocument = false;
        private bool disposed;
        /// <summary>
        /// Enables the display of the document at startup with minimal waitcursor 
        /// </summary>
        private DispatcherTimer mDocumentLoadingTimer = new DispatcherTimer(DispatcherPriority.Send);

        public DocumentPane()
        {
            InitializeComponent();

            // The test check reads the caller's assembly name: a caller whose full name contains
            // "_Test" gets no ribbon group, so the pane can be built without that content.
            Assembly _callingAssembly = Assembly.GetCallingAssembly();
            if (_callingAssembly != null)
            {
                if (!_callingAssembly.FullName.Contains("_Test"))
                {
                    mContentControl.Content = new HomeSectionsRibbonGroup();
                }
            }

            this.GotFocus += DocumentPane_GotFocus;
            
            this.AllowDrop = true;
            this.Drop += OnDrop;

            // The stored width is an invariant-free string from app settings; a non-numeric value
            // throws here. Values below MINTABWIDTH are raised to it, so a stored 100 becomes 250.
            mTabWidth = int.Parse(SettingsUtility.GetAppSetting("MainViewTabWidth", "250"));
            if (mTabWidth < MINTABWIDTH)
            {
                mTabWidth = MINTABWIDTH;
            }
            mTabControl.Width = mTabWidth;
        }

        /// <summary>
        /// Wpf based document pane constructor
        /// </summary>
        /// <param name="document"> associated document object to the document pane</param>
        /// <param name="views">object that provides APIs for views for the passed document</param>
        public DocumentPane(Document document, IDocumentViews views) : this()
        {
            // The timer runs at Send priority and fires 250 ms after Loaded, so the pane appears
            // first and the heavier view setup follows in the tick.
            mDocumentLoadingTimer.Interval = TimeSpan.FromMilliseconds(250);
            mDocumentLoadingTimer.Tick += mDocumentLoadingTimer_Tick;

            mDocument = document;
            _views = views;
            // Switching to a view that is not an IOriginalView hides the main grid and hosts that
            // view's UI in the extended grid instead.
            _views.CurrentViewChanged += CurrentViewChanged;
            mMainView.SetDocument(document);

            mClassicViewViewModel = new ClassicViewViewModel();
            mClassicViewViewModel.SetDocument(document);
            
            BindUIElements();

            mDocument.ViewChanged += mDocument_ViewChanged;
            mDocument.ScaleChanged += OnScaleChanged;
            this.DataContext = mDocument;
            SizeChanged += DocumentPane_SizeChanged;
            // Replaces the AllowDrop set by the parameterless constructor; drops are only accepted
            // when the document allows editing read section settings.
            AllowDrop = document.IsEditReadSectionSettingsAllowed;
            // OnDrop is attached once, by the parameterless constructor; Dispose removes it.

            // Marks that document events are attached, so disposal knows to detach them; a pane
            // made by the parameterless constructor never sets it.
            _subscribedDocument = true;

            // One selector is added per available view, in the order AllViews yields them.
            foreach (IDocumentView view in views.AllViews)
            {
                AllDocumentViews.Items.Add(new DocumentViewSelection(views, view));
            }
        }

        private void CurrentViewChanged(object sender, EventArgs eventArgs)
        {
            if (_views.CurrentView is IOriginalView)
            {
                ExtendedViewGrid.Visibility = Visibility.Hidden;
                mMainGrid.Visibility = Visibility.Visible;
            }
            else
            {
                ExtendedViewGrid.Visibility = Visibility.Visible;
                mMainGrid.Visibility = Visibility.Hidden;
                ExtendedViewControl.Content = _views.CurrentView.UI;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Drops are forwarded only in comparison view; in any other view they are ignored.
            if (mDocument.IsComparisonView)
            {
                mMainView.OnDrop(sender, e);
            }
        }

        private void mDocument_ViewChanged(object sender, EventArgs e)
        {
            ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Wait);
            // The view being left is cleared: when switching to comparison view the classic view
            // loses its column selection and pushes its notes, and the reverse when switching
            // away.
            if (mDocument.IsComparisonView)
            {
                mClassicView.DeselectAllDataGridColumns();
                mClassicView.PushNotesContent();
            }
            else
            {
                mMainView.DeselectAllDataGridColumns();
                mMainView.PushNotesContent();
            }
            ShowSelectedView();
            ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
        }

        /// <summary>
        /// Event handler method for changing the zoom/scale in contentpane,
        /// the scale value is taken from document level property ContentScale
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">passed EventHandler</param>
        private void OnScaleChanged(object sender, EventArgs e)
        {
            // The same factor scales both axes. Comparison view takes it as a layout transform, so
            // layout reflows; classic view applies it through its own method.
            var transform = new ScaleTransform(mDocument.ContentScale, mDocument.ContentScale);
            if (mDocument.IsComparisonView)
            {
                mMainView.LayoutTransform = transform;
            }
            else
            {
                mClassicView.SetScaleTransform(transform);
            }
        }

        /// <summary>
        /// Displays the section, either classic view or comparison view respectively 
        /// based on the view type selected
        /// 
        /// this method shows the section selected in the tree view in the content pane, 
        /// when one document is getting activated/deactivated
        /// </summary>    
        public void ShowSelectedView()
        {
            // UI references are cleared from every section before either view attaches its own UI
            // objects, so no section keeps a control of the view just left.
            this.RemoveSectionUIReferenceOfAllSections();
            ISection sectionToShow = GetSectionToShow();
            if (mDocument.IsComparisonView)
            {
                ShowComparisonView(sectionToShow);
            }
            else if (mDocument.IsClassicView)
            {
                ShowDocumentView(sectionToShow);
            }
            else
            {
                // Neither comparison nor classic: the extended view whose Id matches
                // SelectedExtendedViewId becomes current, or none if no Id matches.
                var view = mDocument.DocumentController.ApplicationServiceProvider.GetDocumentServices(mDocument).Views;
                view.CurrentView = view.AllViews.FirstOrDefault(v => v.Id == mDocument.SelectedExtendedViewId);
            }
        }

        /// <summary>
        /// Shows the comparison view
        /// </summary>
        /// <param name="sectionToShow">The section to show</param>
        private void ShowComparisonView(ISection sectionToShow)
        {
            mMainView.SetUIObjectsOfAllShownSectionToViewControllerObjects();
            mMainView.ShowSection(sectionToShow, ClickCount.SingleClick, ClickedOn.None);
        }

        /// <summary>
        /// Shows the Document view
        /// </summary>
        /// <param name="sectionToShow">The section to show</param>
        private void ShowDocumentView(ISection sectionToShow)
        {
            var clickedOnArgs = new ClickedOnEventArgs
            {
                SelectedSection = sectionToShow,
                ClickedOn = ClickedOn.CLASSIC_DATA_GRID
            };
            mClassicView.SetUIObjectsOfAllShownSectionToViewControllerObjects();
            mClassicView.BringSelectedSectionIntoView(clickedOnArgs);
        }

        /// <summary>
        /// Gets the section to show
        /// </summary>
        /// <returns>The section to show</returns>
        private ISection GetSectionToShow()
        {
            IExperimentSection selectedExperiment = mDocument.SelectedExperiment;
            // Fallback order: the selected experiment, else the first experiment, else null for an
            // empty document.
            selectedExperiment = selectedExperiment ?? (mDocument.ExperimentList.Count > 0 ? mDocument.ExperimentList[0] : null);
            ISection sectionToShow = selectedExperiment != null ? selectedExperiment.LastSelectedSection : null;
            // Then the experiment's last selected section, else its first section, else the
            // experiment itself when it has no sections. Returns null only when the document has
            // no experiments.
            return sectionToShow ?? (selectedExperiment == null || selectedExperiment.SectionList.Count <= 0 ? selectedExperiment : selectedExperiment.SectionList[0]);
        }



        /// <summary>
        /// Removes the reference to UI elements from all the child sections of document.
        /// </summary>
        public void RemoveSectionUIReferenceOfAllSections()
        {
            foreach (ExperimentSection experimentSection in mDocument.ExperimentList)
            {
                foreach (BaseSection section in experimentSection.SectionList)
                {
                    RemoveSectionUIReference(section);
                }
            }
        }
        /// <summary>
        /// Sets the UI to null for all UI objects in the section, to be ready to set a new UI
        /// object to the section.
        /// </summary>
        /// <param name="section">The section to remove the associated UI from</param>
        public static void RemoveSectionUIReference(ISection section)
        {
            // The checks compare the exact base type, not inheritance, so only classes deriving
            // directly from SummaryContainerSection or PlateOrCuvetteSetSection get their extra UI
            // cleared.
            if (section.GetType().BaseType == typeof(SummaryContainerSection))
            {
                (section as SummaryContainerSection).NotesUI = null;
                if (section.GetType() == typeof(SoftMaxPro.ViewController.GroupSection))
                {
                    (section as SoftMaxPro.ViewController.GroupSection).GroupUI = null;
                }
            }
            if (section.GetType().BaseType == typeof(PlateOrCuvetteSetSection))
            {
                (section as PlateOrCuvetteSetSection).PlateOrCuvetteSetUI = null;
            }
            // Every section loses its base UI, whatever its type.
            section.SectionBaseUi = null;
        }

        /// <summary>
        /// This Method makes the treeview to scroll when the height/width changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DocumentPane_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The stored width is restored only while the tab is wider than it and the pane shrank
            // in height or width, so shrinking the window never leaves the tree wider than the
            // saved width.
            if (mTabControl.ActualWidth > mTabWidth)
            {
                if (e.NewSize.Height - e.PreviousSize.Height < 0 || e.NewSize.Width - e.PreviousSize.Width < 0)
                {
                    mTabControl.Width = mTabWidth;
                }
            }
        }

        protected override void OnClosed(PaneClosedEventArgs args)
        {
            // Disposal runs before the base handler, so all event subscriptions are gone by the
            // time the pane reports closed.
            Dispose();
            base.OnClosed(args);
        }

        /// <summary>
        /// Approximately the file path to the document
        /// </summary>
        public DocumentKey DocumentKey
        {
            get { return mDocument.Key; }
        }
        /// <summary>
        /// Comparison view content
        /// </summary>
        public MainView MainViewContent
        {
            get { return mMainView; }
        }

        /// <summary>
        /// This method does the databinding of UI controls and properties
        /// </summary>
        private void BindUIElements()
        {
            //datacontext should be set at the place from where gets the datasource or to controller
            //here documentcontroller is assigned, further this is enough so that 
            // user performs any childoperation it will pass to controller through Routed event
            mTabControl.DataContext = ApplicationController.DocumentController.CommandController;
            mGridSplitter.DataContext = ApplicationController.DocumentController.CommandController;

            // Binds the pane header to the document's Name through the DataContext set in the
            // constructor.
            var Binding = new Binding(nameof(Name));
            Binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            SetBinding(HeaderProperty, Binding);
            Binding = new Binding("DocumentType");
            Binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            Binding.Converter = new Converters.DocumentTypeToImageSourceConverter();
            SetBinding(ImageProperty, Binding);

            documentTree.RootNodeModel = mDocument;
            mDocument.SectionSelectionModified += mDocument_SectionSelectionModified;
        }


        /// <summary>
        /// Event handler method for the section selection in tree view,
        /// this method changes the selection and displays the selected section 
        /// in the content/view 
        /// and displays the selected section in corresponding panel(drill down selection)
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">passed arguments</param>
        private void mDocument_SectionSelectionModified(object sender, ClickedOnEventArgs e)
        {
            // Selecting an experiment node alone changes nothing in the views; only its child
            // sections are shown.
            if (!e.SelectedSection.GetType().Equals(typeof(ExperimentSection)))
            {
                if (mDocument.IsComparisonView)
                {
                    mMainView.SetUIObjectsOfAllShownSectionToViewControllerObjects();
                    mMainView.ShowSection(e.SelectedSection, e.ClickCount, e.ClickedOn);
                }
                else
                {
                    // force a scroll to the corresponding data in classic view
                    mClassicView.SetUIObjectsOfAllShownSectionToViewControllerObjects();
                    mClassicView.BringSelectedSectionIntoView(e);
                }
            }
        }

        /// <summary>
        /// This event is to set the current focused pane as selected
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">passed eventargs</param>
        private void DocumentPane_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clicks into a pane that is not yet active restore its last selected section in
            // comparison view.
            if (!IsActiveDocument)
            {
                MainViewContent.SelectLastSelectedSection();
            }
        }

        internal void ContentPane_OptionsMenuOpening(object sender, PaneOptionsMenuOpeningEventArgs e)
        {
            RemoveHideMenuItem(e.Items);
        }

        /// <summary>
        /// This method removes the hide menu item from the context menu of the groupbox
        /// This is a temporary fix because there is no mechanism in InfragisticLibrary to restrict the 
        /// context menu items, so the current release will have a hide options menu item in all the context menus
        /// to avoid this below code has been used.
        /// </summary>
        /// <param name="menuItems">The context menu items</param>
        private void RemoveHideMenuItem(ItemCollection menuItems)
        {
            // The Hide item is found by its localized header from the DockManager's own string
            // resources in the current culture, so removal works in every UI language.
            ResourceManager resourceManager = new ResourceManager("Infragistics.Windows.DockManager.strings", typeof(ContentPane).Assembly);
            string hidePaneMenuItem = resourceManager.GetString("HidePaneMenuItem", Thread.CurrentThread.CurrentCulture);
            // Returns -1 when no item matches; then the menu stays as it is.
            int menuItemIndex = GetMenuItemIndex(menuItems, hidePaneMenuItem);
            if (menuItemIndex != -1)
            {
                menuItems.RemoveAt(menuItemIndex);
            }
        }

        /// <summary>
        /// To Get the Index of the menu item
        /// </summary>
        /// <param name="menuItems">menu items list</param>
        /// <param name="menuItemHeader">header to get the index</param>
        /// <returns>index of the menuitem in the menuitems list</returns>
        static int GetMenuItemIndex(ItemCollection menuItems, string menuItemHeader)
        {
            for (int index = 0; index < menuItems.Count; index++)
            {
                MenuItem menuItem = menuItems[index] as MenuItem;
                //Compare the names of each object in the items collection.
                if (menuItem != null && menuItem.Header != null && menuItem.Header.ToString() == menuItemHeader)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// This callback of GridSplitter will invoked when we move the thumb of GridSplitter.
        /// Which will respond to move the GridSplitter. and resize the PlateViewTabcontrol and MainView Control grid
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void mGridSplitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Example: a 300 px tab dragged by -40 gives tabNewWidth 260.
            var tabNewWidth = mTabControl.ActualWidth + e.HorizontalChange;
            // Wide layout (480 px or more): the tab may grow only while at least MINRIGHTMARGIN
            // (290) px remain for the content, e.g. in an 800 px grid up to just below 510 px.
            if (mMainGrid.ActualWidth >= 480)
            {
                if (tabNewWidth < mMainGrid.ActualWidth - MINRIGHTMARGIN)              //without resizing tabcontrol, we can't decrease MainGrid.ActualWidth(now in pixel) under 480 
                {
                    // Dragging down to MinWidth (20) or below collapses the tree instead of giving
                    // a sliver.
                    if (tabNewWidth > mTabControl.MinWidth)
                    {
                        mTabControl.Width = mTabControl.ActualWidth + e.HorizontalChange;
                        ExpandTabSection();
                    }
                    else
                    {
                        CollapseTabSection();
                    }
                }
            }
            else
            {
                // Narrow layout: the tab can only shrink or grow back up to the saved width, never
                // beyond it.
                if (tabNewWidth > mTabControl.MinWidth && tabNewWidth <= mTabWidth)
                {
                    mTabControl.Width = mTabControl.ActualWidth + e.HorizontalChange;
                    ExpandTabSection();
                }
                else
                {
                    if (tabNewWidth > mTabWidth)
                    {
                        mTabControl.Width = mTabWidth;
                    }
                    else
                    {
                        CollapseTabSection();
                    }
                }
            }

            // The resulting width, unless collapsed to MinWidth, is saved to memory and to
            // app settings as a whole number, though the constructor raises a stored width below
            // 250.
            if (mTabControl.Width > mTabControl.MinWidth)
            {
                mTabWidth = (int)mTabControl.Width;
                SettingsUtility.AddOrUpdateAppSetting("MainViewTabWidth", mTabControl.Width.ToString("0"));
            }
        }


        /// <summary>
        /// Event handler method which is responsible for displaying the context menu 
        /// in the document tree
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">passed eventargs</param>
        private void documentTree_RightClickContext(object sender, RoutedEventArgs e)
        {
            const string MENUSTYLE = "contextMenuStyle";
            TreeViewItem treeViewItem = (TreeViewItem)e.OriginalSource;

            // The context menu is a shared application resource, so old external items must be
            // removed before adding the current ones; otherwise they pile up on each right click.
            treeViewItem.ContextMenu = (ContextMenu)Application.Current.FindResource("DocumentTreeContextMenu");
            Style styleContextMenuItem = Application.Current.FindResource(MENUSTYLE) as Style;
            if (treeViewItem.ContextMenu != null)
            {
                // add all external ops as menu items
                IEnumerable<IExternalCommand> externalCommands =
                    ApplicationController.DocumentController.CommandController.ExternalOperations;

                // Iterates backwards so removal does not shift items still to be visited.
                for (int i = treeViewItem.ContextMenu.Items.Count - 1; i >= 0; i--)
                {
                    object item = treeViewItem.ContextMenu.Items[i];
                    if (item is ExternalMenuItem)
                    {
                        treeViewItem.ContextMenu.Items.Remove(item);
                    }
                }

                if (externalCommands != null)
                {
                    foreach (IExternalCommand externalCommand in externalCommands)
                    {
                        // Null entries in the external command list are skipped.
                        if (externalCommand != null)
                        {
                            var menuItem = new ExternalMenuItem(styleContextMenuItem)
                            {
                                Header = externalCommand.Name,
                                Command = new MenuExternalCommand(externalCommand)
                            };
                            treeViewItem.ContextMenu.Items.Add(menuItem);
                        }
                    }
                }
            }

            // Marked handled so the right click does not bubble to parent handlers.
            e.Handled = true;
        }

        private void CloseAllSectionsButton_Click(object sender, RoutedEventArgs e)
        {
            MainViewContent.CloseAllSections();
        }

        /// <summary>
        /// Double click on the GridSplitter restores the tab control to its last width and shows the tab section.
        /// </summary>
        /// <param name="sender">mGridSplitter</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void mGridSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            mTabControl.Width = mTabWidth;
            ExpandTabSection();
        }

        /// <summary>
        /// Click on the open/close image collapses the tab section when it is shown,
        /// otherwise restores the tab control to its last width and shows the tab section.
        /// </summary>
        /// <param name="sender">mImageOpenTab</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void mImageOpenTab_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The tab counts as collapsed exactly when its width is at MinWidth, the width
            // CollapseTabSection sets.
            if (mTabControl.Width > mTabControl.MinWidth)
            {
                CollapseTabSection();
            }
            else
            {
                mTabControl.Width = mTabWidth;
                ExpandTabSection();
                mTabControl.HorizontalAlignment = HorizontalAlignment.Left;
            }
        }

        private void ExpandTabSection()
        {
            // when the maximize button is clicked
            BitmapImage bitmapImage = new BitmapImage(new Uri("/SoftMaxProApp;component/Resources/CloseTab.png", UriKind.RelativeOrAbsolute));

            // Set the MaximizeLeft as the content of Image Conteol
            mImageOpenTab.Source = bitmapImage;

            // make the Tab visible 
            documentTree.Visibility = Visibility.Visible;
            mTabHeader.Visibility = Visibility.Visible;

            documentTree.Visibility = Visibility.Visible;
            mImageOpenTab.Margin = new Thickness(0, 0, -15, 0);
            // Expanded state aligns the tab right; the open-image handler sets it back to left
            // after expanding.
            mTabControl.HorizontalAlignment = HorizontalAlignment.Right;
            mImageOpenTab.ToolTip = Properties.Resources.CollapseSectionToolTip;
        }

        private void CollapseTabSection()
        {
            // when the minimize button is clicked
            BitmapImage bitmapImage = new BitmapImage(new Uri("/SoftMaxProApp;component/Resources/OpenTab.png", UriKind.RelativeOrAbsolute));

            // Set the MinimiseLeft as the content of Image Control
            mImageOpenTab.Source = bitmapImage;

            documentTree.Visibility = Visibility.Collapsed;
            mTabHeader.Visibility = Visibility.Collapsed;
            // Collapse keeps the MinWidth strip visible so the open image can still be clicked.
            mTabControl.Width = mTabControl.MinWidth;
            mImageOpenTab.HorizontalAlignment = HorizontalAlignment.Right;
            mImageOpenTab.ToolTip = Properties.Resources.ExpandSectionToolTip;
        }

    
        //Create a move event handler for the Document tree
        private void documentTree_TreeMouseMove(object sender, RoutedTreeMouseMoveEventArgs<NodeModel> e)
        {
            ISection draggedItem = e.DraggedItem as ISection;
            ISection target = e.Target as ISection;
            // Either cast yields null when the node is not a section; MoveItem receives them as
            // they are.
            ApplicationController.DocumentController.CommandController.MoveItem(draggedItem, target);
        }

        //Create a Key down event handler for the document tree
        private void documentTree_TreeNodeKeyDown(object sender, RoutedTreeNodeKeyDownEventArgs<NodeModel> e)
        {
            // The wait visual wraps the key handling; Delete removes the selected sections, other
            // keys only toggle the visual.
            ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Wait);
            if (e.Key == Key.Delete)
            {
                ApplicationController.DocumentController.DeleteSections();
            }
            ApplicationController.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
        }

        /// <summary>
        /// addional small view headertextblock print lock Onposer
        /// </summary>
        private void mPrintLockHeaderImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bool isExperimentSectionPartOfMultipleSelection = false;
            // If any experiment is in the multiple selection, the toggle applies across all
            // selected experiments; otherwise only across selected sections of the current
            // experiment.
            foreach (ExperimentSection experimentSection in mDocument.ExperimentList)
            {
                if (experimentSection.IsPartOfMultipleSelection)
                {
                    isExperimentSectionPartOfMultipleSelection = true;
                    // If its in all experiment multiple selection.
                    DoPrintLockOrUnlockOnExperiment();
                    break;
                }
            }
            if (!isExperimentSectionPartOfMultipleSelection)
            {
                // If its in Experiment multiple selection.
                DoPrintLockOrUnlock(mDocument.SelectedExperiment);
            }
        }


        /// <summary>
        /// Check whether All the section are in to be printed in the selected experiment.
        /// </summary>
        /// <returns>true if all sections are into to be printed in selected experiment</returns>
        private bool IsAllSectionInSelectedExperimentsNotToBePrinted()
        {
            foreach (ExperimentSection experimentSection in mDocument.ExperimentList)
            {
                if (experimentSection.IsPartOfMultipleSelection)
                {
                    foreach (BaseSection section in experimentSection.SectionList)
                    {
                        // Returns true also when no experiment is selected or the selected ones
                        // have no sections.
                        if (section.IsSelectedSectionToBePrinted) return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Check whether All the section are locked in the selected Experiment
        /// </summary>
        private bool AllSectionsInExperimentAreLocked()
        {
            foreach (ExperimentSection experimentSection in mDocument.ExperimentList)
            {
                if (experimentSection.IsPartOfMultipleSelection)
                {
                    foreach (BaseSection section in experimentSection.SectionList)
                    {
                        if (!section.IsSelectedSectionLocked) return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// we check whether All sections are to be printed on the selected experimentsection
        /// now we deselect the print unlocked second for all experiment sections in selection (and its sections)
        /// </summary>
        private void DoPrintLockOrUnlockOnExperiment()
        {
            // Toggle rule: print is turned on for all only when none is currently marked for
            // print, otherwise it is turned off for all.
            SetSectionToBePrintedTo(IsAllSectionInSelectedExperimentsNotToBePrinted());
        }

        /// <summary>
        /// we check whether All sections are locked on the selected experimentsections
        /// now we lock or unlock all experiment sections in selection
        /// </summary>
        private void DoSectionLockOrUnlockOnExperiment()
        {
            // Locks all when any selected experiment has an unlocked section, unlocks all when
            // every one is locked. Unlike printing, the flag is set on the experiments, not each
            // section.
            SetIsSelectedSectionLockedTo(!AllSectionsInExperimentAreLocked());
        }

        /// <summary>
        /// Sets the Section to be printed for experiments 
        /// and its childs
        /// which are part of multiple selection
        /// </summary>
        /// <param name="value">Set to true to Printable mode</param>
        private void SetSectionToBePrintedTo(bool value)
        {
            foreach (ExperimentSection experimentSection in mDocument.ExperimentList)
            {
                if (experimentSection.IsPartOfMultipleSelection)
                {
                    foreach (BaseSection section in experimentSection.SectionList)
                    {
                        section.IsSelectedSectionToBePrinted = value;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the Section to be locked for experiments 
        /// which are part of multiple selection
        /// </summary>
        /// <param name="value">Set to true to lock</param>
        private void SetIsSelectedSectionLockedTo(bool value)
        {
            foreach (ExperimentSection experimentSection in mDocument.ExperimentList)
            {
                if (experimentSection.IsPartOfMultipleSelection)
                {
                    experimentSection.IsSelectedSectionLocked = value;
                }
            }
        }


        /// <summary>
        /// we execute command experimentprintlock or unlockonposer
        /// we check whether All sections are to be printed on the selected experiment,
        /// now we lock or unlock print for selected sections
        /// </summary>
        /// <param name="experimentSection">The experiment Section</param>
        private void DoPrintLockOrUnlock(IExperimentSection experimentSection)
        {
            // Print is switched on for the selected sections only if none of them is already
            // marked; one marked section turns all selected ones off.
            bool toBePrint = true;
            foreach (BaseSection section in experimentSection.SectionList)
            {
                //check print btn is not lock
                if (section.IsPartOfMultipleSelection && section.IsSelectedSectionToBePrinted == true)
                {
                    toBePrint = false;
                    break;
                }
            }
            foreach (BaseSection section in experimentSection.SectionList)
            {
                if (section.IsPartOfMultipleSelection)
                {
                    section.IsSelectedSectionToBePrinted = toBePrint;
                }
            }
        }
        /// <summary>
        /// we execute command experimentlocksavepic or unlocksavepic
        /// we check whether All sections are to be locked on the selected experiment, now we lock or unlock all selected sections
        /// </summary>
        /// <param name="experimentSection">The experiment Section</param>
        private void DoSectionLockOrUnlock(IExperimentSection experimentSection)
        {
            //def set to unlocked
            bool isLocked = false;
            //not all select are locked, we do lock -> change
            foreach (BaseSection section in experimentSection.SectionList)
            {
                //check section is not locked
                if (section.IsPartOfMultipleSelection && section.IsSelectedSectionLocked == false)
                {
                    isLocked = true;
                    break;
                }
            }
            foreach (BaseSection section in experimentSection.SectionList)
            {
                if (section.IsPartOfMultipleSelection)
                {
                    if (isLocked)
                    {
                        section.IsSelectedSectionLocked = true;
                    }
                    else
                    {
                        section.IsSelectedSectionLocked = false;
                    }
                }
            }
        }

        private void DocumentPane_Loaded(object sender, RoutedEventArgs e)
        {
            mDocumentLoadingTimer.Start();
        }

        private void mDocumentLoadingTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the tick runs once per Loaded.
            mDocumentLoadingTimer.Stop();
            // Shares the lock with disposal, so a tick cannot use the views while they are being
            // released; a null document means the pane was already disposed.
            lock (mDocumentLoadingTimer)
            {
                if (mDocument == null)
                {
                    return;
                }
                // The classic view gets its view model only now, after the pane is shown, to keep
                // the initial load short.
                mClassicView.ViewModel = mClassicViewViewModel; // lazy loading!
                ShowSelectedView();
            }
        }

        #region Disposing of Resource

        /// <summary>
        /// Disposes of all resources in this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of all resources in this instance.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DisposeObjectAndUnsubscribeEvents();
                }
            }
            // Set even when disposing is false, so a later Dispose(true) does nothing.
            disposed = true;
        }

        /// <summary>
        /// Dispose and UnSubscribes the events.
        /// </summary>
        public void DisposeObjectAndUnsubscribeEvents()
        {
            lock (mDocumentLoadingTimer)
            {
                if (_subscribedDocument)
                {
                    if (mDocument != null)
                    {
                        mDocument.ViewChanged -= mDocument_ViewChanged;
                        mDocument.ScaleChanged -= OnScaleChanged;
                        mDocument.SectionSelectionModified -= mDocument_SectionSelectionModified;
                    }
                    SizeChanged -= DocumentPane_SizeChanged;
                    Drop -= OnDrop;
                    GotFocus -= DocumentPane_GotFocus;
                }

                // Also detaches GotFocus for panes that never subscribed the document; removing a
                // handler not attached has no effect.
                this.GotFocus -= DocumentPane_GotFocus;

                // After this the view fields are null, so any handler still firing on this pane
                // would fail; the timer is stopped last under the lock.
                mMainView.Dispose();
                mMainView = null;
                mClassicView.Dispose();
                mClassicViewViewModel.Dispose();
                mDocument = null;
                mClassicView = null;
                documentTree.Dispose();
                documentTree = null;

                if (mDocumentLoadingTimer != null)
                {
                    mDocumentLoadingTimer.Stop();
                    mDocumentLoadingTimer.Tick -=
                        mDocumentLoadingTimer_Tick;
                }
            }
        }

        #endregion

        /// <summary>
        /// LeftClickEventHandle for Experiment Section lock header, calls DoSectionLockOrUnlockOnExperiment or DoSectionLockOrUnlock
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">LeftClickEventarg containes relevant information</param>
        private void mSectionLockHeaderImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bool expSecIsPartOfMultipleSelection = false;
            foreach (ExperimentSection experimentSection in mDocument.ExperimentList)
            {
                if (experimentSection.IsPartOfMultipleSelection)
                {
                    expSecIsPartOfMultipleSelection = true;
                    // If its in all experiment multiple selection.
                    DoSectionLockOrUnlockOnExperiment();
                    break;
                }
            }
            if (!expSecIsPartOfMultipleSelection)
            {
                // If its in Experiment multiple selection.
                DoSectionLockOrUnlock(mDocument.SelectedExperiment);
            }
        }

        /// <summary>
        /// starts Countdown for double click delay
        /// </summary>
        private void StartTimerForDoubleClickDelay()
        {
            // The timer object passes no state, so the callback's Dispose receives null and does
            // nothing; the field keeps the timer alive until it fires.
            var myTimer = new System.Threading.Timer(DoubleClickDoneProc);
            mDoubleClickTimer = myTimer;

            // Set the Timer delay to 1000ms
            myTimer.Change(1000,0);
        }

        //disables the doubleclick handled flag
        private void DoubleClickDoneProc(object state)
        {
            // Runs on a thread-pool thread, not the UI thread.
            mDoubleClickHandled = false;
            (state as System.Threading.Timer)?.Dispose();
        }

        //after 1000 milliseconds doubleclick handled flag gets disabled
        private bool mDoubleClickHandled = false;

        private System.Threading.Timer mDoubleClickTimer;

        /// <summary>
        /// LeftClickEventHandle for Section: editing of the selected section name
        /// </summary>
        private void documentTree_TreeNodeDoubleClick(object sender, RoutedTreeItemDoubleClickedEventArgs<NodeModel> e)
        {
            // Further double clicks within about one second are ignored, so one rename starts per
            // gesture.
            if (mDoubleClickHandled) { return; }
            mDoubleClickHandled = true;

            TreeViewItem tvi = (TreeViewItem)e.OriginalSource;

            (tvi.Header as ISection)?.Rename();
            StartTimerForDoubleClickDelay();
            e.Handled = true;
        }

        #region ExternalMenuItem
        private class MenuExternalCommand : ICommand
        {
            private IExternalCommand _externalCommand { get; set; }

            public MenuExternalCommand(IExternalCommand externalCommand)
            {
                _externalCommand = externalCommand;
            }
            public void Execute(object parameter)
            {
                if (_externalCommand == null) return;

                // Failures of an external command are shown to the user with its name and message
                // and logged with the full exception, instead of propagating out of the menu.
                try
                {
                    _externalCommand.Execute();
                }
                catch (Exception ex)
                {
                    string messageText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.CommandFailedErrorText, _externalCommand.Name, ex.Message);
                    var notificationParameters = new NotificationParameters
                    {
                        MessageText = messageText,
                        Caption = Properties.Resources.SoftMaxPro,
                        ConfirmationOptions = ConfirmationOption.Ok
                    };
                    ApplicationController.DocumentController.User.NotifyOrConfirm(notificationParameters);
                    SmpLogger.Error(messageText + "\n" + ex);
                }
            }

            public bool CanExecute(object parameter)
            {
                // Unlike Execute, no null check is made here.
                return _externalCommand.CanExecute();
            }

            /// <summary>
            /// Never raised, so WPF only queries CanExecute when it re-evaluates on its own.
            /// </summary>
            public event EventHandler CanExecuteChanged;
        }

        /// <summary>
        /// No special behaviour, easier on debugging.
        /// </summary>
        private class ExternalMenuItem : MenuItem
        {
            internal ExternalMenuItem(Style style)
            {
                if (style != null) Style = style;
            }
        }
        #endregion
    }
}
