/*
 * Builds the settings editing UI for a reader by loading an acquisition-plan editor plugin and
 * asking it for either a window or a user control. Both entry points share
 * LoadAcquisitionPlanProvider, which loads plugins matching the given pattern, takes the first
 * "AcquisitionPlanEditor" plugin in the category and creates an instance of it. Any exception
 * during loading is traced and turned into null. The reader model is attached to the settings
 * before the editor is created, so the editor is built against that model. A window result is
 * wrapped in LmbReaderSettingsUIWrapper, paired with an LmbSettingsEditor that hands the same
 * settings object back as the edited settings.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.LMBPlugIn.Converter;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.AcquisitionPlan
{
    internal class AcquisitionPlanSettingsWrapperFactory
    {
        /// <summary>
        /// Returns null when no provider loads or when the provider creates no window, so callers
        /// must handle a null wrapper.
        /// </summary>
        internal static ReaderSettingsUIWrapper GetSettingsUIWrapper(IParadigmSettings settings, IParadigmReaderModel readerModel, string pluginLoadNamePattern, string pluginCategory)
        {
            var editorWindowFactory = LoadAcquisitionPlanProvider(pluginLoadNamePattern, pluginCategory);

            if (editorWindowFactory != null)
            {
                // Runs before CreateEditorWindow so the window is created for the current reader
                // model.
                settings.SetCurrentReaderModel(readerModel);

                var editorWindow = editorWindowFactory.CreateEditorWindow(settings);
                if (editorWindow != null)
                {
                    // The editor returns the same settings instance that the window edits, so
                    // edits are visible through GetEditedSettings without copying.
                    return new LmbReaderSettingsUIWrapper(new LmbSettingsEditor(settings), editorWindow);
                }
            }

            return null;
        }

        internal static UserControl GetSettingsUIControl(IParadigmSettings settings, IParadigmReaderModel readerModel, string pluginLoadNamePattern, string pluginCategory)
        {
            var editorWindowFactory = LoadAcquisitionPlanProvider(pluginLoadNamePattern, pluginCategory);

            if (editorWindowFactory != null)
            {
                // A null model leaves whatever model the settings already hold.
                if (readerModel != null)
                {
                    settings.SetCurrentReaderModel(readerModel);
                }
                
                // The control the provider returns, null included, goes back to the caller
                // unchanged.
                var editorControl = editorWindowFactory.CreateEditorControl(settings);

                return editorControl;
            }

            return null;
        }

        private static IReaderSettingsEditorProvider LoadAcquisitionPlanProvider(string pluginLoadNamePattern,
            string pluginCategory)
        {
            try
            {
                // Load Ape
                var apeManager = PluginManagerFactory.OfType<IReaderSettingsEditorProvider>();
                apeManager.LoadPlugins("Readers", pluginLoadNamePattern, false);

                var pluginFactory = apeManager.GetPlugins("AcquisitionPlanEditor", pluginCategory);
                // Only the first matching plugin is used; a null or empty plugin list gives a null
                // provider.
                var plugin = pluginFactory?.FirstOrDefault();
                var acquisitionPlanProvider = plugin?.CreatePluginInstance();

                return acquisitionPlanProvider;
            }
            catch (DirectoryNotFoundException ex)
            {
                // Both handlers trace the exception and fall through to return null, so loading
                // failures never reach the callers.
                Trace.WriteLine("Error LoadApe: " + ex);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error LoadApe: " + ex);
            }

            return null;
        }
    }

    internal class LmbReaderSettingsUIWrapper : ReaderSettingsUIWrapper
    {
        private readonly CustomizableWindow mWindow;

        internal LmbReaderSettingsUIWrapper(ISettingsEditor settingsEditor, CustomizableWindow window)
            : base(settingsEditor)
        {
            mWindow = window;
        }

        public override object GetSettingsWindow()
        {
            // Uses the plugin-created window when present and otherwise falls back to the base
            // class window.
            return mWindow ?? base.GetSettingsWindow();
        }
    }

    internal class LmbSettingsEditor : ISettingsEditor
    {
        private readonly IParadigmSettings mSettings;

        internal LmbSettingsEditor(IParadigmSettings settings)
        {
            mSettings = settings;
        }

        /// <summary>
        /// Returns the settings object given to the constructor, not a copy.
        /// </summary>
        public ReaderSettingsBase GetEditedSettings()
        {
            return mSettings;
        }
    }
}
