using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using Infragistics.Windows.Ribbon;
using SoftMaxPro.ViewController;

namespace SoftMaxProApp
{
    /// <summary>
    /// Interaction logic for SoftMaxProWindow.xaml
    /// </summary>
    public sealed partial class SoftMaxProWindow : XamRibbonWindow, IUser, ISectionImageProvider, IDisposable, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Connects a specific event handler to a specified component in this instance.
        /// </summary>
        /// <param name="connectionId">identifier for the component being connected to</param>
        /// <param name="target">component being connected to</param>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.SMPWindow = ((SoftMaxProApp.SoftMaxProWindow)(target));
                    this.SMPWindow.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
                    this.SMPWindow.Closing += new System.ComponentModel.CancelEventHandler(this.SoftMaxProWindow_Closing);
                    this.SMPWindow.KeyDown += new System.Windows.Input.KeyEventHandler(this.SMPWindow_KeyDown);
                    this.SMPWindow.KeyUp += new System.Windows.Input.KeyEventHandler(this.SMPWindow_KeyUp);
                    this.SMPWindow.Drop += new System.Windows.DragEventHandler(this.SMPWindow_Drop);
                    this.SMPWindow.DragEnter += new System.Windows.DragEventHandler(this.SMPWindow_DragEnter);
                    return;
                case 2:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_NewExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_NewCanExecute);
                    return;
                case 3:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_SaveExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_SaveCanExecute);
                    return;
                case 4:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_SaveAsExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_SaveAsCanExecute);
                    return;
                case 5:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_OpenExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_OpenCanExecute);
                    return;
                case 6:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_CloseExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_CloseCanExecute);
                    return;
                case 7:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_OpenLegacyExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_OpenLegacyCanExecute);
                    return;
                case 8:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_Export);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_ExportCanExecute);
                    return;
                case 9:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_ExportDataCommand);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_ExportDataCommandCanExecute);
                    return;
                case 10:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_ExportProtocolCommand);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_ExportProtocolCommandCanExecute);
                    return;
                case 11:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_PrintAllExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.PrintAll_CanExecute);
                    return;
                case 12:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_PrintPreviewAllExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.PrintPreviewAll_CanExecute);
                    return;
                case 13:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_AdvancePrintExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.AdvancePrint_CanExecute);
                    return;
                case 14:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_PrintingOptionsExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.PrintingOptions_CanExecute);
                    return;
                case 15:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_AddNoteExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_AddNoteCanExecute);
                    return;
                case 16:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingAddPlateExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingAddPlateCanExecute);
                    return;
                case 17:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.SettingsCommand_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingSettings);
                    return;
                case 18:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingMask);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingCanExecuteMask);
                    return;
                case 19:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingZoom);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingCanExecuteZoom);
                    return;
                case 20:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingLoadAbs);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingCanExecuteLoadAbs);
                    return;
                case 21:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingLoadFl);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingCanExecuteLoadFl);
                    return;
                case 22:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingLoadLum);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingCanExecuteLoadLum);
                    return;
                case 23:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding3DGraph);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingCanExecute3DGraph);
                    return;
                case 24:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingOpenTifImage);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingCanExecuteOpenTifImage);
                    return;
                case 25:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingAddGraphExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingAddGraphCanExecute);
                    return;
                case 26:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingAddExperimentExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingAddExperimentCanExecute);
                    return;
                case 27:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingCopyTemplateExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingCopyTemplate_CanExecute);
                    return;
                case 28:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingPasteTemplateExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingPasteTemplate_CanExecute);
                    return;
                case 29:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingExportTemplateExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingExportTemplate_CanExecute);
                    return;
                case 30:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingImportTemplateExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingImportTemplate_CanExecute);
                    return;
                case 31:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingDisplay_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingDisplay);
                    return;
                case 32:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.AddNewColumn_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.AddNewColumn_Executed);
                    return;
                case 33:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.DeleteColumns_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.DeleteColumns_Executed);
                    return;
                case 34:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CutColumn_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CutColumn_Executed);
                    return;
                case 35:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CopyColumn_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CopyColumn_Executed);
                    return;
                case 36:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.PasteColumn_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.PasteColumn_Executed);
                    return;
                case 37:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.RenameColumn_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.RenameColumn_Executed);
                    return;
                case 38:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.HideColumns_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.HideColumns_Executed);
                    return;
                case 39:
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ShowHideColumns_CanExecute);
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.ShowHideColumns_Executed);
                    return;
                case 40:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingRenameSection);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingRenameSectionCanExecute);
                    return;
                case 41:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.DuplicateSection_Executed);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.DuplicateSection_CanExecuted);
                    return;
                case 42:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.AutoSizeSelectedColumns_Executed);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.AutoSizeSelectedColumns_CanExecute);
                    return;
                case 43:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingReduction);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingReduction_CanExecute);
                    return;
                case 44:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingTemplate);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingTemplate_CanExecute);
                    return;
                case 45:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_NvramUpdate);
                    return;
                case 46:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_NewFormula);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.NewFormula_CanExecute);
                    return;
                case 47:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_AddSectionImage);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.AddSectionImage_CanExecute);
                    return;
                case 48:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingShowHideFormulas);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CanExecuteShowHideFormulas);
                    return;
                case 49:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_DeleteNoteSectionItems);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.DeleteNoteSectionItems_CanExecute);
                    return;
                case 50:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_EditFormula);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.EditFormula_CanExecute);
                    return;
                case 51:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_ShowAutoExportDialog);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ShowAutoExportDialog_CanExecute);
                    return;
                case 52:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_ShowAutoSaveDialog);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ShowAutoSaveDialog_CanExecute);
                    return;
                case 53:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.ZoomIn_Executed);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ZoomInOrOut_CanExecute);
                    return;
                case 54:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.ZoomOut_Executed);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ZoomInOrOut_CanExecute);
                    return;
                case 55:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_CopySummary);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CopySummary_CanExecute);
                    return;
                case 56:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_PasteSummary);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.PasteSummary_CanExecute);
                    return;
                case 57:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingDeleteSectionExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingDeleteSectionCanExecute);
                    return;
                case 58:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBindingAddCuvetteSetExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBindingAddCuvetteSetCanExecute);
                    return;
                case 59:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_BrowseToWebExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.CommandBinding_BrowseToWebCanExecute);
                    return;
                case 60:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_UserAccountInformation);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.UserAccountInformation_CanExecute);
                    return;
                case 61:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_UnlockInstrument);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.UnlockInstrument_CanExecute);
                    return;
                case 62:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_LockInstrument);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.LockInstrument_CanExecute);
                    return;
                case 63:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_ReleaseProtocol);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ReleaseProtocol_CanExecute);
                    return;
                case 64:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_Statements);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.Statements_CanExecute);
                    return;
                case 65:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_DocumentStatus);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.DocumentStatus_CanExecute);
                    return;
                case 66:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_AuditTrail);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.AuditTrail_CanExecute);
                    return;
                case 67:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_UserLogOff);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.UserLogOff_CanExecute);
                    return;
                case 68:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_ChangePassword);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ChangePassword_CanExecute);
                    return;
                case 69:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_UserLogin);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.UserLogin_CanExecute);
                    return;
                case 70:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_UserLock);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.UserLock_CanExecute);
                    return;
                case 71:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_PrintAllPDFExecuted);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.PrintAllPDF_CanExecute);
                    return;
                case 72:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.GraphSettings_Execute);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.GraphSettings_CanExecute);
                    return;
                case 73:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.EditGraph_Execute);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.EditGraph_CanExecute);
                    return;
                case 74:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.GraphAppearance_Execute);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.GraphAppearance_CanExecute);
                    return;
                case 75:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.ReadPlateOrCuvette_Executed);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ReadPlateOrCuvette_CanExecute);
                    return;
                case 76:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.ReadCuvetteRef_Executed);
                    ((System.Windows.Input.CommandBinding)(target)).CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.ReadCuvetteRef_CanExecute);
                    return;
                case 77:
                    this.Ribbon = ((Infragistics.Windows.Ribbon.XamRibbon)(target));
                    return;
                case 78:
                    this.MainRibbonTabItem = ((Infragistics.Windows.Ribbon.RibbonTabItem)(target));
                    return;
                case 79:
                    this.instrumentStatusGroup = ((Infragistics.Windows.Ribbon.RibbonGroup)(target));
                    return;
                case 80:
                    this.instrumentStatusRibbonGroup = ((SoftMaxProApp.Instrument.InstrumentStatusRibbonGroup)(target));
                    return;
                case 81:
                    this.mInstrumentControlsRibbonGroup = ((SoftMaxProApp.Ribbon.InstrumentCommandsGroup)(target));
                    return;
                case 82:
                    this.mProtocolManagerMainUi = ((SoftMaxProApp.Ribbon.ProtocolManagerMainUi)(target));
                    return;
                case 83:
                    this.mAcquisitionCommandRibbonGroup = ((SoftMaxProApp.Ribbon.AcquisitionSettingsRibbonGroup)(target));
                    return;
                case 84:
                    this.instrumentControlReadStatus = ((SoftMaxProApp.Instrument.InstrumentControlReadStatus)(target));
                    return;
                case 85:
                    this.newSectionRibbonGroup = ((HomeSectionsRibbonGroup)(target));
                    return;
                case 86:
                    this.plateOrCuvetteTemplateActionsRibbonGroup = ((SoftMaxProApp.Ribbon.PlateOrCuvetteTemplateActionsRibbonGroup)(target));
                    return;
                case 87:
                    this.mHomeFormattingToolsRibbonGroup = ((HomeFormattingToolsRibbonGroup)(target));
                    return;
                case 88:
                    this.ProtocolsRibbonGroup = ((SoftMaxProApp.Ribbon.ProtocolsRibbonGroup)(target));
                    return;
                case 89:
                    this.viewRibbonTabItem = ((SoftMaxProApp.ViewRibbonTabItem)(target));
                    return;
                case 90:
                    this.mControlsRibbonGroup = ((SoftMaxProApp.Ribbon.ControlsRibbonGroup)(target));
                    return;
                case 91:
                    this.mPlateOrCuvetteAdvanceControlsRibbonGroup = ((SoftMaxProApp.Ribbon.PlateOrCuvetteAdvanceControlsRibbonGroup)(target));
                    return;
                case 92:
                    this.GxPRibbonGroup = ((SoftMaxProApp.Ribbon.GxPRibbonTools)(target));
                    return;
                case 93:
                    this.GxPStatementsGroup = ((SoftMaxProApp.Ribbon.GxPStatementsGroup)(target));
                    return;
                case 94:
                    this.GxPInstrumentGroup = ((SoftMaxProApp.Ribbon.GxPInstrumentGroup)(target));
                    return;
                case 95:
                    this.mInstrumentDiagnosticsRibbonGroup = ((SoftMaxProApp.Ribbon.InstrumentDiagnosticsGroup)(target));
                    return;
                case 96:
                    this.mApplicationMenu = ((Infragistics.Windows.Ribbon.ApplicationMenu)(target));
                    return;
                case 97:
                    ((System.Windows.Controls.Primitives.ButtonBase)(target)).Click += new System.Windows.RoutedEventHandler(this.SoftMaxProOptions_Click);
                    return;
                case 98:
                    ((System.Windows.Controls.Primitives.ButtonBase)(target)).Click += new System.Windows.RoutedEventHandler(this.ExitSoftMaxPro_Click);
                    return;
                case 99:
                    this.mainGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 100:
                    this.mDockManager = ((Infragistics.Windows.DockManager.XamDockManager)(target));
                    return;
                case 101:
                    this.chatPanelConsole = ((SoftMaxProApp.CommandConsoleUI)(target));
                    return;
                case 102:
                    this.documentContentSplitPane = ((Infragistics.Windows.DockManager.SplitPane)(target));
                    return;
                case 103:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.CommandBinding_ShowSMPHelpExecuted);
                    return;
                case 104:
                    this.defaultTabGroupPane = ((Infragistics.Windows.DockManager.TabGroupPane)(target));
                    return;
                case 105:
                    this.CalculationState = ((System.Windows.Controls.Label)(target));
                    return;
                case 106:
                    this.mZoomInPercent = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 107:
                    this.ZoomOutButton = ((System.Windows.Controls.Button)(target));
                    return;
                case 108:
                    this.mZoomSlider = ((System.Windows.Controls.Slider)(target));
                    return;
                case 109:
                    this.ZoomInButton = ((System.Windows.Controls.Button)(target));
                    return;
                default:
                    this._contentLoaded = true;
                    return;
            }
        }
    }
	}
