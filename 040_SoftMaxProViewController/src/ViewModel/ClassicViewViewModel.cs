using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System.Collections.Specialized;
using System.Linq;

namespace SoftMaxPro.ViewController.ViewModel
{
    /// <summary>
    /// Keeps a flat list of all experiments and their subsections, plus a window of at most
    /// NumberOfSectionDisplayedInClassicView subsections shown at once.
    /// </summary>
    public class ClassicViewViewModel : NotifyPropertyChanged
    {
        private ObservableCollection<ISection> mSectionList = new ObservableCollection<ISection>();
        private ObservableCollection<ISection> mAllSectionList = new ObservableCollection<ISection>();

        /// <summary>
        /// Positions in mAllSectionList of every entry that is not an ExperimentSection; window
        /// indices refer to this list, not to mAllSectionList.
        /// </summary>
        private Collection<int> mSubSectionIndices = new Collection<int>();

        private Document mControllerDocument;


        public event EventHandler SectionKnownSizeUpdated;


        /// <summary>
        /// Constructor
        /// </summary>
        public ClassicViewViewModel()
        {
            // Window size; with 5 the selected subsection sits at offset 2 (5 / 2 by integer
            // division).
            NumberOfSectionDisplayedInClassicView = 5;
        }
        #region Private
               

        private void Document_ExperimentListModified(object sender, NotifyCollectionChangedEventArgs e)
        {
            ExperimentSection experimentSection = null;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // Only the first added item is handled; a multi-item add would leave the
                    // others out of the flat list.
                    experimentSection = e.NewItems[0] as ExperimentSection;

                    // The new experiment is placed after the previous experiment and all of its
                    // subsections.
                    IExperimentSection previousExperimentSection = e.NewStartingIndex > 0 ? mControllerDocument.ExperimentList[e.NewStartingIndex - 1] : null;
                    var expPrevIndex = 0;

                    if (previousExperimentSection != null)
                    {
                        expPrevIndex = mAllSectionList.IndexOf(previousExperimentSection);
                        // If the previous experiment is not in the flat list, the add is dropped
                        // and no handlers are attached.
                        if (expPrevIndex == -1)
                        {
                            return;
                        }
                    }

                    // Example: previous experiment at 4 with 3 subsections gives 4 + 3 + 1 = 8.
                    var atIndex = previousExperimentSection != null ? (expPrevIndex + previousExperimentSection.SectionList.Count + 1) : 0;

                    mAllSectionList.Insert(atIndex, experimentSection);
                    var index = atIndex + 1;

                    // Points at the first subsection of the new experiment, which is only valid
                    // when it has at least one.
                    var indexToBringIntoView = index;

                    foreach (var baseSection in experimentSection.SectionList)
                    {
                        baseSection.KnownSizeUpdated += section_KnownSizeUpdated;
                        mAllSectionList.Insert(index++, baseSection);
                    }

                    // Subscribed after the existing subsections are inserted so they are not added
                    // twice through this handler.
                    experimentSection.SectionList.CollectionChanged += OnSectionsListModified;
                    RefreshIndicesOfSections();

                    // Change the view to show the new section
                    if(experimentSection.SectionList.Count > 0)
                        BringNewSetIntoView(mAllSectionList[indexToBringIntoView]);

                break;

                case NotifyCollectionChangedAction.Remove:
                            
                    experimentSection = e.OldItems[0] as ExperimentSection;

                    // Handlers are detached before the entries are removed so events from the
                    // removed experiment no longer reach this view.
                    experimentSection.SectionList.CollectionChanged -= OnSectionsListModified;
                    var removedIndex = mAllSectionList.IndexOf(experimentSection);

                    foreach (var baseSection in experimentSection.SectionList)
                    {
                        baseSection.KnownSizeUpdated -= section_KnownSizeUpdated;
                       
                        mAllSectionList.Remove(baseSection); // remove the subsection      
                    }

                    mAllSectionList.Remove(experimentSection); // remove the experiment

                    RefreshIndicesOfSections();

                    // Shows the entry just before the removed experiment's former flat-list
                    // position.
                    var index2 = Math.Max(removedIndex - 1, 0);
                    BringNewSetIntoView(mAllSectionList.Count > 0 ? mAllSectionList[index2] : null);

                break;
                
                case NotifyCollectionChangedAction.Move:

                    // A move in the experiment list rebuilds the flat list from scratch.
                    RefreshView();

                break;
            }
        }

