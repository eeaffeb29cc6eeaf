using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using DocumentModelInterface;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.PlateMapModel.Properties;

namespace GALRARIX.PlateMapModel
{
    /// <summary>
    /// The group class - an aggregation of samples.
    /// </summary>
    /// <remarks>
    /// All samples in one group have the same standard curve/model.
    /// </remarks>
    public class Group : IDisposable
    {
        private Sample mGroupBlank;
        private ObservableCollection<Sample> mSamples;
        private Guid mGuid;
        private ObservableCollection<GroupColumn> mGroupColumns;
        private string mTypeName;
        private bool mIsDescription1Enabled;
        private bool mIsDescription2Enabled;
        private IGroupSection mGroupDataModel;
        private bool isCommitChangesInProgress;
        private static string s_stringBL = "BL";
        private static string s_TypeName = "Unknowns";
        private const string WellIdsFormula = "!WellIDs";

        protected Collection<TemplatePlate> mGroupTemplatePlateCollection = new Collection<TemplatePlate>();

        /// <summary>
        /// Arguments:
        ///   Object - the Samples collection that has been updated
        ///   EventArgs - the event arguments - none.
        /// </summary>
        public EventHandler SamplesUpdated;

        /// <summary>
        /// Arguments:
        ///   Object - the Columns collection that has been updated
        ///   NotifyCollectionChangedEventArgs - the event arguments containing new/old items.
        /// </summary>
        private event EventHandler<NotifyCollectionChangedEventArgs> ColumnsModified;

        /// <summary>
        /// Arguments:
        ///   Object - the Samples collection that has been updated
        ///   NotifyCollectionChangedEventArgs - the event arguments containing new/old items.
        /// </summary>
        private event EventHandler<NotifyCollectionChangedEventArgs> SamplesModified;

        /// <summary>
        /// Initializes a new instance of the <see cref="Group"/> class.
        /// </summary>
        public Group()
        {
            // Empty handlers mean ColumnsModified and SamplesModified can be raised without a null
            // check.
            ColumnsModified += delegate { };
            SamplesModified += delegate { };
            mGuid = Guid.NewGuid();
            
            // The blank is owned by the group but is never put in mSamples. Sample listing,
            // removal and syncing therefore handle it separately.
            mGroupBlank = new Sample() { Name = s_stringBL, IsGroupBlank = true };
            mGroupBlank.SampleOf(this);

            mSamples = new ObservableCollection<Sample>();
            
            mGroupColumns = new ObservableCollection<GroupColumn>();
            mGroupColumns.CollectionChanged += mGroupColumns_CollectionChanged;

            // mTypeName starts null, so this assignment always runs the setter and builds the
            // default columns.
            TypeName = s_TypeName;
        }

        /// <summary>
        /// Handles the CollectionChanged event of the mGroupColumns control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void mGroupColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // While CopyGroupSettings rebuilds columns, per-item change events are suppressed. A
            // single Reset is raised at the end instead.
            if (!isCommitChangesInProgress)
                this.ColumnsModified(sender, e);
        }

        /// <summary>
        /// Gets or sets the group name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the Group.
        /// </summary>
        public string TypeName
        {
            get
            {
                return mTypeName;
            }

            set
            {
                // Any actual change of type throws away all current columns, including user-added
                // ones, and rebuilds the defaults for the new type.
                if (mTypeName != value)
                {
                    mTypeName = value;
                    SetDefaultColumnsForGroupType();
                }
            }
        }

        /// <summary>
        ///  Gets or sets the help file identifier
        /// </summary>
        public string HelpResourceId { get; set; }

        /// <summary>
        ///  Gets or sets the sample type text.
        /// </summary>
        public string SampleTypeText { get; set; }

        /// <summary>
        ///  Gets or sets whether the first descriptor name is enabled.
        /// </summary>
        public bool IsDescription1Enabled
        {
            get { return mIsDescription1Enabled; }

            set
            {
                // Enabling creates an empty Description1 if none exists, so the label and name
                // getters below can dereference it. Disabling keeps the description object but
                // removes its column.
                if (mIsDescription1Enabled != value)
                {
                    mIsDescription1Enabled = value;
                    if (IsDescription1Enabled && Description1 == null)
                    {
                        Description1 = new SampleDescription();
                    }
                    UpdateDescription1Column();
                }
            }
        }

        /// <summary>
        /// Gets or sets the first sample description.
        /// </summary>
        /// <value>
        /// The first sample description.
        /// </value>
        public SampleDescription Description1 { get; set; }

        /// <summary>
        /// Gets the format of the Sample description1.
        /// </summary>
        public NumberFormatBase Description1Format
        {
            get
            {
                // With no descriptor 1 column, a new default format is returned, so callers always
                // get a non-null format.
                DescriptionColumn temp = Columns.OfType<DescriptionColumn>().FirstOrDefault(c => c.DescriptionId == 1);
                if (temp != null) return temp.NumberFormat;
                return new NumberFormatBase();
            }
        }

        /// <summary>
        /// Gets the format of the Sample description2.
        /// </summary>
        public NumberFormatBase Description2Format
        {
            get
            {
                DescriptionColumn temp = Columns.OfType<DescriptionColumn>().FirstOrDefault(c => c.DescriptionId == 2);
                if (temp != null) return temp.NumberFormat;
                return new NumberFormatBase();
            }
        }

        /// <summary>
        /// Gets or sets whether the second descriptor name is enabled
        /// </summary>
        public bool IsDescription2Enabled
        {
            get { return mIsDescription2Enabled; }

            set
            {
                if (mIsDescription2Enabled != value)
                {
                    mIsDescription2Enabled = value;
                    if (IsDescription2Enabled && Description2 == null)
                    {
                        Description2 = new SampleDescription();
                    }
                    UpdateDescription2Column();
                }
            }
        }

