/*
 * A disposable plate image experiment exposing a primary and a second dataset.
 */
using System;
using BelleRo.Utilities;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    public interface IPlateImageExperiment : IDisposable
    {
        IDataset Dataset { get; }
        IDataset SecondDataset { get; }
    }
}
