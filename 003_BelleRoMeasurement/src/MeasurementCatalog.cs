/*
 * Builds a catalog of measurement set items from a data table whose columns must match the names
 * and data types given by DbConstants, or creates an empty catalog. Create(DataTable) checks that
 * all five required columns exist, then that each one has the exact expected type, and only then
 * turns each row into a MeasurementCatalogItem added to the collection. The private constructor
 * means instances come only from the two Create methods.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Measurement
{
    /// <summary>
    /// This class describes the catalog of measurement sets that has been run. These measurement sets are indexed on disk by
    /// ID.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public sealed class MeasurementCatalog : CollectionParameter<MeasurementCatalogItem>
    {
        /// <summary>
        /// Prevent external construction.
        /// </summary>
        private MeasurementCatalog()
            : base(null, "MeasurementCatalog", "Measurement Sets", "The catalog of available measurement sets.")
        {
        }

        /// <summary>
        /// Create a measurement catalog from a properly formatted data table describing its contents.
        /// </summary>
        /// <param name="catalogData"></param>
        /// <returns></returns>
        internal static MeasurementCatalog Create(DataTable catalogData)
        {
            // A null table is rejected outright rather than treated as an empty catalog.
            if (catalogData == null)
            {
                throw new ArgumentNullException("catalogData");
            }

            // Presence is checked before types because the type check below indexes each column by
            // name and reads its DataType. Extra columns are allowed; only these five are
            // required.
            if (!catalogData.Columns.Contains(DbConstants.MeasurementSetId.Name) ||
                !catalogData.Columns.Contains(DbConstants.MeasurementSetTransformName.Name) ||
                !catalogData.Columns.Contains(DbConstants.MeasurementSetCustomName.Name) ||
                !catalogData.Columns.Contains(DbConstants.Description.Name) ||
                !catalogData.Columns.Contains(DbConstants.Timestamp.Name))
            {
                throw new ArgumentException("Incorrect set of columns in input table.", "catalogData");
            }

            // Types must match exactly, so a column holding a different but convertible type is
            // rejected even though the Convert calls below could have handled it.
            if (catalogData.Columns[DbConstants.MeasurementSetId.Name].DataType != DbConstants.MeasurementSetId.DataType ||
                catalogData.Columns[DbConstants.MeasurementSetTransformName.Name].DataType != DbConstants.MeasurementSetTransformName.DataType ||
                catalogData.Columns[DbConstants.MeasurementSetCustomName.Name].DataType != DbConstants.MeasurementSetCustomName.DataType ||
                catalogData.Columns[DbConstants.Description.Name].DataType != DbConstants.Description.DataType ||
                catalogData.Columns[DbConstants.Timestamp.Name].DataType != DbConstants.Timestamp.DataType)
            {
                throw new ArgumentException("Incorrect column type in input table.", "catalogData");
            }

            var catalog = new MeasurementCatalog();

            // Rows are added in table order, and a table with no rows gives an empty catalog. No
            // check for duplicate set IDs is made here.
            foreach (var r in catalogData.Rows.Cast<DataRow>())
            {
                // A DBNull in a string column becomes an empty string through Convert.ToString,
                // while a DBNull in the ID or timestamp column makes Convert.ToInt32 or
                // Convert.ToDateTime throw InvalidCastException.
                var newItem = new MeasurementCatalogItem(
                    Convert.ToInt32(r[DbConstants.MeasurementSetId.Name], CultureInfo.InvariantCulture),
                    Convert.ToString(r[DbConstants.MeasurementSetTransformName.Name], CultureInfo.InvariantCulture),
                    Convert.ToString(r[DbConstants.MeasurementSetCustomName.Name], CultureInfo.InvariantCulture),
                    Convert.ToString(r[DbConstants.Description.Name], CultureInfo.InvariantCulture),
                    Convert.ToDateTime(r[DbConstants.Timestamp.Name], CultureInfo.InvariantCulture));

                catalog.Add(newItem);
            }

            return catalog;
        }

        /// <summary>
        /// Returns a catalog with no items, for use when there is no table to read from.
        /// </summary>
        internal static MeasurementCatalog Create()
        {
            var catalog = new MeasurementCatalog();
            return catalog;
        }
    }
}