        /// <summary>
        /// Gets or sets the second sample description.
        /// </summary>
        /// <value>
        /// The second sample description.
        /// </value>
        public SampleDescription Description2 { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        public Color Color { get; set; }

        /// <summary>
        /// Gets the group blank.
        /// </summary>
        /// <value>
        /// The group blank.
        /// </value>
        public Sample GroupBlank
        {
            get { return mGroupBlank; }
        }

        /// <summary>
        /// Gets the samples.
        /// </summary>
        /// <value>
        /// The samples.
        /// </value>
        public Collection<Sample> Samples
        {
            get
            {
                Collection<Sample> sampleCollection = new Collection<Sample>();
                // Returns a snapshot copy. Adding to or removing from it does not change the
                // group, and no events are raised.
                foreach (Sample sample in mSamples.ToArray<Sample>())
                {
                    sampleCollection.Add(sample);
                }

                return sampleCollection;
            }
        }
        public Collection<GroupColumn> Columns
        {
            get
            {
                Collection<GroupColumn> groupColumnCollection = new Collection<GroupColumn>();
                // Snapshot copy as well. Use AddColumn, InsertColumn, DeleteColumn and MoveColumn
                // to change the real list so the data model stays in step.
                foreach (GroupColumn column in mGroupColumns.ToArray<GroupColumn>())
                {
                    groupColumnCollection.Add(column);
                }

                return groupColumnCollection;
            }
        }

        /// <summary>
        /// Gets the group identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid Id
        {
            get
            {
                return mGuid;
            }
        }

        /// <summary>
        /// Gets all Templates that this group belongs to.
        /// </summary>
        public System.Collections.IEnumerable TemplatePlates
        {
            get
            {
                return mGroupTemplatePlateCollection.AsEnumerable<TemplatePlate>();
            }
        }

        /// <summary>
        /// Gets or sets whether the user has requested a group blank.
        /// </summary>
        /// <value>
        /// The is sample assigned as group blank.
        /// </value>
        public bool IsSampleAssignedAsGroupBlank { get; set; }

        /// <summary>
        /// Assigns a new identifier to the group.
        /// </summary>
        public void ResetId()
        {
            mGuid = Guid.NewGuid();
        }

        /// <summary>
        /// Adds a sample.
        /// </summary>
        /// <param name="sample">The sample.</param>
        private void AddSample(Sample sample)
        {
            sample.SampleOf(this);

            mSamples.Add(sample);

            OnSamplesUpdated();
        }

        /// <summary>
        /// Methods to remove all samples.  This is only supposed to be used by the TemplatePlateLoader and not the user.
        /// The reason group blank is also deleted from the plate collection is due to each group having its own separate group blank object
        /// makes it impossible to smartly delete the sample off the plate
        /// </summary>
        public void DeleteAllSamples()
        {
            foreach (Sample sample in mSamples)
            {
                foreach (TemplatePlate templatePlate in mGroupTemplatePlateCollection)
                {
                    templatePlate.ClearSample(sample);
                }
            }

            mSamples.Clear();

            OnSamplesUpdated();
            foreach (TemplatePlate templatePlate in mGroupTemplatePlateCollection)
            {
                templatePlate.ClearSample(mGroupBlank);
            }

            mGroupTemplatePlateCollection.Clear();
        }

        /// <summary>
        ///  Returns the sample that matches the sampleName.  If no match is found, creates new sample with sampleName.
        /// </summary>
        /// <param name="sampleName"> Name of the sample. </param>
        /// <returns></returns>
        public Sample GetSample(string sampleName)
        {
            // Name matching is exact and case-sensitive. An unmatched name yields a new sample
            // that is not added to the group until it is passed to AssignSample.
            foreach (Sample sample in mSamples)
            {
                if (sample.Name.Equals(sampleName))
                {
                    return sample;
                }
            }

            Sample newSample = new Sample() { Name = sampleName };

            return newSample;
        }

        /// <summary>
        /// Assigns the group blank.
        /// </summary>
        /// <param name="templatePlate">The template plate.</param>
        /// <param name="selectedWells">The selected wells.</param>
        public virtual void AssignGroupBlank(TemplatePlate templatePlate, RowColumnCollection selectedWells)
        {
            // Empty selections do nothing, so the plate is never asked to assign to zero wells.
            if (selectedWells.Count > 0)
            {
                templatePlate.AssignSample(mGroupBlank, selectedWells);
            }
        }

        /// <summary>
        ///  Returns true if the group is assigned a blank, false otherwise.
        /// </summary>
        /// <value>
        /// The has group blank.
        /// </value>
        public bool HasGroupBlank
        {
            get
            {
                // Checks actual plate placement. This can differ from
                // IsSampleAssignedAsGroupBlank, which only records the request.
                foreach (TemplatePlate templatePlate in mGroupTemplatePlateCollection)
                {
                    if (templatePlate.HasBlankForGroup(this))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Marks calculated columns in datamodel (e.g. BlankCorrection) as dirty.
        /// </summary>
        public void InvalidateBlankCorrection()
        {
            if (mGroupDataModel != null)
            {
                mGroupDataModel.InvalidateBlankCorrection();
            }
        }

        /// <summary>
        /// Assigns the sample.
        /// </summary>
        /// <param name="selectedSample">The selected sample.</param>
        /// <param name="templatePlate">The template plate.</param>
        /// <param name="selectedWells">The selected wells.</param>
        public virtual void AssignSample(Sample selectedSample, TemplatePlate templatePlate, RowColumnCollection selectedWells)
        {
            // A sample is added to the group list once. Reassigning it to more wells does not
            // duplicate it.
            if (selectedSample != null && !mSamples.Contains(selectedSample))
            {
                // Add the sample info the group (common list)
                AddSample(selectedSample);
            }

            if (selectedWells.Count > 0)
            {
                templatePlate.AssignSample(selectedSample, selectedWells);
            }
        }

        /// <summary>
        /// Adds a new template to the collection of templates using this group.
        /// </summary>
        /// <param name="templatePlate">The template to be added.</param>
        internal void AddTemplatePlate(TemplatePlate templatePlate)
        {
            // Make sure the template is actually using the group
            // and that it's not already in our collection
            
            if (templatePlate.HasGroup(this) && !mGroupTemplatePlateCollection.Contains(templatePlate))
            {
                mGroupTemplatePlateCollection.Add(templatePlate);
            }
        }
        
        /// <summary>
        /// Removes a template from the collection of templates using this group.
        /// </summary>
        /// <param name="templatePlate">The template to be removed.</param>
        public void RemoveTemplatePlate(TemplatePlate templatePlate)
        {
            // Make sure that the template has indeed removed itself from our group
            // and that the template is actually in our collection
            if (!templatePlate.HasGroup(this) && mGroupTemplatePlateCollection.Contains(templatePlate))
            {
                mGroupTemplatePlateCollection.Remove(templatePlate);
            }
        }

        /// <summary>
        /// Removes the sample.
        /// </summary>
        /// <param name="sample">The sample.</param>
        public void RemoveSample(Sample sample)
        {
            // The blank is never removed, and a sample that still occupies a well on any of the
            // group's templates stays in the group.
            if (sample != mGroupBlank && !IsSampleUsed(sample))
            {
                mSamples.Remove(sample);
                OnSamplesUpdated();
            }
        }

        /// <summary>
        /// Called when [samples updated].
        /// </summary>
        private void OnSamplesUpdated()
        {
            if (SamplesUpdated != null)
            {
                SamplesUpdated(this, null);
            }
        }

        /// <summary>
        /// Determines whether a sample is used.
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <returns>
        /// <c>true</c> if the sample is used; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSampleUsed(Sample sample)
        {
            foreach (TemplatePlate template in mGroupTemplatePlateCollection)
            {
                if (template.HasSample(sample))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Performs a deep copy of the current instance
        /// </summary>
        public object Clone(GroupHierarchyCloneManager cloneManager)
        {
            Group newGroup = new Group();
            
            // The clone keeps the same Id, so lookups by Id treat it as the same group. Use
            // ResetId for a distinct one.
            newGroup.mGuid = this.mGuid;
            newGroup.Name = this.Name;
            // Setting TypeName runs the setter and builds default columns on the clone. Those are
            // cleared below before the source columns are copied.
            newGroup.TypeName = this.TypeName;
            // The fields are set directly to bypass the setters, which would rebuild descriptor
            // columns before the descriptions are cloned.
            newGroup.mIsDescription1Enabled = this.mIsDescription1Enabled;
            newGroup.mIsDescription2Enabled = this.mIsDescription2Enabled;
            newGroup.HelpResourceId = this.HelpResourceId;
            newGroup.SampleTypeText = this.SampleTypeText;
            newGroup.Color = this.Color;

            // The clone manager maps each source object to one clone, so samples and plates shared
            // across groups stay shared in the cloned hierarchy.
            newGroup.mGroupBlank = cloneManager.GetSampleClone(this.mGroupBlank);
            newGroup.mGroupBlank.SampleOf(newGroup);
            
            if (this.Description1 != null)
            {
                newGroup.Description1 = this.Description1.Clone() as SampleDescription;
            }
            if (this.Description2 != null)
            {
                newGroup.Description2 = this.Description2.Clone() as SampleDescription;
            }

            foreach (TemplatePlate templatePlate in mGroupTemplatePlateCollection)
            {
                newGroup.mGroupTemplatePlateCollection.Add(cloneManager.GetTemplatePlateClone(templatePlate));
            }

            if (this.mSamples != null)
            {
                newGroup.mSamples = new ObservableCollection<Sample>();
                
                foreach (Sample sample in this.mSamples)
                {
                    Sample newSample = cloneManager.GetSampleClone(sample);

                    newGroup.AddSample(newSample);
                }
            }

            // Discards the defaults built by the TypeName assignment so the clone's columns match
            // the source in order and content.
            newGroup.mGroupColumns.Clear();

            foreach (GroupColumn column in this.mGroupColumns)
            {
                GroupColumn newColumn = column.Clone() as GroupColumn;
                newGroup.AddColumn(newColumn);
            }

            return newGroup;
        }

        /// <summary>
        /// Adds the column.
        /// </summary>
        /// <param name="column">The column.</param>
        public void AddColumn(GroupColumn column)
        {
            // The data model column is created and linked before the collection change is raised,
            // so handlers see a column that is already connected. Without a data model, this only
            // adds to the list.
            AddColumnToDataModel(column);
            mGroupColumns.Add(column);
        }

        /// <summary>
        /// Inserts the column.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="index">The index.</param>
        public void InsertColumn(GroupColumn column, int index)
        {
            AddColumnToDataModel(column);
            mGroupColumns.Insert(index, column);
        }

        /// <summary>
        /// Deletes the all columns.
        /// </summary>
        public void DeleteAllColumns()
        {
            while (mGroupColumns.Count > 0)
            {
                DeleteColumn(0);
            }
        }

        /// <summary>
        /// Deletes the column.
        /// </summary>
        /// <param name="index">The index.</param>
        public void DeleteColumn(int index)
        {
            GroupColumn column = mGroupColumns[index];
            DeleteColumn(column);
        }

        /// <summary>
        /// Deletes the column.
        /// </summary>
        /// <param name="mGroupColumn">The column.</param>
        private void DeleteColumn(GroupColumn mGroupColumn)
        {
            // The data model column is found by the column's current Name, so it must be deleted
            // before any rename. The link is then dropped and the column removed from the list.
            DeleteColumnFromDataModel(mGroupColumn);
            mGroupColumn.SetDataModel(null, null);
            mGroupColumns.Remove(mGroupColumn);
        }
        
        /// <summary>
        /// Moves the column.
        /// </summary>
        /// <param name="oldColumnIndex">The index.</param>
        /// <param name="newColumnIndex">New index.</param>
        public void MoveColumn(int oldColumnIndex, int newColumnIndex)
        {
            mGroupColumns.Move(oldColumnIndex, newColumnIndex);
        }

        /// <summary>
        /// Subscribes to columns updated.
        /// Arguments:
        ///   Object - the Columns collection that has been updated
        ///   NotifyCollectionChangedEventArgs - the event arguments containing new/old items.
        /// </summary>
        /// <param name="columnsUpdatedHandler">The columns updated handler.</param>
        public void SubscribeToColumnsUpdated(EventHandler<NotifyCollectionChangedEventArgs> columnsUpdatedHandler)
        {
            ColumnsModified += columnsUpdatedHandler;
        }

        /// <summary>
        /// Unsubscribes from columns updated.
        /// </summary>
        /// <param name="columnsUpdatedHandler">The columns updated handler.</param>
        public void UnsubscribeToColumnsUpdated(EventHandler<NotifyCollectionChangedEventArgs> columnsUpdatedHandler)
        {
            ColumnsModified -= columnsUpdatedHandler;
        }

        /// <summary>
        /// Subscribes to samples updated.
        /// </summary>
        /// <param name="samplesUpdatedHandler">The samples updated handler.</param>
        public void SubscribeToSamplesUpdated(EventHandler<NotifyCollectionChangedEventArgs> samplesUpdatedHandler)
        {
            SamplesModified += samplesUpdatedHandler;
        }

        /// <summary>
        /// Unsubscribes to samples updated.
        /// </summary>
        /// <param name="samplesUpdatedHandler">The samples updated handler.</param>
        public void UnsubscribeToSamplesUpdated(EventHandler<NotifyCollectionChangedEventArgs> samplesUpdatedHandler)
        {
            SamplesModified -= samplesUpdatedHandler;
        }

        /// <summary>
        /// Sets the default columns for group type.
        /// </summary>
        private void SetDefaultColumnsForGroupType()
        {
            // Clearing first means the type's default set replaces whatever columns were there.
            DeleteAllColumns();

            GroupTypeEnum groupType = Group.GroupType(mTypeName);

            switch (groupType)
            {
                case GroupTypeEnum.Generic:
                    SetDefaultColumnsForGenericGroup();
                    break;
                case GroupTypeEnum.Standards:
                    SetDefaultColumnsForStandardsGroup();
                    break;
                default:
                    SetDefaultColumnsForUnknownGroup();
                    break;
            }
            // Standards groups always get descriptor 1, named with the concentration resource.
            // Enabling it inserts a column with the old name, so the call below refreshes it.
            if (groupType == GroupTypeEnum.Standards)
            {
                this.IsDescription1Enabled = true;
                Description1.Name = Resources.Concentration;
            }

            // Rebuilds both descriptor columns so their names and labels reflect the current
            // descriptions, and places them by the index rules.
            UpdateDescription1Column();
            UpdateDescription2Column();
        }

        /// <summary>
        /// Sets the default columns for unknown group.
        /// </summary>
        private void SetDefaultColumnsForUnknownGroup()
        {
            AddColumn(new GroupColumn() { Name = Resources.Sample, HeaderLabel = Resources.Sample, Formula = "!SampleNames" });
            AddColumn(new GroupColumn() { Name = "Well", HeaderLabel = Resources.Well, Formula = WellIdsFormula });

            // After DeleteAllColumns, these getters return new columns. The UpdateDescription
            // calls that follow replace them with fully configured ones.
            if (IsDescription1Enabled)
            {
                AddColumn(this.Description1Column);
            }

            if (IsDescription2Enabled)
            {
                AddColumn(this.Description2Column);
            }

            AddColumn(new GroupColumn() { Name = Resources.Values, HeaderLabel = Resources.Values, Formula = "!WellValues" });
            // Results interpolate against the standard curve of the standards group, so the
            // formula depends on that group existing in the document.
            AddColumn(new GroupColumn() { Name = "Result", HeaderLabel = Resources.Result, Formula = "InterpX(Std@StandardCurve,Values)" });
            AddColumn(new GroupColumn() { Name = "MeanResult", HeaderLabel = Resources.MeanResult, Formula = "Average(Result)" });
            AddColumn(new GroupColumn() { Name = Resources.StdDev, HeaderLabel = Resources.StdDev, Formula = "StDev(Result)" });
            AddColumn(new GroupColumn() { Name = Resources.CvColumn, HeaderLabel = Resources.CvColumn, Formula = "Cv(Result)" });
        }

        /// <summary>
        /// Sets the default columns for generic group.
        /// </summary>
        private void SetDefaultColumnsForGenericGroup()
        {
            AddColumn(new GroupColumn() { Name = Resources.Sample, HeaderLabel = Resources.Sample, Formula = "!SampleNames" });
            AddColumn(new GroupColumn() { Name = "Well", HeaderLabel = Resources.Well, Formula = WellIdsFormula });

            if (IsDescription1Enabled)
            {
                AddColumn(this.Description1Column);
            }

            if (IsDescription2Enabled)
            {
                AddColumn(this.Description2Column);
            }

            AddColumn(new GroupColumn() { Name = Resources.Values, HeaderLabel = Resources.Values, Formula = "!WellValues" });
            AddColumn(new GroupColumn() { Name = Resources.MeanValue, HeaderLabel = Resources.MeanValue, Formula = "Average(!WellValues)" });
            AddColumn(new GroupColumn() { Name = Resources.StdDev, HeaderLabel = Resources.StdDev, Formula = "StDev(!WellValues)" });
            AddColumn(new GroupColumn() { Name = Resources.CvColumn, HeaderLabel = Resources.CvColumn, Formula = "Cv(!WellValues)" });
        }

        /// <summary>
        /// Sets the default columns for Standards group.
        /// </summary>
        private void SetDefaultColumnsForStandardsGroup()
        {
            AddColumn(new GroupColumn() { Name = Resources.Sample, HeaderLabel = Resources.Sample, Formula = "!SampleNames" });
            AddColumn(new GroupColumn() { Name = "Well", HeaderLabel = Resources.Well, Formula = WellIdsFormula });

            if (IsDescription1Enabled)
            {
                AddColumn(this.Description1Column);
            }

            if (IsDescription2Enabled)
            {
                AddColumn(this.Description2Column);
            }

            AddColumn(new GroupColumn() { Name = Resources.Values, HeaderLabel = Resources.Values, Formula = "!WellValues" });
            AddColumn(new GroupColumn() { Name = Resources.MeanValue, HeaderLabel = Resources.MeanValue, Formula = "Average(!WellValues)" });
            AddColumn(new GroupColumn() { Name = Resources.StdDev, HeaderLabel = Resources.StdDev, Formula = "StDev(!WellValues)" });
            AddColumn(new GroupColumn() { Name = Resources.CvColumn, HeaderLabel = Resources.CvColumn, Formula = "Cv(!WellValues)" });
        }

        /// <summary>
        /// Gets the Descriptor1 column (the DescriptionColumn with id 1 in GroupColumns, or a new one)
        /// </summary>
        private DescriptionColumn Description1Column
        {
            get
            {
                // Returns the listed column with id 1. If there is none, a fresh instance is
                // returned that is never in mGroupColumns, so Contains and IndexOf on it give
                // false and -1.
                foreach (GroupColumn column in mGroupColumns)
                {
                    if (column is DescriptionColumn)
                    {
                        DescriptionColumn descriptionColumn = column as DescriptionColumn;
                        if (descriptionColumn.DescriptionId == 1)
                        {
                            return descriptionColumn;
                        }
                    }
                }

                return new DescriptionColumn(1);
            }
        }

        /// <summary>
        /// Gets the Descriptor2 column (the DescriptionColumn with id 2 in GroupColumns, or a new one)
        /// </summary>
        private DescriptionColumn Description2Column
        {
            // Same as Description1Column, for id 2.
            get
            {
                foreach (GroupColumn column in mGroupColumns)
                {
                    if (column is DescriptionColumn)
                    {
                        DescriptionColumn descriptionColumn = column as DescriptionColumn;
                        if (descriptionColumn.DescriptionId == 2)
                        {
                            return descriptionColumn;
                        }
                    }
                }

                return new DescriptionColumn(2);
            }
        }

        /// <summary>
        /// Updates the description1 column.
        /// </summary>
        public void UpdateDescription1Column()
        {
            // The column is rebuilt rather than renamed. Deleting the old one removes its data
            // model column under its old Name, and inserting the new one registers the current
            // name and formula.
            if (IsDescription1Enabled)
            {
                DescriptionColumn column = new DescriptionColumn(this.Description1Column.DescriptionId);
                column.Name = GetDescriptor1ColumnName();
                // Set as the HeaderLabel also as template gets it from the header label
                // instead of name
                column.HeaderLabel = GetDescriptor1ColumnLabel();
                column.Formula = "!SampleDescriptor";

                // Deletion comes first so the index is computed without the old column, and so
                // only one id-1 column is ever listed.
                DeleteDescription1Column();
                InsertColumn(column, GetDescription1ColumnIndex());
            }
            else
            {
                DeleteDescription1Column();
            }
        }

        /// <summary>
        /// Gets the descriptor1 column label.
        /// </summary>
        /// <returns></returns>
        public string GetDescriptor1ColumnLabel()
        {
            // The label is the name plus the unit on a second line. For example, name "Conc" and
            // unit "mg" give "Conc\nmg". A null unit, or one equal to Resources.None, leaves just
            // the name. Description1 must be non-null here.
            string columnNameWithUnit = GetDescriptor1ColumnName();

            // We show the unit when there is a label
            if (Description1.Unit != null && Description1.Unit != Resources.None)
            {
                columnNameWithUnit = columnNameWithUnit + "\n" + Description1.Unit;
            }
            return columnNameWithUnit;
        }

        /// <summary>
        /// Gets the descriptor1 column name.
        /// </summary>
        /// <returns></returns>
        public string GetDescriptor1ColumnName()
        {
            return Description1.Name;
        }

        /// <summary>
        /// Updates the description2 column.
        /// </summary>
        public void UpdateDescription2Column()
        {
            // Same rebuild-and-reinsert sequence as descriptor 1, using the "!SampleDescriptor2"
            // formula.
            if (IsDescription2Enabled)
            {
                DescriptionColumn column = new DescriptionColumn(Description2Column.DescriptionId);
                column.Name = Description2.Name;
                column.HeaderLabel = GetDescriptor2ColumnLabel();
                column.Formula = "!SampleDescriptor2";

                DeleteDescription2Column();
                InsertColumn(column, GetDescription2ColumnIndex());
            }
            else
            {
                DeleteDescription2Column();
            }
        }

        /// <summary>
        /// Gets the descriptor2 column name.
        /// </summary>
        /// <returns></returns>
        public string GetDescriptor2ColumnName()
        {
            string name = Description2.Name;
            return name;
        }

        /// <summary>
        /// Gets the descriptor2 column label.
        /// </summary>
        /// <returns></returns>
        public string GetDescriptor2ColumnLabel()
        {
            string columnLabel = Description2.Name;

            if (Description2.Unit != null && Description2.Unit != Resources.None)
            {
                columnLabel = columnLabel + "\n" + Description2.Unit;
            }
            return columnLabel;
        }

        /// <summary>
        /// Deletes the description1 column.
        /// </summary>
        private void DeleteDescription1Column()
        {
            // A no-op when no id-1 column is listed, because the getter's fresh instance is never
            // contained.
            DescriptionColumn tempDescription1Column = this.Description1Column;
            if (mGroupColumns.Contains(tempDescription1Column))
            {
                DeleteColumn(tempDescription1Column);
            }
        }

        /// <summary>
        /// Deletes the description2 column.
        /// </summary>
        private void DeleteDescription2Column()
        {
            DescriptionColumn tempDescription2Column = this.Description2Column;
            if (mGroupColumns.Contains(tempDescription2Column))
            {
                DeleteColumn(tempDescription2Column);
            }
        }

        #region Description1/2Columns's place holder management

        private int mPreviousDescription1Index = -1;
        private int mPreviousDescription2Index = -1;

        /// <summary>
        /// Gets Descriptor1/2Columns location and memorizes it
        /// </summary>
        public void MemorizeDescriptionColumnsPositions()
        {
            // Each index is -1 when that descriptor column is not in the list. This is because the
            // getters then return a new, unlisted instance.
            mPreviousDescription1Index = mGroupColumns.IndexOf(this.Description1Column);
            mPreviousDescription2Index = mGroupColumns.IndexOf(this.Description2Column);
        }

        /// <summary>
        /// Gets the description1 column index.
        /// Use the memorized index if we have enough information
        /// or use description2 column index and move it to its origianal location
        /// or defaults to the second
        /// </summary>
        /// <returns></returns>
        private int GetDescription1ColumnIndex()
        {
            // Picks where a rebuilt descriptor 1 column goes. It tries the memorized slot first,
            // then the slot after Sample and Well. In both cases the index is kept from landing
            // after descriptor 2. This runs after the old column has been deleted, so indices
            // refer to the list without it.
            int index = -1;
            if (mPreviousDescription1Index != -1)
            {
                index = mPreviousDescription1Index;
                // If descriptor 2 used to sit left of descriptor 1 and has since been removed,
                // every later column shifted left by one. For example, descriptor 2 at 2 and
                // descriptor 1 at 3 become slot 2 once descriptor 2 is gone.
                if (WasDescription2ColumnPreviouslyPlacedBeforeDescription1Column)
                {
                    AdjustForPreviousDescription2ColumnPosition(ref index);
                }
                else
                {
                    AdjustForDescription2Column(ref index);
                }
            }
            else
            {
                // The default is just after Sample and Well (2) when column 1 holds the well IDs
                // formula, otherwise slot 1.
                index = (IsSecondColumnWellIdsColumn()) ? 2 : 1;
                AdjustForDescription2Column(ref index);
            }

            // Clamped so Insert never gets an index past the end. For example, a memorized 7 with
            // 5 columns inserts at 5, which appends.
            return Math.Min(index, mGroupColumns.Count);
        }

        /// <summary>
        /// Gets the description2 column index.
        /// Use the memorized index if we have enough information
        /// or use description1 column index and move it to its origianal location
        /// or defaults to the second
        /// </summary>
        /// <returns></returns>
        private int GetDescription2ColumnIndex()
        {
            // Mirror of GetDescription1ColumnIndex. When descriptor 1 is present, descriptor 2 is
            // forced to land right after it.
            int index = -1;
            if (mPreviousDescription2Index != -1)
            {
                index = mPreviousDescription2Index;
                // If descriptor 1 used to sit left of descriptor 2 and is now gone, the memorized
                // slot moves left by one.
                if (WasDescription1ColumnPreviouslyPlacedBeforeDescription2Column)
                {
                    AdjustForPreviousDescription1ColumnPosition(ref index);
                }
                else
                {
                    AdjustForDescription1Column(ref index);
                }
            }
            else
            {
                index = (IsSecondColumnWellIdsColumn()) ? 2 : 1;
                AdjustForDescription1Column(ref index);
            }

            // Clamped to Count so the insert appends rather than throws.
            return Math.Min(index, mGroupColumns.Count);
        }

        /// <summary>
        /// Adjust for description1 column.
        /// </summary>
        /// <param name="description2Index">Index of the description2.</param>
        private void AdjustForDescription1Column(ref int description2Index)
        {
            // If descriptor 1 is in the list and the proposed index is at or before it, descriptor
            // 2 is pushed to just after it. For example, descriptor 1 at 2 and proposed 2 give 3.
            DescriptionColumn tempDescription1Column = this.Description1Column;
            int tempDescription1Index = mGroupColumns.IndexOf(tempDescription1Column);
            if (tempDescription1Index > -1)
            {
                if (description2Index <= tempDescription1Index)
                {
                    description2Index = tempDescription1Index + 1;
                }
            }
        }

        /// <summary>
        /// Adjust for description2 column.
        /// </summary>
        /// <param name="description1Index">Index of the description1.</param>
        private void AdjustForDescription2Column(ref int description1Index)
        {
            // If descriptor 2 is in the list and the proposed index is past it, descriptor 1 is
            // pulled back to descriptor 2's slot. Inserting there puts descriptor 1 immediately
            // before descriptor 2.
            DescriptionColumn tempDescription2Column = this.Description2Column;
            int tempDescription2Index = mGroupColumns.IndexOf(tempDescription2Column);
            if (tempDescription2Index > -1)
            {
                if (description1Index > tempDescription2Index)
                {
                    description1Index = tempDescription2Index;
                }
            }
        }

        /// <summary>
        /// Adjust for description1 column position.
        /// </summary>
        /// <param name="description2Index">Index of the descriptor2.</param>
        private void AdjustForPreviousDescription1ColumnPosition(ref int description2Index)
        {
            // Only applies when descriptor 1 is absent now. Its removal shifted the memorized
            // descriptor 2 slot down by one.
            if (!mGroupColumns.Contains(this.Description1Column))
            {
                description2Index--;
            }
        }
        
        /// <summary>
        /// Adjust for description2 column position.
        /// </summary>
        /// <param name="description1Index">Index of the descriptor1.</param>
        private void AdjustForPreviousDescription2ColumnPosition(ref int description1Index)
        {
            if (!mGroupColumns.Contains(this.Description2Column))
            {
                description1Index--;
            }
        }

        /// <summary>
        /// Determines whether [is second column well ids column].
        /// </summary>
        /// <returns>
        /// <c>true</c> if [is second column well ids column]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSecondColumnWellIdsColumn()
        {
            // Needs at least two columns. Only the formula is compared, so a renamed Well column
            // still counts.
            if (mGroupColumns.Count > 1)
            {
                GroupColumn column = mGroupColumns[1];
                if (column != null && column.Formula.Equals(WellIdsFormula))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether Descriptor1 was placed before Descriptor2.
        /// </summary>
        private bool WasDescription1ColumnPreviouslyPlacedBeforeDescription2Column
        {
            get
            {
                // True only when descriptor 1 was present and sat left of descriptor 2 at the last
                // memorize. For example, indices 2 and 3 give true. If descriptor 2 was absent
                // (-1), the difference is negative, so the result is false.
                return mPreviousDescription1Index != -1 && (mPreviousDescription2Index - mPreviousDescription1Index) >= 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Descriptor2 was placed before Descriptor1.
        /// </summary>
        private bool WasDescription2ColumnPreviouslyPlacedBeforeDescription1Column
        {
            get
            {
                // Mirror of the check above. For example, descriptor 2 at 2 and descriptor 1 at 3
                // give true. A missing descriptor 1 (-1) makes the difference negative, so the
                // result is false.
                return mPreviousDescription2Index != -1 && (mPreviousDescription1Index - mPreviousDescription2Index) >= 1;
            }
        }

        #endregion
        /// <summary>
        /// checks if column name exists
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns>flag of column name existance</returns>
        public bool IsColumnNameExist(string columnName)
        {
            // Only the argument is trimmed. The stored names are compared as they are, ignoring
            // case.
            string columnNameAfterTrim = columnName.Trim();

            foreach (GroupColumn column in mGroupColumns)
            {
                if (column.Name.Equals(columnNameAfterTrim, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is column name exists in non description columns] [the specified column name].
        /// Used by Import check since there might be Descriptor1/2 columns exists in the group columns already.
        /// </summary>
        /// <param name="newDescriptionName">Name of the column.</param>
        /// <returns>
        /// <c>true</c> if [is column name exists in non description columns] [the specified column name]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsColumnNameExistsInNonDescriptionColumns(string newDescriptionName)
        {
            string newDescriptionNameAfterTrim = newDescriptionName.Trim();

            foreach (GroupColumn column in mGroupColumns)
            {
                // Descriptor columns are compared by reference. When a descriptor column is not
                // listed, the getter's fresh instance matches nothing, so nothing is skipped.
                if (column != Description1Column && column != Description2Column)
                {
                    if (column.Name.Equals(newDescriptionNameAfterTrim, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the data model.
        /// </summary>
        /// <param name="groupSectionModel">The group section model.</param>
        public void SetDataModel(IGroupSection groupSectionModel)
        {
            // Attaching, or detaching with null, immediately pushes or unlinks the group's whole
            // state.
            this.mGroupDataModel = groupSectionModel;
            CommitToDataModel();
        }

        /// <summary>
        /// Updates the sample descriptors in the data model to match values in plate map model.
        /// It's needed when one of the values is changed in plate map model.
        /// Don't call this way after you add a new group into plate map model - this will fail.
        /// <see cref="SyncSamplesToDataModel"/>
        /// </summary>
        private void SyncSampleDescriptorValuesToModel()
        {
            IEnumerable<Sample> allSamples = this.Samples;
            foreach (Sample s in allSamples)
            {
                // Only samples that the data model already knows are updated. Descriptor slot 0 is
                // descriptor 1 and slot 1 is descriptor 2.
                ISample sample = mGroupDataModel.GetSampleInterface(s.Name);
                if (sample != null)
                {
                    double argVal = double.NaN;
                    // A disabled descriptor, or a value that does not parse in the current
                    // culture, is sent as NaN.
                    if (IsDescription1Enabled &&
                        !Double.TryParse(s.Description1Value, NumberStyles.Float, CultureInfo.CurrentCulture, out argVal))
                    {
                        argVal = double.NaN;
                    }
                    sample.SetNumericalDescriptorValue(0, argVal);

                    double argVal2 = double.NaN;
                    if (IsDescription2Enabled &&
                        !Double.TryParse(s.Description2Value, NumberStyles.Float, CultureInfo.CurrentCulture, out argVal2))
                    {
                        argVal2 = double.NaN;
                    }
                    sample.SetNumericalDescriptorValue(1, argVal2);
                }
            }
        }

        /// <summary>
        /// Sync the descriptions to the data model.
        /// </summary>
        private void SyncDescriptionToDataModel()
        {
            // If the data model is not yet hooked up, this is a no-op.
            if (mGroupDataModel == null)
            {
                return;
            }

            if (IsDescription1Enabled)
            {
                mGroupDataModel.SetSampleDescriptorName(0, Description1.Name);
                // An empty unit is not sent, so whatever units the data model already has remain.
                if (!string.IsNullOrEmpty(Description1.Unit))
                {
                    mGroupDataModel.SetSampleDescriptorUnits(0, Description1.Unit);
                }
            }

            if (IsDescription2Enabled)
            {
                mGroupDataModel.SetSampleDescriptorName(1, Description2.Name);
                if (!string.IsNullOrEmpty(Description2.Unit))
                {
                    mGroupDataModel.SetSampleDescriptorUnits(1, Description2.Unit);
                }
            }

            SyncSampleDescriptorValuesToModel();
        }

        /// <summary>
        /// Syncs the samples to data model.
        /// Call this method only after plateMap is filled with all info needed to fill in Samples, Templates and Groups 
        /// (name and values of Descriptor Columns must be set after this call is made if needed).
        /// </summary>
        private void SyncSamplesToDataModel()
        {
            if (mGroupDataModel == null)
            {
                return;
            }

            // Add samples as samples
            foreach (Sample sample in Samples)
            {
                double d1value;
                if (!Double.TryParse(sample.Description1Value, NumberStyles.Float, CultureInfo.CurrentCulture, out d1value))
                {
                    d1value = double.NaN;
                }

                double d2value;
                if (!Double.TryParse(sample.Description2Value, NumberStyles.Float, CultureInfo.CurrentCulture, out d2value))
                {
                    d2value = double.NaN;
                }

                ISample docSample = mGroupDataModel.AddSample(sample.Name);
                if (docSample != null)
                {
                    docSample.SetNumericalDescriptorValue(0, mIsDescription1Enabled ? d1value : double.NaN);
                    docSample.SetNumericalDescriptorValue(1, mIsDescription2Enabled ? d2value : double.NaN);
                }
            }

            // Go through every well in every
            // group and add it to the model
            foreach (TemplatePlate templatePlate in TemplatePlates)
            {
                foreach (KeyValuePair<Sample, RowColumnCollection> pair in templatePlate.PlateSamples)
                {
                    // A plate holds samples from many groups, so only this group's samples and
                    // blank are taken.
                    if (pair.Key.Group == this)
                    {
                        foreach (RowColumn wellLocation in pair.Value)
                        {
                            double d1value;
                            if (!Double.TryParse(pair.Key.Description1Value, NumberStyles.Float, CultureInfo.CurrentCulture, out d1value))
                            {
                                d1value = double.NaN;
                            }

                            double d2value;
                            if (!Double.TryParse(pair.Key.Description2Value, NumberStyles.Float, CultureInfo.CurrentCulture, out d2value))
                            {
                                d2value = double.NaN;
                            }

                            // Adds assigned wells to plate
                            if (pair.Key.IsGroupBlank)
                            {
                                // Row and column are narrowed to ushort for the data model. Blank
                                // wells go to the blank list rather than to a sample.
                                mGroupDataModel.AddToBlank(templatePlate.DataModel, (ushort)wellLocation.RowIndex, (ushort)wellLocation.ColumnIndex);
                            }
                            else
                            {
                                ISample docSample = mGroupDataModel.Add(pair.Key.Name, templatePlate.DataModel, (ushort)wellLocation.RowIndex, (ushort)wellLocation.ColumnIndex);
                                if (docSample != null)
                                {
                                    docSample.SetNumericalDescriptorValue(0, mIsDescription1Enabled ? d1value : double.NaN);
                                    docSample.SetNumericalDescriptorValue(1, mIsDescription2Enabled ? d2value : double.NaN);
                                }
                            }
                        }
                    }
                } 
            }
        }

        /// <summary>
        /// Commits to data model.
        /// </summary>
        public void CommitToDataModel()
        {
            // If the data model is not yet hooked up, this is a no-op.
            if (mGroupDataModel == null)
            {
                // Reset all model links on group columns.
                // Reset the formulas too to be sure.
                foreach (GroupColumn groupColumn in mGroupColumns)
                {
                    groupColumn.Formula = groupColumn.Formula;
                    groupColumn.SetDataModel(null, null);
                }
                return;
            }

            // Order matters: clear the old samples and blanks, then set descriptor names and
            // units, then add samples and wells, then recreate the columns.
            ClearSamplesInDataModel();
            SyncDescriptionToDataModel();
            SyncSamplesToDataModel();
            SyncGroupColumnsToDataModel();
        }

        /// <summary>
        /// Only updates samples in overall model since samples could be added/cloned.
        /// This is needed to get assigned samples marked correctly when samples are cloned in the hierarchy.
        /// </summary>
        public void CommitSamplesToDataModel()
        {
            // If the data model is not yet hooked up, this is a no-op.
            if (mGroupDataModel == null)
            {
                return;
            }

            ClearSamplesInDataModel();
            SyncSamplesToDataModel();
            // One Reset is raised for the whole resync rather than per-item events.
            this.SamplesModified(mSamples, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Clears data model from samples and asigned samples.
        /// </summary>
        private void ClearSamplesInDataModel()
        {
            // If the data model is not yet hooked up, this is a no-op.
            if (mGroupDataModel == null)
            {
                return;
            }

            mGroupDataModel.DeleteSamples();
            mGroupDataModel.ClearBlanks();
        }

        /// <summary>
        /// Syncs the group columns to data model.
        /// </summary>
        public void SyncGroupColumnsToDataModel()
        {
            // If the data model is not yet hooked up, this is a no-op.
            if (mGroupDataModel == null)
            {
                return;
            }

            // Every data model column is dropped and re-added in list order, so the model matches
            // mGroupColumns exactly.
            mGroupDataModel.DeleteColumns();

            foreach (GroupColumn column in mGroupColumns)
            {
                AddColumnToDataModel(column);
            }
        }

        /// <summary>
        /// Adds the column to data model.
        /// </summary>
        /// <param name="column">The column from the model used to instantiate the data model column.</param>
        private void AddColumnToDataModel(GroupColumn column)
        {
            // If the data model is not yet hooked up, this is a no-op.
            if (mGroupDataModel == null)
            {
                return;
            }

            IFormulaColumn docColumn = mGroupDataModel.AddColumn(column.Name, column.Formula, column.NumberFormat);
            column.SetDataModel(docColumn, mGroupDataModel);
        }

        /// <summary>
        /// Deletes the column from data model.
        /// </summary>
        /// <param name="mGroupColumn">The column from the model used to find the corresponding data model column to delete.</param>
        private void DeleteColumnFromDataModel(GroupColumn mGroupColumn)
        {
            // If the data model is not yet hooked up, this is a no-op.
            if (mGroupDataModel == null)
            {
                return;
            }

            mGroupDataModel.DeleteColumn(mGroupColumn.Name);
        }

        /// <summary>
        /// Gets the contents of the sample.
        /// </summary>
        /// <param name="column">The model column object that maps to the data model column.</param>
        /// <param name="sampleIndex">Index of the sample.</param>
        /// <returns>The result of the sample data model for the column and row specified.</returns>
        public string GetSampleContents(GroupColumn column, int sampleIndex)
        {
            // If the data model is not yet hooked up, this result is always null.
            if (mGroupDataModel == null)
            {
                return null;
            }

            // The index is cast to uint, so it must not be negative.
            return mGroupDataModel.GetCellContents(column.Name, (uint)sampleIndex);
        }

        /// <summary>
        /// Groups the type.
        /// </summary>
        /// <param name="groupTypeName">Name of the type.</param>
        /// <returns></returns>
        public static GroupTypeEnum GroupType(string groupTypeName)
        {
            // Only "Custom" and "Standards" are special. Any other name, including the default
            // "Unknowns", maps to Unknown.
            switch (groupTypeName)
            {
                case "Custom":
                    return GroupTypeEnum.Generic;
                case "Standards":
                    return GroupTypeEnum.Standards;
                default:
                    return GroupTypeEnum.Unknown;
            }
        }

        /// <summary>
        /// Copies the group settings.
        /// </summary>
        /// <param name="editedGroup">The edited group.</param>
        /// <param name="isClearGroupColumn">if set to <c>true</c> [is clear group column].</param>
        public void CopyGroupSettings(Group editedGroup, bool isClearGroupColumn)
        {
            // Suppresses per-item column events while columns are rebuilt by the TypeName change
            // and the copy below.
            isCommitChangesInProgress = true;
            Name = editedGroup.Name;
            // A different type here replaces all columns with that type's defaults.
            TypeName = editedGroup.TypeName;
            Color = editedGroup.Color;

            IsDescription1Enabled = editedGroup.IsDescription1Enabled;
            IsDescription2Enabled = editedGroup.IsDescription2Enabled;
            if (editedGroup.Description1 != null)
            {
                Description1 = (SampleDescription)editedGroup.Description1.Clone();
                UpdateDescription1Column();
            }
            else
            {
                Description1 = null;
            }

            if (editedGroup.Description2 != null)
            {
                Description2 = (SampleDescription)editedGroup.Description2.Clone();
                UpdateDescription2Column();
            }
            else
            {
                Description2 = null;
            }

            SyncDescriptionToDataModel();

            if (isClearGroupColumn)
            {
                // Columns are added straight to the list without data model calls. The single sync
                // afterwards creates all data model columns in order.
                ClearGroupColumns();
                foreach (GroupColumn column in editedGroup.Columns)
                {
                    mGroupColumns.Add(column.Clone() as GroupColumn);
                }

                SyncGroupColumnsToDataModel();
            }

            // The flag is cleared before the Reset so the event is not suppressed. When the
            // columns were replaced, templates are then told their assignments changed.
            isCommitChangesInProgress = false;
            this.ColumnsModified(mGroupColumns, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            if (isClearGroupColumn)
            {
                // notify template object that its columns  have been changed
                foreach (TemplatePlate template in TemplatePlates)
                {
                    template.RaiseAssignmentModified();
                }
            }
        }

        public TemplatePlate GetTemplate(int index)
        {
            // Returns null when the index is past the end. A negative index throws.
            if (index < mGroupTemplatePlateCollection.Count)
            {
                return mGroupTemplatePlateCollection[index];
            }

            return null;
        }

        private void ClearGroupColumns()
        {
            foreach (GroupColumn column in mGroupColumns)
            {
                column.SetDataModel(null, null);
            }

            mGroupColumns.Clear();
        }

        /// <summary>
        /// Dispose method.  Clean up all samples/template collection links to make sure no dangling objects are left in memory
        /// </summary>
        public void Dispose()
        {
            if (ColumnsModified != null)
            {
                ColumnsModified -= delegate { };
            }

            if (SamplesModified != null)
            {
                SamplesModified -= delegate { };
            }

            mGroupColumns.CollectionChanged -= mGroupColumns_CollectionChanged;
            mGroupColumns.Clear();
            mSamples.Clear();
        }
    }
}
