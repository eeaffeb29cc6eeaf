/*
 * Edits the list of implicit function descriptors: it keeps the collection handed in, tracks the
 * selected descriptor and exposes flags saying whether formula editing, deleting and duplicating
 * are allowed. Changing the selection raises notifications for the selection and the flags derived
 * from it so bound controls refresh. CheckSyntax parses the selected formula and publishes the
 * outcome as SyntaxMessage. Name lookups and the in-use count serve the parent editor when it
 * proposes names and picks a default kind.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using DocumentModelWrapper;
using SoftMaxPro.FormulaEditor.ViewModel;

namespace SoftMaxPro.FunctionEditor
{
    public class ImplicitFunctionEditorViewModel : NotifyPropertyChanged
    {
        #region Private Data Members

        /// <summary>
        /// Held by reference; additions and removals go straight into this collection, which the
        /// parent later passes to the container.
        /// </summary>
        private readonly ObservableCollection<FunctionDescriptor> mImplicitFunctionDescriptors;
        private FunctionDescriptor mSelectedImplicitFunctionDescriptor;
        private string mSyntaxMessage;
        private bool mFormulaActive;

        #endregion // Private Data Members

        #region Constructor

        public ImplicitFunctionEditorViewModel(ObservableCollection<FunctionDescriptor> implicitFunctionDescriptors)
        {
            mImplicitFunctionDescriptors = implicitFunctionDescriptors;
            // Starts with the first descriptor selected when there is one, so DescriptorSelected
            // is false only for an empty list.
            if (mImplicitFunctionDescriptors.Count > 0)
                mSelectedImplicitFunctionDescriptor = mImplicitFunctionDescriptors[0];
            mFormulaActive = false;
        }

        #endregion // Constructor

        #region Public Properties

        public ObservableCollection<FunctionDescriptor> ImplicitFunctionDescriptors
        {
            get { return mImplicitFunctionDescriptors; }
        }
        public FunctionDescriptor SelectedImplicitFunctionDescriptor
        {
            get { return mSelectedImplicitFunctionDescriptor; }
            // DescriptorSelected, DeleteEnabled and DuplicateEnabled are computed from the
            // selection and store nothing, so each needs its own notification here.
            set
            {
                mSelectedImplicitFunctionDescriptor = value;
                OnPropertyChanged("SelectedImplicitFunctionDescriptor");
                OnPropertyChanged("DescriptorSelected");
                OnPropertyChanged("DeleteEnabled");
                OnPropertyChanged("DuplicateEnabled");
            }
        }
        public bool FormulaActive
        {
            // Needs both a selection and the stored flag; with no selection this is false whatever
            // the flag holds.
            get { return (DescriptorSelected && mFormulaActive); }
            set
            {
                mFormulaActive = value;
                OnPropertyChanged("FormulaActive");
            }
        }

        #endregion // Public Properties

        #region Public Methods

        public void CheckSyntax()
        {
            // With no selection or an empty formula there is nothing to parse, so the message is
            // cleared.
            if (mSelectedImplicitFunctionDescriptor is object && mSelectedImplicitFunctionDescriptor.Formula.Length > 0)
            {
                // The fit function is disposed when the block ends; a clean parse still yields
                // InvalidResultKind instead of FormulaValid when the result kind is not valid.
                using (ImplicitFormulaFitFunction fitFunction = new ImplicitFormulaFitFunction(mSelectedImplicitFunctionDescriptor))
                {
                    EvalErr err = (EvalErr)fitFunction.GetParseError();
                    if (err == EvalErr.kOK)
                    {
                        SyntaxMessage = fitFunction.ResultKindIsValid()
                                      ? Properties.Resources.FormulaValid
                                      : Properties.Resources.InvalidResultKind;
                    }
                    else
                    {
                        SyntaxMessage = FormulaEditorViewModel.GetErrorMessage(err);
                    }
                }
            }
            else
                SyntaxMessage = String.Empty;
        }

        public bool FunctionNameExists(string name)
        {
            // Ordinal case-insensitive match, so "function1" counts as taken when "Function1"
            // exists.
            StringComparison comp = StringComparison.OrdinalIgnoreCase;
            foreach (FunctionDescriptor descriptor in mImplicitFunctionDescriptors)
            {
                if (descriptor.Name.Equals(name, comp))
                    return true;
            }

            return false;
        }
        public void AddDescriptor(string name)
        {
            // Assigning through the property rather than the field raises the selection
            // notifications, so the new descriptor shows as selected and the flags update.
            FunctionDescriptor newDescriptor = new FunctionDescriptor(name);
            ImplicitFunctionDescriptors.Add(newDescriptor);
            SelectedImplicitFunctionDescriptor = newDescriptor;
        }
        public void DeleteSelectedDescriptor()
        {
            // With no selection nothing is removed, yet the notifications below are raised in
            // either case so bound controls re-read DescriptorSelected and FormulaActive.
            if (mSelectedImplicitFunctionDescriptor is object)
            {
                mImplicitFunctionDescriptors.Remove(mSelectedImplicitFunctionDescriptor);
            }
            OnPropertyChanged("DescriptorSelected");
            OnPropertyChanged("FormulaActive");
        }
        public void DuplicateSelectedDescriptor(string name)
        {
            // The copy is built from the selected descriptor under the given name;
            // DuplicateEnabled is false when nothing is selected.
            FunctionDescriptor newDescriptor = new FunctionDescriptor(name, mSelectedImplicitFunctionDescriptor);
            ImplicitFunctionDescriptors.Add(newDescriptor);
            SelectedImplicitFunctionDescriptor = newDescriptor;
        }

        #endregion // Public Methods

        #region Private Properties

        public bool DescriptorSelected
        {
            get { return (mSelectedImplicitFunctionDescriptor is object); }
        }
        public bool DeleteEnabled
        {
            // A descriptor reported in use cannot be deleted.
            get { return (mSelectedImplicitFunctionDescriptor is object && !mSelectedImplicitFunctionDescriptor.InUse()); }
        }
        public bool DuplicateEnabled
        {
            get { return (mSelectedImplicitFunctionDescriptor is object); }
        }
        public string SyntaxMessage
        {
            get { return mSyntaxMessage; }
            set
            {
                mSyntaxMessage = value;
                OnPropertyChanged("SyntaxMessage");
            }
        }

        #endregion // Private Properties

        #region Internal Methods

        /// <summary>
        /// Counts descriptors whose InUse returns true; the parent compares this with the other
        /// kinds' counts in GetIndexOfDefaultKind.
        /// </summary>
        public uint GetNumberInUse()
        {
            uint rv = 0;
            foreach (FunctionDescriptor child in mImplicitFunctionDescriptors)
            {
                if (child.InUse())
                    ++rv;
            }
            return rv;
        }

        #endregion // Internal Methods
    }
}
