/*
 * Holds the inputs an external data control needs: the control, its external data, the plate info
 * and its configuration as a serialized string. Generate is the only way in, and all four values
 * are set once in the constructor. No code shown here changes them afterwards.
 */
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ViewController.ExternalDataSupport
{
    internal class ExternalDataControlOperationsParamFactory : IExternalControlOperationParams
    {
        internal static IExternalControlOperationParams Generate(IExternalDataControl control, IExternalData externalData,
            IPlateInfo plateInfo, string configuration)
        {
            return new ExternalDataControlOperationsParamFactory(control, externalData, plateInfo, configuration);
        }

        private ExternalDataControlOperationsParamFactory(IExternalDataControl control, IExternalData externalData,
            IPlateInfo plateInfo, string configuration)
        {
            Control = control;
            ExternalData = externalData;
            PlateInfo = plateInfo;
            // The configuration string is stored exactly as given; it is not parsed, and null is
            // not checked for here.
            SerializedConfig = configuration;
        }

        public IExternalDataControl Control { get; private set; }

        public string SerializedConfig { get; private set; }

        public IExternalData ExternalData { get; private set; }

        public IPlateInfo PlateInfo { get; private set; }
    }
}
