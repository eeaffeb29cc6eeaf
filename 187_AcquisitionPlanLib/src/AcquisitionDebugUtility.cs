/*
 * Walks the steps of acquisition plan data, either passed in as a dataset or read from an XML
 * file. The file overload loads a new dataset and hands it to the dataset overload. That overload
 * sorts each plan's top-level steps and passes them to WriteStepRows, which recurses into nested
 * steps, adding three spaces to the indent string at each level.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;

namespace AcquisitionPlanLib
{
    //******************************************************************
    // class AcquisitionDebugUtility
    //******************************************************************
    static class AcquisitionDebugUtility
    {
        internal static bool DebugXmlFile(DataSet dataSet)
        {
            
            // The as cast yields null for any other DataSet type, so such input returns false
            // instead of throwing.
            AcquisitionPlanDataSet acquisitionDataSet = dataSet as AcquisitionPlanDataSet;

            if(acquisitionDataSet == null)
            {
                return false;
            }


            // Each plan's top-level steps start with an empty indent string.
            foreach(AcquisitionPlanDataSet.PlanGeneralRow planGeneralRow in acquisitionDataSet.PlanGeneral.Rows)
            {
                IList<AcquisitionPlanDataSet.StepsRow> stepsRows = PlanGeneralRowHelper.GetStepsRowsSorted(planGeneralRow);
                WriteStepRows(stepsRows, string.Empty);

            }

            // The caller's dataset is disposed here before returning true.
            acquisitionDataSet.Dispose();
            return true;
        }

        internal static bool DebugXmlFile(string fileName)
        {
            // A missing file returns false before any dataset is created.
            if(!File.Exists(fileName))
            {
                return false;
            }


            AcquisitionPlanDataSet acquisitionDataSet = new AcquisitionPlanDataSet();

            try
            {
                // Any exception from reading or walking the file makes the method return false.
                acquisitionDataSet.ReadXml(fileName);
                DebugXmlFile(acquisitionDataSet);

                return true;
            }
            catch(Exception)
            {
               return false;
            }
            finally
            {
                acquisitionDataSet.Dispose();
            }
        }




        //******************************************************************
        // WriteStepRows
        //******************************************************************
        internal static  bool WriteStepRows(IEnumerable<AcquisitionPlanDataSet.StepsRow> rows, string xspace)
        {
            foreach (AcquisitionPlanDataSet.StepsRow stepRow in rows)
            {

                AcquisitionPlanDataSet.StepPropertyRow[] propertyRows = stepRow.GetStepPropertyRows();
                foreach (AcquisitionPlanDataSet.StepPropertyRow propertyRow in propertyRows)
                {
                    
                }

                // Depth two gets an indent of six spaces; recursion stops when the helper returns
                // null or an empty list.
                IList<AcquisitionPlanDataSet.StepsRow> nestedRows = PlanGeneralRowHelper.GetStepsRowsSorted(stepRow);
                if (nestedRows != null && nestedRows.Count > 0)
                {
                    WriteStepRows(nestedRows, xspace + "   ");
                }
            }
            // The result is true for every input.
            return true;
        }
    }
}
