/*
 * Static helpers that turn native queries on a subsection pointer into managed values: each
 * forwards to Module1 functions and keeps no state of its own. List-shaped data is read by asking
 * for a count and then fetching each item by index from 0 up to count − 1, so the native list must
 * not change between those calls. Ref parameters are pinned with fixed so native calls can write
 * through pointers into the caller's variables. The subsection pointer must stay valid for the
 * length of each call.
 */
using System.Collections.ObjectModel;
using DocumentModelInterface;

namespace DocumentModelWrapper
{
    /// <summary>
    /// The formula members of IReferable, shared by every section kind: each section passes its
    /// native object viewed as a subsection, as its own formula checks do.
    /// </summary>
    internal static class SubsectionFormulas
    {
        internal static unsafe Collection<OperatorInfo> GetOperatorInfo(SampleModel.CSubsection* subsection, string operatorName)
        {
            // One entry per overload of the operator; at most four parameter types are kept.
            Collection<OperatorInfo> result = new Collection<OperatorInfo>();
            // Zero overloads gives an empty collection, not null.
            uint numOverloads = Module1.GetSubsectionOperatorOverloadCount(subsection, operatorName);
            for (uint i = 0; i < numOverloads; i++)
            {
                OperatorInfo info = new OperatorInfo();
                // The parameter count and the four type slots are read by separate calls, indexed
                // by overload i and by slot 0 to 3.
                info.numParams = Module1.GetSubsectionOperatorParameterCount(subsection, operatorName, i);
                info.paramType1 = Module1.GetSubsectionOperatorParameterType(subsection, operatorName, i, 0);
                info.paramType2 = Module1.GetSubsectionOperatorParameterType(subsection, operatorName, i, 1);
                info.paramType3 = Module1.GetSubsectionOperatorParameterType(subsection, operatorName, i, 2);
                info.paramType4 = Module1.GetSubsectionOperatorParameterType(subsection, operatorName, i, 3);
                result.Add(info);
            }
            return result;
        }

        internal static unsafe Collection<SMPOperator> GetOperators(SampleModel.CSubsection* subsection, SampleModel.OperatorList list)
        {
            Collection<SMPOperator> result = new Collection<SMPOperator>();
            uint numOperators = Module1.GetSubsectionOperatorCount(subsection, list);
            for (uint i = 0; i < numOperators; i++)
            {
                // The native operator type is cast straight to OperatorType, so the two
                // enumerations must keep matching numeric values.
                result.Add(new SMPOperator(
                    Module1.GetSubsectionOperatorName(subsection, list, i),
                    (OperatorType)Module1.GetSubsectionOperatorType(subsection, list, i),
                    Module1.IsSubsectionOperatorVisible(subsection, list, i)));
            }
            return result;
        }

        internal static unsafe Collection<string> GetQualifiedPlotNames(SampleModel.CSubsection* subsection)
        {
            Collection<string> result = new Collection<string>();
            // Names are added in index order, so entry k of the result is plot k.
            uint numPlots = Module1.GetSubsectionPlotCount(subsection);
            for (uint i = 0; i < numPlots; i++)
            {
                result.Add(Module1.GetSubsectionQualifiedPlotName(subsection, i));
            }
            return result;
        }

        internal static unsafe string GetTokenBeforePosition(SampleModel.CSubsection* subsection, uint inPosition, ref short outType)
        {
            // Pinning outType lets the native call write the token type into the caller's
            // variable; the pointer is valid only inside this block, so native code must not keep
            // it.
            fixed (short* type = &outType)
            {
                return Module1.GetSubsectionTokenBefore(subsection, inPosition, type);
            }
        }

        internal static unsafe string EvaluateFormula(SampleModel.CSubsection* subsection, NumberFormatBase numberFormat, ref uint outParserError, ref uint outThreadError)
        {
            // The managed format is copied into a native one for the evaluation.
            SampleModel.NumberFormat format;
            // The four managed fields fill a native struct that lives on this stack frame; only
            // its address is passed to the evaluation.
            Module1.SetNumberFormat(&format, numberFormat.mUseScientificNotation, numberFormat.mUseSignificantFigures, numberFormat.mNumDecimalPlaces, numberFormat.mNumSignificantFigures);
            // Both error codes are written by the native call into the caller's variables through
            // these pinned pointers.
            fixed (uint* parserError = &outParserError)
            fixed (uint* threadError = &outThreadError)
            {
                return Module1.EvaluateSubsectionFormula(subsection, &format, parserError, threadError);
            }
        }

        internal static unsafe ErrorInfo GetError(SampleModel.CSubsection* subsection, int index)
        {
            int start;
            int end;
            // start and end are filled by the native call through their addresses; the returned
            // int becomes the error code of the ErrorInfo.
            int error = Module1.GetSubsectionError(subsection, index, &start, &end);
            return new ErrorInfo(start, end, error);
        }

        internal static unsafe string GetToken(SampleModel.CSubsection* subsection, int index, ref int start, ref int end, ref int type)
        {
            // The three pinned ref values receive the token's start, end and type alongside the
            // returned text.
            fixed (int* tokenStart = &start)
            fixed (int* tokenEnd = &end)
            fixed (int* tokenType = &type)
            {
                return Module1.GetSubsectionToken(subsection, index, tokenStart, tokenEnd, tokenType);
            }
        }

        /// <summary>
        /// Wraps the native formula, or gives null when the native side returns none.
        /// </summary>
        internal static unsafe NamedFormula WrapFormula(SampleModel.CNamedFormula* formula)
        {
            return (formula != null) ? new NamedFormula(formula) : null;
        }
    }
}
