/*
 * Copies start-of-read values from a reader event into a plate or cuvette section of the data
 * model, skipping any that are absent. The temperature set point and start time are written first,
 * then each accessor entry whose value is a double or string.
 */
using System.Collections.Generic;
using DocumentModelInterface;

namespace SoftMaxPro.ViewController
{
    public class StartReadDataHandler
    {
        internal void PushStartReadDataToDataModel(SoftMaxPro.ReaderInterface.StartReadEventArgs startReadEventArgs, IPlateOrCuvetteDataAccess modelPlateOrCuvetteSetSection)
        {
            // NaN marks a missing set point, so an event without one leaves the model's value
            // unchanged.
            if (!double.IsNaN(startReadEventArgs.TemperatureSetPoint))
            {
                 modelPlateOrCuvetteSetSection.SetTemperatureSetPoint(startReadEventArgs.TemperatureSetPoint);
            }
            if (!string.IsNullOrEmpty(startReadEventArgs.ReadStartTime))
            {
                modelPlateOrCuvetteSetSection.SetReadStartTime(startReadEventArgs.ReadStartTime);
            }
            if (startReadEventArgs.AccessorData != null)
            {
                foreach (KeyValuePair<string,object> kvp in startReadEventArgs.AccessorData)
                {
                    var theKey = kvp.Key;
                    var theValue = kvp.Value;
                    // Null entries are skipped, and so are values of other types; a boxed int, for
                    // example, fails the double test.
                    if(theValue != null)
                    {
                        if(theValue is double)
                        {
                            modelPlateOrCuvetteSetSection.SetProperty(theKey,(double)theValue);
                        }
                        else if(theValue is string)
                        {
                            modelPlateOrCuvetteSetSection.SetProperty(theKey,(string)theValue);
                        }
                    } 

                }

            }
        }
    }
}
