/*
 * Holds a target temperature and a wait flag as a standalone displayable setting, starting at 37
 * degrees with no wait. The values live only in this object and are reported in two text forms.
 */
using System;
using System.Globalization;
using LmbAcquisitionPlanManager.Properties;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.Readers.SettingsModel;

namespace LmbAcquisitionPlanManager.Settings
{
    public class TemperaturSettings : IDisplayableSetting
    {
        public TemperaturSettings()
        {
            Temperature = 37;
        }    
        public bool WaitForTemperature { get; set; }
        public double Temperature { get; set; }

        public string ShortSummary()
        {
            // Two lines with the temperature rounded: 37.4 with waiting on gives "37 °C" then
            // "Wait: Yes".
            return Temperature.ToString("0 °C", CultureInfo.InvariantCulture) + Environment.NewLine + "Wait: " + (WaitForTemperature ? "Yes" : "No");
        }        

        public bool HasError
        {
            // Always reports no error; no check on the temperature is made here.
            get { return false; }
        }

        public string Name
        {
            get { return Resources.Temperature; }
        }
        
        public override string DisplayName
        {
            get { return Resources.DisplayNameTemperature; }
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // The suite name and display name are fixed English text, not resources. Rows
                // "Temperature1" and "Temperature2" carry the temperature and the Yes/No wait
                // flag.
                var parameterSuite = new ParameterSuite("TemperatureSettings") { DisplayName = "Temperature Settings" };
                parameterSuite.AddParameter(new ValueParameter(null, "Temperature1", "Temperature", Temperature.ToString("0 °C", CultureInfo.InvariantCulture), ""));
                parameterSuite.AddParameter(new ValueParameter(null, "Temperature2", "Wait for Temp", (WaitForTemperature ? "Yes" : "No"), ""));
                return parameterSuite;
            }
        }
    }
}
