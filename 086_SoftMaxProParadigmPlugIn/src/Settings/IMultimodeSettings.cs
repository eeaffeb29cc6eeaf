/*
 * Settings shared by multi-mode reads: the selected technique, reading height with its limits,
 * detection method, cartridge, and whether the optimization dialog is shown.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public interface IMultimodeSettings : IMaxlineSettings
    {
            /// <summary>
            /// Read-only here; IParadigmFilterMaxReaderSettings offers SetMethod.
            /// </summary>
            MeasureTech SelectedMethod { get; }
            double ReadingHeight { get; set; }
            bool CanReadHeightBeChanged { get; }

            double MinReadingHeight { get; }
            double MaxReadingHeight { get; }
            IDetectMethod DetectMethod { get; set; }
            string SelectedCartridge { get; set; }

            bool ShowOptimizationDialog { get; set; }
    }
}