        /// <summary>
        /// Clears all data and reload the experiment sections and sub sections into the private list
        /// </summary>
        private void RefreshView()
        {
            // This rebuild does not change any subscriptions.
            mAllSectionList.Clear();

            foreach (var exp in mControllerDocument.ExperimentList)
            {
                mAllSectionList.Add(exp);

                foreach (var sect in exp.SectionList)
                {
                    mAllSectionList.Add(sect);
                }
            }

            RefreshIndicesOfSections();
            BringNewSetIntoView(mSectionList.Count > 0 ? mSectionList[mSectionList.Count / 2] : null);
        }

        void section_KnownSizeUpdated(object sender, System.EventArgs e)
        {
            // Forwards size changes from any subscribed section to listeners of this view model.
            if (SectionKnownSizeUpdated != null)
            {
                SectionKnownSizeUpdated(sender, e);
            }
        }

        /// <summary>
        /// Invoked when there's a change in section list collection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSectionsListModified(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    
                    var newData = e.NewItems[0] as BaseSection;
                    
                    newData.KnownSizeUpdated += section_KnownSizeUpdated;

                    var parentSection = newData.Parent as ExperimentSection;
                    // The subsection index from the event is relative to its parent, so the
                    // parent's flat position is needed first.
                    var parentIndex = mAllSectionList.IndexOf(parentSection); // need to locate the parent indices before inserting data

                    // Example: parent at 6, NewStartingIndex 2 gives flat position 9.
                    var index = parentIndex + 1 + e.NewStartingIndex;
                    mAllSectionList.Insert(index, newData);
                    RefreshIndicesOfSections(); // maintain indices to know about actual experiment section in the collection

                    BringNewSetIntoView(newData);

                    break;

                case NotifyCollectionChangedAction.Remove:

                    var oldData = e.OldItems[0] as BaseSection;

                    oldData.KnownSizeUpdated -= section_KnownSizeUpdated;

                    var removedIndex = mAllSectionList.IndexOf(oldData);
                    mAllSectionList.Remove(oldData);

                    RefreshIndicesOfSections(); // maintain indices to know about actual experiment section in the collection

                    var index2 = Math.Max(removedIndex - 1, 0);

                    BringNewSetIntoView(mAllSectionList[index2]);

                    break;
                case NotifyCollectionChangedAction.Replace: // do nothing

                    break;

                case NotifyCollectionChangedAction.Move:

                    var newData2 = e.OldItems[0] as BaseSection;
                    var parentSection2 = newData2.Parent as ExperimentSection;
                    var subParentIndex = mAllSectionList.IndexOf(parentSection2); // need to locate the parent indices before inserting data
                    
                    // Both indices are offset by the parent's flat position, since the event
                    // indices are relative to the parent's list.
                    var previousMove = (subParentIndex + 1 + e.OldStartingIndex);
                    var index3 = (subParentIndex + 1 + e.NewStartingIndex);

                    mAllSectionList.Move(previousMove, index3);
                    RefreshIndicesOfSections(); // maintain indices to know about actual experiment section in the collection

                    BringNewSetIntoView(newData2);
                    
                    // Do NOT reset position after move!
                    OnPropertyChanged("SectionMove");

                    break;
                case NotifyCollectionChangedAction.Reset:
                    
                    break;

