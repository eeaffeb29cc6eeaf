using System;
using System.Collections.ObjectModel;
using System.Windows;
using DocumentModelWrapper;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using SoftMaxPro.FormulaEditor.ViewModel;

namespace SoftMaxPro.FunctionEditor
{
    /// <summary>
    /// This is the ViewModel for the Explicit Function Editor.
    /// </summary>
    public class ExplicitFunctionEditorViewModel : NotifyPropertyChanged
    {
        private readonly ObservableCollection<ExplicitFunctionDescriptor> mExplicitFunctionDescriptors;
        private ExplicitFunctionDescriptor mSelectedExplicitFunctionDescriptor;
        /// <summary>
        /// This field is static, so the checkbox state is shared by every instance of this view
        /// model and survives after an editor is closed.
        /// </summary>
        private static bool sSpecifyDerivatives;
        private string mSyntaxMessage;
        private bool mFormulaActive;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExplicitFunctionEditorViewModel"/> class.
        /// </summary>
        /// <param name="explicitFunctionDescriptors">List of Explicit Function descriptors.</param>
        public ExplicitFunctionEditorViewModel(ObservableCollection<ExplicitFunctionDescriptor> explicitFunctionDescriptors)
        {
            mExplicitFunctionDescriptors = explicitFunctionDescriptors;

            // With an empty list the selection stays null until a function is added.
            if (mExplicitFunctionDescriptors.Count > 0)
            {
                mSelectedExplicitFunctionDescriptor = mExplicitFunctionDescriptors[0];
            }

            mFormulaActive = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to specify the analytical derivatives in the fit function.
        /// </summary>
        public bool SpecifyDerivatives
        {
            get => sSpecifyDerivatives;

            set
            {
                sSpecifyDerivatives = value;
                // Only the visibility is raised here; SpecifyDerivatives itself sends no
                // notification of its own.
                OnPropertyChanged("DerivativesGroupVisibility");
            }
        }

        /// <summary>
        /// Gets the visibility of the group containing the derivative formulas.
        /// </summary>
        public Visibility DerivativesGroupVisibility => sSpecifyDerivatives ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Gets the list of Explicit Function descriptors.
        /// </summary>
        public ObservableCollection<ExplicitFunctionDescriptor> ExplicitFunctionDescriptors =>
            mExplicitFunctionDescriptors;

        /// <summary>
        /// Gets or sets the selected Explicit Function descriptor.
        /// </summary>
        public ExplicitFunctionDescriptor SelectedExplicitFunctionDescriptor
        {
            get
            {
                return mSelectedExplicitFunctionDescriptor;
            }

            set
            {
                mSelectedExplicitFunctionDescriptor = value;

                OnPropertyChanged("SelectedExplicitFunctionDescriptor");

                OnPropertyChanged("DescriptorSelected");

                OnPropertyChanged("DeleteEnabled");

                OnPropertyChanged("DuplicateEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not a formula is currently displayed to edit.
        /// </summary>
        public bool FormulaActive
        {
            // Reports false whenever nothing is selected, even if the flag was left set.
            get => DescriptorSelected && mFormulaActive;

            set
            {
                mFormulaActive = value;
                OnPropertyChanged("FormulaActive");
            }
        }

        /// <summary>
        /// Gets or sets the syntax message based upon the current state of the selected formula.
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
                // Zero means the formula parsed; only then is the result kind checked.
                if (parseError == 0U)
                {
                    SyntaxMessage = resultKindIsValid
                        ? Properties.Resources.FormulaValid
                        : Properties.Resources.InvalidResultKind;
                    return;
                }

                SyntaxMessage = FormulaEditorViewModel.GetErrorMessage((EvalErr)parseError);
                return;
            }

            // An unused formula shows no message.
            SyntaxMessage = string.Empty;
        }

        /// <summary>
        /// Checks the syntax of the formula of the specified type.
        /// </summary>
        /// <param name="whichFormula">Which formula to check the syntax of.</param>
        public void CheckSyntax(FormulaSpecifier whichFormula)
        {
            if (mSelectedExplicitFunctionDescriptor != null)
            {
                // The fit function is rebuilt from the current descriptor on every check and then
                // disposed.
                using (var fitFcn = new FormulaFitFunction(mSelectedExplicitFunctionDescriptor))
                {
                    switch (whichFormula)
                    {
                        case FormulaSpecifier.f:
                            SetSyntaxMessage(mSelectedExplicitFunctionDescriptor.Formula.Length > 0, fitFcn.GetParseError(),
                                fitFcn.ResultKindIsValid());
                            break;
                        // Parameter positions run 0 to 4 in the order A, B, C, D, G, and
                        // FunctionDerivativeFormulas must hold at least five entries.
                        case FormulaSpecifier.dfdA:
                            // A derivative is checked only when the main formula references that
                            // parameter and the derivative text is non-empty; otherwise the
                            // message is cleared.
                            SetSyntaxMessage(fitFcn.ReferencesParameter(0) &&
                                             mSelectedExplicitFunctionDescriptor.FunctionDerivativeFormulas[0].Length > 0,
                                fitFcn.GetDerivativeParseError(0),
                                fitFcn.DerivativeResultKindIsValid(0));
                            break;
                        case FormulaSpecifier.dfdB:
                            SetSyntaxMessage(fitFcn.ReferencesParameter(1) &&
                                             mSelectedExplicitFunctionDescriptor.FunctionDerivativeFormulas[1].Length > 0,
                                fitFcn.GetDerivativeParseError(1),
                                fitFcn.DerivativeResultKindIsValid(1));
                            break;
                        case FormulaSpecifier.dfdC:
                            SetSyntaxMessage(fitFcn.ReferencesParameter(2) &&
                                             mSelectedExplicitFunctionDescriptor.FunctionDerivativeFormulas[2].Length > 0,
                                fitFcn.GetDerivativeParseError(2),
                                fitFcn.DerivativeResultKindIsValid(2));
                            break;
                        case FormulaSpecifier.dfdD:
                            SetSyntaxMessage(fitFcn.ReferencesParameter(3) &&
                                             mSelectedExplicitFunctionDescriptor.FunctionDerivativeFormulas[3].Length > 0,
                                fitFcn.GetDerivativeParseError(3),
                                fitFcn.DerivativeResultKindIsValid(3));
                            break;
                        case FormulaSpecifier.dfdG:
                            SetSyntaxMessage(fitFcn.ReferencesParameter(4) &&
                                             mSelectedExplicitFunctionDescriptor.FunctionDerivativeFormulas[4].Length > 0,
                                fitFcn.GetDerivativeParseError(4),
                                fitFcn.DerivativeResultKindIsValid(4));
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
        /// Returns whether or not the specified name matches the name of an existing function.
        /// </summary>
        /// <param name="name">Name to check.</param>
        /// <returns>true if the name matches the name of an existing function; otherwise false</returns>
        public bool FunctionNameExists(string name)
        {
            foreach (var descriptor in mExplicitFunctionDescriptors)
            {
                // Case-insensitive ordinal comparison, so names differing only by case count as
                // duplicates.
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
            var descriptor = new ExplicitFunctionDescriptor(name);
            ExplicitFunctionDescriptors.Add(descriptor);

            // The setter raises the button-state notifications for the new selection.
            SelectedExplicitFunctionDescriptor = descriptor;
        }

        /// <summary>
        /// Deletes the selected descriptor.
        /// </summary>
        public void DeleteSelectedDescriptor()
        {
            if (mSelectedExplicitFunctionDescriptor != null)
            {
                // The selection field is not cleared, so DescriptorSelected stays true until the
                // view changes the selection.
                mExplicitFunctionDescriptors.Remove(mSelectedExplicitFunctionDescriptor);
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
            // A function must be selected first, because its descriptor is the source of the copy.
            var descriptor = new ExplicitFunctionDescriptor(name, mSelectedExplicitFunctionDescriptor);
            ExplicitFunctionDescriptors.Add(descriptor);

            SelectedExplicitFunctionDescriptor = descriptor;
        }

        /// <summary>
        /// Gets a value indicating whether or not a descriptor is selected.
        /// </summary>
        public bool DescriptorSelected => mSelectedExplicitFunctionDescriptor != null;

        /// <summary>
        /// Gets a value indicating whether or not the delete button should be enabled.
        /// </summary>
        public bool DeleteEnabled => mSelectedExplicitFunctionDescriptor != null
                                     && !mSelectedExplicitFunctionDescriptor.InUse();

        /// <summary>
        /// Gets a value indicating whether or not the clone button should be enabled.
        /// </summary>
        public bool DuplicateEnabled => mSelectedExplicitFunctionDescriptor != null;

        /// <summary>
        /// Gets the number of explicit functions referenced by instrument methods.
        /// </summary>
        /// <returns>Number of explicit functions referenced by instrument methods.</returns>
        public uint GetNumberInUse()
        {
            uint numberInUse = 0;

            foreach (var descriptor in mExplicitFunctionDescriptors)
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
            f,
            dfdA,
            dfdB,
            dfdC,
            dfdD,
            dfdG
        }
    }
}
