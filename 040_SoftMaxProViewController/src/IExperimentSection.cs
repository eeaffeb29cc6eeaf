namespace SoftMaxPro.ViewController
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Xml.Linq;
  using DocumentModelInterface;
  using GALRARIX.PlateMap.ViewModel;
  using GALRARIX.PlateMapModel;
  using GALRARIX.SoftMaxProGxPInterface;
  using SoftMaxPro.NaNUtility;
  using SoftMaxPro.ReaderInterface;
  using SoftMaxPro.Reduction.ViewModel;
  using SoftMaxPro.ViewController.DisplayModel;
  using DocumentModelWrapper;
  using SoftMaxPro.ImportFeature.Interfaces;

  /// <summary>
  /// Provides facilities needed for an Experiment Section.
  /// </summary>
  public interface IExperimentSection : ISection, ISectionPublic, ISectionContainer
  {
    /// <summary>
    /// Gets a value
    /// indicating whether this section has data.
    /// </summary>
    bool HasData { get; }

    /// <summary>
    /// Sections currently selected within this experiment. This collection must stay consistent
    /// with the selection-count properties below.
    /// </summary>
    ObservableCollection<BaseSection> SelectedSections { get; }
    /// <summary>
    /// Section name that is unique within the document. Renaming and duplicating sections depend on
    /// it.
    /// </summary>
    string UniqueSectionName { get; }
    string IconPath { get; }
    /// <summary>
    /// Object to lock on when this experiment's section list is accessed from more than one thread.
    /// </summary>
    object LockObject { get; }
    /// <summary>
    /// Child sections in display order. Move, Copy and Add with an index all work on indexes into
    /// this list.
    /// </summary>
    ObservableCollection<ISection> SectionList { get; }
    /// <summary>
    /// Group types defined by this experiment's template. ApplyGroups replaces them.
    /// </summary>
    GroupTypes GroupTypes { get; }

    /// <summary>
    /// The following properties are derived from SelectedSections. For example, with two sections
    /// selected, NumberOfSelectedSections is 2, IsMoreThanOneSectionSelected is true and
    /// SingleSelectedSection gives no single section.
    /// </summary>
    bool IsMoreThanOneSectionSelected { get; }
    /// <summary>
    /// Index in SectionList of the first selected section.
    /// </summary>
    int IndexOfFirstSelectedSection { get; }
    int NumberOfSelectedSections { get; }
    ISection SingleSelectedSection { get; }
    bool IsSingleSectionSelected { get; }
    /// <summary>
    /// Section that was selected most recently. SelectLastSelectedSection restores the selection to
    /// it.
    /// </summary>
    ISection LastSelectedSection { get; set; }
    int NumberOfPlateSectionsWithData { get; }
    int NumberOfPlateSections { get; }
    /// <summary>
    /// Delay between automatic plate reads for this experiment.
    /// </summary>
    int PlateSectionAutoReadDelayTime { get; set; }
    bool HasGroupsOrGraphs { get; }
    bool IsSinglePlateSectionSelected { get; }

    /// <summary>
    /// Tells if a
    /// cuvette set section is selected
    /// </summary>
    bool IsSingleCuvetteSetSectionSelected { get; }

    /// <summary>
    /// Tells if a
    /// note section is selected
    /// </summary>
    bool IsSingleNoteSectionSelected { get; }
    /// <summary>
    /// The "Single...Selected" flags require exactly one selected section of the named kind; they
    /// are false when several sections are selected.
    /// </summary>
    bool IsSinglePlateSectionTemplateSelected { get; }
    bool IsSingleGroupSectionSelected { get; }
    bool IsSingleGraphSectionSelected { get; }
    bool IsSingleNotesSectionSelectedAndExpanded { get; }
    /// <summary>
    /// True while a read is in progress within this experiment.
    /// </summary>
    bool IsReadingInProgress { get; }

    /// <summary>
    /// Open the experiment node and its subsystem when clicked
    /// </summary>
    void OpenNode();

    /// <summary>
    /// Subscribe to sectionlist changed event
    /// </summary>
    void SubscribeToItemsCollectionChanged();

    /// <summary>
    /// UnSubscribe to sectionlist changed event
    /// </summary>
    void UnsubscribeToItemsCollectionChanged();
    /// <summary>
    /// Opens the template editor for the given template plate. ApplyGroupEdit commits the result
    /// and CancelGroupEdit discards it.
    /// </summary>
    ITemplateEditorViewModel EditTemplate(TemplatePlate templatePlate);
    /// <summary>
    /// Rebuilds the group and graph sections after the template or the data has changed.
    /// </summary>
    void RefreshGroupsAndGraphs();
    void UpdateGroups();
    /// <summary>
    /// Replaces the experiment's group types. copiedGroupGuidLut maps the Guids of copied groups to
    /// their new Guids, so references to copied groups can be redirected; it may be null when no
    /// groups were copied.
    /// </summary>
    void ApplyGroups(GroupTypes groupTypes, bool resetDependentSettings, IEnumerable<KeyValuePair<Guid, Guid>> copiedGroupGuidLut = null);
    /// <summary>
    /// Commits an edit made in the template editor to the section being edited.
    /// </summary>
    void ApplyGroupEdit(PlateOrCuvetteSetSection editContainer, ITemplateEditorViewModel templateEditorViewModel);
    /// <summary>
    /// Discards an edit started with EditTemplate.
    /// </summary>
    void CancelGroupEdit();
    /// <summary>
    /// Returns the plate or cuvette section that owns the given template plate.
    /// </summary>
    PlateOrCuvetteSetSection GetTemplateSection(TemplatePlate plate);
    /// <summary>
    /// True if a section with this name already exists in the experiment. Use it before renaming or
    /// adding a section.
    /// </summary>
    bool ContainsSection(string newNameOfSection);
    Collection<string> GetAllSectionNames();
    /// <summary>
    /// Returns an edit view model for a graph that has not been added yet. The graph is added only
    /// by CommitAddOrEditGraphSection.
    /// </summary>
    GraphSectionEditVM GetNewGraphSectionEditVM();
    GraphSection GetNewGraphSection();
    void AddNewGraphSection(GraphSection graphSection);
    /// <summary>
    /// Commits a new or edited graph section.
    /// </summary>
    void CommitAddOrEditGraphSection(GraphSectionEditVM graphSectionEditVM);
    /// <summary>
    /// Commits curve-fit settings edited on a graph section.
    /// </summary>
    void CommitFitSettingsEditedGraphSection(GraphSettingsEditVM graphSettingsEditVm);
    /// <summary>
    /// Removes a new or cloned graph section that was not committed.
    /// </summary>
    void RemoveClonedGraphSection(GraphSection newOrClonedGraphSection);

    /// <summary>
    /// Add a new plate section. used by new plate button command.
    /// </summary>
    /// <returns>The newly added plate section.</returns>
    PlateSection AddNewPlateSection();
    /// <summary>
    /// The ...Command variants back the ribbon buttons. The plain Add... methods are for
    /// programmatic use.
    /// </summary>
    PlateSection AddNewPlateSectionCommand();
    NoteSection AddNewNoteSectionCommand();
    CuvetteSetSection AddNewCuvetteSetSectionCommand();

    /// <summary>
    /// Add a new plate section.  This overload add a default plate setup.
    /// </summary>
    /// <param name = "readerSettings">The reader settings to use for the new plate section.</param>
    /// <returns>The newly added plate section</returns>
    PlateSection AddNewPlateSection(ReaderSettingsBase readerSettings);
    /// <summary>
    /// Adds a plate section that will receive cloned content.
    /// </summary>
    DocumentModelWrapper.PlateSection AddNewPlateSectionForClone();
    NoteSection AddNewNoteSection();
    /// <summary>
    /// Inserts the new note at the given index in SectionList.
    /// </summary>
    NoteSection AddNewNoteSection(int indexToAddTo);
    CuvetteSetSection AddNewCuvetteSetSection();
    /// <summary>
    /// Creates a cuvette set section with the given reader, reduction and display settings.
    /// </summary>
    CuvetteSetSection AddNewCuvetteSetSection(ReaderSettingsBase readerSettings, DataReductionSettings reductionSettings, DisplayOptions displayOptions);

    /// <summary>
    /// Add the group model to the document
    /// </summary>
    /// <param name="group">Group model to be added to document</param>
    GroupSection AddNewGroupSection(Group group);
    /// <summary>
    /// Removes the group section of a group that is no longer valid.
    /// </summary>
    void RemoveInvalidGroupSection(Group group);

    /// <summary>
    /// Copy the specified plate.
    /// </summary>
    /// <param name = "indexToCopyTo">The index to where a
    /// copy should be made.</param>
    /// <param name = "originalPlateSection">The original plate.</param>
    /// <returns>The newly added plate.</returns>
    PlateSection CopyPlateSection(int indexToCopyTo, PlateSection originalPlateSection);

    /// <summary>
    /// Gets the plate section containing data for applying data from external source based on selected section
    /// </summary>
    /// <param name="importDataSetName">The import data set name to get plate section for.</param>
    /// <param name="importTargetFailMessage">The import Fail message if not appropriate section is selected</param>
    /// <returns>The plate section to update with data from external plugin source</returns>
    ISmpImportPlateDataTarget GetPlateSectionForImport(string importDataSetName, out string importTargetFailMessage);

    /// <summary>
    /// The method checks to see if message needs to be shown for import window and then displays it.
    /// It also checks if the log needs to be turned off of on and the log and audit trail entry is created.
    /// </summary>
    void DisplayImportMessageAndLogAuditTrail(string message);
    /// <summary>
    /// Returns a copy of the section's template, so it can be edited without changing the original.
    /// </summary>
    TemplatePlate GetClonedTemplatePlate(PlateOrCuvetteSetSection plateOrCuvetteSetSection);
    /// <summary>
    /// Returns a copy of the group types, so they can be edited without changing the originals.
    /// </summary>
    GroupTypes GetClonedGroupTypes();
    /// <summary>
    /// Inserts a copy of the cuvette set at the given index and returns the copy.
    /// </summary>
    CuvetteSetSection CopyCuvetteSetSection(int indexToCopyTo, CuvetteSetSection originalCuvetteSetSection);

    /// <summary>
    /// Copy the specified note.
    /// </summary>
    /// <param name = "indexToCopyTo">The index to where a
    /// copy should be made.</param>
    /// <param name = "originalNoteSection">The original note.</param>
    /// <returns>The newly added note.</returns>
    NoteSection CopyNoteSection(int indexToCopyTo, NoteSection originalNoteSection);

    /// <summary>
    /// Copy the specified graph section.
    /// </summary>
    /// <param name = "indexToCopyTo">The index to where a
    /// copy should be made.</param>
    /// <param name = "originalGraphSection">The original graph.</param>
    /// <returns>The newly added graph.</returns>
    GraphSection CopyGraphSection(int indexToCopyTo, GraphSection originalGraphSection);

    /// <summary>
    /// Move the specified section.
    /// </summary>
    /// <param name="sourceItemIndex">The index the item is being compared from.</param>
    /// <param name="targetItemIndex">The index the item should be placed after.</param>
    void Move(int sourceItemIndex, int targetItemIndex);

    /// <summary>
    /// Removes the given plate clone from the plate section.
    /// </summary>
    void RemovePlateCloneModel(PlateSection plateSection, PlateCloneViewModel plateClone);

    /// <summary>
    /// Delete the specified section.
    /// </summary>
    /// <param name="section">The section to delete.</param>
    [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification="Consider implementing")]
    void DeleteSection(BaseSection section);
    /// <summary>
    /// The three overloads of ApplyGroupBlankUpdate apply blank updates for one group, for a list
    /// of groups, or for all groups of the edited container.
    /// </summary>
    void ApplyGroupBlankUpdate(Group group, PlateOrCuvetteSetSection editContainer);
    void ApplyGroupBlankUpdate(IEnumerable<Group> updateGroupList, PlateOrCuvetteSetSection editContainer);
    void ApplyGroupBlankUpdate(PlateOrCuvetteSetSection editContainer);
    /// <summary>
    /// Returns the plate or cuvette set that should be read after the given section.
    /// </summary>
    PlateOrCuvetteSetSection GetNextPlateOrCuvetteToRead(ISection plateSetSection);
    /// <summary>
    /// Duplicates every selected section.
    /// </summary>
    void DuplicateSelectedSections();
    bool IsSectionSelected(BaseSection section);
    /// <summary>
    /// Pastes a template together with its group sections. PasteTemplate pastes the template alone.
    /// </summary>
    void PasteTemplateWithGroupSection();
    void PasteTemplate();
    /// <summary>
    /// Removes every section. DeleteSelectedSections removes only the sections in SelectedSections.
    /// </summary>
    void DeleteAllSections();
    void DeleteSelectedSections();
    void DeselectAllSections();
    /// <summary>
    /// Inserts a copy of the group section at index i and links it to the given group.
    /// </summary>
    GroupSection CopyGroupSection(int i, GroupSection groupSection, Group group);
  }

  /// <summary>
  /// A section that belongs to an experiment.
  /// </summary>
  internal interface IExperimentsChildSection : ISection, ISectionPublic
  {
    /// <summary>
    /// Experiment that contains this section.
    /// </summary>
    IExperimentSection ParentExperiment { get; }
  }

  /// <summary>
  /// Graph section as seen from inside the project. It exposes the title and the plots.
  /// </summary>
  internal interface IGraphSection : IExperimentsChildSection, ISection, ISectionPublic
  {
    string GraphTitle { get; }
    IEnumerable<IGraphPlotVM> Plots { get; }
  }

  /// <summary>
  /// Exports section data as XML, in plate layout or in time layout, according to the export
  /// options.
  /// </summary>
  internal interface IExportData
  {
    XElement ExportDataAsXml(ViewModel.ExportOption exportOption);
    string ExportDataAsPlateFormat(ViewModel.ExportOption exportOption);
    string ExportDataAsTimeFormat(ViewModel.ExportOption exportOption);
  }

  /// <summary>
  /// Supplies the text for each part of a legend. GetUserDetails takes the GxP plugin as a
  /// parameter because the user details come from it.
  /// </summary>
  internal interface ILegendUpdate
  {
    string GetDeviceInfo();
    string GetReadDetails();
    string GetTemperatureInfo();
    string GetUserDetails(ISoftMaxProGxP softMaxProGxP);
    string GetChecksumResults();
  }

  /// <summary>
  /// Copies plate data to the clipboard and pastes it back. Internal data stands for the plate's
  /// own copy, used when the Windows clipboard text does not match the plate format.
  /// </summary>
  internal interface IPlateClipboardUtility
  {
    /// <summary>
    /// True if a copy holding internal data is available.
    /// </summary>
    bool CopyHasInternalData();
    string CopyPlateToClipboard(IPlateSection plateSection);
    bool ClipboardContainsText();
    ReaderSettingsBase GetCopiedDataSettings(IPlateSection plateSection);
    /// <summary>
    /// Pastes either the internal data or clipboardText into the plate, depending on
    /// useInternalData. Returns false if the paste fails.
    /// </summary>
    bool PasteDataFromClipboardToPlate(IPlateSection plateSection, bool useInternalData, string clipboardText);

    /// <summary>
    /// Save provided text into the user's Windows (Excel) clipboard.
    /// </summary>
    /// <param name="text">The text to save to the clipboard.</param>
    /// <returns><value>true</value> if the text was saved to the clipboard.</returns>
    bool SetClipboard(string text);

    /// <summary>
    /// Return the Windows Clipboard contents if they can be parsed according to the session's PlateFormat.
    /// </summary>
    /// <param name="useInternalData">true only if the Windows Clipboard contents do not conform to the current PlateFormat.</param>
    /// <returns>Windows Clipboard contents if they can be parsed according to the session's PlateFormat; null otherwise.</returns>
    string GetClipboardValues(out bool useInternalData);
  }

  /// <summary>
  /// Formula name and text together with their numeric display format. IsDecimalPlaces selects
  /// whether NumDecimalPlaces or NumSignificantFigure applies.
  /// </summary>
  internal interface IFormatedFormula
  {
    string Name { get; }
    string Formula { get; }
    int NumDecimalPlaces { get; }
    int NumSignificantFigure { get; }
    bool IsDecimalPlaces { get; }
    bool IsNumericNotation { get; }
  }

  /// <summary>
  /// Appearance settings for a graph, which combine the bar, custom X axis and scatter options.
  /// </summary>
  public interface IGraphOptions : IBarGraphOptions, ICustomXAxis, IScatterGraphOptions
  {
    string XAxisLabel { get; set; }
    string YAxisLabel { get; set; }
    bool ShowAxisScrollBar { get; set; }
    bool ShowXAxisMinorGridlines { get; set; }
    bool ShowYAxisMinorGridlines { get; set; }
    bool ShowXAxisMajorGridlines { get; set; }
    bool ShowYAxisMajorGridlines { get; set; }
    bool AutoscaleXAxis { get; set; }
    bool AutoscaleYAxis { get; set; }
    /// <summary>
    /// Axis limits are stored as strings. They apply only when the matching Autoscale flag is
    /// false.
    /// </summary>
    string MinimumXValue { get; set; }
    string MinimumYValue { get; set; }
    string MaximumXValue { get; set; }
    string MaximumYValue { get; set; }
    AxisScale XAxisScaleProperty { get; set; }
    AxisScale YAxisScaleProperty { get; set; }
    ViewModel.FontViewModel GraphTitleFontType { get; set; }
    ViewModel.FontViewModel GraphAxisFontType { get; set; }
    DocumentModelWrapper.GraphType SelectedGraphType { get; set; }
  }

  /// <summary>
  /// Hook that is called when a plate or cuvette read finishes.
  /// </summary>
  public interface IPlateCuvetteAutoSave
  {
    /// <summary>
    /// Checks whether the plate read was successful, if yes deselects all other experiments.Adds a
    /// plate section to the document if only 1 section is selected.
    /// </summary>
    void OnPlateReadCompleted(PlateOrCuvetteSetSection readingPlate);
  }

  /// <summary>
  /// UI actions for a plate or cuvette set section. Call PrepareForRead and InitRead before a read
  /// starts.
  /// </summary>
  public interface IPlateOrCuvetteSetUI
  {
    void PrepareForRead();
    void InitRead();
    /// <summary>
    /// Resets the view state after the reader settings have been changed.
    /// </summary>
    void ResetStateForNewSettings();
    void ShowZoomedGraphWindow();
    void Show3DGraph();
    void ShowOpenTifImage();
    void InvokeTemplateEditor(ITemplateEditorViewModel templateEditorViewModel);
    void InvokeReduction(ReductionViewModel templateEditorViewModel);
    void InvokeDisplayOptions(ViewModel.AcquiredDataDisplayOptionsViewModel acquiredDataDisplayOptionsViewModel);
    void OpenPlateWizard();
  }
}
