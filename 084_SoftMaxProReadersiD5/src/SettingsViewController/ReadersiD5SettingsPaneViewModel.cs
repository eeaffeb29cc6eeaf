/*
 * Builds the iD5 settings pane view model through a factory that initializes it from settings. If
 * initialization fails, the factory logs the whole exception chain, disposes the half-built object
 * and rethrows. The view model also resolves UI classes for displayable settings, falling back to
 * a name-based lookup in the iD5 SettingsUI namespace when the base finds none.
 */
using SoftMaxPro.GimliPlugin.SettingsViewController;
using SoftMaxPro.LMBPlugIn;
using SoftMaxPro.Logger;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.Readers.SettingsModel;
using System;

namespace SoftMaxPro.ReadersiD5.SettingsViewController
{
    public class ReadersiD5SettingsPaneViewModel : GimliSettingsPaneViewModel
    {
        /// <summary>
        /// Provides a static factory method to generate ReadersiD5SettingsPaneViewModel objects. The constructor is private.
        /// </summary>
        /// <param name="settings">A settings object.</param>
        /// <param name="readerModel">The reader model.</param>
        /// <returns>A new ReadersiD5SettingsPaneViewModel object.</returns>
        internal static ReadersiD5SettingsPaneViewModel Generate(ref ILMBSettings settings, IParadigmReaderModel readerModel)
        {
            // The constructor is private, so outside callers obtain instances only here, and
            // InitializeClass always runs before an instance is returned.
            ReadersiD5SettingsPaneViewModel result = new ReadersiD5SettingsPaneViewModel(readerModel);
            try
            {
                result.InitializeClass(settings);
            }
            catch (Exception exc)
            {
                SmpLogger.Error("LMBSettingsPaneViewModel Generate() reporting an exception:");
                SmpLogger.Error(exc.Message);
                SmpLogger.Error(exc.StackTrace);
                Exception innerException = exc.InnerException;
                // Every nested inner exception is logged in turn, outermost first.
                while (innerException != null)
                {
                    SmpLogger.Error(innerException.Message);
                    SmpLogger.Error(innerException.StackTrace);
                    innerException = innerException.InnerException;
                }

                // A failure while disposing is logged but swallowed, so the rethrow below still
                // raises the original initialization exception with its stack trace.
                try
                {
                    result.Dispose();
                }
                catch (Exception exc1)
                {
                    SmpLogger.Error("LMBSettingsPaneViewModel Dispose() reporting an exception:");
                    SmpLogger.Error(exc1.Message);
                    SmpLogger.Error(exc1.StackTrace);
                    innerException = exc1.InnerException;
                    while (innerException != null)
                    {
                        SmpLogger.Error(innerException.Message);
                        SmpLogger.Error(innerException.StackTrace);
                        innerException = innerException.InnerException;
                    }
                }

                throw;
            }

            return result;
        }
        private ReadersiD5SettingsPaneViewModel(IParadigmReaderModel readerModel)
            : base(readerModel)
        {
        }

        /// <summary>
        /// Overriden to get the appropriate UI for the Type parameter.
        /// </summary>
        /// <param name="type">An IDisplayableSetting object - a logical settings representation.</param>
        /// <returns>A user interface for editing the corresponding settings.</returns> 
        public override Type GetUIClassType(IDisplayableSetting type)
        {
            Type result = base.GetUIClassType(type);
            if (result != null)
                return result;

            // A displayable setting whose UI class type is named FooSettings resolves to
            // SoftMaxPro.ReadersiD5.SettingsUI.FooSettingsUi. A name already ending in Ui, in any
            // letter case, is not extended.
            string classUiName = "SoftMaxPro.ReadersiD5.SettingsUI." + type.GetUIClassType().Name;
            classUiName += classUiName.EndsWith("Ui", StringComparison.OrdinalIgnoreCase) ? string.Empty : "Ui";
            // Type.GetType with a namespace-qualified name searches the calling assembly and the
            // core library, and returns null when no such type exists.
            result = Type.GetType(classUiName);
            return result;
        }
    }
}
