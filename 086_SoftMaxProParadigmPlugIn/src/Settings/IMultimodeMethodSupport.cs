/*
 * Maps a measurement technique to the read mode used for it.
 */
using Apex.Extensibility.Interfaces;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public interface IMultimodeMethodSupport
    {
        ReadMode ReadModeFromMethod(MeasureTech measureTech);
    }
}
