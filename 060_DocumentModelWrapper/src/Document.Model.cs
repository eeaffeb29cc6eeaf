/*
 * Forwards naming, experiment management and calculation to native calls on mModelObject. The
 * explicit, implicit and differential fit function descriptors are kept in three managed
 * ObservableCollections. Every add and merge of descriptors goes through AddDescriptor, which
 * keeps names unique within each collection by ordinal comparison. The getters return the live
 * collections, so adding to them directly skips that check, and observers of the collections see
 * the change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DocumentModelWrapper
{
    /// <summary>
    /// The document's experiments, its calculation, and the user-defined fit functions it keeps.
    /// </summary>
    public partial class Document
    {
        /// <summary>
        /// The fields are readonly, so the collection instances handed out by the getters stay the
        /// ones the document holds.
        /// </summary>
        private readonly ObservableCollection<ExplicitFunctionDescriptor> mExplicitFunctionDescriptors = new ObservableCollection<ExplicitFunctionDescriptor>();
        private readonly ObservableCollection<FunctionDescriptor> mImplicitFunctionDescriptors = new ObservableCollection<FunctionDescriptor>();
        private readonly ObservableCollection<DifferentialFunctionDescriptor> mDifferentialFunctionDescriptors = new ObservableCollection<DifferentialFunctionDescriptor>();

        /// <summary>
        /// The native document's name, by which the document manager deletes it.
        /// </summary>
        public unsafe string Name
        {
            get { return Module1.GetDocumentName(mModelObject); }
            set { Module1.SetDocumentName(mModelObject, value); }
        }

        public unsafe ExperimentSection AddExperimentSection()
        {
            // Each call wraps the native experiment pointer returned by AddDocumentExperiment in a
            // new ExperimentSection.
            return new ExperimentSection(Module1.AddDocumentExperiment(mModelObject));
        }

        public unsafe void DeleteExperimentSection(string experimentName)
        {
            Module1.DeleteDocumentExperiment(mModelObject, experimentName);
        }

        public unsafe void MoveExperimentSection(UInt32 fromIndex, UInt32 toIndex)
        {
            // The unsigned indices go to the native call unchanged, with no range check here.
            Module1.MoveDocumentExperiment(mModelObject, fromIndex, toIndex);
        }

        public unsafe bool ContainsExperiment(string experimentName)
        {
            return Module1.HasDocumentExperiment(mModelObject, experimentName);
        }

        public unsafe void Calculate(bool recalculate)
        {
            Module1.CalculateDocument(mModelObject, recalculate);
        }

        public unsafe void Calculate(ICalculator calculator)
        {
            // The document calculates the calculator's native counterpart from GetCalculator; a
            // null calculator throws before the native call is made.
            Module1.CalculateDocumentCalculator(mModelObject, calculator.GetCalculator());
        }

        public void Calculate(ICalculator[] calculators)
        {
            // Runs the calculators one at a time in array order, each through the
            // single-calculator overload; a null array throws before any calculation starts.
            foreach (ICalculator calculator in calculators)
                Calculate(calculator);
        }

        /// <summary>
        /// Rebuilds the dependencies of every calculator of the document.
        /// </summary>
        public unsafe void UpdateCalculators()
        {
            // The overloads differ only in the calculator passed: null here, and one specific
            // calculator in the overload below.
            Module1.UpdateDocumentCalculators(mModelObject, null);
        }

        public unsafe void UpdateCalculators(ICalculator calculator)
        {
            Module1.UpdateDocumentCalculators(mModelObject, calculator.GetCalculator());
        }

        /// <summary>
        /// Rebuilds the dependencies of the calculators that refer to the (renamed) object.
        /// </summary>
        public unsafe void UpdateCalculators(INamedObject namedObject)
        {
            Module1.UpdateDocumentNamedObject(mModelObject, namedObject.GetNamedObject());
        }

        public unsafe bool HasCircularReference()
        {
            return Module1.HasDocumentCircularReference(mModelObject);
        }

        public unsafe string GetGraphVizRepresentation()
        {
            return Module1.GetDocumentGraphViz(mModelObject);
        }

        public ObservableCollection<ExplicitFunctionDescriptor> GetExplicitFunctionDescriptors()
        {
            return mExplicitFunctionDescriptors;
        }

        public ulong GetNumExplicitFunctionDescriptors()
        {
            // Count is an int and is widened to ulong for the return type.
            return (ulong)mExplicitFunctionDescriptors.Count;
        }

        public bool AddExplicitFunctionDescriptor(ExplicitFunctionDescriptor descriptor)
        {
            // The name is read through the lambda, so one generic helper serves all three
            // descriptor types.
            return AddDescriptor(mExplicitFunctionDescriptors, descriptor, d => d.Name);
        }

        public Dictionary<string, string> SetExplicitFunctionDescriptors(IEnumerable<ExplicitFunctionDescriptor> descriptors)
        {
            return MergeDescriptors(mExplicitFunctionDescriptors, descriptors, d => d.Name);
        }

        public ObservableCollection<FunctionDescriptor> GetImplicitFunctionDescriptors()
        {
            return mImplicitFunctionDescriptors;
        }

        public ulong GetNumImplicitFunctionDescriptors()
        {
            return (ulong)mImplicitFunctionDescriptors.Count;
        }

        public bool AddImplicitFunctionDescriptor(FunctionDescriptor descriptor)
        {
            return AddDescriptor(mImplicitFunctionDescriptors, descriptor, d => d.Name);
        }

        public Dictionary<string, string> SetImplicitFunctionDescriptors(IEnumerable<FunctionDescriptor> descriptors)
        {
            return MergeDescriptors(mImplicitFunctionDescriptors, descriptors, d => d.Name);
        }

        public ObservableCollection<DifferentialFunctionDescriptor> GetDifferentialFunctionDescriptors()
        {
            return mDifferentialFunctionDescriptors;
        }

        public ulong GetNumDifferentialFunctionDescriptors()
        {
            return (ulong)mDifferentialFunctionDescriptors.Count;
        }

        public bool AddDifferentialFunctionDescriptor(DifferentialFunctionDescriptor descriptor)
        {
            return AddDescriptor(mDifferentialFunctionDescriptors, descriptor, d => d.Name);
        }

        public Dictionary<string, string> SetDifferentialFunctionDescriptors(IEnumerable<DifferentialFunctionDescriptor> descriptors)
        {
            return MergeDescriptors(mDifferentialFunctionDescriptors, descriptors, d => d.Name);
        }

        /// <summary>
        /// Adds the descriptor unless one of the same name is already kept.
        /// </summary>
        private static bool AddDescriptor<T>(ObservableCollection<T> kept, T descriptor, Func<T, string> getName)
        {
            string name = getName(descriptor);
            // The comparison is ordinal and case-sensitive, so "Fit" and "fit" can both be kept. A
            // null name equals another null name, so only the first unnamed descriptor is kept. A
            // null descriptor already throws in the line above, because every getName lambda reads
            // its Name.
            if (kept.Any(d => string.Equals(getName(d), name, StringComparison.Ordinal)))
                return false;
            kept.Add(descriptor);
            return true;
        }

        /// <summary>
        /// Adds the given descriptors whose names are not yet kept; kept ones stay as they are, so
        /// no descriptor is renamed and the returned map of renamed names stays empty.
        /// </summary>
        private static Dictionary<string, string> MergeDescriptors<T>(ObservableCollection<T> kept, IEnumerable<T> descriptors, Func<T, string> getName)
        {
            // ToList takes a snapshot of the input first, so passing the kept collection itself,
            // or a lazy query over it, does not fail with a collection-modified error while
            // descriptors are added. Within the input, the first of two equal names wins.
            foreach (T descriptor in descriptors.ToList())
                AddDescriptor(kept, descriptor, getName);
            return new Dictionary<string, string>();
        }
    }
}
