/*
 * Provides the formula services of a native subsection for group sections built from samples. Each
 * member casts the wrapped model object to a subsection pointer and hands the call to
 * SubsectionFormulas, which converts native results into managed collections, errors, tokens and
 * formula wrappers, or to Module1, which alters the native formulas. The cached static operator
 * list is the only state held. All formula additions, lookups, updates, evaluations and deletions
 * target the same subsection, so a name used in one member refers to the same formula in the
 * others.
 */
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    /// <summary>
    /// The formula members of IReferable, over the same native subsection as the formula checks.
    /// </summary>
    public partial class FormulaGroupSectionFromSamplesBase
    {
        /// <summary>
        /// The operator name is resolved in the subsection, and SubsectionFormulas returns a
        /// managed collection for it.
        /// </summary>
        public virtual unsafe Collection<OperatorInfo> GetOperatorInfo(string operatorName)
        {
            return SubsectionFormulas.GetOperatorInfo((SampleModel.CSubsection*)this.mModelObject, operatorName);
        }

        /// <summary>
        /// The operator getters differ only in the OperatorList value passed, which chooses the
        /// formula, reference or static list.
        /// </summary>
        public virtual unsafe Collection<SMPOperator> GetFormulaOperators()
        {
            return SubsectionFormulas.GetOperators((SampleModel.CSubsection*)this.mModelObject, SampleModel.OperatorList.Formula);
        }

        public virtual unsafe Collection<SMPOperator> GetReferenceOperators()
        {
            return SubsectionFormulas.GetOperators((SampleModel.CSubsection*)this.mModelObject, SampleModel.OperatorList.Reference);
        }

        /// <summary>
        /// The static operators are the same for every section, so they are read once and kept.
        /// </summary>
        public virtual unsafe Collection<SMPOperator> GetStaticOperators()
        {
            // When the field is already set, this check bypasses the native read, so the
            // collection from the first read is handed out again.
            if (sStaticOperators == null)
            {
                sStaticOperators = SubsectionFormulas.GetOperators((SampleModel.CSubsection*)this.mModelObject, SampleModel.OperatorList.Static);
            }
            return sStaticOperators;
        }

        public virtual unsafe Collection<string> GetQualifiedPlotNames()
        {
            return SubsectionFormulas.GetQualifiedPlotNames((SampleModel.CSubsection*)this.mModelObject);
        }

        /// <summary>
        /// The token found before inPosition is returned, and its type is delivered through
        /// outType.
        /// </summary>
        public virtual unsafe string GetTokenBeforePosition(uint inPosition, ref short outType)
        {
            return SubsectionFormulas.GetTokenBeforePosition((SampleModel.CSubsection*)this.mModelObject, inPosition, ref outType);
        }

        /// <summary>
        /// GetModelObject is called on the argument, so a null formula raises an exception before
        /// reaching native code.
        /// </summary>
        public virtual unsafe void UpdateFormula(NamedFormula formula)
        {
            Module1.UpdateSubsectionFormula((SampleModel.CSubsection*)this.mModelObject, formula.GetModelObject());
        }

        /// <summary>
        /// The bool return is marshalled as a single byte. There are three UpdateFormula overloads:
        /// by formula wrapper, by name plus text, and by text alone.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool UpdateFormula(string name, string formula)
        {
            return Module1.UpdateSubsectionNamedFormula((SampleModel.CSubsection*)this.mModelObject, name, formula);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool UpdateFormula(string inFormula)
        {
            return Module1.UpdateSubsectionFormulaText((SampleModel.CSubsection*)this.mModelObject, inFormula);
        }

        /// <summary>
        /// The native int is returned as is, and consolidate is marshalled as a one-byte bool.
        /// </summary>
        public virtual unsafe int UpdateAndEvaluateFormula(string inFormula, [MarshalAs(UnmanagedType.U1)] bool consolidate)
        {
            return Module1.UpdateAndEvaluateSubsectionFormula((SampleModel.CSubsection*)this.mModelObject, inFormula, consolidate);
        }

        /// <summary>
        /// The evaluated text is returned, and the parser and thread error codes are set through
        /// the two ref arguments for the caller to read afterwards.
        /// </summary>
        public virtual unsafe string EvaluateFormula(NumberFormatBase numberFormat, ref uint outParserError, ref uint outThreadError)
        {
            return SubsectionFormulas.EvaluateFormula((SampleModel.CSubsection*)this.mModelObject, numberFormat, ref outParserError, ref outThreadError);
        }

        public virtual unsafe string GetReferenceServerScope(string prefix)
        {
            return Module1.GetSubsectionReferenceServerScope((SampleModel.CSubsection*)this.mModelObject, prefix);
        }

        /// <summary>
        /// The index chooses one entry of the subsection's errors, which SubsectionFormulas returns
        /// as an ErrorInfo.
        /// </summary>
        public virtual unsafe ErrorInfo GetError(int index)
        {
            return SubsectionFormulas.GetError((SampleModel.CSubsection*)this.mModelObject, index);
        }

        /// <summary>
        /// The indexed token's text is returned, and its start, end and type are written to the ref
        /// arguments.
        /// </summary>
        public virtual unsafe string GetToken(int index, ref int start, ref int end, ref int type)
        {
            return SubsectionFormulas.GetToken((SampleModel.CSubsection*)this.mModelObject, index, ref start, ref end, ref type);
        }

        /// <summary>
        /// This shares the native add with AddFormula but passes true as its final flag, and the
        /// result is wrapped by SubsectionFormulas.WrapFormula.
        /// </summary>
        public virtual unsafe NamedFormula AddFormulaAndEvaluate(string name, string formula)
        {
            return SubsectionFormulas.WrapFormula(Module1.AddSubsectionFormula((SampleModel.CSubsection*)this.mModelObject, name, formula, true));
        }

        public virtual unsafe string GetNextFormulaName()
        {
            return Module1.GetSubsectionNextFormulaName((SampleModel.CSubsection*)this.mModelObject);
        }

        public virtual unsafe void DeleteFormula(string name)
        {
            Module1.DeleteSubsectionFormula((SampleModel.CSubsection*)this.mModelObject, name);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool FindFormula(string name)
        {
            // The result is true exactly when the native lookup returns non-null. FindNamedFormula
            // performs the same lookup and returns the wrapper instead.
            return Module1.FindSubsectionFormula((SampleModel.CSubsection*)this.mModelObject, name) != null;
        }

        /// <summary>
        /// This matches AddFormulaAndEvaluate except that the final flag is false.
        /// </summary>
        public virtual unsafe NamedFormula AddFormula(string name, string formula)
        {
            return SubsectionFormulas.WrapFormula(Module1.AddSubsectionFormula((SampleModel.CSubsection*)this.mModelObject, name, formula, false));
        }

        public virtual unsafe NamedFormula FindNamedFormula(string name)
        {
            return SubsectionFormulas.WrapFormula(Module1.FindSubsectionFormula((SampleModel.CSubsection*)this.mModelObject, name));
        }
    }
}
