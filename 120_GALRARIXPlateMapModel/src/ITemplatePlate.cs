using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.PlateUtility;
using DocumentModelInterface;

namespace GALRARIX.PlateMapModel
{
    /// <summary>
    /// The Interface for TemplatePlate
    /// </summary>
    public interface ITemplatePlate
    {
        /// <summary>
        /// Get well for row, column
        /// </summary>
        /// <param name="row">row index, zero-based</param>
        /// <param name="col">column index, zero-based</param>
        /// <returns>the specific Well</returns>
        IWell GetWell(int row, int col);

        /// <summary>
        /// Gets Id
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the plate samples
        /// </summary>
        Dictionary<Sample, RowColumnCollection> PlateSamples { get; }

        /// <summary>
        /// Gets the plate blanks
        /// </summary>
        RowColumnCollection PlateBlanks { get; }

        /// <summary>
        /// Gets the ReadWells for the plate
        /// </summary>
        IList<RowColumnBase> ReadWells { get; }

        /// <summary>
        /// Gets template type
        /// </summary>
        TemplateType TemplateType { get; }

        /// <summary>
        /// Gets number of columns
        /// </summary>
        int NumberOfColumns { get; }

        /// <summary>
        /// Gets number of rows
        /// </summary>
        int NumberOfRows { get; }

        /// <summary>
        /// Gets a value indicating whether or not there is a groupblank
        /// </summary>
        bool HasGroupBlank { get; }

        /// <summary>
        /// Gets a value indicating whether samples in this plate have group blanks
        /// </summary>
        bool AssignedSamplesGroupsHaveGroupBlanks { get; }

        /// <summary>
        /// Gets the data model
        /// </summary>
        ISampleContainerInterface DataModel { get; }

        /// <summary>
        /// Gets the RowColumnCollection of samples
        /// </summary>
        RowColumnCollection AssignedWells { get; }

        /// <summary>
        /// Occurs when Assignements were modified.
        /// </summary>
        event EventHandler AssignmentsModified;

        /// <summary>
        /// Check if the plate has a blank of the given group
        /// </summary>
        /// <param name="group">This is what to check</param>
        /// <returns>true if a blank exists of this group.</returns>
        bool HasBlankForGroup(Group group);

        /// <summary>
        /// Gets all BlankGroup and the wells belonging to the blank groups 
        /// </summary>
        /// <returns>A KeyValuePair consisting of samles and set of wells belonging to the sample if there are blank samples</returns>
        Collection<KeyValuePair<Sample, RowColumnCollection>> GetGroupBlanks();

        /// <summary>
        /// Method to raise the Assignment Modified event
        /// </summary>
        void RaiseAssignmentModified();

        /// <summary>
        /// Sets Read Wells
        /// </summary>
        /// <param name="wells">wells where to set</param>
        void SetReadWells(IList<RowColumnBase> wells);

        /// <summary>
        /// Clears all the assignments made in this template plate
        /// </summary>
        void ClearAllSamples();

        /// <summary>
        /// Clears the assignments in the specific wells
        /// </summary>
        /// <param name="wells">wells to clear</param>
        void ClearAssignment(IEnumerable<RowColumnBase> wells);

        /// <summary>
        /// Clears a particular sample from the PlateSample collection
        /// </summary>
        /// <param name="sample">sample to clear</param>
        void ClearSample(Sample sample);

        /// <summary>
        /// Assign Plate Blank wells
        /// </summary>
        /// <param name="wells">wells to assign</param>
        void AssignPlateBlanks(RowColumnCollection wells);

        /// <summary>
        /// Check if plate has a sample
        /// </summary>
        /// <param name="sample">sample to check</param>
        /// <returns>true if plate has sample</returns>
        bool HasSample(Sample sample);

        /// <summary>
        /// Check if plate has a group
        /// </summary>
        /// <param name="group">group to check</param>
        /// <returns>true if plate has group</returns>
        bool HasGroup(Group group);

        /// <summary>
        /// Clone the template plate with cloning manager
        /// </summary>
        /// <param name="cloneManager">cloning manager</param>
        /// <returns>the cloned model</returns>
        object Clone(GroupHierarchyCloneManager cloneManager);

        /// <summary>
        /// Sets the data model of a plate section
        /// </summary>
        /// <param name="plateDataModel">data model</param>
        void SetPlateSectionModel(ISampleContainerInterface plateDataModel);
    }
}
