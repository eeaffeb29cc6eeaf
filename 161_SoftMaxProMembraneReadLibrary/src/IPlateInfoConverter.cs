using System;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MembraneReadLibrary
{
    /// <summary>
    /// converts the plateInfo object to the analysis plate path and
    /// the experiment (table) path.
    /// both path are used by the ReadWKFile-method to generate
    /// the paths to the data sets.
    /// </summary>
    public interface IPlateInfoConverter
    {
        IDataPathInfo Convert(IPlateInfo plateInfo);
    }
}
