/*
 * Shows the section UIs of one Document's experiments on a movable-object canvas. SetDocument
 * subscribes to the document's experiment list and to each experiment's section list, so a removed
 * experiment or section also has its UI removed. ShowSection and OnDrop add section UIs:
 * GetSectionUI reuses the open UI for a view model or has GetNewSectionUI create one, and
 * AddMovableSection places it on the canvas. Adding a section sets the wait visual, and a worker
 * thread started from the section's Loaded event clears it once the section has a size.
 * SetDocument must be called before anything that reads the document: drops, adding sections,
 * closing sections or restoring the last selection.
 */
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ViewModel;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using Panel = System.Windows.Controls.Panel;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace SoftMaxProApp
{
    /// <summary>
    /// UI of Document.
    /// It contains Sections.
    /// </summary>
    public partial class MainView : MovableObjectContainer
    {
        /// <summary>
        /// Null until SetDocument is called, and null again after SetDocument(null) or Dispose;
        /// ReleaseCurrentDocument reads it to remove the handlers that SetDocument added.
        /// </summary>
        private Document mControllerDocument;

        #region Constructor and Finalize

        /// <summary>
        /// Constructor sets DataContext and AllowDrop for MainView
        /// </summary>
        public MainView()
        {
            // Lets the canvas grow and shrink in both directions with its content, offers no "add
            // image" option and keeps the Delete key from deleting children.
            var container = new MovableObjectContainerViewModel
            {
                IsAddImageOptionAvailable = false,
                IsAllowToReduceHeightBasedOnContent = true,
                IsAllowToReduceWidthBasedOnContent = true,
                IsAllowToIncreaseWidthBasedOnContent = true,
                IsAllowToIncreaseHeightBasedOnContent = true,
                IsDeleteKeyEnabledForDeleteAction = false
            };
            this.DataContext = container;

            // These offsets are fields of the base container; OnDrop also uses the align offset as
            // the vertical step between dropped sections.
            this.mTopOffsetToCreateChildControlWhereMouseIsClicked = 33d;
            this.mTopOffsetToAlignChildControl = 28d;

            InitializeComponent();

            // Drops are handled by OnDrop, and Dispose removes this handler again.
            this.AllowDrop = true;
            this.Drop += this.OnDrop;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // ReleaseCurrentDocument still needs mControllerDocument, so the field is cleared only
            // after the handlers and the base container are released.
            this.Drop -= this.OnDrop;

            // remove event handler for the current document
            ReleaseCurrentDocument();

            base.Dispose();

            mControllerDocument = null;
        }

        //Added to unsubscribe any event handler associated with SectionBase UI
        private void UnsubscribeSectionEventHandlers(SectionBase sectionBase)
        {
            // Reverses the two subscriptions that ShowSection adds, so a removed section UI no
            // longer calls back into this view.
            sectionBase.CloseEvent -= this.SectionUI_CloseEvent;
            sectionBase.Loaded -= this.sectionBaseUI_Loaded;
        }

        /// <summary>
        /// OnDrop occurs when any thing within it is dropped onto the container
        /// MainView is expanded till the last possible point from the start to align the sections
        /// if anything dropped on MainView is left to start point
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">DragEventArgs</param>
        public void OnDrop(object sender, DragEventArgs e)
        {
            // Marks the drop as consumed with no drag effect; sections are placed here instead of
            // being moved by the drop itself.
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            // The drop position is the start; each multiply selected section is placed one align
            // offset lower than the one before it, e.g. a drop at Y=100 with offset 28 places
            // sections at 128, 156 and so on.
            Point point = e.GetPosition(this);

            foreach (BaseSection baseSectionViewModel in this.mControllerDocument.SelectedExperiment.SectionList)
            {
                if (baseSectionViewModel.IsPartOfMultipleSelection)
                {
                    // to have some gap between sections
                    point.Y += this.mTopOffsetToAlignChildControl;

                    // When the drop lands right of the current width, the view is widened to its
                    // parent's actual width and laid out again before the section is added.
                    if (point.X > this.ActualWidth)
                    {
                        this.SetValue(WidthProperty, (this.Parent as FrameworkElement).ActualWidth);
                        this.UpdateLayout();
                    }

                    // Passing MainViewDocument with a single click adds or reuses the UI at the
                    // point without scrolling it into view.
                    this.ShowSection(baseSectionViewModel, ClickCount.SingleClick, point, ClickedOn.MainViewDocument);
                    baseSectionViewModel.SelectSection(
                        ClickedOn.MainViewDocument, KeyboardKeyPressed.None, ClickCount.None);
                }
            }

            // Selection has changed, so WPF is asked to re-evaluate the CanExecute state of its
            // commands.
            CommandManager.InvalidateRequerySuggested();
        }

        private void ReleaseCurrentDocument()
        {
            // Does nothing when no document is set; otherwise it removes exactly the handlers
            // SetDocument added, casting each experiment to ExperimentSection.
            if (null != this.mControllerDocument)
            {
                this.mControllerDocument.ExperimentListModified -= this.Document_ExperimentListModified;

                foreach (IExperimentSection experiment in this.mControllerDocument.ExperimentList)
                {
                    ((ExperimentSection)experiment).SectionList.CollectionChanged -= Experiment_SectionListModified;
                }
            }
        }

        /// <summary>
        /// Sets document.
        /// </summary>
        /// <param name="document">Document.</param>
        public void SetDocument(Document document)
        {
            // Handlers on the previous document are removed first, so that document no longer
            // updates this view.
            ReleaseCurrentDocument();

            this.mControllerDocument = document;
            // A null document leaves the view with no document and no subscriptions.
            if (null == document)
            {
                return;
            }

            // Experiments added later get their section-list handler through
            // Document_ExperimentListModified.
            this.mControllerDocument.ExperimentListModified += this.Document_ExperimentListModified;

            foreach (IExperimentSection experiment in document.ExperimentList)
            {
                ((ExperimentSection)experiment).SectionList.CollectionChanged += Experiment_SectionListModified;
            }
        }

        #endregion

        /// <summary>
        /// User action shows section on MainView
        /// </summary>
        /// <param name="section">section</param>
        /// <param name="clickCount">clickCount</param>
        /// <param name="clickedOn">clickedon</param>
        public void ShowSection(ISection section, ClickCount clickCount, ClickedOn clickedOn)
        {
            if (null != section)
            {
                double topForNewChild = 0;

                // Only a single click needs a placement; for other click counts the point stays at
                // 0 and the private overload ignores it.
                if (clickCount == ClickCount.SingleClick)
                {
                    topForNewChild = this.GetTopForNewChild();
                }

                this.ShowSection(section, clickCount, new Point(0, topForNewChild), clickedOn);
            }
        }

        /// <summary>
        /// show user selected section on mainview AND also- 
        /// for double click scrolls the main view to the appropriate location of the clicked section in the navigator
        /// </summary>
        /// <param name="section">section to be displayed in MainView</param>
        /// <param name="clickCount">clickCount</param>
        /// <param name="topForNewChild">where should the section aligned</param>
        /// <param name="clickedOn">clickedOn</param>
        private void ShowSection(ISection section, ClickCount clickCount, Point topForNewChild, ClickedOn clickedOn)
        {
            // One call handles one click: SingleClick adds or raises a UI, None only raises an
            // already open one, and the last step decides whether to scroll to it.
            ShowSectionInfo sectionInfo = new ShowSectionInfo { Section = section };

            if (ClickCount.SingleClick == clickCount)
            {
                // The target point is stored before AddMovableSection adds the control to the
                // canvas.
                this.MouseClickPoint = topForNewChild;

                //Get the U.I of this section, either the one already shown or a new one
                if (sectionInfo.SectionUI == null)
                {
                    // Returns the child already showing this view model, or a new UI of the
                    // matching type.
                    SectionBase newSection = this.GetSectionUI(sectionInfo.Section);

                    // The DataContext is set again even on a reused UI, which keeps it pointed at
                    // this view model.
                    newSection.DataContext = sectionInfo.Section;

                    sectionInfo.SectionUI = newSection;
                }

                // A UI already on the canvas is only raised and the window cursor is cleared;
                // AddMovableSection is not called, so no wait visual is set.
                if (this.Children.Contains(sectionInfo.SectionUI))
                {
                    Application.Current.MainWindow.Cursor = null;
                }
                else
                {
                    // Marks the view model as shown; RemoveSectionFromMainView clears this flag
                    // and removes both handlers again.
                    sectionInfo.Section.IsSectionLoadedInMainView = true;
                    sectionInfo.SectionUI.CloseEvent += this.SectionUI_CloseEvent;
                    sectionInfo.SectionUI.Loaded += new RoutedEventHandler(this.sectionBaseUI_Loaded);
                    this.AddMovableSection(sectionInfo.SectionUI);
                }

                // Raised to the top in both branches, so the section ends up above its siblings.
                this.SetZIndexToMovableElement(sectionInfo.SectionUI);
            }

            // With no click count, only an already open UI is looked up and raised; nothing is
            // created. Every child must be a SectionBase, and SingleOrDefault throws if two
            // children match one view model.
            if (ClickCount.None == clickCount)
            {
                //search for the section in the opened section UIs
                SectionBase sectionBaseUI = this.Children.Cast<SectionBase>().SingleOrDefault(eachOpenedSectionUI => eachOpenedSectionUI.IsUIForViewModel(section));

                if (sectionBaseUI != null)
                {
                    sectionInfo.SectionUI = sectionBaseUI;

                    if (this.Children.Contains(sectionInfo.SectionUI))
                    {
                        this.SetZIndexToMovableElement(sectionInfo.SectionUI);
                    }
                }
            }

            if (sectionInfo.SectionUI != null)
            {
                // Scrolls the UI into view after a single click or after a click in the experiment
                // member list; a single click on the main view itself does not scroll, since that
                // section was placed where the user clicked.
                if (clickCount == ClickCount.SingleClick
                    || clickedOn == ClickedOn.ExperimentDocumentMemberList)
                {
                    if (!(clickedOn == ClickedOn.MainViewDocument && clickCount == ClickCount.SingleClick))
                    {
                        sectionInfo.SectionUI.BringIntoView();
                    }
                }
            }
        }

        /// <summary>
        /// Get the top value for a new child, placed with a gap below the bottom-most child
        /// </summary>
        /// <returns>Top alignment of new child</returns>
        private double GetTopForNewChild()
        {
            // When the canvas reports 0, the new section goes at the top; otherwise it goes 50
            // below the bottom-most child, e.g. 400 gives 450.
            double topForNewChild = this.VerticalSpaceRequireForBottomMostChild();

            if (topForNewChild != 0)
            {
                int topItemGap = 50;
                return topForNewChild + topItemGap;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Static, so the lock taken in GetSectionUI is shared by every MainView instance.
        /// </summary>
        private static readonly Dictionary<BaseSection, SectionBase> cachedSections = new Dictionary<BaseSection, SectionBase>();

        /// <summary>
        /// close the section shown in MainView
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void SectionUI_CloseEvent(object sender, EventArgs e)
        {
            var section = sender as BaseSection;

            // isSectionDeleted is false, so a note's contents are pushed to its view model and a
            // selected section is deselected.
            this.RemoveSectionFromMainView(section, false);
        }

        /// <summary>
        /// Close all Sections that are shown in MainView
        /// </summary>
        public void CloseAllSections()
        {
            // Goes through every section of every experiment, not only the shown ones; sections
            // without a UI are still deselected if selected.
            foreach (IExperimentSection experimentSection in this.mControllerDocument.ExperimentList)
            {
                foreach (BaseSection section in ((ExperimentSection)experimentSection).SectionList)
                {
                    this.RemoveSectionFromMainView(section, false);
                }
            }
        }

        private void AddMovableSection(MovableContentControl sectionbase)
        {
            // Registers the control's view model with the container before the control itself is
            // added to the canvas.
            if (this.mMovableObjectContainerViewModel != null && this.GetType().IsSubclassOf(typeof(MovableObjectContainer)))
            {
                // This wait visual stays until ResetWaitCursorOnceUIIsCompletelyLoaded sees that
                // the section has a size.
                if (this.mControllerDocument.DocumentController.User != null)
                    this.mControllerDocument.DocumentController.User.SetWaitVisual(SmpWaitOption.Wait);
                this.mMovableObjectContainerViewModel.AddMovableControlViewModel(sectionbase.ViewModel);
                this.AddToCanvas(sectionbase, Double.NaN, true, true);
            }
        }

        /// <summary>
        /// Push the notes content from the UI to View model for saving
        /// </summary>
        public void PushNotesContent()
        {
            // Call before saving so that edits held in the UI reach the view models; only children
            // of exactly NoteSection or GroupSection type are handled.
            foreach (object child in Children)
            {
                if (child.GetType() == typeof(NoteSection))
                {
                    (child as NoteSection).PushNotesContentToViewModel();
                }
                else if (child.GetType() == typeof(GroupSection))
                {
                    (child as GroupSection).PushNotesContentToViewModel();
                }
            }
        }

        private void sectionBaseUI_Loaded(object sender, RoutedEventArgs e)
        {
            // A new thread is started for each Loaded event, so the wait for a non-zero size does
            // not block the UI thread.
            var thread = new Thread(ResetWaitCursorOnceUIIsCompletelyLoaded);
            thread.Start(sender);
        }

        //Wait till the section UI is fully loaded - and then once done reset the wait cursor
        private void ResetWaitCursorOnceUIIsCompletelyLoaded(object obj)
        {
            // A sender that is not a SectionBase returns at once, and the wait visual is not
            // reset.
            var sectionBaseUI = obj as SectionBase;

            if (sectionBaseUI == null)
            {
                return;
            }

            while (true)
            {
                if (this.Dispatcher.CheckAccess())
                {
                    if (sectionBaseUI.ActualHeight > 0 && sectionBaseUI.ActualWidth > 0)
                    {
                        break;
                    }

                    continue;
                }

                // From a worker thread, each loop iteration posts a size check at Loaded priority
                // and blocks on it; the loop repeats until the section has both a positive height
                // and a positive width.
                var operation = this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Func<bool>(() =>
                {
                    try
                    {
                        if (sectionBaseUI.ActualHeight > 0 && sectionBaseUI.ActualWidth > 0)
                        {
                            return true;
                        }

                        return false;
                    }

                    catch (Exception ex)
                    {
                        Console.WriteLine("SnapshotManagerControl " + ex.StackTrace);
                        throw;
                    }
                }));

                operation.Wait();

                // A null result or false means no size yet, so another check is posted.
                if (operation.Result != null && (bool)operation.Result)
                {
                    break;
                }
            }

            // Posted at Send priority; clears the window cursor and sets the wait visual that
            // AddMovableSection set back to Normal.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
            {
                try
                {
                    Application.Current.MainWindow.Cursor = null;
                    if (this.mControllerDocument.DocumentController.User != null)
                        this.mControllerDocument.DocumentController.User.SetWaitVisual(SmpWaitOption.Normal);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("SnapshotManagerControl " + ex.StackTrace);
                    throw;
                }
            }));
        }

        private static SectionBase GetGraphSection()
        {
            var section = new GraphSection();
            return section;
        }

        private static SectionBase GetPlateSection()
        {
            var plateSection = new PlateSection();

            return plateSection;
        }

        private static SectionBase GetNewNoteSection()
        {
            var noteSection = new NoteSection();

            return noteSection;
        }

        private static SectionBase GetCuvetteSetSection()
        {
            var cuvetteSetSection = new CuvetteSetSection();

            return cuvetteSetSection;
        }

        private static SectionBase GetGroupSection()
        {
            var groupSection = new GroupSection();
            return groupSection;
        }

        public SectionBase GetSectionUI(ISection section)
        {
            SectionBase sectionBaseUI = null;

            // The lock is on the static dictionary, so a lookup and a possible creation run one at
            // a time across all MainView instances.
            lock (cachedSections)
            {
                // Reuses the child already bound to this view model; SingleOrDefault throws if
                // more than one child matches.
                SectionBase cachedSectionBase = this.Children.Cast<SectionBase>().SingleOrDefault(eachOpenedSectionUI => eachOpenedSectionUI.IsUIForViewModel(section));

                if (cachedSectionBase != null)
                {
                    sectionBaseUI = cachedSectionBase;
                }
                else
                {
                    sectionBaseUI = GetNewSectionUI(section);
                }

                // Marks the UI as shown in the main view rather than in a document view.
                sectionBaseUI.IsDocumentView = false;
            }

            return sectionBaseUI;
        }

        internal static SectionBase GetNewSectionUI(ISection section)
        {
            SectionBase sectionBaseUI = null;

            // Compares exact runtime types and maps each to the UI class of the same name; any
            // other type, including a subclass, yields null.
            if (section.GetType().Equals(typeof(SoftMaxPro.ViewController.PlateSection)))
            {
                sectionBaseUI = GetPlateSection();
            }

            else if (section.GetType().Equals(typeof(SoftMaxPro.ViewController.NoteSection)))
            {
                sectionBaseUI = GetNewNoteSection();
            }

            else if (section.GetType().Equals(typeof(SoftMaxPro.ViewController.CuvetteSetSection)))
            {
                sectionBaseUI = GetCuvetteSetSection();
            }
            else if (section.GetType().Equals(typeof(SoftMaxPro.ViewController.GroupSection)))
            {
                sectionBaseUI = GetGroupSection();
            }
            else if (section.GetType().Equals(typeof(SoftMaxPro.ViewController.GraphSection)))
            {
                sectionBaseUI = GetGraphSection();
            }

            return sectionBaseUI;
        }

        public void SelectLastSelectedSection()
        {
            mControllerDocument.SelectLastSelectedSection();
        }

        /// <summary>
        /// Call back for observablecollection collectionchanged event of documentmemberlist
        /// when new experiment is added or existing experiment is removed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        private void Document_ExperimentListModified(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first entry of NewItems or OldItems is handled, so each change is expected
            // to carry one experiment; other actions such as Reset or Replace are ignored.
            ExperimentSection experiment = null;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    experiment = e.NewItems[0] as ExperimentSection;
                    experiment.SectionList.CollectionChanged += Experiment_SectionListModified;
                    break;
                // The experiment's shown sections are removed as deleted (no note push, no
                // deselection) before its section-list handler is removed.
                case NotifyCollectionChangedAction.Remove:
                    experiment = e.OldItems[0] as ExperimentSection;
                    foreach (BaseSection section in experiment.SectionList)
                    {
                        this.RemoveSectionFromMainView(section, true);
                    }
                    experiment.SectionList.CollectionChanged -= Experiment_SectionListModified;
                    break;
            }
        }

        private void RemoveSectionFromMainView(BaseSection section, bool isSectionDeleted)
        {
            // A section with no open UI skips straight to the deselection step.
            SectionBase sectionUI = this.Children.Cast<SectionBase>().SingleOrDefault(sectionBaseUI => sectionBaseUI.IsUIForViewModel(section));
            if (sectionUI != null)
            {
                //the below section saves the values from UI to viewmodel since UI will be nulled when closing
                if (!isSectionDeleted)
                {
                    // Note text lives in the UI, which is disposed below, so it is copied to the
                    // view model first, but only when the section is closed rather than deleted.
                    NoteSection nodesection = sectionUI as NoteSection;
                    if (nodesection != null)
                    {
                        nodesection.PushNotesContentToViewModel();
                    }
                }

                // Unsubscribing before removal keeps the disposed UI from calling CloseEvent or
                // Loaded handlers here.
                UnsubscribeSectionEventHandlers(sectionUI);

                this.RemoveControls(new Collection<MovableContentControl> { sectionUI });

                // Clears the flag that ShowSection set, drops the document pane's reference and
                // clears the alignment source.
                section.IsSectionLoadedInMainView = false;
                DocumentPane.RemoveSectionUIReference(section);
                this.SourceElementForAlignment = null;

                // The DataContext is cleared before Dispose, so the disposed UI no longer refers
                // to the view model.
                sectionUI.DataContext = null;
                sectionUI.Dispose();
            }

            // Deleted sections are not deselected; only closed ones go through SelectSection.
            if (!isSectionDeleted)
            {
                //if section is still selected - deselect it
                if (section.IsSelected)
                {
                    section.SelectSection(ClickedOn.SectionCloseButton, KeyboardKeyPressed.None, ClickCount.None);
                }
            }
        }

        private void Experiment_SectionListModified(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only removals are handled, using the first entry of OldItems; added sections are not
            // shown by this handler.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    BaseSection sectionViewModel = e.OldItems[0] as BaseSection;

                    this.RemoveSectionFromMainView(sectionViewModel, true);

                    break;
            }
        }
        #region Public Method

        public void SetUIObjectsOfAllShownSectionToViewControllerObjects()
        {
            // Every child is cast to SectionBase.
            foreach (object child in Children)
            {
                (child as SectionBase).SetUIOnViewController();
            }
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// deselect all group sections column selection , when computing tps
        /// </summary>       
        public void DeselectAllDataGridColumns()
        {
            // Only GroupSection children take part; other section types are skipped.
            foreach (object child in Children)
            {
                GroupSection groupSection = child as GroupSection;
                if (null != groupSection)
                {
                    groupSection.DeselectAllDataGridColumns();
                }
            }
        }

        #endregion
    }
}
