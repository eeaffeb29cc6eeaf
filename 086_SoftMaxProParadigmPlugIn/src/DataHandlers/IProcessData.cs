/*
 * Declares one parameterless void processing step, so any input must come from the implementing
 * object.
 */
namespace SoftMaxPro.ParadigmPlugIn.DataHandlers
{
    public interface IProcessData
    {
        void ProcessData();

    }
}
