using GALRARIX.CommonComponents.PlateUtility;
using DocumentModelInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GALRARIX.PlateMapModel
{
    public class TemplatePlate : ITemplatePlate
    {
        #region Private Member Variables
        private int mNumCols;
        private int mNumRows;
        private Guid mGuid;
        private TemplateType mTemplateType;
        private ISampleContainerInterface mPlateDataModel;
        private readonly IWellPlate _wellPlate;
        #endregion

        #region Protected Member Variables
        /// <summary>
        /// Each sample maps to the wells it fills; ClearWellSample drops a sample entirely once its
        /// well set is empty.
        /// </summary>
        protected Dictionary<Sample, RowColumnCollection> mPlateSamples = new Dictionary<Sample, RowColumnCollection>();
        protected RowColumnCollection mPlateBlanks = new RowColumnCollection();
        private IList<RowColumnBase> mReadWells = new Collection<RowColumnBase>();

        #endregion

        #region Constructors
        public TemplatePlate(int numRows, int numCols, TemplateType templateType)
        {
            this.mGuid = Guid.NewGuid();
            this.mNumRows = numRows;
            this.mNumCols = numCols;
            this.mTemplateType = templateType;

            // Read wells start as every well on the plate, so nothing is cleared until
            // SetReadWells narrows the set.
            _wellPlate = WellHelper.GetWellPlate(numCols, numRows);

            this.InitializeReadWells();
        }

        private void InitializeReadWells()
        {
            var wells = this._wellPlate.GetWells();

            for (int i = 0, count = wells.Count(); i < count; i++)
            {
                this.mReadWells.Add(wells.ElementAtOrDefault(i));
            }
        }
        public IWell GetWell(int row, int col)
        {
            return this._wellPlate.GetWell(row, col);
        }

        public TemplatePlate(int numRows, int numCols, TemplateType templateType, ISampleContainerInterface plateDataModel)
            : this(numRows, numCols, templateType)
        {
            mPlateDataModel = plateDataModel;
        }
        #endregion

        #region Public Properties
        public Guid Id
        {
            get { return this.mGuid; }
        }

        public Dictionary<Sample, RowColumnCollection> PlateSamples
        {
            get { return this.mPlateSamples; }
        }

        public RowColumnCollection PlateBlanks
        {
            get { return this.mPlateBlanks; }
        }

        public IList<RowColumnBase> ReadWells
        {
            get { return mReadWells; }
        }
        #endregion

        #region Public Events

        /// <summary>
        /// The empty delegate means the handler is never null unless a subscriber sets it to null,
        /// and the null check still covers that case.
        /// </summary>
        public event EventHandler AssignmentsModified = delegate { };
        protected virtual void OnAssignmentsModified(object sender, EventArgs args)
        {
            if (this.AssignmentsModified != null)
            {
                this.AssignmentsModified(sender, args);
            }
        }
        #endregion

        public TemplateType TemplateType
        {
            get { return this.mTemplateType; }
        }

        public int NumberOfColumns
        {
            get { return mNumCols; }
        }

        public int NumberOfRows
        {
            get { return mNumRows; }
        }

        #region Blanks

        #region public properties

        /* We are basically preventing the user from having both types of blank samples in a single plate
          *  if there is a Group Blank, then there should not be any Assigned Sample Blanks
          * if there is an Assigned Sample Blank, then then should not be a Group Blank
          * we support both types of blank because will allow the group blank assignment to overwrite the assigned sample groups, And we want our organization to be backwards compatible
          */
        public bool HasGroupBlank
        {
            get
            {
                foreach (KeyValuePair<Sample, RowColumnCollection> kvp in this.mPlateSamples)
                {
                    if (kvp.Key.IsGroupBlank)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Get whether the Samples in this template are assigned to Groups that have 
        /// Group Blanks.
        /// </summary>
        public bool AssignedSamplesGroupsHaveGroupBlanks
        {
            get
            {
                foreach (KeyValuePair<Sample, RowColumnCollection> kvp in this.mPlateSamples)
                {
                    // A group-blank sample alone makes this true, even before its group is looked
                    // at.
                    if (kvp.Key.IsGroupBlank) //not actually checking the associated Group, but we shouldn't ever have a Sample as a group blank assigned as a standard Sample
                    {
                        return true;
                    }

                    if (kvp.Key.Group.HasGroupBlank)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// get whether or not there is a blank assigned for the given Group
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public bool HasBlankForGroup(Group group)
        {
            foreach (KeyValuePair<Sample, RowColumnCollection> kvp in this.mPlateSamples)
            {
                //check if the sample is a blank for the provided group
                if (kvp.Key.Group.Id == group.Id && kvp.Key.IsGroupBlank)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// get clones of the group blanks assigned on this plate together with their wells
        /// </summary>
        /// <returns></returns>
        public Collection<KeyValuePair<Sample, RowColumnCollection>> GetGroupBlanks()
        {
            Collection<KeyValuePair<Sample, RowColumnCollection>> groupBlankPairs = new Collection<KeyValuePair<Sample, RowColumnCollection>>();
            foreach (KeyValuePair<Sample, RowColumnCollection> kvp in this.mPlateSamples)
            {
                //check if the sample is a group blank
                if (kvp.Key.IsGroupBlank)
                {
                    // Both the sample and its wells are cloned, so changes to the returned pairs
                    // do not reach this plate's assignments.
                    var clonedPair = new KeyValuePair<Sample, RowColumnCollection>((Sample)kvp.Key.Clone(), (RowColumnCollection)kvp.Value.Clone());

                    //reassigns group blanks to the sample group, this allows the group blank to overwrite assigned samples for that group
                    clonedPair.Key.SampleOf(kvp.Key.Group);

                    groupBlankPairs.Add(clonedPair);
                }
            }

            return groupBlankPairs;
        }

        #endregion

        #endregion

        public ISampleContainerInterface DataModel
        {
            get
            {
                return this.mPlateDataModel;
            }
        }

        /// <summary>
        /// A well that is both a blank and a sample, or in two samples, is added once for each, so
        /// duplicates are possible.
        /// </summary>
        public RowColumnCollection AssignedWells
        {
            get
            {
                RowColumnCollection assignedWells = new RowColumnCollection();
                foreach (var well in this.mPlateBlanks)
                {
                    assignedWells.Add(well);
                }

                foreach (var sampleWellPairing in this.mPlateSamples)
                {
                    foreach (var well in sampleWellPairing.Value)
                    {
                        assignedWells.Add(well);
                    }
                }
                return assignedWells;
            }
        }
        #region Public Methods
        #region Assignment

        public void RaiseAssignmentModified()
        {
            this.OnAssignmentsModified(this, null);
        }

        public void SetReadWells(IList<RowColumnBase> wells)
        {
            // The given list is kept by reference, not copied, so later changes to it change which
            // wells count as read.
            this.mReadWells = wells;
            for (int i = 0; i < this.NumberOfRows; i++)
            {
                for (int j = 0; j < this.NumberOfColumns; j++)
                {
                    //clear the blank and sample assignments of wells that are not read
                    var well = this._wellPlate.GetWell(i, j);
                    // Blank and sample assignments on wells outside the new read set are removed,
                    // and any sample left with no wells is also taken out of its group.
                    if (!this.mReadWells.Contains(well))
                    {
                        this.ClearWellBlank(well);
                        this.ClearWellSample(well); //we are allowed to override assignments if they are not a channel read well.
                    }

                }
            }

            this.OnAssignmentsModified(this, null);
        }
        public void ClearAllSamples()
        {
            // The keys are copied first because RemoveSample changes the dictionary during the
            // loop.
            foreach (Sample sample in new List<Sample>(this.mPlateSamples.Keys))
            {
                this.RemoveSample(sample);
            }
        }

        /// <summary>
        /// Clears the Wells that are given.  If the wells contain sample and or blank assignments, the 
        /// Samples and or PlateBlanks will be removed from those wells, and account
        /// </summary>
        /// <param name="wells"></param>
        public virtual void ClearAssignment(IEnumerable<RowColumnBase> wells)
        {
            foreach (RowColumnBase well in wells)
            {
                this.ClearWellBlank(well);
                this.ClearWellSample(well);
            }
            this.OnAssignmentsModified(this, null);
        }

        private void ClearWellBlank(RowColumnBase well)
        {
            if (this.mPlateBlanks.Contains(well))
            {
                this.mPlateBlanks.Remove(well);
            }
        }

        /// <summary>
        /// Clears the single Sample that is given.  Will remove the sample from the template altogether (all of the wells.
        /// </summary>
        /// <param name="sample"></param>
        public void ClearSample(Sample sample)
        {
            if (this.mPlateSamples.ContainsKey(sample))
            {
                this.mPlateSamples.Remove(sample);
                this.OnAssignmentsModified(this, null);
            }
        }

        private void ClearWellSample(RowColumnBase well)
        {
            // Only the first sample found holding the well is cleared, so the well is freed only
            // when at most one sample holds it.
            Sample sampleToRemove = null;
            foreach (KeyValuePair<Sample, RowColumnCollection> pair in this.mPlateSamples)
            {
                if (pair.Value.Contains(well))
                {
                    sampleToRemove = pair.Key;
                    break;
                }
            }

            //remove and see if that sample has any more wells.
            if (sampleToRemove != null)
            {
                this.mPlateSamples[sampleToRemove].Remove(well);
                if (this.mPlateSamples[sampleToRemove].Count == 0)
                {//remove it from the samples
                    this.RemoveSample(sampleToRemove);
                }
            }
        }

        private void RemoveSample(Sample sample)
        {
            if (this.mPlateSamples.ContainsKey(sample))
            {
                this.mPlateSamples.Remove(sample);
            }

            //remove sample from group.
            if (sample.Group != null)
            {
                // The plate is unlinked from the group before the sample itself is removed from
                // that group.
                sample.Group.RemoveTemplatePlate(this);
                sample.Group.RemoveSample(sample);
            }

        }

        public void AssignPlateBlanks(RowColumnCollection wells)
        {
            foreach (RowColumnBase well in wells)
            {
                this.mPlateBlanks.Add(well);
            }

            this.OnAssignmentsModified(this, null);
        }

        internal void AssignSample(Sample selectedSample, RowColumnCollection wells)
        {
            // Wells are added to an existing sample's set; they do not replace it.
            if (!this.mPlateSamples.ContainsKey(selectedSample))
            {
                this.mPlateSamples.Add(selectedSample, new RowColumnCollection());
            }
            foreach (RowColumnBase well in wells)
            {
                this.mPlateSamples[selectedSample].Add(well);
            }
            this.OnAssignmentsModified(this, null);

            // The group is linked to this plate only after subscribers have been notified.
            selectedSample.Group.AddTemplatePlate(this);
        }

        #endregion

        public bool HasSample(Sample sample)
        {
            return this.mPlateSamples.ContainsKey(sample);
        }

        public bool HasGroup(Group group)
        {
            bool found = false;
            foreach (KeyValuePair<Sample, RowColumnCollection> pair in this.mPlateSamples)
            {
                if (group.Samples.Contains(pair.Key) || (pair.Key == group.GroupBlank))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        public object Clone(GroupHierarchyCloneManager cloneManager)
        {
           var cloned  = new TemplatePlate(this.NumberOfRows, this.NumberOfColumns, this.TemplateType);

            if (this.mPlateDataModel != null)
            {
                cloned.mPlateDataModel = this.mPlateDataModel;
            }
            // The clone keeps this plate's Id instead of the new one made by the constructor.
            cloned.mGuid = this.mGuid;


            cloned.mPlateSamples = new Dictionary<Sample, RowColumnCollection>();
            foreach (var kvp in this.mPlateSamples)
            {
                cloned.mPlateSamples.Add(cloneManager.GetSampleClone(kvp.Key), kvp.Value.Clone() as RowColumnCollection);
            }
            cloned.mPlateBlanks = this.mPlateBlanks.Clone() as RowColumnCollection;
            // SetReadWells runs after the samples and blanks are copied, so assignments on wells
            // that are not read are cleared from the clone, and it shares this plate's read-well
            // list.
            cloned.SetReadWells(this.ReadWells);
            return cloned;
        }

        public void SetPlateSectionModel(ISampleContainerInterface plateDataModel)
        {
            this.mPlateDataModel = plateDataModel;
        }
        #endregion
    }
}
