/*
 * Wraps a native experiment pointer and passes each operation to Module1: reading and setting the
 * name, inserting a plate, cuvette set, note, graph or group section at a position, adding a graph
 * at the end, and deleting or moving sections. Each insert or add wraps the pointer that the
 * native call returns in a new managed section object. That object keeps only this pointer, so two
 * wrappers of the same native section read and change the same data.
 */
using System;

namespace DocumentModelWrapper
{
    /// <summary>
    /// An experiment of the document: the ordered sections (plates, cuvette sets, groups, graphs,
    /// notes) it holds. Sections are addressed by their position or by name.
    /// </summary>
    public unsafe partial class ExperimentSection : INamedObject
    {
        /// <summary>
        /// The pointer is only stored and passed on; nothing here frees it, so the native
        /// experiment must stay alive for as long as this wrapper is used.
        /// </summary>
        private readonly SampleModel.CExperimentSection* mModelObject;

        public ExperimentSection(SampleModel.CExperimentSection* inModelObject)
        {
            mModelObject = inModelObject;
        }

        /// <summary>
        /// The native experiment's name, by which the document finds and deletes it.
        /// </summary>
        public string Name
        {
            // The name is read from the native object on every get and never cached, so a rename
            // made through any wrapper shows up at once.
            get { return Module1.GetExperimentName(mModelObject); }
            set { Module1.SetExperimentName(mModelObject, value); }
        }

        public SampleModel.CExperimentSection* GetModelObject()
        {
            return mModelObject;
        }

        public SampleModel.CReferableObject* GetNamedObject()
        {
            // This is a plain pointer cast with no check: the named-object view that INamedObject
            // uses is the same native experiment address.
            return (SampleModel.CReferableObject*)mModelObject;
        }

        /// <summary>
        /// The index is a position in the experiment's ordered section list, and the returned
        /// wrapper holds the pointer that the native insert returns.
        /// </summary>
        public PlateSection InsertPlateSection(UInt32 index)
        {
            return new PlateSection(Module1.InsertExperimentPlateSection(mModelObject, index));
        }

        public CuvetteSetSection InsertCuvetteSetSection(UInt32 index)
        {
            return new CuvetteSetSection(Module1.InsertExperimentCuvetteSetSection(mModelObject, index));
        }

        public NoteSection InsertNoteSection(UInt32 index)
        {
            return new NoteSection(Module1.InsertExperimentNoteSection(mModelObject, index));
        }

        public GraphSection InsertGraphSection(UInt32 index)
        {
            return new GraphSection(Module1.InsertExperimentGraphSection(mModelObject, index));
        }

        /// <summary>
        /// Adds a graph section after the last section.
        /// </summary>
        public GraphSection AddGraphSection()
        {
            return new GraphSection(Module1.AddExperimentGraphSection(mModelObject));
        }

        /// <summary>
        /// The group is created under the given name at the given position; it is later deleted by
        /// that name, not by its position.
        /// </summary>
        public GroupSectionFromSamples InsertGroupSectionFromSamples(string groupName, UInt32 index)
        {
            return new GroupSectionFromSamples(Module1.InsertExperimentGroupSection(mModelObject, groupName, index));
        }

        public void DeleteGroupSectionFromSamples(string groupName)
        {
            Module1.DeleteExperimentGroupSection(mModelObject, groupName);
        }

        public void DeleteSection(string sectionName)
        {
            Module1.DeleteExperimentSubsection(mModelObject, sectionName);
        }

        /// <summary>
        /// Both indexes are positions in the same ordered section list; the native call does the
        /// reordering.
        /// </summary>
        public void MoveSection(UInt32 fromIndex, UInt32 toIndex)
        {
            Module1.MoveExperimentSubsection(mModelObject, fromIndex, toIndex);
        }
    }
}
