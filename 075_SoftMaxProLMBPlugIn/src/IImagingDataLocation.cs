/*
 * Exposes the plate images path and the dataset path, and raises property change notifications so
 * bindings can follow changes to these paths.
 */
#region Using Directives

using System.ComponentModel;
using GALRARIX.Utilities;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn
{
    public interface IImagingDataLocation : IParameterBase, INotifyPropertyChanged
    {
        string PlateImagesPath { get; }

        string DatasetPath { get; }
    }
}
