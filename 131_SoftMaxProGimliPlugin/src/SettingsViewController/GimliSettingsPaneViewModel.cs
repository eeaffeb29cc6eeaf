/*
 * View model for the Gimli settings pane. It differs from the LMB pane only in how it is created.
 * Generate constructs the instance and initializes it from the settings. If that fails, it logs
 * the exception and each inner exception with stack traces, tries to dispose the partly built
 * instance, and logs any dispose failure the same way. The original exception is then rethrown.
 * The constructor is protected, so outside code can only obtain an instance through Generate.
 */
using System;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.LMBPlugIn.SettingsViewController;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.Logger;

namespace SoftMaxPro.GimliPlugin.SettingsViewController
{
    public class GimliSettingsPaneViewModel: LMBSettingsPaneViewModel
    {
        internal static GimliSettingsPaneViewModel Generate(ref ILMBSettings settings, IParadigmReaderModel readerModel)
        {
            var instance = new GimliSettingsPaneViewModel(readerModel);
            try
            {
                instance.InitializeClass(settings);
            }
            catch (Exception e)
            {
                SmpLogger.Error("LMBSettingsPaneViewModel Generate() reporting an exception:");
                SmpLogger.Error(e.Message);
                SmpLogger.Error(e.StackTrace);
                Exception innerException = e.InnerException;
                // Walks the inner-exception chain to its end so every nested cause is logged.
                while (innerException != null)
                {
                    SmpLogger.Error(innerException.Message);
                    SmpLogger.Error(innerException.StackTrace);
                    innerException = innerException.InnerException;
                }

                try
                {
                    // A dispose failure is only logged, so it cannot replace the initialization
                    // exception.
                    instance.Dispose();
                }
                catch (Exception de)
                {
                    SmpLogger.Error("LMBSettingsPaneViewModel Dispose() reporting an exception:");
                    SmpLogger.Error(de.Message);
                    SmpLogger.Error(de.StackTrace);
                    innerException = de.InnerException;
                    while (innerException != null)
                    {
                        SmpLogger.Error(innerException.Message);
                        SmpLogger.Error(innerException.StackTrace);
                        innerException = innerException.InnerException;
                    }
                }

                // A bare throw rethrows the initialization exception with its original stack
                // trace.
                throw;
            }
            return instance;
        }

        protected GimliSettingsPaneViewModel(IParadigmReaderModel readerModel) : base(readerModel)
        {
        }
    }
}
