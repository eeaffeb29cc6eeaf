using System;
using System.Collections.Generic;
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.ParseInput
{
    /// <summary>
    /// Splits the values of a list-format read into one row per read of the plate: each row is the
    /// read's start time followed by at most one value per well.
    /// </summary>
    public class PlateDataParser : IPlateDataParser
    {
        public object[] Parse(DateTime startReadTime, IPlateTemplate plateTemplate, string[] allData)
        {
            int wellCount = plateTemplate.GetMaxSingleDataPointCount();
            var rows = new List<object>();
            // 192 values on a 96-well plate give two rows of 96.
            for (int first = 0; first < allData.Length; first += wellCount)
            {
                int count = Math.Min(wellCount, allData.Length - first);
                var row = new object[count + 1];
                row[0] = startReadTime;
                Array.Copy(allData, first, row, 1, count);
                rows.Add(row);
            }
            return rows.ToArray();
        }
    }
}
