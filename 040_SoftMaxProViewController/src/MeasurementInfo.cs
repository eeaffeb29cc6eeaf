/*
 * Pairs a measurement unit label with a variable label, both set by the constructor and
 * replaceable afterwards.
 */
namespace SoftMaxPro.ViewController
{
    public class MeasurementInfo
    {        
        public MeasurementInfo(string unitLabel, string variableLabel)
        {
            MeasurementUnitLabel = unitLabel;
            MeasurementVariableLabel = variableLabel;            
        }

        public string MeasurementUnitLabel
        {
            get;
            set;
        }

        public string MeasurementVariableLabel
        {
            get;
            set;
        }

    }
}
