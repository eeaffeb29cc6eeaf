/*
 * Contract turning raw string data into objects, using read start time and plate template.
 */
using SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.Plate;
using System;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.WorksheetContent.ParseInput
{
  public interface IPlateDataParser
  {
    object[] Parse(DateTime startReadTime, IPlateTemplate plateTemplate, string[] allData);
  }
}
