/*
 * Converts an experiment section and its child sections into serializable data objects and
 * rebuilds them from that data. Saving copies the base properties, the group types with the last
 * used colour, and each child section (chosen by its runtime type) into data.SectionList, then the
 * last selected section's name and the auto-read delay. Loading clears the experiment, rebuilds
 * the group types, and builds two lookups keyed by name, one for groups and one for samples. It
 * then recreates the sections in stored order, passing those lookups to the plate clone and
 * cuvette loaders, and afterwards applies the groups, restores HasData and recomputes the group
 * blank flags. SetSelectionFlag and CopyGraphPlotAxisDetailsFromDeserializedProperties work on an
 * already loaded experiment, matching sections by list position and by name respectively.
 */
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ViewModel;
using GALRARIX.PlateMapModel;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Enums;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ViewController.DisplayModel;
using SoftMaxPro.ViewController.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Provides methods for copying serializable properties (to 
    /// <see cref="SerializableExperimentSectionData"/>) from experiment section
    /// and de-serialized properties (from <see cref="SerializableExperimentSectionData"/>) to experiment section.
    /// </summary>
    public static class SerializableExperimentSection
    {
        #region Copy to Serializable Properties

        /// <summary>
        /// Copies serializable properties from 
        /// a. experiment section
        /// b. it's sections (only the plate sections are copied if
        ///                   <paramref name="isAutoSaveAfterPlateRead"/> is set to true)
        /// </summary>
        internal static void CopyToSerializableProperties(IExperimentSection experimentSection,
                                        SerializableExperimentSectionData data,
                                        SMPFileType fileType,
                                        bool isAutoSaveAfterPlateRead,
                                        bool serializeForExport)
        {
            // Nothing here clears data.SerializedGroupTypes or data.SectionList; entries are only
            // appended, so calling this twice on the same data object would list every group type
            // and section twice.
            SerializableBaseSection.CopyToSerializableProperties(experimentSection, data);
            if (experimentSection.GroupTypes != null)
            {
                // The colour is written with the instance ConvertToString and read back on load
                // with the static ColorConverter.ConvertFromString, so both sides must keep the
                // same string form.
                ColorConverter converter = new ColorConverter();
                data.ColorLastUsed = converter.ConvertToString(experimentSection.GroupTypes.ColorLastUsed);
                foreach (GroupType groupType in experimentSection.GroupTypes.GroupTypeCollection)
                {
                    SerializableGroupTypeData groupTypeData = new SerializableGroupTypeData();
                    SerializableGroupType.CopyToSerializableProperties(groupType, groupTypeData);
                    data.SerializedGroupTypes.Add(groupTypeData);
                }
            }
            // Each section is tried against five types with "as", which yields null on a mismatch;
            // a section of any other type matches no branch below and is left out of the output.
            foreach (BaseSection section in experimentSection.SectionList)
            {
                PlateSection plateSection = section as PlateSection;
                CuvetteSetSection cuvetteSetSection = section as CuvetteSetSection;
                GroupSection groupSection = section as GroupSection;
                GraphSection graphSection = section as GraphSection;
                NoteSection noteSection = section as NoteSection;
                // In auto-save-after-plate-read mode only plate sections are written, so note,
                // cuvette set, group and graph sections are absent from that output entirely.
                if (isAutoSaveAfterPlateRead)
                {
                    if (plateSection != null)
                    {
                        SerializablePlateSectionData serializablePlateSectionData = new SerializablePlateSectionData();
                        SerializablePlateSection serializablePlateSection =
                                         new SerializablePlateSection(serializablePlateSectionData);
                        // The wrapper writes into serializablePlateSectionData, the same object it
                        // was constructed with, and that object is then added to the list;
                        // fileType and serializeForExport only reach plate sections in this mode.
                        serializablePlateSection.CopyToSerializableProperties(plateSection, fileType, serializeForExport);
                        data.SectionList.Add(serializablePlateSectionData);
                    }
                }
                else
                {
                    // The checks form an else-if chain, so each section produces at most one
                    // entry, and list order in data matches section order in the experiment, which
                    // SetSelectionFlag relies on when loading.
                    if (noteSection != null)
                    {
                        SerializableNoteSectionData serializableNoteSectionData = new SerializableNoteSectionData();
                        // Serialize note section
                        SerializableNoteSection.CopyToSerializableProperties(noteSection, serializableNoteSectionData);
                        data.SectionList.Add(serializableNoteSectionData);
                    }
                    else if (plateSection != null)
                    {
                        SerializablePlateSectionData serializablePlateSectionData = new SerializablePlateSectionData();
                        SerializablePlateSection serializablePlateSection =
                                         new SerializablePlateSection(serializablePlateSectionData);
                        serializablePlateSection.CopyToSerializableProperties(plateSection, fileType, serializeForExport);
                        data.SectionList.Add(serializablePlateSectionData);
                    }
                    else if (cuvetteSetSection != null)
                    {
                        SerializableCuvetteSetSectionData serializableCuvetteSetSectionData = new SerializableCuvetteSetSectionData();
                        SerializableCuvetteSetSection serializableCuvetteSetSection =
                                         new SerializableCuvetteSetSection(serializableCuvetteSetSectionData);
                        // Cuvette sets receive fileType but not serializeForExport; only plate
                        // sections take the export flag.
                        serializableCuvetteSetSection.CopyToSerializableProperties(cuvetteSetSection, fileType);
                        data.SectionList.Add(serializableCuvetteSetSectionData);
                    }
                    else if (groupSection != null)
                    {
                        SerializableGroupSectionData serializableGroupSectionData = new SerializableGroupSectionData();
                        SerializableGroupSection serializableGroupSection =
                                         new SerializableGroupSection(serializableGroupSectionData);
                        // The group section wrapper fills serializableGroupSectionData, the object
                        // it was constructed with, which is then added to the list.
                        serializableGroupSection.CopyToDeserializedProperties(groupSection);
                        data.SectionList.Add(serializableGroupSectionData);
                    }
                    else if (graphSection != null)
                    {
                        SerializableGraphSectionData serializableGraphSectionData = new SerializableGraphSectionData();
                        SerializableGraphSection.CopyToSerializableProperties(graphSection, serializableGraphSectionData);
                        data.SectionList.Add(serializableGraphSectionData);
                    }
                }
            }
            // Only the name is stored; on load SetSelectionFlag finds the section again by
            // comparing names, so the last selected section is restored only if a section with
            // that name is written.
            if (experimentSection.LastSelectedSection != null)
            {
                data.LastSelectedSectionName = experimentSection.LastSelectedSection.Name;
            }
            // The auto-read delay is written in both modes, including auto-save after a plate
            // read.
            data.PlateSectionAutoReadDelayTime = experimentSection.PlateSectionAutoReadDelayTime;
        }

        #endregion Copy to Serializable Properties

        #region Copy from Deserialized Properties

        /// <summary>
        /// Copies de-serialized properties to experiment section
        /// </summary>
        internal static void CopyFromDeserializedProperties(SerializableExperimentSectionData data,
            IExperimentSection experimentSection, SMPFileType fileType)
        {
            // Clear section existing in the source document viewmodel
            experimentSection.DeleteAllSections();

            // Collection to hold group data for getting linked later by samples in plate clones
            Dictionary<string, Group> tempGroupCollection = new Dictionary<string, Group>();

            // Sample data is keyed by group name followed by sample name, e.g. group "G1" and
            // sample "S2" give "G1S2"; Dictionary.Add throws ArgumentException on a repeated key,
            // so a sample name repeated within one group stops the load.
            Dictionary<string, SerializableSampleData> tempSampleCollection = new Dictionary<string, SerializableSampleData>();

            // Create group type and add to temp GroupTypes
            GroupTypes groupTypes = new GroupTypes();

            // Set the last used group color
            if (!string.IsNullOrEmpty(data.ColorLastUsed))
                groupTypes.ColorLastUsed = (Color)ColorConverter.ConvertFromString(data.ColorLastUsed);

            // A null SerializedGroupTypes is tolerated, but the SerializedGroups and
            // SerializedSamples collections inside each entry are iterated without null checks.
            if (data.SerializedGroupTypes != null)
            {
                foreach (SerializableGroupTypeData serializedGroupType in data.SerializedGroupTypes)
                {
                    GroupType tempGroupType = new GroupType(serializedGroupType.TypeName);

                    foreach (SerializableGroupData serializableGroup in serializedGroupType.SerializedGroups)
                    {
                        Group tempGroup = new Group();
                        SerializableGroup.CopyFromDeserializedProperties(serializableGroup, tempGroup);
                        tempGroupType.AddGroup(tempGroup);

                        // Group names must be unique across all group types, because Add throws on
                        // a duplicate; group sections later fetch their Group from this dictionary
                        // by name.
                        tempGroupCollection.Add(tempGroup.Name, tempGroup);

                        foreach (SerializableSampleData serializableSampleData in serializableGroup.SerializedSamples)
                        {
                            tempSampleCollection.Add(tempGroup.Name + serializableSampleData.Name, serializableSampleData);
                        }
                    }
                    // groupTypes stays local until ApplyGroups runs after every section has been
                    // created.
                    groupTypes.GroupTypeCollection.Add(tempGroupType);
                }
            }

            // Each recreated plate section is paired with its stored data so that HasData can be
            // reassigned at the end, after ApplyGroups and section selection have run.
            var numerlizedReadSaveAsTime = new Dictionary<PlateSection, SerializablePlateSectionData>();

            // A null SectionList simply skips the loop; sections are added in stored order, which
            // keeps the list positions SetSelectionFlag expects.
            for (int index = 0;
                    data.SectionList != null && index < data.SectionList.Count;
                    index++)
            {
                // The exact type is compared with GetType() == typeof, so data of a subclass of
                // one of these types matches no branch and is skipped.
                if (data.SectionList[index].GetType() == typeof(SerializablePlateSectionData))
                {
                    SerializablePlateSectionData serializablePlateSetData =
                                    data.SectionList[index] as SerializablePlateSectionData;
                    PlateSection plateSection =
                        experimentSection.AddNewPlateSection(serializablePlateSetData.CurrentReaderSettings);

                    // For a kinetic read whose stored data has more time points than the reader
                    // settings request (e.g. 60 available against 50 configured), the model is
                    // extended by the difference (10) before CopyFromDeserializedProperties copies
                    // the data in.
                    if (serializablePlateSetData.HasData &&
                        serializablePlateSetData.CurrentReaderSettings.ReadType == ReadType.Kinetic &&
                        serializablePlateSetData.PlateData.AvailableTimePoints >
                        serializablePlateSetData.CurrentReaderSettings.NumberOfTimeSamples)
                    {
                        var numbderOfExtraTimePointsAvailable =
                            serializablePlateSetData.PlateData.AvailableTimePoints -
                            serializablePlateSetData.CurrentReaderSettings.NumberOfTimeSamples;

                        plateSection.ExtendModelForAppendRead(numbderOfExtraTimePointsAvailable);
                    }
                    numerlizedReadSaveAsTime.Add(plateSection, serializablePlateSetData);
                    SerializablePlateSection serializablePlateSection = new SerializablePlateSection(serializablePlateSetData);
                    serializablePlateSection.CopyFromDeserializedProperties(plateSection);

                    // The negation of this flag is passed to every clone loader below, so READ and
                    // VALIDATIONREAD files load their clones differently from other file types.
                    bool isSingleRead = fileType == SMPFileType.READ || fileType == SMPFileType.VALIDATIONREAD;

                    Collection<SerializablePlateCloneData> serializablePlateClones =
                        serializablePlateSetData.SerializablePlateClone;
                    // The first stored clone is written into PlateClones[0], so this code relies
                    // on AddNewPlateSection creating one clone already; further clones are created
                    // in the loop below.
                    if (serializablePlateClones.Count > 0)
                    {
                        SerializablePlateClone.CopyFromDeserializedProperties(serializablePlateClones[0],
                                                              plateSection.PlateClones[0],
                                                              tempGroupCollection,
                                                              tempSampleCollection, !isSingleRead);
                    }

                    // The selected clone defaults to index 0, and only clones from index 1 up are
                    // checked for IsSelectedClone; if several are flagged the last wins, e.g.
                    // flags on clones 1 and 3 give index1 = 3.
                    int index1 = 0;
                    for (int count = 1; count < serializablePlateClones.Count; count++)
                    {
                        // A new clone gets its own plate section from the parent experiment, then
                        // takes clone 0's data model and legend before its own stored properties
                        // are applied, so clone-specific values overwrite the copied ones;
                        // reversing this order would lose them.
                        plateSection.AddPlateCloneViewModel(serializablePlateClones[count].Name,
                                                            plateSection.ParentExperiment.AddNewPlateSectionForClone());
                        plateSection.CopyPlateDataToCloneDataModel(plateSection.PlateClones[count],
                                                                   plateSection.PlateClones[0]);
                        PlateSection.CopyPlateLegendInfo(plateSection.PlateClones[count],
                                                         plateSection.PlateClones[0]);

                        if (serializablePlateClones[count].IsSelectedClone)
                            index1 = count;
                        SerializablePlateClone.CopyFromDeserializedProperties
                            (serializablePlateSetData.SerializablePlateClone[count],
                             plateSection.PlateClones[count],
                             tempGroupCollection,
                             tempSampleCollection, !isSingleRead);
                    }
                    // This runs even when no clones were stored, in which case it still reads
                    // PlateClones[0] from the newly created section.
                    plateSection.SelectedPlateClone = plateSection.PlateClones[index1];
                }
                else if (data.SectionList[index].GetType() == typeof(SerializableNoteSectionData))
                {
                    SerializableNoteSection.CopyFromDeserializedProperties(
                        data.SectionList[index] as SerializableNoteSectionData,
                        experimentSection.AddNewNoteSection());
                }
                else if (data.SectionList[index].GetType() == typeof(SerializableCuvetteSetSectionData))
                {
                    SerializableCuvetteSetSectionData serializableCuvetteSetSectionData =
                                    data.SectionList[index] as SerializableCuvetteSetSectionData;
                    SerializableCuvetteSetSection serializableCuvetteSetSection =
                                     new SerializableCuvetteSetSection(serializableCuvetteSetSectionData);

                    // Reduction settings and display options are built from the stored data before
                    // the section exists, because AddNewCuvetteSetSection takes them as arguments;
                    // the display options stay at their defaults when none were stored.
                    DocumentModelWrapper.DataReductionSettings reductionSettings = new DocumentModelWrapper.DataReductionSettings();
                    SerializableReductionSettings.CopyFromDeserializedProperties(
                        serializableCuvetteSetSectionData.ReductionSettings, reductionSettings);

                    DisplayOptions displayOptions = new DisplayOptions();
                    if (serializableCuvetteSetSectionData.CurrentDisplayOptions != null)
                        SerializableDisplayOptions.CopyFromDeserializedProperties
                            (serializableCuvetteSetSectionData.CurrentDisplayOptions, displayOptions);

                    CuvetteSetSection cuvetteSetSection =
                        experimentSection.AddNewCuvetteSetSection(serializableCuvetteSetSectionData.CurrentReaderSettings,
                                                                  reductionSettings,
                                                                  displayOptions);

                    // The cuvette loader receives the group and sample lookups filled above, so
                    // group types have to be rebuilt before any section is created.
                    serializableCuvetteSetSection.CopyFromDeserializedProperties(cuvetteSetSection,
                                                                                 fileType, tempGroupCollection, tempSampleCollection);
                }
                else if (data.SectionList[index].GetType() == typeof(SerializableGroupSectionData))
                {
                    SerializableGroupSectionData serializableGroupSectionData =
                                    data.SectionList[index] as SerializableGroupSectionData;
                    SerializableGroupSection serializableGroupSection =
                                     new SerializableGroupSection(serializableGroupSectionData);
                    // The indexer throws KeyNotFoundException when no group from the stored group
                    // types has this section's name, so a group section's name must equal its
                    // group's name.
                    Group group = tempGroupCollection[serializableGroupSectionData.Name];
                    GroupSection groupSection = experimentSection.AddNewGroupSection(group);
                    serializableGroupSection.CopyFromDeserializedProperties(groupSection);
                }
                else if (data.SectionList[index].GetType() == typeof(SerializableGraphSectionData))
                {
                    SerializableGraphSectionData serializableGraphSectionData
                                    = data.SectionList[index] as SerializableGraphSectionData;
                    // The graph section is filled through the edit view model's EditedGraphSection
                    // and only then added to the experiment.
                    GraphSectionEditVM graphSectionEditVM = experimentSection.GetNewGraphSectionEditVM();
                    SerializableGraphSection.CopyFromDeserializedProperties(serializableGraphSectionData,
                        graphSectionEditVM.EditedGraphSection);
                    // Plot and axis details are not copied here;
                    // CopyGraphPlotAxisDetailsFromDeserializedProperties applies them separately,
                    // once a document is available.
                    experimentSection.AddNewGraphSection(graphSectionEditVM.EditedGraphSection);
                }
            }

            // Assign the group belonging to groupTypes to the groups contained in experimentSection's section
            experimentSection.ApplyGroups(groupTypes, false, null);

            // This uses whatever LastSelectedSection the experiment holds at this point; the
            // stored name is resolved only by SetSelectionFlag.
            if (experimentSection.LastSelectedSection != null)
                experimentSection.LastSelectedSection.SelectSection();

            foreach (var tempLastUsedSection in numerlizedReadSaveAsTime)
            {
                // HasData is reassigned from the stored data after ApplyGroups and selection, so
                // the loaded flag takes precedence over whatever those steps set.
                tempLastUsedSection.Key.HasData = tempLastUsedSection.Value.HasData;
            }

            // Group blank flags are recomputed from the samples' groups as they stand after
            // ApplyGroups; plate sections set the flag on each clone's own reduction settings,
            // cuvette sets on the section's.
            foreach (ISection section in experimentSection.SectionList)
            {
                PlateOrCuvetteSetSection plateOrCuvetteSetSection = section as PlateOrCuvetteSetSection;
                if (plateOrCuvetteSetSection != null)
                {
                    PlateSection plateSection = plateOrCuvetteSetSection as PlateSection;
                    if (plateSection != null)
                    {
                        foreach (var plateClone in plateSection.PlateClones)
                        {
                            plateClone.ReductionSettings.IsGroupBlankApplied =
                                plateClone.TemplatePlate.AssignedSamplesGroupsHaveGroupBlanks;
                        }
                    }
                    else
                    {
                        plateOrCuvetteSetSection.ReductionSettings.IsGroupBlankApplied =
                            plateOrCuvetteSetSection.TemplatePlate.AssignedSamplesGroupsHaveGroupBlanks;
                    }
                }
            }
            numerlizedReadSaveAsTime.Clear();

            experimentSection.PlateSectionAutoReadDelayTime = data.PlateSectionAutoReadDelayTime;

            // Base section properties of the experiment are copied last, after all child sections
            // exist.
            SerializableBaseSection.CopyFromDeserializedProperties(data, experimentSection);
        }

        /// <summary>
        /// Set IsSelected flag for the sections in the deserialized experiment
        /// </summary>
        internal static void SetSelectionFlag(SerializableExperimentSectionData data, IExperimentSection experimentSection)
        {
            // Sections are matched by position, so this assumes experimentSection.SectionList is
            // in the same order as data.SectionList and at least as long, as after
            // CopyFromDeserializedProperties where each stored entry of a handled type adds one
            // section.
            for (int index = 0;
                    data.SectionList != null && index < data.SectionList.Count;
                    index++)
            {
                experimentSection.SectionList[index].IsSelected = data.SectionList[index].IsSelected;

                // A null or empty stored name leaves LastSelectedSection unchanged; if several
                // sections share the name, the last one in the list is chosen.
                if (!string.IsNullOrEmpty(data.LastSelectedSectionName)
                    && data.SectionList[index].Name.Equals(data.LastSelectedSectionName))
                {
                    experimentSection.LastSelectedSection = experimentSection.SectionList[index];
                }
            }
            // The experiment's own selection flag is restored after those of its sections.
            experimentSection.IsSelected = data.IsSelected;
        }

        public static void CopyGraphPlotAxisDetailsFromDeserializedProperties(SerializableExperimentSectionData deserializedExperimentData,
            IExperimentSection correspondingExperimentSection, IDocument newDocument)
        {
            // SectionList is enumerated without a null check here, unlike in the other load
            // methods.
            foreach (SerializableBaseSectionData serializableBaseSection in deserializedExperimentData.SectionList)
            {
                SerializableGraphSectionData deserializedGraphSectionData = serializableBaseSection as SerializableGraphSectionData;
                if (deserializedGraphSectionData != null)
                {
                    // Single throws InvalidOperationException when no loaded section, or more than
                    // one, has the stored graph's name, so graph section names must be unique
                    // within the experiment.
                    GraphSection graphSection =
                                    correspondingExperimentSection.SectionList.Single(section =>
                                                     section.Name.Equals(deserializedGraphSectionData.Name)) as GraphSection;
                    SerializableGraphSection.CopyPlotAxisDataFromDeserializedProperties(deserializedGraphSectionData,
                                                                                        graphSection, newDocument);
                }
            }
        }

        #endregion Copy from Deserialized Properties
    }
}