                default:
                    // Any action not named above is rejected.
                    throw new ArgumentOutOfRangeException("NotifyCollectionChangedAction");
            }
        }

        #endregion

        #region Public
        /// <summary>
        /// Number of sections and subsections to show in the classic view.
        /// </summary>
        public int NumberOfSectionDisplayedInClassicView { get; set; }


        /// <summary>
        /// Sets document instance to the viewmodel
        /// </summary>
        /// <param name="document"></param>
        public void SetDocument(Document document)
        {
            mControllerDocument = document;
            // Subscribes to the document; Dispose must be called to detach these handlers.
            mControllerDocument.ExperimentListModified += Document_ExperimentListModified;

            foreach (var exp in document.ExperimentList)
            {
                exp.SectionList.CollectionChanged += OnSectionsListModified;                
                mAllSectionList.Add(exp);

                foreach (var sect in exp.SectionList)
                {
                    sect.KnownSizeUpdated += section_KnownSizeUpdated;

                    mAllSectionList.Add(sect);
                }
            }

            RefreshIndicesOfSections();

            // The window starts at the first subsection.
            BringNewSetIntoView(0);
        }

        /// <summary>
        /// Is the mControllerDocument in classic view mode
        /// </summary>
        public bool IsClassicViewSelected
        {
            get
            {
                return mControllerDocument.IsClassicView;
            }
        }

        /// <summary>
        /// List of sections (expriment and sub section) to be displayed in the classical view
        /// </summary>
        public ObservableCollection<ISection> AllSectionList
        {
            get
            {
                return mAllSectionList;
            }
        }
               
        public ObservableCollection<ISection> SectionList
        {
            get
            {
                return mSectionList;
            }
        }

        public void Dispose()
        {
            // Unsubscribes through the document's current lists, so sections already removed from
            // the document are not visited here.
            foreach (var exp in mControllerDocument.ExperimentList)
            {
                foreach (var sect in exp.SectionList)
                {
                    sect.KnownSizeUpdated -= section_KnownSizeUpdated;
                }

                exp.SectionList.CollectionChanged -= OnSectionsListModified;
            }

            mControllerDocument.ExperimentListModified -= Document_ExperimentListModified;
            
            mSectionList.Clear();
            mSubSectionIndices.Clear();
            mAllSectionList.Clear();

            // After this call every member that touches the lists fails, so the instance must not
            // be used again.
            mControllerDocument = null;
            mSectionList = null;
            mSubSectionIndices = null;
            mAllSectionList = null;
        }

        /// <summary>
        /// Updates the list with given sub section
        /// </summary>
        /// <param name="baseSection"></param>
        public void BringPreviousSectionIntoView(BaseSection baseSection)
        {
            // Moves the window back by half its size around the section. Example with size 5 and
            // position 10: 10 - 5 + 2 = 7.
            BringNewSetIntoView(mSubSectionIndices.IndexOf(mAllSectionList.IndexOf(baseSection)) - NumberOfSectionDisplayedInClassicView + NumberOfSectionDisplayedInClassicView / 2);
        }

        /// <summary>
        /// Updates the list with given sub section
        /// </summary>
        /// <param name="baseSection"></param>
        public void BringNextSectionIntoView(BaseSection baseSection)
        {
            // Example with size 5 and position 10: 10 + 5 - 2 = 13, clamped later by
            // GetSetOfSectionsToBeDisplayed.
            BringNewSetIntoView(mSubSectionIndices.IndexOf(mAllSectionList.IndexOf(baseSection)) + NumberOfSectionDisplayedInClassicView - NumberOfSectionDisplayedInClassicView / 2);
        }


        /// <summary>
        /// Updates the list with set of collection of which given give section is in middle
        /// </summary>
        /// <param name="baseSection"></param>
        public void BringNewSetIntoView(ISection baseSection)
        {
            // Experiment sections are not in mSubSectionIndices, so passing one gives -1, which
            // lands on the first window.
            BringNewSetIntoView(mSubSectionIndices.IndexOf( mAllSectionList.IndexOf(baseSection) ));
        }


        /// <summary>
        /// Updates the list of collection with given subsection index
        /// </summary>
        /// <param name="index"></param>
        private void BringNewSetIntoView(int index)
        {
            // The window is rebuilt from empty on every call; bound views see a clear followed by
            // inserts.
            mSectionList.Clear();

            var actualIndex = GetSetOfSectionsToBeDisplayed(index);
            // Shows fewer entries than the window size only when fewer subsections exist.
            var max = Math.Min(NumberOfSectionDisplayedInClassicView, mSubSectionIndices.Count);

            while (mSectionList.Count < max)
            {
                mSectionList.Insert(mSectionList.Count, mAllSectionList[mSubSectionIndices[actualIndex++]]);
            }
        }

        /// <summary>
        /// Calculates set of vector to be displayed and shows it to the user
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetSetOfSectionsToBeDisplayed(int index)
        {
            // Centers the window on the index. Example: size 5, 10 subsections, index 8 gives
            // begin 6, only 4 left, so begin becomes 5.
            var beginIndex = index - NumberOfSectionDisplayedInClassicView / 2;

            // Covers index -1 and indices near the start.
            if (beginIndex <= 0)
            {
                return 0;
            }

            var desired = mSubSectionIndices.Count - beginIndex;

            if (desired >= NumberOfSectionDisplayedInClassicView)
            {
                return beginIndex;
            }

            return Math.Max( mSubSectionIndices.Count - NumberOfSectionDisplayedInClassicView, 0);
        }


        private void RefreshIndicesOfSections()
        {
            mSubSectionIndices.Clear();

            var index = 0;

            foreach (var x in mAllSectionList)
            {
                // Compares the exact type, so a type derived from ExperimentSection would count as
                // a subsection.
                if (x.GetType() != typeof(ExperimentSection))
                {
                    mSubSectionIndices.Add(index);
                }
                index++;
            }
        }

        #endregion
    }
}
