/*
 * Exposes a native group section built from samples, covering sample and descriptor counts,
 * numeric descriptor values, blank handling and column deletion, each forwarded to one Module1
 * call. Sample and Measurement wrappers are created fresh on every call. Column queries and column
 * deletion view the same pointer as a plain group section.
 */
using DocumentModelInterface;
using std;

namespace DocumentModelWrapper
{
    public partial class GroupSectionFromSamples : FormulaGroupSectionFromSamplesBase, IGroupSection
    {
        public unsafe GroupSectionFromSamples(SampleModel.CGroupSectionFromSamples* inGroupSectionFromSamples)
            : base(inGroupSectionFromSamples)
        {
        }

        public unsafe uint GetNumSamples()
        {
            return Module1.GetGroupSampleIndex(this.mModelObject);
        }

        /// <summary>
        /// A new Sample wrapper is built around whatever pointer Module1.GetGroupSample returns,
        /// with no null check.
        /// </summary>
        public unsafe Sample GetBlankSample()
        {
            return new Sample(Module1.GetGroupSample(this.mModelObject));
        }

        public virtual unsafe void DeleteSamples()
        {
            Module1.RefreshGroupSamples(this.mModelObject);
        }

        public virtual unsafe void ClearBlanks()
        {
            Module1.ResetGroupSamples(this.mModelObject);
        }

        public virtual unsafe bool HasBlanks()
        {
            return Module1.IsGroupSamplesEmpty(this.mModelObject);
        }
        public virtual unsafe void InvalidateBlankCorrection()
        {
            Module1.ClearGroupSamples(this.mModelObject);
        }

        public unsafe uint GetNumSampleDescriptors()
        {
            return Module1.GetGroupSampleTotal(this.mModelObject);
        }

        /// <summary>
        /// Returns Module1's success flag; neither index is checked here.
        /// </summary>
        public unsafe bool SetNumericalSampleDescriptorValue(uint sampleIndex, uint descriptorIndex, double value)
        {
            return Module1.SetGroupSampleAverage(this.mModelObject, sampleIndex, descriptorIndex, value);
        }

        public unsafe double GetNumericalSampleDescriptorValue(uint sampleIndex, uint descriptorIndex)
        {
            return Module1.GetGroupSampleAverage(this.mModelObject, sampleIndex, descriptorIndex);
        }

        /// <summary>
        /// The average of the group's blank wells in the given template and spectral index.
        /// </summary>
        public virtual unsafe Measurement GetGroupBlankAverageMeasurement(uint templateIndex, uint spectralIndex)
        {
            // The native Measurement lives on this method's stack, so its address is valid only
            // until the method returns. Module1 fills it first, and then the managed Measurement
            // is built from it.
            SampleModel.Measurement average;
            Module1.GetGroupBlankAverage(this.mModelObject, templateIndex, spectralIndex, &average);
            return new Measurement(&average);
        }

        public unsafe uint GetNumCols()
        {
            uint result;
            // The cast applies no offset, so Module1.GetGroupSize receives this object's own
            // address viewed as a group section.
            result = Module1.GetGroupSize((SampleModel.CGroupSection*)this.mModelObject);
            return result;
        }

        /// <summary>
        /// Returns int, unlike the other counts here, which are uint.
        /// </summary>
        public unsafe int NumSpectralSamples()
        {
            return Module1.GetGroupSampleCount(this.mModelObject);
        }

        public virtual unsafe void DeleteColumns()
        {
            // Uses the same group-section view as GetNumCols.
            Module1.ClearGroupSection((SampleModel.CGroupSection*)this.mModelObject);

        }
    }
}
