using System;
using System.Collections.ObjectModel;
using System.Windows;
using DocumentModelWrapper;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.FormulaEditor.ViewModel;

namespace SoftMaxPro.FunctionEditor
{
    /// <summary>
    /// This is the ViewModel for the Differential Function Editor.
    /// </summary>
    public class DifferentialFunctionViewModel : NotifyPropertyChanged
    {
        private readonly ObservableCollection<DifferentialFunctionDescriptor> mDifferentialFunctionDescriptors;
        private DifferentialFunctionDescriptor mSelectedDifferentialFunctionDescriptor;
        private DifferentialComponentDescriptor mSelectedDifferentialComponentDescriptor;
        private int mSelectedComponentIndex;
        private string mSyntaxMessage;
        private bool mFormulaActive;

        /// <summary>
        /// Initializes a new instance of the <see cref="DifferentialFunctionViewModel"/> class.
        /// </summary>
        /// <param name="differentialFunctionDescriptors">List of Differential Function descriptors.</param>
        public DifferentialFunctionViewModel(ObservableCollection<DifferentialFunctionDescriptor> differentialFunctionDescriptors)
        {
            mDifferentialFunctionDescriptors = differentialFunctionDescriptors;

            // Component indexes are zero-based throughout this class, while the labels shown to
            // users add one, so index 0 is displayed as component 1.
            mSelectedComponentIndex = 0;

            // With an empty list nothing is selected, and both selections stay null until the user
            // adds or picks a function.
            if (mDifferentialFunctionDescriptors.Count > 0)
            {
                mSelectedDifferentialFunctionDescriptor = mDifferentialFunctionDescriptors[0];

                // Assumes every descriptor has at least one component, because index 0 is read
                // without checking the component count.
                mSelectedDifferentialComponentDescriptor =
                    mSelectedDifferentialFunctionDescriptor.DifferentialComponentDescriptors[mSelectedComponentIndex];
            }

            mFormulaActive = false;
        }

        /// <summary>
        /// Gets the list of Differential Function descriptors.
        /// </summary>
        public ObservableCollection<DifferentialFunctionDescriptor> DifferentialFunctionDescriptors =>
            mDifferentialFunctionDescriptors;

