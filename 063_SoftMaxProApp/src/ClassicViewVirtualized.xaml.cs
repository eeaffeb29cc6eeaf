/*
 * Shows a long vertical list of sections by creating controls only for those that fit in the
 * visible canvas height. Each control is placed with a translate transform, and a separate scroll
 * bar covers the summed known heights minus the canvas height. Mouse wheel, scroll bar, size and
 * collection events are each debounced by a DispatcherTimer before they lead to Refresh or
 * RealizeItems. Each realize pass moves the shown controls into a to-be-removed map, then reuses
 * them, takes one from a per-type cache or creates a new one; a later timer tick parks, caches or
 * disposes what is left over. The first shown section and its offset are remembered so a later
 * pass can keep the view anchored after heights change.
 */
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.ViewModel;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace SoftMaxProApp
{
    public partial class ClassicViewVirtualized : UserControl
    {
        /// <summary>
        /// Changes go through OnViewModelChanged, which moves the event subscriptions from the old
        /// view model to the new one.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register("ViewModel", typeof(ClassicViewViewModel), typeof(ClassicViewVirtualized),
            new FrameworkPropertyMetadata(null, OnViewModelChanged));

        /// <summary>
        /// Scroll bar step in pixels; it is also used as the interval, in milliseconds, of the
        /// size-change delay timer.
        /// </summary>
        private const double SmallChange = 50;
        /// <summary>
        /// Vertical gap added after every section whose known height is nonzero; zero-height
        /// sections take no gap anywhere in this class.
        /// </summary>
        private const double SectionMargin = 10;

        /// <summary>
        /// Each timer debounces one event source: the first event starts it, later events while it
        /// runs only add to pending work, and the tick stops it and does the work once.
        /// </summary>
        private readonly DispatcherTimer mMouseScrollDelayTimer = new DispatcherTimer(DispatcherPriority.Normal);
        private readonly DispatcherTimer mScrollDelayTimer = new DispatcherTimer(DispatcherPriority.Normal);
        private readonly DispatcherTimer mSizeChangeDelayTimer = new DispatcherTimer(DispatcherPriority.Normal);
        private readonly DispatcherTimer mSectionUpdatedTimer = new DispatcherTimer(DispatcherPriority.Normal);
        private readonly DispatcherTimer mSectionRefreshTimer = new DispatcherTimer(DispatcherPriority.Normal);


        /// <summary>
        /// Delta is summed while the wheel keeps spinning and applied once when the mouse scroll
        /// delay timer ticks.
        /// </summary>
        private double mAccumulateMouseWheelDelta = 0;      // Accumulate the mouse wheel delta while spinning until stop spinning for a while (Delay timer interval)
        private bool mIsSelecting;                          // indicate if the page is scrolling and showing a selected section    
        /// <summary>
        /// Set at the end of each RealizeItems pass; sectionUpdatedTimer_Tick falls back to it when
        /// the remembered first section is no longer in the list.
        /// </summary>
        private int mLastKnownFirstSectionIndex = -1;       // For querying last known section vertical position when scrolling from the button
        /// <summary>
        /// Snapshot of every section's known height from the last realize pass, indexed like
        /// AllSectionList; RecalculateScrollBarValue compares it with the current heights.
        /// </summary>
        private List<double> mLastKnownHeights = new List<double>();   // For querying last known section vertical position when scrolling from the button
        /// <summary>
        /// Top of the first shown section relative to the canvas top, with the extra SectionMargin
        /// added in RealizeItems; it is negative when that section is partly scrolled above the
        /// top.
        /// </summary>
        private double mFirstSectionOffset;

        /// <summary>
        /// Set by RealizeItems; the index getters look them up again by reference, so they give -1
        /// once the section has left the list.
        /// </summary>
        private ISection mFirstShowingSection = null;
        private ISection mLastShowingSection = null;

        /// <summary>
        /// Controls placed in the current pass, keyed by their section.
        /// </summary>
        Dictionary<ISection, Control> mShowingSectionsMap = new Dictionary<ISection, Control>();
        /// <summary>
        /// Controls from the previous pass that have not been reused yet; GetSectionUI takes from
        /// here first and CleanupRemovedSections empties it.
        /// </summary>
        Dictionary<ISection, Control> mToBeRemovedSectionMap = new Dictionary<ISection, Control>();
        /// <summary>
        /// Parked, reusable controls keyed by the section's runtime type; CleanupRemovedSections
        /// lets each list grow to at most 11 entries.
        /// </summary>
        Dictionary<Type, List<Control>> controlCacheList = new Dictionary<Type, List<Control>>();

        /// <summary>
        /// Only ScaleX is used, as the zoom factor handed to section controls; SetScaleTransform
        /// replaces it.
        /// </summary>
        ScaleTransform mContentCanvasScaleTransform = new ScaleTransform(1.0, 1.0);

        public ClassicViewVirtualized()
        {
            InitializeComponent();
            // Registered with handledEventsToo set to true, so wheel events that a child section
            // already marked handled still scroll this view.
            this.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(ClassicViewVirtualized_MouseWheel), true);
            SizeChanged += ClassicViewVirtualized_SizeChanged;

            mMouseScrollDelayTimer.Interval = TimeSpan.FromMilliseconds(250);
            mMouseScrollDelayTimer.Tick += mouseScrollDelayTimer_Tick;

            mScrollDelayTimer.Interval = TimeSpan.FromMilliseconds(250);
            mScrollDelayTimer.Tick += scrollDelayTimer_Tick;

            mSizeChangeDelayTimer.Interval = TimeSpan.FromMilliseconds(SmallChange);
            mSizeChangeDelayTimer.Tick += sizeChangeDelayTrigger_Tick;

            mSectionUpdatedTimer.Interval = TimeSpan.FromMilliseconds(250);
            mSectionUpdatedTimer.Tick += sectionUpdatedTimer_Tick;

            mSectionRefreshTimer.Interval = TimeSpan.FromMilliseconds(250);
            mSectionRefreshTimer.Tick += sectionRefreshTimerTick;

            Loaded += ClassicViewVirtualized_Loaded;
            // Keeps the canvas wide enough for the narrowest section plus its resize thumb
            // margins; SetScaleTransform recomputes this with the zoom factor.
            contentCanvas.MinWidth = (BaseSection.MinimumWidthOfSections + BaseSection.LeftRightResizeThumbMargin) + 20; // 20 extra for the scrollbar width
        }

        public ClassicViewViewModel ViewModel
        {
            get { return (ClassicViewViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The static callback only casts and forwards to the instance overload, passing the
            // value now stored as the new view model.
            var sectionView = (ClassicViewVirtualized)d;
            var oldViewModel = (ClassicViewViewModel)e.OldValue;
            var newViewModel = sectionView.ViewModel;
            sectionView.OnViewModelChanged(oldViewModel, newViewModel);
        }

        /// <summary>
        /// Unhooks the old view model's events and disposes it, then hooks the new one's; ViewModel
        /// already holds the new value here, so it is the same object as newViewModel.
        /// </summary>
        protected virtual void OnViewModelChanged(ClassicViewViewModel oldViewModel, ClassicViewViewModel newViewModel)
        {
            if (oldViewModel != null)
            {
                oldViewModel.SectionKnownSizeUpdated -= ViewModel_SectionKnownSizeUpdated;
                oldViewModel.AllSectionList.CollectionChanged -= SectionList_CollectionChanged;
                oldViewModel.Dispose();
            }

            if (newViewModel != null)
            {
                newViewModel.SectionKnownSizeUpdated += ViewModel_SectionKnownSizeUpdated;
                ViewModel.AllSectionList.CollectionChanged += SectionList_CollectionChanged;
            }
        }

        /// <summary>
        /// A standard wheel notch reports a delta of 120, so one notch scrolls by one SmallChange.
        /// Example: two notches toward the user give -240, and -240 times 50/120 times -1 adds 100
        /// to the scroll value.
        /// </summary>
        private double MouseWheelDeltaFactor
        {
            get { return scrollBar.SmallChange / 120; }
        }

        /// <summary>
        /// Total content height that the scroll range is based on; it walks every section on each
        /// read.
        /// </summary>
        private double TotalKnownHeight
        {
            get
            {
                if (ViewModel == null)
                {
                    return 0;
                }
                // Zero-height sections add nothing, not even a margin. Every other section adds
                // its height plus one margin, and the margin after the last section is taken off
                // again. Example: heights 100, 0, 200 give 110 + 0 + 210 - 10 = 310. An empty
                // list gives zero.
                return ViewModel.AllSectionList.Select(section => section.KnownHeight == 0 ? section.KnownHeight : section.KnownHeight + SectionMargin).Aggregate(0.0,
                                                             (totalHeight, sectionHeight) => totalHeight + sectionHeight)
                                                            - (((ViewModel.AllSectionList.LastOrDefault()?.KnownHeight ?? 0) != 0) ? SectionMargin : 0);
            }
        }

        /// <summary>
        /// Recomputed by a linear IndexOf on each read, so loops that call it repeatedly walk the
        /// list each time.
        /// </summary>
        private int FirstShowingSectionIndex
        {
            get
            {
                if (mFirstShowingSection != null && ViewModel != null)
                {
                    return ViewModel.AllSectionList.IndexOf(mFirstShowingSection);
                }
                return -1;
            }
        }

        private int LastShowingSectionIndex
        {
            get
            {
                if (mLastShowingSection != null && ViewModel != null)
                {
                    return ViewModel.AllSectionList.IndexOf(mLastShowingSection);
                }
                return -1;
            }
        }

        private void ClassicViewVirtualized_Loaded(object sender, RoutedEventArgs e)
        {
            SetScrollBarThumbLength();
        }

        /// <summary>
        /// A resize updates the page size and refreshes with recalculation, so the first shown
        /// section stays anchored unless the scroll bar was at its top or bottom.
        /// </summary>
        private void ClassicViewVirtualized_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetScrollBarThumbLength();
            Refresh(true);
        }

        /// <summary>
        /// The thumb and one page step both match the visible canvas height.
        /// </summary>
        private void SetScrollBarThumbLength()
        {
            scrollBar.SmallChange = SmallChange;
            scrollBar.LargeChange = contentCanvas.ActualHeight;
            scrollBar.SetThumbLength(contentCanvas.ActualHeight);
        }

        /// <summary>
        /// The first event of a burst starts the timer and resets the sum; deltas arriving within
        /// the next 250 ms are only added to it.
        /// </summary>
        private void ClassicViewVirtualized_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!mMouseScrollDelayTimer.IsEnabled)
            {
                mMouseScrollDelayTimer.Start();
                mAccumulateMouseWheelDelta = 0;
            }
            mAccumulateMouseWheelDelta += e.Delta;
        }

        private void mouseScrollDelayTimer_Tick(object sender, EventArgs e)
        {
            mMouseScrollDelayTimer.Stop();

            // A positive delta means rolling away from the user, which scrolls up, so the sign is
            // flipped; the scroll bar keeps the result within its minimum and maximum.
            scrollBar.Value += MouseWheelDeltaFactor * mAccumulateMouseWheelDelta * -1;
            Refresh(false);
        }

        /// <summary>
        /// Bursts of size updates lead to one refresh 50 ms after the first of them.
        /// </summary>
        private void ViewModel_SectionKnownSizeUpdated(object sender, EventArgs e)
        {
            if (!mSizeChangeDelayTimer.IsEnabled)
            {
                mSizeChangeDelayTimer.Start();
            }
        }

        private void sizeChangeDelayTrigger_Tick(object sender, EventArgs e)
        {
            mSizeChangeDelayTimer.Stop();
            Refresh(true);
        }

        /// <summary>
        /// A move is handled at once by showing the section at its new index; every other change is
        /// debounced by 250 ms.
        /// </summary>
        private void SectionList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                BringSelectedSectionIntoView(e.NewStartingIndex);
            }
            else
            {
                if (!mSectionUpdatedTimer.IsEnabled)
                {
                    mSectionUpdatedTimer.Start();
                }
            }
        }

        /// <summary>
        /// Recomputes the scroll range after the list changed, then realizes again starting at the
        /// remembered first section so the view does not jump.
        /// </summary>
        private void sectionUpdatedTimer_Tick(object sender, EventArgs e)
        {
            mSectionUpdatedTimer.Stop();
            ResetScrollBarMaximum();

            var firstSectionIndex = mFirstShowingSection == null ? 0 : ViewModel.AllSectionList.IndexOf(mFirstShowingSection);

            // The remembered section was removed: fall back to its old index, clamped to the new
            // last index, at offset zero. Example: last known index 7 and a list of 5 sections
            // give index 4; an empty list gives -1.
            if (firstSectionIndex < 0)
            {
                firstSectionIndex = Math.Min(mLastKnownFirstSectionIndex, ViewModel.AllSectionList.Count - 1);
                mFirstSectionOffset = 0;
            }
            else
            {
                // RealizeItems adds SectionMargin to the offset it is given, and the stored offset
                // already contains it, so it is taken off here to keep the same position.
                mFirstSectionOffset = mFirstSectionOffset - SectionMargin;
            }

            if (firstSectionIndex > -1)
            {
                RealizeItems(firstSectionIndex, mFirstSectionOffset);
            }
            else
            {
                // With no usable index the first section is found from the scroll value instead;
                // on an empty list that pass returns without placing anything.
                RealizeItems();
            }
        }

        private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Thumb drag events are skipped so no realize pass runs while dragging; other scroll
            // event types, such as the end of a drag, start the delay timer.
            if (e.ScrollEventType != ScrollEventType.ThumbTrack)
            {
                if (!mScrollDelayTimer.IsEnabled)
                {
                    mScrollDelayTimer.Start();
                }
            }
        }

        private void scrollDelayTimer_Tick(object sender, EventArgs e)
        {
            mScrollDelayTimer.Stop();
            Refresh(false);
        }

        /// <summary>
        /// Runs 250 ms after a realize pass has started the timer, once leftover controls from that
        /// pass can be parked or removed.
        /// </summary>
        private void sectionRefreshTimerTick(object sender, EventArgs e)
        {
            mSectionRefreshTimer.Stop();
            CleanupRemovedSections();
        }

        /// <summary>
        /// Both flags are read before the maximum changes, because the new maximum would change
        /// what counts as top or bottom.
        /// </summary>
        public void Refresh(bool recalculateScrollBarValue)
        {
            var isScrollBarAtTop = scrollBar.Value == scrollBar.Minimum;
            var isScrollBarAtBottom = scrollBar.Value == scrollBar.Maximum;

            ResetScrollBarMaximum();

            // While selecting, or when asked to recalculate from mid-range, the value is rebuilt
            // from the first shown section; mIsSelecting is cleared so only one refresh uses it.
            if (mIsSelecting || (recalculateScrollBarValue && !(isScrollBarAtTop || isScrollBarAtBottom)))
            {
                mIsSelecting = false;
                RecalculateScrollBarValue();
            }
            else if (isScrollBarAtBottom)
            {
                scrollBar.Value = scrollBar.Maximum;
            }

            // Places the sections from the resulting scroll value.
            RealizeItems();
        }

        /// <summary>
        /// Rebuilds the scroll value so the first shown section keeps its place after heights
        /// change, using the current heights and the snapshot from the last pass.
        /// </summary>
        private void RecalculateScrollBarValue()
        {
            if (ViewModel == null)
            {
                return;
            }
            // Top of the first shown section under the current heights. Example: heights 100, 0,
            // 200 before it give 110 + 0 + 210 = 320; unlike TotalKnownHeight, the margin of the
            // last preceding section is kept.
            var sum = 0.0;

            int i;
            for (i = 0; i < ViewModel.AllSectionList.Count && i < FirstShowingSectionIndex; i++)
            {
                var height = ViewModel.AllSectionList[i].KnownHeight;

                sum += height + (height != 0 ? SectionMargin : 0);
            }

            double preSelectedSectionVerticalPosition = 0;

            // The snapshot is used only when it has an entry for this index; otherwise the old
            // position is just the offset.
            if (FirstShowingSectionIndex < mLastKnownHeights.Count && FirstShowingSectionIndex != -1)
            {
                preSelectedSectionVerticalPosition = mLastKnownHeights[FirstShowingSectionIndex] + mFirstSectionOffset;
            }
            else
            {
                preSelectedSectionVerticalPosition = 0 + mFirstSectionOffset;
            }

            var updatedSelectedSectionVerticalPosition = 0.0;

            if (mFirstShowingSection != null)
            {
                updatedSelectedSectionVerticalPosition = mFirstShowingSection.KnownHeight + (mFirstShowingSection.KnownHeight != 0 ? SectionMargin : 0);
            }
            else
            {
                updatedSelectedSectionVerticalPosition = 0;
            }

            // Example: offset -30, old height 100 and new height 150 give old 70 and new 160, so
            // the value becomes sum + 90. With a positive offset the value is sum + offset - 10;
            // with offset zero, or equal positions, it is sum.
            if (updatedSelectedSectionVerticalPosition > preSelectedSectionVerticalPosition && mFirstSectionOffset < 0)
            {
                scrollBar.Value = sum + (updatedSelectedSectionVerticalPosition - preSelectedSectionVerticalPosition);
            }
            else if (preSelectedSectionVerticalPosition > updatedSelectedSectionVerticalPosition && mFirstSectionOffset < 0)
            {
                scrollBar.Value = sum + updatedSelectedSectionVerticalPosition + (updatedSelectedSectionVerticalPosition - preSelectedSectionVerticalPosition);
            }
            else if (mFirstSectionOffset > 0)
            {
                scrollBar.Value = sum + mFirstSectionOffset - SectionMargin;
            }
            else
            {
                scrollBar.Value = sum;
            }
        }

        /// <summary>
        /// When all content fits, the range is zero and the scroll bar is collapsed. Otherwise the
        /// maximum is content minus canvas height. Example: 1500 of content in a 600 canvas gives
        /// 900. The thumb is reset only when the maximum actually changes.
        /// </summary>
        private void ResetScrollBarMaximum()
        {
            double maximum;
            if (TotalKnownHeight <= contentCanvas.ActualHeight)
            {
                maximum = 0;
                scrollBar.Visibility = Visibility.Collapsed;
            }
            else
            {
                maximum = TotalKnownHeight - contentCanvas.ActualHeight;
                scrollBar.Visibility = Visibility.Visible;
            }

            if (!scrollBar.Maximum.Equals(maximum))
            {
                scrollBar.Maximum = maximum;
                SetScrollBarThumbLength();
            }
        }

        /// <summary>
        /// Sets mIsSelecting so the next Refresh rebuilds the scroll value from this section, then
        /// realizes with the section at the top. An index outside the list makes RealizeItems
        /// return but leaves the flag set.
        /// </summary>
        public void BringSelectedSectionIntoView(int selectedSectionIndex)
        {
            mIsSelecting = true;
            RealizeItems(selectedSectionIndex, 0);
        }

        /// <summary>
        /// Finds the first section whose bottom, with its margin, lies below the scroll value. Its
        /// top becomes the offset and the distance scrolled into it becomes a negative first
        /// offset. Example: heights 100, 200 and value 150 give offset 110, index 1 and first
        /// offset -40. A value of exactly 110 gives offset zero.
        /// </summary>
        private void RealizeItems()
        {
            if (ViewModel == null)
            {
                return;
            }

            var offset = 0.0;
            var indexOfFisrtSectionToRealize = 0;
            for (indexOfFisrtSectionToRealize = 0; indexOfFisrtSectionToRealize < ViewModel.AllSectionList.Count; indexOfFisrtSectionToRealize++)
            {
                var sectionHeight = ViewModel.AllSectionList[indexOfFisrtSectionToRealize].KnownHeight;
                if (offset + sectionHeight + (sectionHeight != 0 ? SectionMargin : 0) > scrollBar.Value)
                {
                    break;
                }
                offset += sectionHeight + (sectionHeight != 0 ? SectionMargin : 0);
            }

            var firstSectionOffset = (scrollBar.Value - offset) * -1;
            RealizeItems(indexOfFisrtSectionToRealize, firstSectionOffset);
        }

        /// <summary>
        /// Places sections downward from the given index until the visible height is filled, then
        /// corrects the layout when the list ends above the canvas bottom. It needs the classic
        /// view to be selected and an index inside the list; otherwise nothing changes.
        /// </summary>
        private void RealizeItems(int indexOfFirstSectionToRealize, double firstSectionOffset)
        {
            if (ViewModel == null || !ViewModel.IsClassicViewSelected)
            {
                return;
            }

            if (indexOfFirstSectionToRealize < 0 || indexOfFirstSectionToRealize >= ViewModel.AllSectionList.Count)
            {
                return;
            }

            // Starts the delay for CleanupRemovedSections, which handles whatever this pass does
            // not reuse.
            if (!mSectionRefreshTimer.IsEnabled)
            {
                mSectionRefreshTimer.Start();
            }

            double calculateHeightWithTopMargin = 0;

            // Only a section starting exactly at the top gets room for its top resize thumb; a
            // partly scrolled one does not.
            if (firstSectionOffset == 0)
            {
                calculateHeightWithTopMargin = BaseSection.TopResizeThumbTopMargin;
            }

            // Example: -40 becomes -30, so the section is drawn 30 pixels above the top; 0 becomes
            // 10 and is drawn at 10 plus the top thumb margin.
            firstSectionOffset = firstSectionOffset + SectionMargin;
            mFirstSectionOffset = firstSectionOffset;
            // Every shown control is moved to the to-be-removed map first, so GetSectionUI can
            // give the same section its own control back and the rest is left over.
            MarkAllShowingSectionToBeRemoved();

            int i = indexOfFirstSectionToRealize;
            double verticalPositionToDisplay = firstSectionOffset + calculateHeightWithTopMargin;

            mFirstShowingSection = ViewModel.AllSectionList[indexOfFirstSectionToRealize];
            mLastShowingSection = ViewModel.AllSectionList[indexOfFirstSectionToRealize];
            // Stops once the next top, less the thumb margin, reaches this control's own height,
            // or when the list runs out; the first and last shown sections are updated as it goes.
            while ((verticalPositionToDisplay - BaseSection.TopResizeThumbTopMargin) < this.ActualHeight && i < ViewModel.AllSectionList.Count)
            {
                var section = ViewModel.AllSectionList[i];
                var sectionUI = GetSectionUI(section);
                sectionUI.DataContext = section;
                // Dictionary.Add throws on a repeated key, so each section object must appear in
                // the list only once.
                mShowingSectionsMap.Add(section, sectionUI);

                // Centres the section on the canvas but never left of the left resize thumb margin
                // plus one SectionMargin. Example: canvas 800 and width 300 give 250 when that is
                // larger than the minimum.
                var horizaontalPositionToDisplay = Math.Max(BaseSection.LeftResizeThumbMargin + SectionMargin, (contentCanvas.ActualWidth / 2) - (section.KnownWidth / 2));

                SetPosition(sectionUI, horizaontalPositionToDisplay, verticalPositionToDisplay);
                verticalPositionToDisplay += section.KnownHeight + (section.KnownHeight != 0 ? SectionMargin : 0);
                mLastShowingSection = ViewModel.AllSectionList[i];
                i++;
            }

            // The y just below the last placed section, offset included, not only the heights of
            // the shown sections.
            double totalHeightOfSectionsShowingUI = verticalPositionToDisplay;
            // Heights outside the shown range, summed without margins; the getters' IndexOf runs
            // once for each element.
            double totalHeightOfSectionsBelowLastShowingSection = ViewModel.AllSectionList.Select((section, index) => index > LastShowingSectionIndex ? section.KnownHeight : 0).Aggregate<double, double>(0,
                                                                                               (totalHeight, sectionHeight) => totalHeight + sectionHeight);
            double totalHeightOfSectionsAboveFirstShowingSection = ViewModel.AllSectionList.Select((section, index) => index < FirstShowingSectionIndex ? section.KnownHeight : 0).Aggregate<double, double>(0,
                                                                                               (totalHeight, sectionHeight) => totalHeight + sectionHeight);

            // The list ended above the canvas bottom while nonzero-height sections lie above: pin
            // the scroll bar to its maximum, push the shown sections down so the last one ends at
            // the bottom, then fill the gap above with earlier sections.
            if (totalHeightOfSectionsBelowLastShowingSection == 0 && totalHeightOfSectionsShowingUI < contentCanvas.ActualHeight && totalHeightOfSectionsAboveFirstShowingSection != 0)
            {
                scrollBar.Value = scrollBar.Maximum;

                // The condition makes the shown height less than the canvas height, so this is
                // simply the gap left at the bottom.
                double offsetToPushDown = Math.Abs(totalHeightOfSectionsShowingUI - contentCanvas.ActualHeight);
                for (int j = FirstShowingSectionIndex; j <= LastShowingSectionIndex; j++)
                {
                    if (j < ViewModel.AllSectionList.Count)
                    {
                        var section = ViewModel.AllSectionList[j];
                        if (mShowingSectionsMap.ContainsKey(section))
                        {
                            OffsetDown(mShowingSectionsMap[section], offsetToPushDown);
                        }
                    }
                }

                var previousSectionIndex = FirstShowingSectionIndex - 1;
                // New top of the first shown section after the push; earlier sections are stacked
                // upward from it.
                var remainingOffset = firstSectionOffset + calculateHeightWithTopMargin + offsetToPushDown;

                // Example: remaining 200 and a previous height of 150 leave 40, placed at y 40; a
                // next height of 100 leaves -70, placed at -70, and the loop stops.
                while (remainingOffset > 0 && previousSectionIndex >= 0)
                {
                    var section = ViewModel.AllSectionList[previousSectionIndex];
                    var sectionUI = GetSectionUI(section);
                    sectionUI.DataContext = section;
                    mShowingSectionsMap.Add(section, sectionUI);

                    remainingOffset -= section.KnownHeight + (section.KnownHeight != 0 ? SectionMargin : 0);
                    var horizaontalPositionToDisplay = Math.Max(BaseSection.LeftResizeThumbMargin + SectionMargin,
                                                           (contentCanvas.ActualWidth / 2) - section.KnownWidth / 2);

                    SetPosition(sectionUI, horizaontalPositionToDisplay, remainingOffset);
                    // Moving the first shown section back also moves what FirstShowingSectionIndex
                    // returns for the recomputed sums below.
                    mFirstShowingSection = ViewModel.AllSectionList[previousSectionIndex];
                    mFirstSectionOffset = remainingOffset;
                    previousSectionIndex--;
                }

                totalHeightOfSectionsBelowLastShowingSection = ViewModel.AllSectionList.Select((section, index) => index > LastShowingSectionIndex ? section.KnownHeight : 0).Aggregate<double, double>(0,
                                                                                               (totalHeight, sectionHeight) => totalHeight + sectionHeight);

                totalHeightOfSectionsAboveFirstShowingSection = ViewModel.AllSectionList.Select((section, index) => index < FirstShowingSectionIndex ? section.KnownHeight : 0).Aggregate<double, double>(0,
                                                                                               (totalHeight, sectionHeight) => totalHeight + sectionHeight);

                // Even after filling upward, every section is shown and a gap is left above the
                // top margin, so everything is pulled up to start at the top margin plus
                // SectionMargin. Example: remaining 130 with no top margin pulls everything up by
                // 120.
                if (remainingOffset > calculateHeightWithTopMargin + SectionMargin && totalHeightOfSectionsBelowLastShowingSection == 0 && totalHeightOfSectionsAboveFirstShowingSection == 0)
                {
                    var offsetToPushUp = remainingOffset - (calculateHeightWithTopMargin + SectionMargin);
                    for (int j = FirstShowingSectionIndex; j <= LastShowingSectionIndex; j++)
                    {
                        if (j < ViewModel.AllSectionList.Count)
                        {
                            var section = ViewModel.AllSectionList[j];
                            if (mShowingSectionsMap.ContainsKey(section))
                            {
                                OffsetUp(mShowingSectionsMap[section], offsetToPushUp);
                            }
                        }
                    }
                    mFirstSectionOffset = calculateHeightWithTopMargin + SectionMargin;
                }
            }

            // Records the index and a snapshot of every height for RecalculateScrollBarValue and
            // the list-change fallback.
            mFirstShowingSection = ViewModel.AllSectionList[FirstShowingSectionIndex];
            mLastShowingSection = ViewModel.AllSectionList[LastShowingSectionIndex];
            mLastKnownFirstSectionIndex = FirstShowingSectionIndex;
            mLastKnownHeights = ViewModel.AllSectionList.Select(section => section.KnownHeight).ToList();
        }

        /// <summary>
        /// Controls no longer in the canvas are dropped. The rest keep their current positions
        /// until reused or handled by CleanupRemovedSections.
        /// </summary>
        private void MarkAllShowingSectionToBeRemoved()
        {
            foreach (var kvp in mShowingSectionsMap)
            {
                Control sectionUI = null;
                var section = kvp.Key;
                if (mShowingSectionsMap.ContainsKey(section))
                {
                    sectionUI = mShowingSectionsMap[section];
                }
                if (sectionUI != null && contentCanvas.Children.Contains(sectionUI))
                {
                    mToBeRemovedSectionMap.Add(section, sectionUI);
                }
            }
            mShowingSectionsMap.Clear();
        }

        /// <summary>
        /// Each call replaces the RenderTransform with a new translation; OffsetUp and OffsetDown
        /// rely on SetPosition having set one, because their cast gives null for any other
        /// transform.
        /// </summary>
        private static void SetPosition(Control control, double x, double y)
        {
            control.RenderTransform = new TranslateTransform(x, y);
        }

        private static void OffsetUp(Control control, double offsetToPushUp)
        {
            (control.RenderTransform as TranslateTransform).Y -= offsetToPushUp;
        }

        private static void OffsetDown(Control control, double offsetToPushDown)
        {
            (control.RenderTransform as TranslateTransform).Y += offsetToPushDown;
        }

        /// <summary>
        /// Leftovers still in the canvas: a selected section still in the list is parked off-screen
        /// and kept as shown, so the next pass sees it again. Others flush summary notes, lose
        /// their DataContext, and are cached, or disposed and removed once their type already holds
        /// more than 10.
        /// </summary>
        private void CleanupRemovedSections()
        {
            foreach (var kvp in mToBeRemovedSectionMap)
            {
                var section = kvp.Key;
                var sectionUI = kvp.Value;
                if (contentCanvas.Children.Contains(sectionUI))
                {
                    if (section.IsSelected && !mShowingSectionsMap.ContainsKey(section) && ViewModel.AllSectionList.Contains(section))
                    {
                        // Moves the control entirely off-screen, past the top-left, by its own
                        // size plus 10000.
                        SetPosition(sectionUI, -10000 - sectionUI.ActualWidth, -10000 - sectionUI.ActualHeight);
                        mShowingSectionsMap.Add(section, sectionUI);
                    }
                    else
                    {
                        if (sectionUI is SummaryContainerSectionUI temp)
                        {
                            temp.PushNotesContentToViewModel();
                        }
                        var type = section.GetType();
                        if (!controlCacheList.ContainsKey(type))
                        {
                            controlCacheList.Add(type, new List<Control>());
                        }
                        sectionUI.DataContext = null;
                        if (controlCacheList[type].Count > 10)
                        {
                            if (sectionUI is SectionBase sectionBaseUI)
                            {
                                sectionBaseUI.Dispose();
                            }
                            contentCanvas.Children.Remove(sectionUI);
                        }
                        else
                        {
                            SetPosition(sectionUI, -10000 - sectionUI.ActualWidth, -10000 - sectionUI.ActualHeight);
                            controlCacheList[type].Add(sectionUI);
                        }

                        if (mShowingSectionsMap.ContainsKey(section))
                        {
                            mShowingSectionsMap.Remove(section);
                        }
                    }
                }
            }
            mToBeRemovedSectionMap.Clear();
        }

        /// <summary>
        /// Prefers the control that showed this same section in the previous pass, then the oldest
        /// cached control for the section's runtime type, then a new one added to the canvas
        /// off-screen. The zoom factor is applied only to cached and new controls.
        /// </summary>
        private Control GetSectionUI(ISection section)
        {
            Control sectionUI = null;
            if (mToBeRemovedSectionMap.ContainsKey(section))
            {
                sectionUI = mToBeRemovedSectionMap[section];
                mToBeRemovedSectionMap.Remove(section);
            }
            else
            {
                var type = section.GetType();
                if (controlCacheList.ContainsKey(type) && controlCacheList[type].Count > 0)
                {
                    sectionUI = controlCacheList[type][0];
                    controlCacheList[type].RemoveAt(0);
                }
                else
                {
                    sectionUI = SectionUICreator.GetSection(section);
                    SetPosition(sectionUI, -100000, -100000);
                    contentCanvas.Children.Add(sectionUI);
                }
                if (sectionUI is SectionBase uiAsSectionBase)
                {
                    uiAsSectionBase.SetSectionZoomFactor(mContentCanvasScaleTransform.ScaleX);
                }
            }

            return sectionUI;
        }

        /// <summary>
        /// Applies the zoom factor to every section control in the canvas, parked and cached ones
        /// included, and scales the canvas minimum width; at scale 1 this matches the constructor's
        /// width.
        /// </summary>
        public void SetScaleTransform(ScaleTransform scaleTransform)
        {
            mContentCanvasScaleTransform = scaleTransform;
            foreach (var sectionUI in contentCanvas.Children)
            {
                if (sectionUI is SectionBase uiAsSectionBase)
                {
                    uiAsSectionBase.SetSectionZoomFactor(mContentCanvasScaleTransform.ScaleX);
                }
            }
            contentCanvas.MinWidth = (mContentCanvasScaleTransform.ScaleX * BaseSection.MinimumWidthOfSections) + BaseSection.LeftRightResizeThumbMargin + 20; // 20 extra for the scrollbar width
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;
        /// <summary>
        /// Releases every control in both maps and the cache and unhooks all handlers; the view
        /// model itself is not disposed here. Later calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!(this.disposed))
            {
                if (disposing)
                {
                    // A new delegate can remove the earlier one because delegates compare equal by
                    // target and method.
                    this.RemoveHandler(MouseWheelEvent, new MouseWheelEventHandler(ClassicViewVirtualized_MouseWheel));
                    UnsubscribeEvents();
                    foreach (var kvp in mShowingSectionsMap)
                    {
                        if (kvp.Value is IDisposable disposableSectionUI)
                        {
                            disposableSectionUI.Dispose();
                        }
                    }
                    mShowingSectionsMap.Clear();

                    foreach (var kvp in mToBeRemovedSectionMap)
                    {
                        if (kvp.Value is IDisposable disposableSectionUI)
                        {
                            disposableSectionUI.Dispose();
                        }
                    }
                    mToBeRemovedSectionMap.Clear();

                    foreach (var linkedList in controlCacheList)
                    {
                        foreach (var sectionUI in linkedList.Value)
                        {
                            if (sectionUI is IDisposable disposableSectionUI)
                            {
                                disposableSectionUI.Dispose();
                            }
                        }
                    }

                    mLastShowingSection = null;
                    mFirstShowingSection = null;
                    contentCanvas.Children.Clear();
                    this.DataContext = null;
                }
            }
            disposed = true;
        }
        private void UnsubscribeEvents()
        {

            SizeChanged -= ClassicViewVirtualized_SizeChanged;

            mMouseScrollDelayTimer.Tick -= mouseScrollDelayTimer_Tick;
            mScrollDelayTimer.Tick -= scrollDelayTimer_Tick;
            mSizeChangeDelayTimer.Tick -= sizeChangeDelayTrigger_Tick;
            mSectionUpdatedTimer.Tick -= sectionUpdatedTimer_Tick;
            mSectionRefreshTimer.Tick -= sectionRefreshTimerTick;
            if (ViewModel != null)
            {
                ViewModel.SectionKnownSizeUpdated -= ViewModel_SectionKnownSizeUpdated;
                ViewModel.AllSectionList.CollectionChanged -= SectionList_CollectionChanged;
            }
        }

        /// <summary>
        /// Goes through every child of the canvas, so parked and cached group sections are also
        /// cleared.
        /// </summary>
        public void DeselectAllDataGridColumns()
        {
            foreach (var child in contentCanvas.Children)
            {
                if (child is SectionBase uiAsSectionBase && uiAsSectionBase is GroupSection)
                {
                    ((GroupSection)uiAsSectionBase).DeselectAllDataGridColumns();
                }
            }
        }

        /// <summary>
        /// Every summary container in the canvas, shown or parked, pushes its notes to its view
        /// model.
        /// </summary>
        public void PushNotesContent()
        {
            foreach (var child in contentCanvas.Children)
            {
                if (child is SummaryContainerSectionUI)
                {
                    ((SummaryContainerSectionUI)child).PushNotesContentToViewModel();
                }
            }
        }

        public void SetUIObjectsOfAllShownSectionToViewControllerObjects()
        {
            foreach (var child in contentCanvas.Children)
            {
                if (child is SectionBase uiAsSectionBase)
                {
                    uiAsSectionBase.SetUIOnViewController();
                }
            }
        }

        /// <summary>
        /// Acts only on a click on a section; a section not in the list gives index -1, so
        /// RealizeItems returns while mIsSelecting stays set.
        /// </summary>
        public void BringSelectedSectionIntoView(ClickedOnEventArgs selectedSectionInfo)
        {
            if (ViewModel == null)
            {
                return;
            }
            if (selectedSectionInfo.SelectedSection != null && selectedSectionInfo.ClickedOn == ClickedOn.ClickedOnSection)
            {
                int selectedSectionIndex = ViewModel.AllSectionList.IndexOf(selectedSectionInfo.SelectedSection);
                BringSelectedSectionIntoView(selectedSectionIndex);
            }
        }
    }
}
