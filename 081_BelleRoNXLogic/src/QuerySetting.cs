/*
 * Stores, for one transform, which columns are enabled in four groups: input, measurement,
 * classification and plane info. Each group is kept as a persistent list of ColumnEnableItem. Each
 * SetDefault… method rebuilds one list from a caller's boolean parameters, putting each
 * parameter's ID into the item's name and ColumnName and its value into IsColumnEnabled. Each
 * GetDefault… method does the reverse: it writes the stored flags back into a caller's collection
 * of boolean parameters, matched by ID. Both constructors call _Initialize, so all four lists
 * exist before any Set or Get method runs.
 */
using System.Collections.Generic;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class QuerySetting : ParameterSuite
    {
        #region [rgn] Fields (4)

        // used for persistence
        private CollectionParameter<ColumnEnableItem> _inputColumns;
        private CollectionParameter<ColumnEnableItem> _measurementColumns;
        private CollectionParameter<ColumnEnableItem> _classificationColumns;
        private CollectionParameter<ColumnEnableItem> _planeInfoColumns;

        #endregion [rgn]

        #region [rgn] Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="QuerySetting"/> class.
        /// </summary>
        public QuerySetting()
            : base("Unknown")
        {
            // With no transform ID the suite is named "Unknown"; the four collections are still
            // created, so the Set and Get methods work the same way.
            _Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuerySetting"/> class.
        /// </summary>
        /// <param name="transformID">The transform ID.</param>
        public QuerySetting(string transformID)
            : base(transformID)
        {
            _Initialize();
        }
        #endregion [rgn]

        #region [rgn] Methods (5)

        // [rgn] Private Methods (2)
        private void _Initialize()
        {
            _inputColumns = CollectionParameter<ColumnEnableItem>.Create(this, "_inputColumns", "_inputColumns", "_inputColumns");
            _measurementColumns = CollectionParameter<ColumnEnableItem>.Create(this, "_measurementColumns", "_measurementColumns", "_measurementColumns");
            _classificationColumns = CollectionParameter<ColumnEnableItem>.Create(this, "_classificationColumns", "_classificationColumns", "_classificationColumns");
            _planeInfoColumns = CollectionParameter<ColumnEnableItem>.Create(this, "_planeInfoColumns", "PlaneInfoColumn", "_planeInfoColumns");
        }

        private static void _CreatePersistentCollection(IEnumerable<ValueParameter<bool>> latestParameters,
                                                        ICollection<ColumnEnableItem> persistentParameters)
        {
            // A null source leaves the stored list untouched, so earlier defaults survive. An
            // empty source instead clears the list.
            if (latestParameters == null)
            {
                return;
            }

            // Clearing first makes each call a full replacement, so columns missing from
            // latestParameters lose their stored state. Example: stored {A:true, B:false} with
            // source {A:false} becomes {A:false}.
            persistentParameters.Clear();
            foreach (ValueParameter<bool> p in latestParameters)
            {
                // The parameter ID becomes both the item's suite name and its ColumnName, and
                // ColumnName is the key that _CopyValuesToColumns later matches on.
                var setting = new ColumnEnableItem(p.ID, p.GetValue());
                persistentParameters.Add(setting);
            }
        }


        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void SetDefaultInputColumns(IEnumerable<ValueParameter<bool>> newValues)
        {
            _CreatePersistentCollection(newValues, _inputColumns);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void SetDefaultPlaneInfoColumns(IEnumerable<ValueParameter<bool>> newValues)
        {
            _CreatePersistentCollection(newValues, _planeInfoColumns);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void SetDefaultMeasurementColumns(IEnumerable<ValueParameter<bool>> newValues)
        {
            _CreatePersistentCollection(newValues, _measurementColumns);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void SetDefaultClassificationColumns(IEnumerable<ValueParameter<bool>> newValues)
        {
            _CreatePersistentCollection(newValues, _classificationColumns);
        }

        private static void _CopyValuesToColumns(CollectionParameter<ValueParameter<bool>> values,
                                                 IEnumerable<ColumnEnableItem> defaultValues)
        {
            // A null target is ignored. defaultValues is not checked here, but every caller passes
            // one of the collections created in _Initialize.
            if (values == null)
            {
                return;
            }

            // A stored item whose ColumnName is not in values is skipped. A parameter in values
            // with no stored item keeps its current value. If two stored items share a name, the
            // later one wins.
            foreach (ColumnEnableItem enableItem in defaultValues)
            {
                string id = enableItem.ColumnName.GetValue();
                if (values.ContainsId(id))
                {
                    // Example: stored {A:false} applied to values {A:true, C:true} leaves values
                    // as {A:false, C:true}.
                    values[id].SetValue(enableItem.IsColumnEnabled.GetValue());
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void GetDefaultInputColumns(CollectionParameter<ValueParameter<bool>> values)
        {
            _CopyValuesToColumns(values, _inputColumns);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void GetDefaultPlaneInfoColumns(CollectionParameter<ValueParameter<bool>> values)
        {
            _CopyValuesToColumns(values, _planeInfoColumns);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void GetDefaultMeasurementColumns(CollectionParameter<ValueParameter<bool>> values)
        {
            _CopyValuesToColumns(values, _measurementColumns);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void GetDefaultClassificationColumns(CollectionParameter<ValueParameter<bool>> values)
        {
            _CopyValuesToColumns(values, _classificationColumns);
        }

        #endregion [rgn]

    }
}
