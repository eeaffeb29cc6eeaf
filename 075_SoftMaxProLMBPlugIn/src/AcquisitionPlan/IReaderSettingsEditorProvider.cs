/*
 * Contract for an acquisition-plan editor plugin, which builds either a window or an embeddable
 * control for editing a given settings object.
 */
#region Using Directives

using System.Windows.Controls;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ParadigmPlugIn;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn.AcquisitionPlan
{
    public interface IReaderSettingsEditorProvider
    {
        CustomizableWindow CreateEditorWindow(IParadigmSettings settings);

        UserControl CreateEditorControl(IParadigmSettings settings);
    }
}
