/*
 * Turns a stored membrane scan into a plain 2D array of doubles. The scan bytes from the operation
 * parameters become a raw data container, and display options are parsed from
 * SerializedParameters. The first well of the first cycle is then converted into WellData.
 */
using Apex.Extensibility.Data;
using SoftMaxPro.MembraneReadLibrary.DisplayOptions;
using SoftMaxPro.MembraneReadLibrary.NaNHandling;
using SoftMaxPro.MembraneReadLibrary.ScanData;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.MembraneReadLibrary.ExternalData
{
    public class DataExtractorUtility
    {
        /// <summary>
        /// Given to the SetToValue strategy as its substitution value.
        /// </summary>
        private const double CNaNSubstitutionValue = 500000;

        public static IExtractedData Extract(IExternalOperationParamVer1 operationParameters)
        {
            var container = RawDataContainerDeSerializationUtil.LoadDataFromStream(MembraneScanDataFactory.GetFromSerialized(operationParameters.GetExternalData().GetData()).RawBytes);
            IMembraneImageDisplayOptions displayOptions = MembraneImageDisplayOptions.Generate(operationParameters.SerializedParameters);

            var wellData = RawContainerImageUtility.GetWellDataContainer(container.CycleDataArray[0].WellArray[0, 0], displayOptions);
            var data = wellData.getWell();


            // This is the factory's shared instance, and this call sets its substitution value for
            // every holder.
            var nantoZero = NaNHandlingFactory.Instance.CreateNaNHandling(NaNHandlingFactory.SetToValue, CNaNSubstitutionValue);
            for (int y = 0; y < data.GetLength(0); y++)
            {
                for (int x = 0; x < data.GetLength(1); x++)
                {
                    // Overwrites each element in place. An OK reading stays as it is,
                    // no_reading_on_plate becomes 0, and any other status becomes 500000.
                    data[y, x] = nantoZero.Execute(wellData, y, x);
                }
            }

            return new ExtractedData(data);
        }
    }
}
