/*
 * Updates a detection method's parameters from the labware and layout it is used with.
 */
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IDetectionMethodSetup
    {
        void UpdateMethodParameters(IDetectMethod method, ILabware labw, ILayout layout);
    }
}
