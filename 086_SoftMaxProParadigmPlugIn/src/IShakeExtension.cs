/*
 * Runs a shake with a user interface for the given labware.
 */
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IShakeExtension
    {
        void ShakeWithGUI(ILabware labware);
    }
}
