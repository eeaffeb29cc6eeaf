/*
 * Tests the function editor's naming, default tab, duplicate and commit against a stub container
 * of explicit, implicit and differential function lists. The editor reads the lists from the
 * container when it is built. Later edits through its per-kind view models reach the container's
 * lists, and CommitChanges hands the edited lists back through SetFunctionDescriptors. The stub
 * records only the explicit and implicit lists it is handed.
 */
using System.Collections.ObjectModel;
using DocumentModelWrapper;
using SoftMaxPro.FunctionEditor;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The function editor's naming, default tab and commit over a document's function lists.
    /// </summary>
    public class FunctionEditorTests
    {
        /// <summary>
        /// A document's three function lists; the commit hands them back.
        /// </summary>
        private sealed class FunctionContainer : IFunctionDescriptorContainer
        {
            /// <summary>
            /// The getters return these same instances. The duplicate test counts this list after
            /// editing, so adds made through the editor must show here.
            /// </summary>
            public ObservableCollection<ExplicitFunctionDescriptor> Explicit = new ObservableCollection<ExplicitFunctionDescriptor>();
            public ObservableCollection<FunctionDescriptor> Implicit = new ObservableCollection<FunctionDescriptor>();
            public ObservableCollection<DifferentialFunctionDescriptor> Differential = new ObservableCollection<DifferentialFunctionDescriptor>();
            /// <summary>
            /// Null until SetFunctionDescriptors runs; the commit test reads them afterwards.
            /// </summary>
            public ObservableCollection<ExplicitFunctionDescriptor> CommittedExplicit;
            public ObservableCollection<FunctionDescriptor> CommittedImplicit;

            public ObservableCollection<ExplicitFunctionDescriptor> GetExplicitFunctionDescriptors() { return Explicit; }
            public ObservableCollection<FunctionDescriptor> GetImplicitFunctionDescriptors() { return Implicit; }
            public ObservableCollection<DifferentialFunctionDescriptor> GetDifferentialFunctionDescriptors() { return Differential; }

            public void SetFunctionDescriptors(ObservableCollection<ExplicitFunctionDescriptor> explicitDescriptors,
                ObservableCollection<FunctionDescriptor> implicitDescriptors,
                ObservableCollection<DifferentialFunctionDescriptor> differentialDescriptors)
            {
                // The differential list is accepted but not kept.
                CommittedExplicit = explicitDescriptors;
                CommittedImplicit = implicitDescriptors;
            }

            /// <summary>
            /// Every add succeeds and appends to the matching list.
            /// </summary>
            public bool AddExplicitFunctionDescriptor(ExplicitFunctionDescriptor descriptor) { Explicit.Add(descriptor); return true; }
            public bool AddImplicitFunctionDescriptor(FunctionDescriptor descriptor) { Implicit.Add(descriptor); return true; }
            public bool AddDifferentialFunctionDescriptor(DifferentialFunctionDescriptor descriptor) { Differential.Add(descriptor); return true; }
        }

        [Fact]
        public void GetNextFunctionName_SkipsNamesOfEveryKindIgnoringCase()
        {
            var container = new FunctionContainer();
            container.Explicit.Add(new ExplicitFunctionDescriptor("Function1"));
            // An upper-case implicit name still blocks "Function2".
            container.Implicit.Add(new FunctionDescriptor("FUNCTION2"));
            container.Explicit.Add(new ExplicitFunctionDescriptor("Function4"));

            var editor = new FunctionEditorViewModel(container);

            // 1 is taken (explicit), 2 is taken (implicit, case ignored), 3 is free, so the lowest
            // free number is used even though 4 exists.
            Assert.Equal("Function3", editor.GetNextFunctionName());
            // The lower-case query still finds "Function4".
            Assert.True(editor.IsFunctionNameExistHandler("function4"));
        }

        [Fact]
        public void GetIndexOfDefaultKind_WithNoneInUse_PicksTheKindWithMostFunctions()
        {
            var container = new FunctionContainer();
            container.Explicit.Add(new ExplicitFunctionDescriptor("E1"));
            container.Implicit.Add(new FunctionDescriptor("I1"));
            container.Implicit.Add(new FunctionDescriptor("I2"));

            // One explicit against two implicit picks tab 1.
            Assert.Equal(1, new FunctionEditorViewModel(container).GetIndexOfDefaultKind());

            // Now two against two.
            container.Explicit.Add(new ExplicitFunctionDescriptor("E2"));

            // A tie goes to the lower tab.
            Assert.Equal(0, new FunctionEditorViewModel(container).GetIndexOfDefaultKind());
        }

        [Fact]
        public void DuplicateSelectedDescriptor_CopiesFormulasUnderNewNameAndSelectsIt()
        {
            var container = new FunctionContainer();
            var editor = new FunctionEditorViewModel(container);
            // The test edits SelectedExplicitFunctionDescriptor right after adding, so
            // AddDescriptor must select the new descriptor.
            editor.ExplicitViewModel.AddDescriptor("Hill");
            editor.ExplicitViewModel.SelectedExplicitFunctionDescriptor.Formula = "A/(1+(x/C)^B)";
            // Index 0 of the derivative formulas, so the copy is checked for derivatives as well
            // as the main formula.
            editor.ExplicitViewModel.SelectedExplicitFunctionDescriptor.FunctionDerivativeFormulas[0] = "1/(1+(x/C)^B)";

            editor.ExplicitViewModel.DuplicateSelectedDescriptor("Hill copy");

            var copy = editor.ExplicitViewModel.SelectedExplicitFunctionDescriptor;
            Assert.Equal("Hill copy", copy.Name);
            Assert.Equal("A/(1+(x/C)^B)", copy.Formula);
            Assert.Equal("1/(1+(x/C)^B)", copy.FunctionDerivativeFormulas[0]);
            // The original plus the copy, both in the container's explicit list.
            Assert.Equal(2, container.Explicit.Count);
        }

        [Fact]
        public void CommitChanges_HandsTheEditedListsBack()
        {
            var container = new FunctionContainer();
            container.Implicit.Add(new FunctionDescriptor("Old"));
            var editor = new FunctionEditorViewModel(container);
            editor.ExplicitViewModel.AddDescriptor("New");
            // "Old" is the only implicit function, and it is the one deleted, so it must be
            // selected by default.
            editor.ImplicitViewModel.DeleteSelectedDescriptor();

            // The same container is passed in, so the committed lists land in its recording
            // fields.
            editor.CommitChanges(container);

            Assert.Equal("New", Assert.Single(container.CommittedExplicit).Name);
            // The deleted function is gone from the committed implicit list, not merely hidden.
            Assert.Empty(container.CommittedImplicit);
        }
    }
}
