/*
 * Gives graph sections formula queries by viewing the wrapped native graph section as a subsection
 * and calling the subsection-level Module1 functions on it. The group and note section bases have
 * the same four methods and differ only in the native pointer type they cast from.
 */
using System.Collections.ObjectModel;
using DocumentModelInterface;
using std;

namespace DocumentModelWrapper
{
    public partial class FormulaGraphSectionBase : NamedGraphSectionBase, IReferable
    {
        private static Collection<SMPOperator> sStaticOperators;

        public unsafe FormulaGraphSectionBase(SampleModel.CGraphSection* inModelObject)
            : base(inModelObject)
        {
        }

        /// <summary>
        /// valueKind is cast to ValueKind with no check, so any int reaches Module1.HasValueKind.
        /// </summary>
        public virtual unsafe bool CheckFormulaResultKind(int valueKind)
        {
            return Module1.HasValueKind((SampleModel.CSubsection*)this.mModelObject, (ValueKind)valueKind);
        }

        public virtual unsafe int GetNumberOfErrors()
        {
            return Module1.GetSubsectionErrorCount((SampleModel.CSubsection*)this.mModelObject);
        }

        public virtual unsafe int GetNumTokens()
        {
            return Module1.GetSubsectionCount((SampleModel.CSubsection*)this.mModelObject);
        }

        /// <summary>
        /// Returns the result of Module1.IsSubsectionValid; nothing else is evaluated here.
        /// </summary>
        public virtual unsafe bool EvaluateFormulas()
        {
            return Module1.IsSubsectionValid((SampleModel.CSubsection*)this.mModelObject);
        }
    }
}
