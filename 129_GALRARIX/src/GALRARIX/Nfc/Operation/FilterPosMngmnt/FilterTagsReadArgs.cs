/*
 * Event arguments that carry six filter records. Each record is copied field by field into a newly
 * created FilterTagData and then marked valid.
 */
using System;
using GALRARIX.Nfc.Basic.StrTagConverting;

namespace GALRARIX.Nfc.Operation.FilterPosMngmnt
{
    public class FilterTagsReadArgs : EventArgs
    {
        /// <summary>
        /// Reads indexes 0 to 5 of filter, so the array needs at least six non-null entries. A
        /// shorter array throws an index exception, and a null entry throws a null reference
        /// exception.
        /// </summary>
        public FilterTagsReadArgs(FilterTagData[] filter)
        {
            Filter = new FilterTagData[6];
            for (int n = 0; n < 6; n++)
            {
                Filter[n] = new FilterTagData();
                // filterNo is one-based and CopyFilterTagData subtracts one, so n = 0 fills
                // Filter[0].
                CopyFilterTagData(filter[n], n + 1);
            }
        }

        private void CopyFilterTagData(FilterTagData filterTagData, int filterNo)
        {
            Filter[filterNo - 1].FilterId = filterTagData.FilterId;
            Filter[filterNo - 1].Name = filterTagData.Name;
            Filter[filterNo - 1].Type = filterTagData.Type;
            Filter[filterNo - 1].MeasureType = filterTagData.MeasureType;
            // Only the first three bands of each filter are copied.
            for (int n = 0; n < 3; n++)
            {
                Filter[filterNo - 1].Band[n].CentralWavelengthOrTransition =
                    filterTagData.Band[n].CentralWavelengthOrTransition;
                Filter[filterNo - 1].Band[n].Transmission = filterTagData.Band[n].Transmission;
                Filter[filterNo - 1].Band[n].Bandwidth = filterTagData.Band[n].Bandwidth;
            }

            Filter[filterNo - 1].Polarization = filterTagData.Polarization;
            // Every copied record is marked valid, whatever the source's IsValid was.
            Filter[filterNo - 1].IsValid = true;
        }

        public FilterTagData[] Filter { get; set; }
    }
}
