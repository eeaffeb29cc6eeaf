/*
 * Builds the autocomplete list of operators, or of qualified plot names, that the editor shows for
 * a typed prefix, and tracks which entry is selected. SetReferable must run first: it stores the
 * source that Refresh and RefreshPlotList query, and it caches the static operators once, while
 * formula operators and plot names are fetched anew on each refresh. Each refresh clears the
 * shared list, fills it through either a single-character path or ProcessOp, sorts it, selects an
 * entry and raises change notices. ShiftSelection then moves the selection within that list.
 */
using DocumentModelWrapper;
using System;
using System.Collections.ObjectModel;

namespace SoftMaxPro.FormulaEditor.ViewModel
{
    public class OperatorViewModel : BaseViewModel
    {
        private Collection<SMPOperator> mStaticMethods = new Collection<SMPOperator>();
        private readonly SortableObservableCollection<SMPOperator> mCurrentMethods = new SortableObservableCollection<SMPOperator>();
        private SMPOperator mSelectedMethod;
        private IReferable mReferable;

        public ObservableCollection<SMPOperator> CurrentMethods
        {
            get
            {
                return mCurrentMethods;
            }
        }

        public SMPOperator SelectedMethod
        {
            get { return mSelectedMethod; }

            set
            {
                if (mSelectedMethod != value)
                {
                    mSelectedMethod = value;
                    OnPropertyChanged("SelectedMethod");
                }
            }
        }

        public bool HasMethods
        {
            get { return (mCurrentMethods != null && mCurrentMethods.Count > 0); }
        }

        // we need to be able to get the operator info object for the currently selected method.
        // so we need a reference to the data parser object
        public void SetReferable(IReferable referable)
        {
            mReferable = referable;
            mStaticMethods = referable.GetStaticOperators();
        }
        //returns the position of the first match, -1 is returned if there is no match. 
        public int Refresh(string prefix)
        {
            int index = 0;
            SMPOperator first = null;
            // Cleared first so a refresh that finds nothing leaves no stale selection; a null
            // prefix throws on the Length check below.
            SelectedMethod = null;
            mCurrentMethods.Clear();
            Collection<SMPOperator> formulaMethods = mReferable.GetFormulaOperators();

            // With one character, every static operator is listed, not only matches; with any
            // other length, including zero, only names starting with the prefix are kept, and an
            // empty prefix matches all.
            if (prefix.Length == 1)
                // first character
            {
                string lastMethod = string.Empty;

                for (int i = 0; i < mStaticMethods.Count; i++)
                {
                    // Skips a name equal to the one just before it and any one-character name, so
                    // with 'abs','abs','+' only one 'abs' is added.
                    if (lastMethod != mStaticMethods[i].opName && mStaticMethods[i].opName.Length > 1)
                    {
                        mCurrentMethods.Add(mStaticMethods[i]);
                    }

                    if (index == 0 && mStaticMethods[i].opName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        index = mCurrentMethods.Count - 1;

                        if (index >= 0)
                        {
                            first = mCurrentMethods[index];
                        }
                    }

                    lastMethod = mStaticMethods[i].opName;
                }
                // Formula operators are all added, without the repeat or length filter; first ends
                // as the smallest matching name, compared ordinally ignoring case, counting any
                // static pick.
                foreach (SMPOperator fm in formulaMethods)
                {
                    mCurrentMethods.Add(fm);
                    if (fm.opName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        index = mCurrentMethods.Count - 1;

                        if (index >= 0)
                        {
                            if (first == null)
                            {
                                first = mCurrentMethods[index];
                            }
                            else
                            {
                                if (string.Compare(fm.opName, first.opName, StringComparison.OrdinalIgnoreCase) < 0)
                                {
                                    first = mCurrentMethods[index];
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                string lastMethod = "";
                foreach (SMPOperator op in mStaticMethods)
                {
                    // lastMethod is shared across both loops, so a formula operator named like the
                    // last matching static one is skipped; first stays null on this path and 0 is
                    // returned.
                    ProcessOp(prefix, ref lastMethod, op);
                }
                foreach (SMPOperator op in formulaMethods)
                {
                    ProcessOp(prefix, ref lastMethod, op);
                }
            }
    
            // Sort the operators before refreshing the list
            NameSort<SMPOperator> op_sort = new NameSort<SMPOperator>();
            // The returned index was taken at insertion, before this sort may reorder entries.
            mCurrentMethods.Sort(op_sort);

            // Falls back to the first sorted entry when no match was picked; an empty list leaves
            // the selection null.
            if (first == null && mCurrentMethods.Count > 0)
            {
                first = mCurrentMethods[0];
            }

            SelectedMethod = first;

            OnPropertyChanged("CurrentMethods");
            return index;
        }
        public int RefreshPlotList(string prefix)
        {
            int index = 0;
            SMPOperator first = null;
            SelectedMethod = null;
            mCurrentMethods.Clear();
            Collection<string> formulaMethods = mReferable.GetQualifiedPlotNames();

            // Every plot name is listed and the last matching one becomes first; longer prefixes
            // filter through ProcessOp, which also drops one-character and adjacent repeated
            // names.
            if (prefix.Length == 1)
            {
                foreach (string s in formulaMethods)
                {
                    mCurrentMethods.Add(new SMPOperator(s, OperatorType.ReferenceOp));
                    if(s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        index = mCurrentMethods.Count - 1;
                        if (index >= 0)
                        {
                            first = mCurrentMethods[index];
                        }
                    }
                }
            }
            else
            {
                string lastMethod = "";
                foreach (string s in formulaMethods)
                {
                    ProcessOp(prefix, ref lastMethod, new SMPOperator(s, OperatorType.ReferenceOp));
                }
            }
            // Sort the operators before refreshing the list
            NameSort<SMPOperator> op_sort = new NameSort<SMPOperator>();
            mCurrentMethods.Sort(op_sort);

            if (first == null && mCurrentMethods.Count > 0)
            {
                first = mCurrentMethods[0];
            }

            SelectedMethod = first;

            OnPropertyChanged("CurrentMethods");
            return index;
        }

        /// <summary>
        /// Adds op only if its name starts with prefix, is longer than one character and differs
        /// from the previous matching name; lastMethod advances only on matches.
        /// </summary>
        internal void ProcessOp(string prefix, ref string lastMethod, SMPOperator op)
        {
            if (op.opName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                if (lastMethod != op.opName && op.opName.Length > 1)
                {
                    mCurrentMethods.Add(op);
                }

                lastMethod = op.opName;
            }
        }

        // will change the selected method up or down within the list by one spot
        public void ShiftSelection(bool up)
        {
            // IndexOf gives -1 when nothing is selected, so moving down selects index 0 and moving
            // up changes nothing; at either end the out-of-range target leaves the selection as
            // is.
            int i = mCurrentMethods.IndexOf(SelectedMethod);
            int o = up ? -1 : 1;
            int j = i + o;

            if ((j > -1) && (j < mCurrentMethods.Count))
            {
                SelectedMethod = mCurrentMethods[j];
            }
        }
    }
}
