/*
 * Handles the main window's ribbon and keyboard commands for the selected document: exporting,
 * plate templates, section actions, predefined protocol loading, note formulas, zoom and
 * duplication. It also manages the document panes. Nearly every handler reads the static
 * ApplicationController.DocumentController. CanExecute handlers copy a flag from its
 * CommandController. Executed handlers first require a document with one selected section, cast
 * that section to a specific type, and act only when the cast succeeds. Some handlers forward to
 * the newSectionRibbonGroup or plateOrCuvetteTemplateActionsRibbonGroup controls. Panes live in
 * mDocumentPaneMap by document key: CreateNewDocumentPane registers and subscribes, and
 * OnClosingDocument undoes that before disposing sections and then experiments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

using GALRARIX.EnterpriseLoggingFramework;
using GALRARIX.ExceptionLogging;
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ViewModel;
using GALRARIX.PluginManager;
using GALRARIX.PluginsFrameworkManager;
using GALRARIX.PlateMap;
using GALRARIX.Printing;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using GALRARIX.Utilities;

using SoftMaxPro;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.AutomationServer;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.Enums;
using SoftMaxPro.FormulaEditor;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.Services;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.Services;

using SoftMaxPro.Services.ApplicationMenu;
using SoftMaxPro.ApplicationController.Licensing;
using GALRARIX.Licensing;
using SoftMaxPro.ViewController.ViewModel;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
  public sealed partial class SoftMaxProWindow : IUser, IDisposable, ISectionImageProvider
  {
    #region Methods

    #region Menu Actions
    #region File Commands

    /// <summary>
    /// Shared by the data and protocol export commands, which differ only in dialog filter and file
    /// type. The save dialog opens with the selected document's name. The document's content comes
    /// from its own save file info, not from the chosen target, and is written to the target with
    /// the given file type. An audit entry then records the target, the export kind, the document's
    /// resolved file name and whether a file was overwritten.
    /// </summary>
    private void ExportDocument(string filter, SMPFileType fileType)
    {
      try
      {
        var fileName = OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(this, ApplicationController.ApplicationController.DocumentController.SelectedDocument.Name, "", filter, true, "Export Document");
        // An empty name means the dialog was cancelled, so nothing is written or audited.
        if (string.IsNullOrEmpty(fileName))
          return;

        // Must run before SaveData, because once the save succeeds the file exists and the
        // overwrite case could no longer be told apart. A new target records a single space in the
        // audit instead of the overwritten text.
        var exportResult = File.Exists(fileName) ? Properties.Resources.ExportDocumentOverwritten : " ";

        // The stream is built from the document's save file info, so the export carries the same
        // content a normal save would produce, whatever name the user picked.
        var stream = OpenSaveDialogHelper.DataPersistence.AutoSelect.GetData(ApplicationController.ApplicationController.DocumentController.SelectedDocument.GetSaveDocumentFileInfo(false));
        var saveResult = OpenSaveDialogHelper.DataPersistence.Filebased.SaveData(new FileSelection { FileName = fileName, FileType = fileType }, stream);

        // A locked, read-only or unreachable target does not throw: the save reports it in its
        // result, which is shown to the user like a thrown error.
        if (saveResult != FileOperationResult.Success)
        {
          System.Windows.MessageBox.Show(saveResult.ToString(), "Export Document", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
          return;
        }

        // The audit entry is written only after SaveData succeeds, so an export that fails leaves
        // no audit record.
        ApplicationController.ApplicationController.DocumentController.AuditLog.Audit(new DocumentGenericAuditMessage("ExportDocument", fileName,
            fileType == SMPFileType.Protocol ? Properties.Resources.ExportTypeProtocolDocument : Properties.Resources.ExportTypeDataDocument,
            ApplicationController.ApplicationController.DocumentController.SelectedDocument.GetSaveDocumentFileInfo(false).ResolvedFileName, exportResult,
            ApplicationController.ApplicationController.DocumentController.SelectedDocument));
      }
      catch (Exception ex)
      {
        // Export failures are traced and shown to the user; the message text is all that is
        // kept.
        SmpLogger.Trace(TraceEventId.ExportFile, "[SMP Export] Export file", ex.Message);
        System.Windows.MessageBox.Show(ex.Message, "Export Document", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
      }
    }

    private void CommandBinding_ExportDataCommand(object sender, ExecutedRoutedEventArgs e)
    {
      // The filter is a display text and a pattern separated by a bar, so only .sdax files are
      // listed in the dialog.
      ExportDocument("Data Files (*.sdax) | *.sdax", SMPFileType.Data);
    }

    private void CommandBinding_ExportProtocolCommand(object sender, ExecutedRoutedEventArgs e)
    {
      // Same as the data export, but lists .sprx files and records the export as a protocol
      // document in the audit.
      ExportDocument("Protocol Files (*.sprx) | *.sprx", SMPFileType.Protocol);
    }
    #endregion

    #region Templates Commands

    /// <summary>
    /// Copying is forwarded to the template ribbon group only for plate sections. For any other
    /// selected section the command does nothing, even if CanExecute enabled it.
    /// </summary>
    private void CommandBindingCopyTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (ApplicationController.ApplicationController.DocumentController.CommandController.IsSelectedSectionIsPlateSection())
        plateOrCuvetteTemplateActionsRibbonGroup.CommandBindingCopyTemplateExecuted(sender, e); 
    }

    private void CommandBindingPasteTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (ApplicationController.ApplicationController.DocumentController.CommandController.IsSelectedSectionIsPlateSection())
        plateOrCuvetteTemplateActionsRibbonGroup.CommandBindingPasteTemplateExecuted(sender, e);
    }

    /// <summary>
    /// When the selected section is not a plate section, CanExecute is never assigned and keeps the
    /// WPF default of false, so paste stays disabled.
    /// </summary>
    private void CommandBindingPasteTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (ApplicationController.ApplicationController.DocumentController.CommandController.IsSelectedSectionIsPlateSection())
      {
        e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsTemplatePasteEnabled;
      }
    }

    /// <summary>
    /// Unlike paste, this depends only on permissions: default permission or enabled guest
    /// permission. The executed handler still ignores non-plate sections.
    /// </summary>
    private void CommandBindingCopyTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission
        || ApplicationController.ApplicationController.DocumentController.CommandController.IsGuestPermissionEnabled;
    }

    /// <summary>
    /// Same plate-section gate as copy and paste; other section types make export a no-op.
    /// </summary>
    private void CommandBindingExportTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (ApplicationController.ApplicationController.DocumentController.CommandController.IsSelectedSectionIsPlateSection())
        plateOrCuvetteTemplateActionsRibbonGroup.CommandBindingExportTemplateExecuted(sender, e);
    }

    /// <summary>
    /// Import is gated the same way, so templates are only imported into a plate section.
    /// </summary>
    private void CommandBindingImportTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (ApplicationController.ApplicationController.DocumentController.CommandController.IsSelectedSectionIsPlateSection())
        plateOrCuvetteTemplateActionsRibbonGroup.CommandBindingImportTemplateExecuted(sender, e);
    }
    #region New Section Commands

    private void CommandBinding_AddNoteCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // The enable state for adding a note is decided entirely by the new-section ribbon group.
      newSectionRibbonGroup.CommandBindingAddNoteCanExecute(sender, e);
    }
    #endregion
    #endregion

    #region Open section 

    /// <summary>
    /// Works on any section type through the base section's Settings method; with no document or
    /// more than one selected section, nothing happens.
    /// </summary>
    private void CommandBindingSettings(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.Settings();
    }

    /// <summary>
    /// Opens the acquired-data display of the single selected section, under the same selection
    /// rule as Settings.
    /// </summary>
    private void CommandBindingDisplay(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.AcquiredDataDisplay();
    }

    public void Settings_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var selectedPlateSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SoftMaxPro.ViewController.PlateSection;
      if (selectedPlateSection != null)
      {
        var settingsCmd = selectedPlateSection.SettingsCommand;
      }
    }

    /// <summary>
    /// The parameter's text picks which reader flag applies. "PlateSettings" contains "Plate" and
    /// uses the plate reader flag. "CuvetteSettings", a null parameter or lowercase "plate" fall to
    /// the cuvette flag, because Contains is case-sensitive.
    /// </summary>
    private void SettingsCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (e.Parameter != null && e.Parameter.ToString().Contains("Plate"))
      {
        e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPlateReaderSettingsButtonEnabled;
      }
      else
      {
        e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsCuvetteReaderSettingsButtonEnabled;
      }
    }

    private void CommandBindingCanExecuteMask(object sender, CanExecuteRoutedEventArgs e)
    {
      // Mirrors the controller's mask flag; the executed handler still checks the section type.
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsMaskButtonEnabled;
    }


    /// <summary>
    /// Besides the existing key rule, the modifiers must be exactly Alt: Ctrl+Alt+M with M still
    /// down also returns. After that, only a PlateOrCuvetteSetSection masks its selected wells;
    /// other section types ignore the command.
    /// </summary>
    private void CommandBindingMask(object sender, ExecutedRoutedEventArgs e)
    {
      // Ignore the M key when it is held down without Alt
      if (Keyboard.Modifiers != ModifierKeys.Alt && Keyboard.IsKeyDown(Key.M))
      {
        return;
      }

      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var selectedPlateOrCuvetteSetSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
      if (selectedPlateOrCuvetteSetSection != null)
      {
        selectedPlateOrCuvetteSetSection.MaskSelectedWells();
      }
    }

    private void CommandBindingCanExecuteZoom(object sender, CanExecuteRoutedEventArgs e)
    {
      // Enable state comes solely from the controller flag.
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsZoomButtonEnabled;
    }

    /// <summary>
    /// Zooms the selected well only when the single selected section is a PlateOrCuvetteSetSection.
    /// </summary>
    private void CommandBindingZoom(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var selectedPlateOrCuvetteSetSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
      if (selectedPlateOrCuvetteSetSection != null)
      {
        selectedPlateOrCuvetteSetSection.ZoomSelectedWell();
      }
    }

    private void CommandBindingCanExecute3DGraph(object sender, CanExecuteRoutedEventArgs e)
    {
      // Follows the controller's 3D graph flag; the type check happens in CommandBinding3DGraph.
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.Is3DGraphButtonEnabled;
    }

    /// <summary>
    /// The path depends on the current reader model, so each model has its own folder of default
    /// protocols. For data folder D, model M and name ABS.spr the result is D\Multimode\Detection
    /// Software\templates\DefProtocols\M\ABS.spr.
    /// </summary>
    private string GetDefaultProtocolLoadFile(string name)
    {
      var programDataFolder = SettingsPersistence.GetProgramDataFolder();
      var modelName = ReaderManager.Instance.CurrentReaderModelName;
      return Path.Combine(programDataFolder, @"Multimode\Detection Software\templates\DefProtocols", modelName) + @"\" + name;
    }

    private bool CommandLoadPredefinedFiles(string fileName)
    {
      // All three conditions must hold: the protocol file exists for the current reader model, the
      // user has default permission, and the user has the remote-control permission. The file
      // check runs on every CanExecute query.
      return File.Exists(GetDefaultProtocolLoadFile(fileName)) &&
             ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission &&
             ApplicationController.ApplicationController.DocumentController.CommandController.HasUserPermission(SMPAdminPermissions.RemoteControlPermission);
    }

    private void CommandBindingCanExecuteLoadAbs(object sender, CanExecuteRoutedEventArgs e)
    {
      // Without a GxP menu the first part passes outright. With one, the user also needs
      // read-plate permission and GxP must be online. Either way the ABS protocol must pass
      // CommandLoadPredefinedFiles.
      e.CanExecute = (!mGxPPlugin.HasGxPMenu || (mGxPPlugin.HasGxPMenu && mGxPPlugin.HasUserPermission(SMPAdminPermissions.ReadPlatePermission) && GxPIsOnline())) && CommandLoadPredefinedFiles("ABS.spr");
    }

    private void CommandBindingCanExecuteLoadFl(object sender, CanExecuteRoutedEventArgs e)
    {
      // Same rule as the ABS loader, applied to the FL protocol file.
      e.CanExecute = (!mGxPPlugin.HasGxPMenu || (mGxPPlugin.HasGxPMenu && mGxPPlugin.HasUserPermission(SMPAdminPermissions.ReadPlatePermission) && GxPIsOnline())) && CommandLoadPredefinedFiles("FL.spr");
    }

    private void CommandBindingCanExecuteLoadLum(object sender, CanExecuteRoutedEventArgs e)
    {
      // Same rule as the ABS loader, applied to the LUM protocol file.
      e.CanExecute = (!mGxPPlugin.HasGxPMenu || (mGxPPlugin.HasGxPMenu && mGxPPlugin.HasUserPermission(SMPAdminPermissions.ReadPlatePermission) && GxPIsOnline())) && CommandLoadPredefinedFiles("LUM.spr");
    }

    private void CommandBindingCanExecuteOpenTifImage(object sender, CanExecuteRoutedEventArgs e)
    {
      // Follows the controller's flag for opening a TIF image.
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsOpenTifImageButtonEnabled;
    }

    /// <summary>
    /// Shows the 3D graph only for a PlateOrCuvetteSetSection; other single selections are ignored.
    /// </summary>
    private void CommandBinding3DGraph(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var selectedPlateSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;

      if (selectedPlateSection != null)
      {
        selectedPlateSection.Show3DGraph();
      }
    }

    private PlateOrCuvetteSetSection GetFirstNonPlateSection()
    {
      foreach (var experiment in ApplicationController.ApplicationController.DocumentController.SelectedDocument.ExperimentList)
      {
        foreach (var section in experiment.SectionList)
        {
          if (!(section is PlateOrCuvetteSetSection))
          {
            section.SelectSection();
            return section as PlateOrCuvetteSetSection;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Searches experiments in list order and, within each, sections in order. The first
    /// PlateOrCuvetteSetSection is selected as a side effect and returned. Returns null, with the
    /// selection unchanged, when the document has no such section.
    /// </summary>
    private PlateOrCuvetteSetSection GetFirstPlateSection()
    {
      foreach (var experiment in ApplicationController.ApplicationController.DocumentController.SelectedDocument.ExperimentList)
      {
        foreach (var section in experiment.SectionList)
        {
          if (section is PlateOrCuvetteSetSection)
          {
            section.SelectSection();
            return section as PlateOrCuvetteSetSection;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Opens the protocol from the reader model's default folder, then prepares its first plate
    /// section for editing. The wait visual covers only the file open.
    /// </summary>
    private void OpenDefaultProtocolFile(string name)
    {
      SetWaitVisual(SmpWaitOption.Wait);
      var fileSelection = OpenFile(GetDefaultProtocolLoadFile(name), true);

      // Reset before any result check, so the early returns below never leave the window in the
      // wait state.
      SetWaitVisual(SmpWaitOption.Normal);

      // A null selection or any non-success result ends the load with no further action.
      if (fileSelection == null || fileSelection.FileOperationResult != FileOperationResult.Success)
        return;

      // GetFirstPlateSection also selects the section it returns.
      var plateSection = GetFirstPlateSection();
      if (plateSection == null)
        return;

      if (ApplicationController.ApplicationController.DocumentController.CommandController.IsPlateReaderSettingsButtonEnabled)
      {
        OpenEditSettingsUI(plateSection);
        // The plate section is selected again after the settings UI, so it is the selected section
        // when the method continues.
        plateSection.SelectSection();
      }

      // If AutoSaveDocument reports false, the newly opened document is closed, so the load leaves
      // a document open only when the autosave succeeds.
      if (!ApplicationController.ApplicationController.DocumentController.AutoSaveDocument())
        ApplicationController.ApplicationController.DocumentController.CloseDocument(ApplicationController.ApplicationController.DocumentController.SelectedDocument);
    }

    private void CommandBindingLoadAbs(object sender, ExecutedRoutedEventArgs e)
    {
      // Loads the absorbance default protocol; availability is decided by
      // CommandBindingCanExecuteLoadAbs.
      OpenDefaultProtocolFile("ABS.spr");
    }

    private void CommandBindingLoadFl(object sender, ExecutedRoutedEventArgs e)
    {
      OpenDefaultProtocolFile("Fl.spr");
    }

    private void CommandBindingLoadLum(object sender, ExecutedRoutedEventArgs e)
    {
      OpenDefaultProtocolFile("LUM.spr");
    }

    private void CommandBindingOpenTifImage(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var selectedPlateSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;

      if (selectedPlateSection != null)
      {
        // Only a PlateOrCuvetteSetSection can open a TIF image; other single selections are
        // ignored.
        selectedPlateSection.ShowOpenTifImage();
      }
    }
    #endregion
    #region Add buttons

    private void CommandBindingAddGraphCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Adding a graph is decided and performed by the new-section ribbon group; this window only
      // routes the command.
      newSectionRibbonGroup.CommandBindingAddGraphCanExecute(sender, e);
    }

    private void CommandBindingAddGraphExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      newSectionRibbonGroup.CommandBindingAddGraphExecuted(sender, e);
    }

    private void CommandBindingAddExperimentCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      newSectionRibbonGroup.CommandBindingAddExperimentCanExecute(sender, e);
    }

    private void CommandBindingAddExperimentExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      newSectionRibbonGroup.CommandBindingAddExperimentExecuted(sender, e);
    }
    #endregion

    #region Note Section Commands

    /// <summary>
    /// Only a SummaryContainerSection accepts a section image; for other section types the command
    /// is silently ignored.
    /// </summary>
    private void CommandBinding_AddSectionImage(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var note = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SummaryContainerSection;

      if (note != null)
        note.AddSectionImage();
    }

    /// <summary>
    /// Toggles formula display on a SummaryContainerSection under the same single-selection rule.
    /// </summary>
    private void CommandBindingShowHideFormulas(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var note = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SummaryContainerSection;

      if (note != null)
        note.ShowFormulas();
    }

    private void CanExecuteShowHideFormulas(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsShowHideFormulaEnabled;
    }

    private void AddSectionImage_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsAddSectionImageButtonEnabled;
    }

    private void CommandBinding_NewFormula(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.NewFormula();
    }

    /// <summary>
    /// IsNewFormulaEnabled is always required. A NoteSection also needs permission to edit notes
    /// text, and a GroupSection needs permission to edit group sections. The null-conditional chain
    /// makes a missing document or experiment fall through to the plain flag.
    /// </summary>
    private void NewFormula_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (ApplicationController.ApplicationController.DocumentController.SelectedDocument?.SelectedExperiment?.SingleSelectedSection is SoftMaxPro.ViewController.NoteSection)
        e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsNewFormulaEnabled && ApplicationController.ApplicationController.DocumentController.CommandController.HasUserPermissionToEditNotesText;
      else if (ApplicationController.ApplicationController.DocumentController.SelectedDocument?.SelectedExperiment?.SingleSelectedSection is SoftMaxPro.ViewController.GroupSection)
        e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsNewFormulaEnabled && ApplicationController.ApplicationController.DocumentController.CommandController.UserHasPermissionToEditGroupSection;
      else
        e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsNewFormulaEnabled;
    }

    /// <summary>
    /// Deletes the selected items inside the note; the section itself stays.
    /// </summary>
    private void CommandBinding_DeleteNoteSectionItems(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var noteSection = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SummaryContainerSection;

      if (noteSection != null)
        noteSection.DeleteSelectedSections();
    }

    private void DeleteNoteSectionItems_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsDeleteNoteSectionItemEnabled;
    }

    /// <summary>
    /// Needs both a SummaryContainerSection and a SummaryContainerSectionUI. The editor's single
    /// selected item is passed as a MovableFormulaViewModel, which is null when the selected item
    /// is of another type.
    /// </summary>
    private void CommandBinding_EditFormula(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var note = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as SummaryContainerSection;

      if (note != null)
      {
        var ui = note.SectionBaseUi as SummaryContainerSectionUI;
        if (ui != null)
        {
          ui.EditFormula(note.NotesEditorViewModel.SingleSelectedItem as MovableFormulaViewModel, note);
        }
      }
    }

    private void CommandBinding_CopySummary(object sender, ExecutedRoutedEventArgs e)
    {
      // Static call with no selection check here; whether copying is allowed comes from
      // CopySummary_CanExecute.
      SummaryContainerSectionUI.CopyMovableFormula();
    }

    /// <summary>
    /// The section type is not checked directly: the cast of its UI to SummaryContainerSectionUI
    /// decides whether pasting happens.
    /// </summary>
    private void CommandBinding_PasteSummary(object sender, ExecutedRoutedEventArgs e)
    {
      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;

      var ui = ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.SingleSelectedSection.SectionBaseUi as SummaryContainerSectionUI;
      if (ui != null)
      {
        ui.PasteMovableFormula();
      }
    }

    private void CopySummary_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsCopySummaryEnabled;
    }

    private void PasteSummary_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPasteSummaryEnabled;
    }

    private void EditFormula_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsEditFormulaEnabled;
    }
    #endregion

    #region Zoom Commands

    /// <summary>
    /// While the browser pane is active, CanExecute keeps its default of false and the zoom slider
    /// is disabled. Otherwise the view model flag drives both the commands and the slider, so they
    /// stay in step.
    /// </summary>
    private void ZoomInOrOut_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (mBrowserPane != null && mBrowserPane.IsActivePane)
      {
        if (mZoomSlider != null)
          mZoomSlider.IsEnabled = false;
      }
      else
      {
        e.CanExecute = _zoomViewModel.IsZoomFeatureEnabled;

        if (mZoomSlider != null)
          mZoomSlider.IsEnabled = e.CanExecute;
      }
    }

    private void ZoomIn_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // The zoom level is held by _zoomViewModel; this handler only asks it to step in.
      _zoomViewModel.ZoomIn();
    }

    private void ZoomOut_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // Steps the view model's zoom out; the enable state comes from ZoomInOrOut_CanExecute.
      _zoomViewModel.ZoomOut();
    }
    #endregion

    #region Navigation Commands

    private void CommandBindingDeleteSectionExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Deletion logic and its enable state live in the new-section ribbon group.
      newSectionRibbonGroup.CommandBindingDeleteSectionExecuted(sender, e);
    }

    private void CommandBindingDeleteSectionCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      newSectionRibbonGroup.CommandBindingDeleteSectionCanExecute(sender, e);
    }

    private void CommandBindingAddCuvetteSetExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Adding a cuvette set is also delegated, as is its CanExecute below.
      newSectionRibbonGroup.CommandBindingAddCuvetteSetExecuted(sender, e);
    }

    private void CommandBindingAddCuvetteSetCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      newSectionRibbonGroup.CommandBindingAddCuvetteSetCanExecute(sender, e);
    }


    /// <summary>
    /// A selected experiment takes priority: the whole experiment is duplicated and the method
    /// returns. Otherwise the selected sections are duplicated, but only when exactly one section
    /// is selected. The null checks come first because IsSelected is read from the selected
    /// experiment.
    /// </summary>
    private void DuplicateSection_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      if (ApplicationController.ApplicationController.DocumentController.SelectedDocument == null ||
        ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment == null)
        return;

      if (ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.IsSelected)
      {
        ApplicationController.ApplicationController.DocumentController.SelectedDocument.DuplicateExperiment();
        return;
      }

      if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsDocumentAndSingleSectionSelected)
        return;


      ApplicationController.ApplicationController.DocumentController.SelectedDocument.SelectedExperiment.DuplicateSelectedSections();
    }

    private void DuplicateSection_CanExecuted(object sender, CanExecuteRoutedEventArgs e)
    {
      // The controller flag decides availability for both experiment and section duplication.
      e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.CanDuplicateSection;
    }

    #endregion
    #endregion

    #region Private Methods

    /// <summary>
    /// Gives the view tab the document split pane. If the application's menu service is a ribbon
    /// menu service, it installs a tab-selection callback and builds the extended root menu items
    /// into the ribbon. Any other service type skips both steps.
    /// </summary>
    private void HookUpRibbonGroupsToMainUI()
    {
      viewRibbonTabItem.SetDocumentContentSplitPane(documentContentSplitPane);

      //extended ribbon menu
      var ribbonMenuService = ApplicationController.ApplicationController.DocumentController.ApplicationServiceProvider.Menu as IRibbonMenuService;
      if (ribbonMenuService != null)
      {
        ribbonMenuService.OnSelectRibbonTab = item =>
        {
          // The tab is matched by header text, so "Home" selects the tab whose header text is
          // "Home". A null item or an unmatched header selects the first tab. No tab is selected
          // only when the ribbon has no tabs.
          var tabItem = Ribbon.Tabs.FirstOrDefault(tab => tab.Header.ToString() == item?.Header) ?? Ribbon.Tabs.FirstOrDefault();
          if (tabItem != null)
          {
            tabItem.IsSelected = true;
          }
        };
        var extendedRootMenuItems = ribbonMenuService.GetExtendedRootMenuItems();
        _extendedRibbonMenuOperator = new Ribbon.ExtendedRibbonMenuOperator(Ribbon);
        _extendedRibbonMenuOperator.Process(extendedRootMenuItems);
      }
    }

    /// <summary>
    /// Sets the automation state, creates the pane and subscribes to the document's closing event
    /// and the pane's Closing event. It then registers the pane under the document key, adds it to
    /// the tab group and activates it. OnClosingDocument undoes each of these registrations.
    /// </summary>
    private void CreateNewDocumentPane(Document document, IDocumentViews views)
    {
      //when loading a document, make sure to select the last section
      ApplicationController.ApplicationController.DocumentController.ApplicationAutomationState = ApplicationAutomationState.ReadyForNextCommand;
      
      var documentpane = new DocumentPane(document, views);
      document.ClosingDocumentEvent += OnClosingDocument;
      documentpane.Closing += documentPane_Closing;
      mDocumentPaneMap.Add(document.Key, documentpane);
      // Index 0 puts the newest document first in the tab group.
      mSelectedTabGroupPane.Items.Insert(0, documentpane);
      documentpane.Activate();
    }

    /// <summary>
    /// Looks the pane up by document key, removes both event subscriptions made at creation,
    /// disposes the pane and drops it from the tab group and the map. The document's sections and
    /// experiments are then disposed.
    /// </summary>
    private void OnClosingDocument(Document document)
    {
      DocumentPane documentpane = mDocumentPaneMap[document.Key];

      if (documentpane != null)
      {
        document.ClosingDocumentEvent -= OnClosingDocument;
        documentpane.Closing -= documentPane_Closing;
        documentpane.Dispose();
        mSelectedTabGroupPane.Items.Remove(documentpane);
        mDocumentPaneMap.Remove(document.Key);
      }

      foreach (var experimentSection in document.ExperimentList)
      {
        foreach (var baseSection in experimentSection.SectionList)
        {
          // The section's UI reference is removed before the section is disposed.
          DocumentPane.RemoveSectionUIReference(baseSection);
          baseSection.Dispose();
        }
        experimentSection.SectionList.Clear();
        // For Experiments, dispose only after the sections have all been disposed.
        experimentSection.Dispose();
      }

      // Leaves the document with an empty experiment list, so it holds no references to the
      // disposed experiments.
      document.ExperimentList.Clear();
    }

    #endregion
    #endregion
  }
}