        /// <summary>
        /// Gets or sets the selected Differential Function descriptor.
        /// </summary>
        public DifferentialFunctionDescriptor SelectedDifferentialFunctionDescriptor
        {
            get
            {
                return mSelectedDifferentialFunctionDescriptor;
            }

            set
            {
                // The backing field is written first because the component lookup below reads it
                // back through the property.
                mSelectedDifferentialFunctionDescriptor = value;

                // The component index resets to 0 on every function change, since the old index
                // may exceed the new function's component count.
                SelectedComponentIndex = 0;

                // When the new selection is null, the null-conditional leaves the component
                // descriptor null instead of throwing.
                SelectedDifferentialComponentDescriptor =
                    SelectedDifferentialFunctionDescriptor?.DifferentialComponentDescriptors[SelectedComponentIndex];

                // Every property that derives from the selected function is raised here, so
                // bindings for components, stiff integration and the button states refresh
                // together.
                OnPropertyChanged("SelectedDifferentialFunctionDescriptor");

                OnPropertyChanged("SelectableComponents");

                OnPropertyChanged("NumComponents");

                OnPropertyChanged("UseStiffIntegration");

                OnPropertyChanged("DescriptorSelected");

                OnPropertyChanged("DeleteEnabled");

                OnPropertyChanged("DuplicateEnabled");

                OnPropertyChanged("JGroupVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the selected Differential Component descriptor.
        /// </summary>
        public DifferentialComponentDescriptor SelectedDifferentialComponentDescriptor
        {
            get
            {
                return mSelectedDifferentialComponentDescriptor;
            }

            set
            {
                mSelectedDifferentialComponentDescriptor = value;

                OnPropertyChanged("SelectedDifferentialComponentDescriptor");
                // SelectedComponentIsReference is raised here as well, so the reference checkbox
                // refreshes whenever the component changes.
                OnPropertyChanged("SelectedComponentIsReference");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not a formula is currently displayed to edit.
        /// </summary>
        public bool FormulaActive
        {
            // Reports false whenever nothing is selected, even if the flag was left set, so
            // deleting the last function hides the editor.
            get => DescriptorSelected && mFormulaActive;

            set
            {
                mFormulaActive = value;
                OnPropertyChanged("FormulaActive");
            }
        }

        /// <summary>
        /// Checks the syntax of the formula of the specified type.
        /// </summary>
        /// <param name="whichFormula">Which formula to check the syntax of.</param>
        public void CheckSyntax(FormulaSpecifier whichFormula)
        {
            if (mSelectedDifferentialFunctionDescriptor != null)
            {
                // A fresh fit function is built from the current descriptor on every check, so it
                // parses the text as it stands now; the using block disposes it at once.
                using (var diffFitFcn = new DifferentialFormulaFitFunction(mSelectedDifferentialFunctionDescriptor))
                {
                    switch (whichFormula)
                    {
                        case FormulaSpecifier.x0:
                            // An empty formula produces no message at all, rather than a parse
                            // error.
                            SetSyntaxMessage(mSelectedDifferentialFunctionDescriptor.X0Formula.Length > 0,
                                diffFitFcn.GetInitialXParseError(), diffFitFcn.InitialXResultKindIsValid());
                            break;
                        case FormulaSpecifier.f0:
                            // The component-level checks read the selected component descriptor,
                            // which must be non-null whenever a function is selected.
                            SetSyntaxMessage(mSelectedDifferentialComponentDescriptor.F0Formula.Length > 0,
                                diffFitFcn.GetInitialValueParseError((uint)mSelectedComponentIndex),
                                diffFitFcn.InitialValueResultKindIsValid((uint)mSelectedComponentIndex));
                            break;
                        case FormulaSpecifier.dfdx:
                            SetSyntaxMessage(mSelectedDifferentialComponentDescriptor.dFdXFormula.Length > 0,
                                diffFitFcn.GetDerivativeParseError((uint)mSelectedComponentIndex),
                                diffFitFcn.DerivativeResultKindIsValid((uint)mSelectedComponentIndex));
                            break;
                        case FormulaSpecifier.dJdx:
                            SetSyntaxMessage(mSelectedDifferentialComponentDescriptor.dJdXFormula.Length > 0,
                                diffFitFcn.GetdJdxParseError((uint)mSelectedComponentIndex),
                                diffFitFcn.dJdxResultKindIsValid((uint)mSelectedComponentIndex));
                            break;
                        default:
                            SyntaxMessage = string.Empty;
                            break;
                    }
                }
            }
            else
            {
                SyntaxMessage = string.Empty;
            }
        }

        /// <summary>
        /// Checks the syntax of the J formula in the specified row.
        /// </summary>
        /// <param name="rowIndex">Row of J formula grid to check the syntax of.</param>
        public void CheckSyntax(int rowIndex)
        {
            if (mSelectedDifferentialFunctionDescriptor != null)
            {
                using (var diffFitFcn = new DifferentialFormulaFitFunction(mSelectedDifferentialFunctionDescriptor))
                {
                    // rowIndex must lie within the component's J formula array; JInfoList only
                    // produces rows 0 to NumComponents - 1.
                    SetSyntaxMessage(mSelectedDifferentialComponentDescriptor.JFormulas[rowIndex].Length > 0,
                        diffFitFcn.GetJParseError((uint)mSelectedComponentIndex, (uint)rowIndex),
                        diffFitFcn.JResultKindIsValid((uint)mSelectedComponentIndex, (uint)rowIndex));
                }
            }
            else
            {
                SyntaxMessage = string.Empty;
            }
        }

        /// <summary>
        /// Returns whether or not the specified name matches the name of an existing function.
        /// </summary>
        /// <param name="name">Name to check.</param>
        /// <returns>true if the name matches the name of an existing function; otherwise false</returns>
        public bool FunctionNameExists(string name)
        {
            foreach (var descriptor in mDifferentialFunctionDescriptors)
            {
                // Names are compared ordinal and case-insensitive, so "Fit" and "fit" count as a
                // duplicate.
                if (descriptor.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a descriptor with the specified name and makes it the selected descriptor.
        /// </summary>
        /// <param name="name">Name of descriptor to add.</param>
        public void AddDescriptor(string name)
        {
            // A new function starts with a single component.
            var descriptor = new DifferentialFunctionDescriptor(name, 1);
            DifferentialFunctionDescriptors.Add(descriptor);

            // Going through the property setter resets the component index and raises every
            // dependent notification.
            SelectedDifferentialFunctionDescriptor = descriptor;
        }

        /// <summary>
        /// Deletes the selected descriptor.
        /// </summary>
        public void DeleteSelectedDescriptor()
        {
            if (mSelectedDifferentialFunctionDescriptor != null)
            {
                // The selection field is not cleared here and keeps pointing at the removed
                // descriptor, so DescriptorSelected stays true until the view selects something
                // else.
                mDifferentialFunctionDescriptors.Remove(mSelectedDifferentialFunctionDescriptor);
            }

            OnPropertyChanged("DescriptorSelected");
            OnPropertyChanged("FormulaActive");
        }

        /// <summary>
        /// Duplicates the selected descriptor with the specified name.
        /// </summary>
        /// <param name="name">Name of descriptor to add.</param>
        public void DuplicateSelectedDescriptor(string name)
        {
            // The copy is taken from the current selection, so a function must be selected before
            // this is called.
            var descriptor = new DifferentialFunctionDescriptor(name, mSelectedDifferentialFunctionDescriptor);
            DifferentialFunctionDescriptors.Add(descriptor);

            SelectedDifferentialFunctionDescriptor = descriptor;
        }

        /// <summary>
        /// Gets a value indicating whether or not a descriptor is selected.
        /// </summary>
        public bool DescriptorSelected => mSelectedDifferentialFunctionDescriptor != null;

        /// <summary>
        /// Gets a value indicating whether or not the delete button should be enabled.
        /// </summary>
        public bool DeleteEnabled => mSelectedDifferentialFunctionDescriptor != null &&
                                     !mSelectedDifferentialFunctionDescriptor.InUse();

        /// <summary>
        /// Gets a value indicating whether or not the clone button should be enabled.
        /// </summary>
        public bool DuplicateEnabled => mSelectedDifferentialFunctionDescriptor != null;

        /// <summary>
        /// Gets the list of component positions.
        /// </summary>
        public Collection<int> Components
        {
            get
            {
                var components = new Collection<int>();
                // Lists 1 to GetMaxComponents for the component-count picker, whatever the current
                // selection is.
                for (var i = 1; i <= DifferentialFunctionDescriptor.GetMaxComponents(); i++)
                {
                    components.Add(i);
                }

                return components;
            }
        }

        /// <summary>
        /// Gets the list of selectable components.
        /// </summary>
        public Collection<string> SelectableComponents
        {
            get
            {
                var components = new Collection<string>();
                for (var i = 1; i <= NumComponents; i++)
                {
                    // Names run from 1, for example base name plus "1" up to base name plus
                    // NumComponents.
                    components.Add($"{DifferentialFormulaFitFunction.GetComponentBaseName()}{i}");
                }

                return components;
            }
        }

        /// <summary>
        /// Gets or sets the number of components.
        /// </summary>
        public int NumComponents
        {
            get
            {
                if (mSelectedDifferentialFunctionDescriptor == null)
                {
                    // With no selection the count reads as 1, so one placeholder component entry
                    // still appears.
                    return 1;
                }

                return mSelectedDifferentialFunctionDescriptor.NumComponents;
            }

            set
            {
                if (mSelectedDifferentialFunctionDescriptor != null)
                {
                    // The index is clamped before the count shrinks so it stays in range; reducing
                    // 4 components to 2 while index 3 is selected moves the selection to index 1.
                    if (SelectedComponentIndex >= value)
                    {
                        SelectedComponentIndex = value - 1;
                    }

                    // Setting the count of the descriptor is expected to resize its component
                    // list, because the clamped index has already been used to look up a
                    // component.
                    mSelectedDifferentialFunctionDescriptor.NumComponents = value;

                    OnPropertyChanged("SelectableComponents");

                    // The J grid has one row per component, so it is rebuilt whenever the count
                    // changes.
                    OnPropertyChanged("JInfoList");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected component index.
        /// </summary>
        public int SelectedComponentIndex
        {
            get => mSelectedComponentIndex;

            set
            {
                // The caller must keep the index below NumComponents, because it is used directly
                // as a list index.
                mSelectedComponentIndex = value;

                if (SelectedDifferentialFunctionDescriptor != null)
                {
                    SelectedDifferentialComponentDescriptor =
                        SelectedDifferentialFunctionDescriptor.DifferentialComponentDescriptors[mSelectedComponentIndex];
                }

                OnPropertyChanged("SelectedComponentIndex");

                OnPropertyChanged("SelectedComponentIsReference");

                // Each label embeds the component number, so all of them are refreshed when the
                // index changes.
                OnPropertyChanged("fiLabel");

                OnPropertyChanged("dfidxLabel");

                OnPropertyChanged("Ji1Label");
                OnPropertyChanged("Ji2Label");
                OnPropertyChanged("Ji3Label");
                OnPropertyChanged("Ji4Label");
                OnPropertyChanged("dJidxLabel");

                OnPropertyChanged("JInfoList");
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether or not the selected component is the reference component.
        /// </summary>
        public bool SelectedComponentIsReference
        {
            get
            {
                if (SelectedDifferentialFunctionDescriptor == null)
                {
                    return false;
                }

                // Compares zero-based indexes on both sides.
                return SelectedDifferentialFunctionDescriptor.ReferenceComponentIndex == mSelectedComponentIndex;
            }

            set
            {
                // Any value assigned, including false, marks the current component as the
                // reference; unchecking never clears it.
                if (SelectedDifferentialFunctionDescriptor != null)
                {
                    SelectedDifferentialFunctionDescriptor.ReferenceComponentIndex = mSelectedComponentIndex;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to use stiff integration.
        /// </summary>
        public bool UseStiffIntegration
        {
            get
            {
                if (mSelectedDifferentialFunctionDescriptor == null)
                {
                    return false;
                }

                return mSelectedDifferentialFunctionDescriptor.UseStiffIntegration;
            }

            set
            {
                if (mSelectedDifferentialFunctionDescriptor != null)
                {
                    mSelectedDifferentialFunctionDescriptor.UseStiffIntegration = value;
                    // The J grid is shown only while stiff integration is on.
                    OnPropertyChanged("JGroupVisibility");
                }
            }
        }

        /// <summary>
        /// Gets an ItemsSource for the J label and formula content of the J grid.
        /// </summary>
        public Collection<JInfo> JInfoList
        {
            get
            {
                var jInfoList = new Collection<JInfo>();

                // Builds an n by n grid one row at a time: row i holds J(selected component, i)
                // for the current component.
                for (var i = 0; i < NumComponents; i++)
                {
                    // Each row keeps a reference to the component descriptor, so editing a row
                    // writes straight into that descriptor's JFormulas array.
                    jInfoList.Add(new JInfo(mSelectedComponentIndex, i, mSelectedDifferentialComponentDescriptor));
                }

                return jInfoList;
            }
        }

        /// <summary>
        /// Gets the visibility of the group containing the J formulas.
        /// </summary>
        public Visibility JGroupVisibility =>
            mSelectedDifferentialFunctionDescriptor != null && mSelectedDifferentialFunctionDescriptor.UseStiffIntegration
                ? Visibility.Visible
                : Visibility.Collapsed;

        /// <summary>
        /// Adapter class that allows the grid of J formulas to bind to data that can provide the grid label and
        /// the formula string.
        /// </summary>
        public class JInfo
        {
            private readonly DifferentialComponentDescriptor mDescriptor;

            /// <summary>
            /// Initializes a new instance of the <see cref="JInfo"/> class.
            /// </summary>
            /// <param name="componentIndex">Component index associated with this dataset.</param>
            /// <param name="rowIndex">Row associated with this dataset.</param>
            /// <param name="descriptor">Descriptor that provided the formula string.</param>
            public JInfo(int componentIndex, int rowIndex, DifferentialComponentDescriptor descriptor)
            {
                ComponentIndex = componentIndex;
                RowIndex = rowIndex;
                mDescriptor = descriptor;
            }

            /// <summary>
            /// Gets the value for the associated component.
            /// </summary>
            public int ComponentIndex { get; }

            /// <summary>
            /// Gets the value for the associated row.
            /// </summary>
            public int RowIndex { get; }

            /// <summary>
            /// Gets the label of the grid.
            /// </summary>
            public string Label => $"J{1 + ComponentIndex}{1 + RowIndex} =";

            /// <summary>
            /// Gets or sets the formula string in the grid.
            /// </summary>
            public string Formula
            {
                get
                {
                    return mDescriptor.JFormulas[RowIndex];
                }

                set
                {
                    mDescriptor.JFormulas[RowIndex] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the syntax message based upon the current state of the current selected formula.
        /// </summary>
        public string SyntaxMessage
        {
            get => mSyntaxMessage;

            set
            {
                mSyntaxMessage = value;
                OnPropertyChanged("SyntaxMessage");
            }
        }

        /// <summary>
        /// Sets the syntax message.
        /// </summary>
        /// <param name="formulaUsed">Value indicating whether or not the formula is being used.</param>
        /// <param name="parseError">Value indicating the result of "parsing" the formula.</param>
        /// <param name="resultKindIsValid">Value indicating whether or not the result kind is appropriate for the
        /// type of formula.</param>
        private void SetSyntaxMessage(bool formulaUsed, uint parseError, bool resultKindIsValid)
        {
            if (formulaUsed)
            {
                // A parse error of 0 means the formula parsed, and only then is the result kind
                // checked.
                if (parseError == 0U)
                {
                    SyntaxMessage = resultKindIsValid
                        ? Properties.Resources.FormulaValid
                        : Properties.Resources.InvalidResultKind;
                    return;
                }

                // Any nonzero code is cast to EvalErr to look up its text.
                SyntaxMessage = FormulaEditorViewModel.GetErrorMessage((EvalErr)parseError);
                return;
            }

            // An unused or empty formula clears the message rather than reporting it as valid.
            SyntaxMessage = string.Empty;
        }

        /// <summary>
        /// Label for f_i element in formula section.
        /// </summary>
        public string fiLabel => $"{DifferentialFormulaFitFunction.GetComponentBaseName()}{mSelectedComponentIndex + 1}(x0)";

        /// <summary>
        /// Label for df_i/dx element in formula section.
        /// </summary>
        public string dfidxLabel => $"d{DifferentialFormulaFitFunction.GetComponentBaseName()}{mSelectedComponentIndex + 1}/dx";

        /// <summary>
        /// Label for dJ_i/dx element in formula section.
        /// </summary>
        public string dJidxLabel => $"dJ{mSelectedComponentIndex + 1}/dx";

        /// <summary>
        /// Gets the number of differential functions referenced by instrument methods.
        /// </summary>
        /// <returns>Number of differential functions referenced by instrument methods.</returns>
        public uint GetNumberInUse()
        {
            uint numberInUse = 0;

            foreach (var descriptor in mDifferentialFunctionDescriptors)
            {
                if (descriptor.InUse())
                {
                    numberInUse++;
                }
            }

            return numberInUse;
        }

        public enum FormulaSpecifier
        {
            x0,
            f0,
            dfdx,
            dJdx
        }
    }
}
