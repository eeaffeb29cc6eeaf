/*
 * Shared helpers for the scan data handlers: reading labels, converting raw doubles into ReadData
 * values with SMP NaN codes, finding the highest fill-pattern index, reading boolean software
 * settings and serializing raw containers.
 */
using Nordanix.Utilities;
using Apex.Extensibility.Data;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using SoftMaxPro.Utilities;
using System;
using System.Windows;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.DataHandlers
{
    internal static class ParadigmDataHandlerHelper
    {

        /// <summary>
        /// Appends "N of count" to text, where N is number + 1 unless number already equals count;
        /// e.g. number 2, count 4 gives "3 of 4", and number 4, count 4 gives "4 of 4".
        /// </summary>
        internal static string GetItemOfReading(string text, int number, int count)
        {
            return string.Format(text + "{0} of {1}", number == count ? number : number + 1, count);
        }

        /// <summary>
        /// A raw value of exactly -115 and any NaN are each replaced by their own SMP NaN code;
        /// every other value is stored unchanged.
        /// </summary>
        internal static void FillReadDataWithProperValue(ReadData readData, double value2Set)
        {
            if (value2Set.Equals(-115d))
            {
                readData.Value = SMPNaNUtility.MakeNAN(115);
            }
            else
                readData.Value = Double.IsNaN(value2Set) ? SMPNaNUtility.MakeNAN(126) : value2Set;
        }

        /// <summary>
        /// Returns the largest entry, or 0 when the array is empty or holds no entry above 0.
        /// </summary>
        internal static int GetHighestNumber(int[,] allMeas)
        {
            int highestNumber = 0;

            for (int j = 0; j <= allMeas.GetUpperBound(1); j++)
				for (int i = 0; i <= allMeas.GetUpperBound(0); i++)
                    if (highestNumber < allMeas[i, j])
                        highestNumber = allMeas[i, j];
            return highestNumber;
        }

        internal static void FillReadDataBWithProperValue(ReadData readData, double value2Set)
        {
            readData.ValueB = Double.IsNaN(value2Set) ? SMPNaNUtility.MakeNAN(126) : value2Set;
        }

        /// <summary>
        /// Reads the setting as text, so a value that does not parse as a bool also falls back to
        /// defaultValue.
        /// </summary>
        internal static bool GetBoolValue(string key, bool defaultValue)
        {
            bool sendSnapshotImages;
            if (!bool.TryParse(AppSetting.All.Software[key, defaultValue].ToString(), out sendSnapshotImages))
                sendSnapshotImages = defaultValue;
            return sendSnapshotImages;
        }

        internal static byte[] DataToArray(RawDataContainer data)
        {
            return RawDataContainerDeSerializationUtil.SerializeRawDataContainer(data);
        }

    }
}
