/*
 * Combines editors for three function kinds, explicit, implicit and differential, into one model
 * built from a function container. The constructor gives each kind's descriptors to its own view
 * model, and CommitChanges writes the three collections back to a container. Name checks and
 * generated names look across all three kinds, so a name used by any kind counts as taken.
 * GetIndexOfDefaultKind picks the kind to show first.
 */
using System;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using DocumentModelWrapper;

namespace SoftMaxPro.FunctionEditor
{
    public class FunctionEditorViewModel
    {
        #region Private Data Members

        private ExplicitFunctionEditorViewModel mExplicitFunctionEditorViewModel;
        private ImplicitFunctionEditorViewModel mImplicitFunctionEditorViewModel;
        private DifferentialFunctionViewModel mDifferentialFunctionViewModel;

        #endregion // Private Data Members

        #region Public Data Members

        /// <summary>
        /// Delegate wrapping FunctionNameExists, set in the constructor, so a caller can check a
        /// name against all three kinds without reaching this object's private method.
        /// </summary>
        public IsNameAlreadyExist IsFunctionNameExistHandler;

        #endregion // Public Data Members

        #region Constructor

        public FunctionEditorViewModel(IFunctionDescriptorContainer functionContainer)
        {
            mExplicitFunctionEditorViewModel = new ExplicitFunctionEditorViewModel(functionContainer.GetExplicitFunctionDescriptors());
            mImplicitFunctionEditorViewModel = new ImplicitFunctionEditorViewModel(functionContainer.GetImplicitFunctionDescriptors());
            mDifferentialFunctionViewModel = new DifferentialFunctionViewModel(functionContainer.GetDifferentialFunctionDescriptors());
            IsFunctionNameExistHandler = new IsNameAlreadyExist(FunctionNameExists);
        }

        #endregion // Constructor

        #region Properties

        public ExplicitFunctionEditorViewModel ExplicitViewModel
        {
            get { return mExplicitFunctionEditorViewModel; }
        }
        public ImplicitFunctionEditorViewModel ImplicitViewModel
        {
            get { return mImplicitFunctionEditorViewModel; }
        }
        public DifferentialFunctionViewModel DifferentialViewModel
        {
            get { return mDifferentialFunctionViewModel; }
        }

        #endregion // Properties

        #region Public Methods

        /// <summary>
        /// The three collections, as the child models hold them when this is called, are what get
        /// stored in the given container.
        /// </summary>
        public void CommitChanges(IFunctionDescriptorContainer functionContainer)
        {
            // Move all the model information into the actual function descriptors.
            functionContainer.SetFunctionDescriptors(mExplicitFunctionEditorViewModel.ExplicitFunctionDescriptors,
                                                     mImplicitFunctionEditorViewModel.ImplicitFunctionDescriptors,
                                                     mDifferentialFunctionViewModel.DifferentialFunctionDescriptors);
        }

        #endregion // Public Methods

        #region Private Methods

        private bool FunctionNameExists(string functionName)
        {
            // Stops at the first kind that reports the name; the implicit kind matches ignoring
            // case.
            return (mExplicitFunctionEditorViewModel.FunctionNameExists(functionName) ||
                    mImplicitFunctionEditorViewModel.FunctionNameExists(functionName) ||
                    mDifferentialFunctionViewModel.FunctionNameExists(functionName));
        }

        public string GetNextFunctionName()
        {
            // Tries Function1, Function2 and so on, returning the first name no kind uses; with
            // Function1 and Function2 taken, it checks both and returns Function3.
            uint descriptorIndex = 1;

            while (descriptorIndex <= uint.MaxValue)
            {
                String proposedName = String.Format("Function{0}", descriptorIndex);


                if (!FunctionNameExists(proposedName))
                    return proposedName;

                descriptorIndex++;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns 0 for explicit, 1 for implicit or 2 for differential: the kind with the most
        /// descriptors in use, or, when neither explicit nor implicit has any in use, the kind with
        /// the most descriptors. Ties go to the earlier kind because each test is a strict
        /// greater-than.
        /// </summary>
        public int GetIndexOfDefaultKind()
        {
            int rv = 0;

            uint explicitCount = mExplicitFunctionEditorViewModel.GetNumberInUse();
            uint implicitCount = mImplicitFunctionEditorViewModel.GetNumberInUse();

            // explicitCount becomes the running maximum; with 2 explicit, 3 implicit and 3
            // differential in use, rv ends at 1 since 3 does not exceed 3.
            if (implicitCount > explicitCount)
            {
                explicitCount = implicitCount;
                rv = 1;
            }

            if (mDifferentialFunctionViewModel.GetNumberInUse() > explicitCount)
            {
                rv = 2;
            }

            // This test sees only the explicit and implicit in-use counts, as the differential
            // count is compared but never stored in explicitCount.
            if (explicitCount > 0)
                return rv;

            // There were no children being used
            // Which tab has the most?
            rv = 0;
            // Same comparison over total descriptor counts; with all three lists empty, rv stays
            // 0.
            int explicitChildren = mExplicitFunctionEditorViewModel.ExplicitFunctionDescriptors.Count;
            int implicitChildren = mImplicitFunctionEditorViewModel.ImplicitFunctionDescriptors.Count;

            if (implicitChildren > explicitChildren)
            {
                explicitChildren = implicitChildren;
                rv = 1;
            }

            if (mDifferentialFunctionViewModel.DifferentialFunctionDescriptors.Count > explicitChildren)
            {
                rv = 2;
            }

            return rv;
        }

        #endregion // Private Methods
    }
}
