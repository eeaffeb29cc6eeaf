/*
 * Builds the cascading drop-down lists for reference completion, where each full name holds up to
 * four '@'-separated parts. CreateReferenceList loads operator names, sorted, into a visible and a
 * hidden source set. CreateAccessorList or CreateHiddenAccessorList then filters one source set by
 * the typed prefix into mBestFitComplete and fills the four display lists. While the popup is
 * open, changing the index of the focused list calls SelectReference. That method clears the other
 * lists, refills them from best-fit entries whose focused part starts with the selection, and then
 * restores lost selections.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;

using GALRARIX.SoftMaxPro.CommonWpfLibrary;

using DocumentModelWrapper;

namespace SoftMaxPro.FormulaEditor.ViewModel
{
    public class AccessorListViewModel : BaseViewModel
    {
        /// <summary>
        /// Signature shared by the three fill methods that FillBasedOnBestFit chooses between by
        /// focus.
        /// </summary>
        private delegate void FillLists( string bestFit );

        /// <summary>
        /// Full names of visible operators, kept in the order CreateReferenceList added them.
        /// </summary>
        private readonly Collection<string> mComplete = new Collection<string>();
        /// <summary>
        /// Full names of operators that are not visible; only CreateHiddenAccessorList searches
        /// them.
        /// </summary>
        private readonly Collection<string> mHiddenComplete = new Collection<string>();
        /// <summary>
        /// Full names that passed the last CreateAccessorList filter; SelectReference refills the
        /// lists from this set and does nothing while it is empty.
        /// </summary>
        private readonly Collection<string> mBestFitComplete = new Collection<string>();

        /// <summary>
        /// The list the user is working in; it decides which index change triggers a refill and
        /// which lists are cleared.
        /// </summary>
        private AccessorFocus mFocus;
        private int mAccessorIndex;
        private int mSectionsIndex;
        private int mExperimentsIndex;
        /// <summary>
        /// Index a list held before ResetAndFindBestFit cleared it; OnPropertyChanges uses it to
        /// restore the selection after the refill.
        /// </summary>
        private int mPreviousAccessorIndex;
        private int mPreviousSectionsIndex;
        private int mPreviousExperimentsIndex;

        private bool mIsOpen;

        /// <summary>
        /// The four display collections are created once and afterwards only cleared and refilled,
        /// so bindings to them stay attached.
        /// </summary>
        public AccessorListViewModel()
        {
            Accessors = new ObservableCollection<string>();
            Sections = new ObservableCollection<string>();
            Experiments = new ObservableCollection<string>();
            Documents = new ObservableCollection<string>();
        }


        #region Public Methods

        public void AddReference( string reference )
        {
            mComplete.Add( reference );
        }

        public void AddHiddenReference(string reference)
        {
            mHiddenComplete.Add(reference);
        }

        /// <summary>
        /// Empties only the source and best-fit sets; the display lists keep their items until the
        /// next CreateAccessorList or SelectReference.
        /// </summary>
        public void Clear()
        {
            mComplete.Clear();
            mHiddenComplete.Clear();
            mBestFitComplete.Clear();
        }

        #endregion

        #region Public Accessors

        public AccessorFocus CurrentScopeFocus
        {
            get { return mFocus; }
            // All three colour properties are raised because one focus change can turn one
            // highlight off and another on.
            set
            {
                mFocus = value;
                OnPropertyChanged( "AccessorScopeSelectionState" );
                OnPropertyChanged( "ExpermentScopeSelectionState" );
                OnPropertyChanged( "SectionScopeSelectionState" );
            }
        }

        public string ExpermentScopeSelectionState
        {
            get
            {
                // Only the virtual focus values highlight a scope; with an actual focus, all three
                // read as unselected.
                return ( CurrentScopeFocus == AccessorFocus.VirtualExperiment ) ?
                    SelectedColor : UnSelectedColor; 
            }
        }

        public string SectionScopeSelectionState
        {
            get
            {
                return ( CurrentScopeFocus == AccessorFocus.VirtualSection ) ?
                    SelectedColor : UnSelectedColor; 
            }
        }

        public string AccessorScopeSelectionState
        {
            get
            {
                return ( CurrentScopeFocus == AccessorFocus.VirtualAccessor ) ?
                    SelectedColor : UnSelectedColor; 
            }
        }

        public ObservableCollection<string> Accessors { get; set; }

        public ObservableCollection<string> Sections { get; set; }

        public ObservableCollection<string> Experiments { get; set; }

        public ObservableCollection<string> Documents { get; set; }

        /// <summary>
        /// The acessors index within the accessors list
        /// </summary>
        public int AccessorsIndex
        {
            get
            {
                return mAccessorIndex;
            }
            set
            {
                // The field is stored even when no refill follows, so a later open or focus change
                // sees the latest index.
                mAccessorIndex = value;
                // -1 means no selection, and a refill needs a valid item in the focused list;
                // while closed, or with another list focused, only the index is stored.
                if ( ( IsOpen ) && ( value != -1 ) )
                {
                    if ( ( mFocus == AccessorFocus.VirtualAccessor ) ||
                        ( mFocus == AccessorFocus.ActualAccessor ) )
                        SelectReference( mFocus );
                }
            }
        }

        /// <summary>
        /// The section index within the sections list
        /// </summary>
        public int SectionsIndex
        {
            get
            {
                return mSectionsIndex;
            }
            set
            {
                mSectionsIndex = value;
                // Same rule as AccessorsIndex, applied to the section focus values.
                if ( ( IsOpen ) && ( value != -1 ) )
                {
                    if ( ( mFocus == AccessorFocus.VirtualSection ) ||
                         ( mFocus == AccessorFocus.ActualSection ) )
                        SelectReference( mFocus );
                }
            }
        }

        /// <summary>
        /// The experiments index within the experiments list
        /// </summary>
        public int ExperimentsIndex
        {
            get
            {
                return mExperimentsIndex;
            }
            set
            {
                mExperimentsIndex = value;
                // Same rule, applied to the experiment focus values.
                if ( ( IsOpen ) && ( value != -1 ) )
                {
                    if ( ( mFocus == AccessorFocus.VirtualExperiment ) ||
                         ( mFocus == AccessorFocus.ActualExperiment ) )
                        SelectReference( mFocus );
                }
            }
        }

        public bool IsOpen
        {
            get { return mIsOpen; }
            set
            {
                // On opening, the fields are reset to the first item directly rather than through
                // the index setters, so no refill runs; the three change events then move the
                // bound selections.
                mIsOpen = value;
                if ( value )
                {
                    mAccessorIndex = 0;
                    mSectionsIndex = 0;
                    mExperimentsIndex = 0;
                    OnPropertyChanged( "AccessorsIndex" );
                    OnPropertyChanged( "SectionsIndex" );
                    OnPropertyChanged( "ExperimentsIndex" );
                }
                // Raised on closing as well as opening.
                OnPropertyChanged( "IsOpen" );
            }
        }

        /// <summary>
        /// Colour names returned to the scope-state bindings.
        /// </summary>
        public const string SelectedColor = "LightBlue";
        public const string UnSelectedColor = "LightGray";

        #endregion

        #region Private Methods

        /// <summary>
        /// Precondition: the focused list's index must be a valid position in that list, or the
        /// indexer throws. The method saves the indices of the other two lists, clears those lists
        /// and Documents, and returns the focused list's selected text as the best fit.
        /// </summary>
        private string ResetAndFindBestFit( AccessorFocus focus )
        {
            string bestFit;
            switch ( focus )
            {
                case AccessorFocus.VirtualAccessor:
                case AccessorFocus.ActualAccessor:
                    mPreviousSectionsIndex = mSectionsIndex;
                    Sections.Clear();
                    mPreviousExperimentsIndex = mExperimentsIndex;
                    Experiments.Clear();
                    Documents.Clear();
                    bestFit = Accessors[mAccessorIndex];
                    break;

                case AccessorFocus.VirtualSection:
                case AccessorFocus.ActualSection:
                    mPreviousAccessorIndex = mAccessorIndex;
                    Accessors.Clear();
                    mPreviousExperimentsIndex = mExperimentsIndex;
                    Experiments.Clear();
                    Documents.Clear();
                    bestFit = Sections[mSectionsIndex];
                    break;

                // Any focus that is neither an accessor nor a section value takes the experiment
                // branch.
                default:
                    mPreviousAccessorIndex = mAccessorIndex;
                    Accessors.Clear();
                    mPreviousSectionsIndex = mSectionsIndex;
                    Sections.Clear();
                    Documents.Clear();
                    bestFit = Experiments[mExperimentsIndex];
                    break;
            }

            return bestFit;
        }

        /// <summary>
        /// Refills for an accessor focus. Each best-fit entry whose local part starts with the
        /// selection, ignoring case, contributes its section, experiment and document parts. An
        /// empty local name is passed so the focused list, which was not cleared, gains no
        /// duplicates. Example: selection "A1" matches "A1@S1@E1@D1" and adds S1, E1 and D1.
        /// </summary>
        private void VirtualOrActualAccessor( string bestFit )
        {
            foreach ( var fullPath in mBestFitComplete )
            {
                string localName, sectionName, expName, docName;
                ParseReferenceName( fullPath, out localName, out sectionName, out expName, out docName );

                if ( localName.StartsWith( bestFit, StringComparison.OrdinalIgnoreCase ) )
                    AddOneReferenceToDropDownLists( string.Empty, sectionName, expName, docName );
            }
        }

        /// <summary>
        /// Same pattern keyed on the section part; it adds the local, experiment and document
        /// parts.
        /// </summary>
        private void VirtualOrActualSection( string bestFit )
        {
            foreach ( var fullPath in mBestFitComplete )
            {
                string localName, sectionName, expName, docName;
                ParseReferenceName( fullPath, out localName, out sectionName, out expName, out docName );

                if ( sectionName.StartsWith( bestFit, StringComparison.OrdinalIgnoreCase ) )
                    AddOneReferenceToDropDownLists( localName, string.Empty, expName, docName );
            }
        }

        /// <summary>
        /// Same pattern keyed on the experiment part; it adds the local, section and document
        /// parts.
        /// </summary>
        private void VirtualOrActualExperiment( string bestFit )
        {
            foreach ( var fullPath in mBestFitComplete )
            {
                string localName, sectionName, expName, docName;
                ParseReferenceName( fullPath, out localName, out sectionName, out expName, out docName );

                if ( expName.StartsWith( bestFit, StringComparison.OrdinalIgnoreCase ) )
                    AddOneReferenceToDropDownLists( localName, sectionName, string.Empty, docName );
            }
        }

        /// <summary>
        /// Empty parts and names already present are skipped, so each list holds distinct non-empty
        /// names in first-seen order.
        /// </summary>
        private void AddOneReferenceToDropDownLists( string localName, string sectionName, string expName, string docName )
        {
            if ( ( !string.IsNullOrEmpty( localName ) ) && ( !Accessors.Contains( localName ) ) )
                Accessors.Add( localName );
            if ( ( !string.IsNullOrEmpty( sectionName ) ) && ( !Sections.Contains( sectionName ) ) )
                Sections.Add( sectionName );
            if ( ( !string.IsNullOrEmpty( expName ) ) && ( !Experiments.Contains( expName ) ) )
                Experiments.Add( expName );
            if ( ( !string.IsNullOrEmpty( docName ) ) && ( !Documents.Contains( docName ) ) )
                Documents.Add( docName );
        }

        private void FillBasedOnBestFit( AccessorFocus focus, string bestFit )
        {
            // This initial value covers any focus not listed below, which then refills as for
            // accessors.
            FillLists fillLists = VirtualOrActualAccessor;
            switch ( focus )
            {
                case AccessorFocus.VirtualAccessor:
                case AccessorFocus.ActualAccessor:
                    fillLists = VirtualOrActualAccessor;
                    break;

                case AccessorFocus.VirtualSection:
                case AccessorFocus.ActualSection:
                    fillLists = VirtualOrActualSection;
                    break;

                case AccessorFocus.VirtualExperiment:
                case AccessorFocus.ActualExperiment:
                    fillLists = VirtualOrActualExperiment;
                    break;
            }

            fillLists( bestFit );
        }

        /// <summary>
        /// Searches the hidden names. With matchFullPrefix set, best-fit entries and accessors are
        /// added only when the local part equals the whole prefix, ignoring case.
        /// </summary>
        public void CreateHiddenAccessorList( string prefix )
        {
            CreateAccessorList(prefix, mHiddenComplete, true);
        }

        public void CreateAccessorList(string prefix)
        {
            CreateAccessorList( prefix, mComplete, false );
        }

        /// <summary>
        /// All display lists and the best-fit set are cleared first, so results never mix with an
        /// earlier search.
        /// </summary>
        private void CreateAccessorList( string prefix, Collection<string> completeAccessors, bool matchFullPrefix )
        {
            Accessors.Clear();
            Sections.Clear();
            Experiments.Clear();
            Documents.Clear();
            mBestFitComplete.Clear();
            string adjustedPrefix = string.Empty;

            //Make sure the prefix ends in ScopeToken
            if ( ( prefix.Length > 0 ) && ( prefix[prefix.Length - 1] == ScopeToken ) )
                adjustedPrefix = prefix;
            else
            {
                // Without a trailing '@', the prefix is rebuilt from its parsed parts minus the
                // last, partly typed part. "A1@S" gives "A1@" and "A1@S1@E" gives "A1@S1@", while
                // a lone "A1" stays "A1". A prefix that already ends in '@' is used unchanged.
                string localName, sectionName, expName, docName;
                ParseReferenceName( prefix, out localName, out sectionName, out expName, out docName );
                adjustedPrefix = localName;
                if ( sectionName.Length > 0 )
                    adjustedPrefix += ScopeToken;
                if ( expName.Length > 0 )
                { 
                    adjustedPrefix += sectionName;
                    adjustedPrefix += ScopeToken;
                }
                if ( docName.Length > 0 )
                {
                    adjustedPrefix += expName;
                    adjustedPrefix += ScopeToken;
                }
            }

            for ( var i = 0; i < completeAccessors.Count; i++ )
            {
                // Prefix test over the full name, ignoring case.
                if ( completeAccessors[i].StartsWith( adjustedPrefix, StringComparison.OrdinalIgnoreCase ) )
                {
                    string fullPath = completeAccessors[i];
                    string localName, sectionName, expName, docName;
                    ParseReferenceName( fullPath, out localName, out sectionName, out expName, out docName );
                    
                    // The Contains checks keep each list free of duplicates.
                    if ( !mBestFitComplete.Contains( fullPath ) )
                    {
                        // matchFullPrefix gates only the best-fit set and Accessors. Sections,
                        // Experiments and Documents take parts from every entry that passed the
                        // prefix test, including the empty parts of shorter names.
                        if ( matchFullPrefix )
                        {
                            if ( prefix.Equals( localName, StringComparison.OrdinalIgnoreCase ) )
                                mBestFitComplete.Add( fullPath );
                        }
                        else
                            mBestFitComplete.Add( fullPath );
                    }
                    if ( !Accessors.Contains( localName ) )
                    {
                        if ( matchFullPrefix )
                        {
                            if ( prefix.Equals( localName, StringComparison.OrdinalIgnoreCase ) )
                                Accessors.Add( localName );
                        }
                        else
                            Accessors.Add( localName );
                    }
                    if ( !Sections.Contains( sectionName ) )
                        Sections.Add( sectionName );
                    if ( !Experiments.Contains( expName ) )
                        Experiments.Add( expName );
                    if ( !Documents.Contains( docName ) )
                        Documents.Add( docName );
                }
            }

            // Only Accessors is announced here; the collections also raise their own change events
            // as items are added.
            OnPropertyChanged( "Accessors" );
        }

        /// <summary>
        /// Restores any index that reads -1 after a refill, using the saved previous index when it
        /// still lies inside the refilled list and 0 otherwise. Example: a saved section index of 3
        /// with two refilled sections gives 0.
        /// </summary>
        private void OnPropertyChanges()
        {
            if ( AccessorsIndex == -1 )
            {
                if ( ( mPreviousAccessorIndex >= 0 ) && ( mPreviousAccessorIndex < Accessors.Count ) )
                    AccessorsIndex = mPreviousAccessorIndex;
                else
                    AccessorsIndex = 0;
                OnPropertyChanged( "AccessorsIndex" );
            }

            if ( SectionsIndex == -1 )
            {
                if ( ( mPreviousSectionsIndex >= 0 ) && ( mPreviousSectionsIndex < Sections.Count ) )
                    SectionsIndex = mPreviousSectionsIndex;
                else
                    SectionsIndex = 0;
                OnPropertyChanged( "SectionsIndex" );
            }

            if ( ExperimentsIndex == -1 )
            {
                if ( ( mPreviousExperimentsIndex >= 0 ) && ( mPreviousExperimentsIndex < Experiments.Count ) )
                    ExperimentsIndex = mPreviousExperimentsIndex;
                else
                    ExperimentsIndex = 0;
                OnPropertyChanged( "ExperimentsIndex" );
            }

        }

        /// <summary>
        /// Returns early when no prefix search has produced best-fit entries, since there is
        /// nothing to refill from. The order matters: the other lists are cleared before the
        /// refill, and indices are restored only once the lists hold their new items.
        /// </summary>
        private void SelectReference( AccessorFocus focus )
        {
            if ( mBestFitComplete.Count == 0 )
                return;

            var bestFit = ResetAndFindBestFit( focus );

            FillBasedOnBestFit( focus, bestFit );

            OnPropertyChanges();
        }

        public void CreateReferenceList( IReferable referable )
        {
            // Focus returns to the accessor list for each new reference source.
            CurrentScopeFocus = AccessorFocus.VirtualAccessor;

            // Clears only the source sets; the display lists are rebuilt later by
            // CreateAccessorList.
            Clear();

            Collection<SMPOperator> referenceOperators = referable.GetReferenceOperators();
            Collection<SMPOperator> formulaOperators = referable.GetFormulaOperators();
            // Reference and formula operators are merged and sorted together by name, so both
            // source sets end up in name order.
            ArrayList allOperators = new ArrayList( referenceOperators );

            foreach ( SMPOperator op in formulaOperators )
                allOperators.Add( op );

            IComparer alphaSort = new AlphabeticalSort();
            allOperators.Sort( alphaSort );
            // Add the references to the list.
            foreach ( SMPOperator op in allOperators )
            {
                // Visibility decides which source set receives the name; hidden names are
                // reachable only through CreateHiddenAccessorList.
                if ( op.IsVisible )
                    AddReference( op.opName );
                else
                    AddHiddenReference( op.opName );
            }
        }

        /// <summary>
        /// Orders operators by opName using culture-sensitive string comparison; an item that is
        /// not an operator becomes null through the as cast and throws.
        /// </summary>
        private class AlphabeticalSort : IComparer
        {
            int IComparer.Compare( Object a, Object b )
            {
                return ( a as SMPOperator ).opName.CompareTo( ( b as SMPOperator ).opName );
            }
        }
        #endregion
    }
}
