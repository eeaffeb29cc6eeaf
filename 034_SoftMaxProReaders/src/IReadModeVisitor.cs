/*
 * Declares one visit method for each of six read mode types, so a caller can handle each mode in
 * its own method and get compile errors where one is left out.
 */
namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Visitor over the supported read modes.
    /// </summary>
    public interface IReadModeVisitor
    {
        void VisitAbsorbance(AbsorbanceReadMode absorbance);

        void VisitFluorescence(FlourescenceReadMode fluorescence);

        void VisitLuminescence(LuminescenceReadMode luminescence);

        void VisitTimeResolved(TimeResolveReadMode timeResolved);

        void VisitFluorescencePolarization(FluorescencePolarizationReadMode fluorescencePolarization);

        void VisitImaging(ImagingReadMode imagingReadMode);
    }
}
