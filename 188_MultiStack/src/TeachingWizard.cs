using System;
using Apex.Extensibility.Interfaces;
// using Apex.Services.SysConfig;  (nothing of it is used, and no assembly holds it)

namespace MultiStack
{
    /// <summary>
    /// Wraps the setup dialog and writes the stacker settings to disk only when the operator
    /// finishes it.
    /// </summary>
    public class TeachingWizard
    {
        RuntimeConfig runtimeConfig;
        StakMax stacker;
        public TeachingWizard()
        {
            // Must run before the StakMax is built, since the stacker is handed this config.
            InitRuntimeConfig();
            this.stacker = new StakMax(runtimeConfig);
        }

        public void CreateTeachingWizard(IInstrument server)
        {
            TeachingForm teachingWizard = new TeachingForm(new MultimodeReader(server), stacker, this.runtimeConfig);
            // Cancelling or closing the dialog leaves the saved file untouched.
            if (teachingWizard.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.runtimeConfig.SaveConfiguration();
            }
        }
        
        private void InitRuntimeConfig()
        {
            // A failing load is passed on to the caller, so the stacker and the dialog never
            // receive a null config.
            this.runtimeConfig = new RuntimeConfig(RuntimeConfig.ApplicDataFolder + "stakmax.config");
        }
    }
}
