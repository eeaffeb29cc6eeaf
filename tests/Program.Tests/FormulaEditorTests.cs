/*
 * Tests the formula editor's syntax check, error text and reset against a hand-written document
 * object. The stub records the formula and consolidate flag it is asked to evaluate, returns a
 * preset result code, and reports any queued parse errors. The tests show that CheckSyntax looks
 * at pending errors first and then skips evaluation. Otherwise it evaluates and turns the result
 * code into a message and a colour. FormulaChanged then clears the message and re-enables the
 * check.
 */
using System;
using System.Collections.ObjectModel;
using DocumentModelInterface;
using DocumentModelWrapper;
using SoftMaxPro.FormulaEditor.ViewModel;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The formula editor's syntax check over a document object that reports parse errors.
    /// </summary>
    public class FormulaEditorTests
    {
        /// <summary>
        /// A document object holding pending parse errors and the code its evaluation returns.
        /// </summary>
        private sealed class ParsingReferable : IReferable
        {
            /// <summary>
            /// Errors queued here before CheckSyntax are what GetNumberOfErrors and GetError
            /// report, by index.
            /// </summary>
            public readonly Collection<ErrorInfo> Errors = new Collection<ErrorInfo>();
            /// <summary>
            /// Set by each test to an EvalErr code cast to int; UpdateAndEvaluateFormula returns it
            /// unchanged.
            /// </summary>
            public int EvaluationResult;
            /// <summary>
            /// Stays null until UpdateAndEvaluateFormula is called, which lets the pending-error
            /// test prove that no evaluation happened.
            /// </summary>
            public string EvaluatedFormula;
            public bool EvaluatedConsolidated;

            public int GetNumberOfErrors() { return Errors.Count; }
            public ErrorInfo GetError(int index) { return Errors[index]; }
            public int UpdateAndEvaluateFormula(string inFormula, bool consolidate)
            {
                EvaluatedFormula = inFormula;
                EvaluatedConsolidated = consolidate;
                return EvaluationResult;
            }

            /// <summary>
            /// Members outside the tested paths throw, so any call the editor makes to one of them
            /// fails the test.
            /// </summary>
            public Collection<OperatorInfo> GetOperatorInfo(string operatorName) { throw new NotImplementedException(); }
            public Collection<SMPOperator> GetFormulaOperators() { throw new NotImplementedException(); }
            public Collection<SMPOperator> GetReferenceOperators() { throw new NotImplementedException(); }
            public Collection<SMPOperator> GetStaticOperators() { throw new NotImplementedException(); }
            public Collection<string> GetQualifiedPlotNames() { throw new NotImplementedException(); }
            public string GetTokenBeforePosition(uint inPosition, ref short outType) { throw new NotImplementedException(); }
            public void UpdateFormula(NamedFormula formula) { throw new NotImplementedException(); }
            public bool UpdateFormula(string name, string formula) { throw new NotImplementedException(); }
            public bool UpdateFormula(string inFormula) { throw new NotImplementedException(); }
            public bool CheckFormulaResultKind(int valueKind) { throw new NotImplementedException(); }
            public string EvaluateFormula(NumberFormatBase numberFormat, ref uint outParserError, ref uint outThreadError) { throw new NotImplementedException(); }
            public string GetReferenceServerScope(string prefix) { throw new NotImplementedException(); }
            public int GetNumTokens() { throw new NotImplementedException(); }
            public string GetToken(int index, ref int start, ref int end, ref int type) { throw new NotImplementedException(); }
            public NamedFormula AddFormulaAndEvaluate(string name, string formula) { throw new NotImplementedException(); }
            public bool EvaluateFormulas() { throw new NotImplementedException(); }
            public string GetNextFormulaName() { throw new NotImplementedException(); }
            public void DeleteFormula(string name) { throw new NotImplementedException(); }
            public bool FindFormula(string name) { throw new NotImplementedException(); }
            public NamedFormula AddFormula(string name, string formula) { throw new NotImplementedException(); }
            public NamedFormula FindNamedFormula(string name) { throw new NotImplementedException(); }
        }

        private static FormulaEditorViewModel NewEditor(ParsingReferable referable)
        {
            // Referable is set by the initializer after construction, so the constructor itself
            // cannot use the stub.
            return new FormulaEditorViewModel("Result", "Average(!Lm1)", true, SoftMaxPro.FormulaEditor.ViewModel.ValueKind.kNumKind)
            {
                Referable = referable
            };
        }

        [Fact]
        public void CheckSyntax_ValidFormula_IsEvaluatedConsolidatedAndReportedGood()
        {
            // kOK leads to the green valid message. The check button is then disabled until the
            // formula changes.
            var referable = new ParsingReferable { EvaluationResult = (int)EvalErr.kOK };
            var editor = NewEditor(referable);

            editor.CheckSyntax("Average(!Lm1)");

            Assert.Equal("Average(!Lm1)", referable.EvaluatedFormula);
            // The editor asks for a consolidated evaluation, passing true as the second argument.
            Assert.True(referable.EvaluatedConsolidated);
            Assert.Equal("Syntax is valid", editor.ParseMessage);
            Assert.Equal("Green", editor.ParseMessageColor);
            Assert.False(editor.CheckSyntaxEnabled);
        }

        [Fact]
        public void CheckSyntax_EvaluationError_ReportsItsMessageInBadColour()
        {
            // The mismatched-paren code is turned into its own message text, shown in red.
            var referable = new ParsingReferable { EvaluationResult = (int)EvalErr.kMismatchedParen };
            var editor = NewEditor(referable);

            editor.CheckSyntax("Average(!Lm1))");

            Assert.Equal("expected \")\"", editor.ParseMessage);
            Assert.Equal("Red", editor.ParseMessageColor);
        }

        [Fact]
        public void CheckSyntax_PendingError_IsReportedWithoutEvaluating()
        {
            var referable = new ParsingReferable();
            // One pending error is enough for CheckSyntax to report it instead of evaluating.
            referable.Errors.Add(new ErrorInfo(0, 3, (int)EvalErr.kUnknownName));
            var editor = NewEditor(referable);

            editor.CheckSyntax("Foo + 1");

            // Null here shows that UpdateAndEvaluateFormula was never reached.
            Assert.Null(referable.EvaluatedFormula);
            Assert.Equal("unknown name", editor.ParseMessage);
            Assert.Equal("Red", editor.ParseMessageColor);
        }

        [Fact]
        public void GetErrorMessage_CodeWithoutText_GivesUnknownError()
        {
            // A code with a text gets it; kEmptyThread has none and falls back to "Unknown Error".
            Assert.Equal("Syntax error: Unclosed quoted string.", FormulaEditorViewModel.GetErrorMessage(EvalErr.kUnfinishedQuote));
            Assert.Equal("Unknown Error", FormulaEditorViewModel.GetErrorMessage(EvalErr.kEmptyThread));
        }

        [Fact]
        public void FormulaChanged_ClearsMessageAndEnablesCheckAgain()
        {
            // A failed check first leaves a message and a disabled button for FormulaChanged to
            // reset.
            var editor = NewEditor(new ParsingReferable { EvaluationResult = (int)EvalErr.kBadNumber });
            editor.CheckSyntax("1.2.3");

            editor.FormulaChanged();

            Assert.Equal(string.Empty, editor.ParseMessage);
            Assert.True(editor.CheckSyntaxEnabled);
        }
    }
}
