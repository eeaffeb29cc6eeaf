/*
 * Builds DataSets whose first table gets its columns from parallel arrays of names and types. Each
 * column allows DBNull and takes its caption from the resource text for its name. Every GetDataSet
 * call adds a new table to the same instance's _ds, but CreateColumn always adds to Tables[0]. A
 * second call on one instance therefore puts its columns on the first table, and reusing a table
 * name throws DuplicateNameException. GetQueryDataSet builds a separate, table-less DataSet that
 * only carries extended properties.
 */
using System;
using System.Data;
using System.Drawing;

namespace Nordanix.Utilities
{
    public class DSSelection
    {
        private DataSet _ds = new DataSet();

        public DSSelection()
        {
        }

        /// <summary>
        /// The table and the DataSet are both named dsName. type must have at least as many entries
        /// as fname, or the loop throws IndexOutOfRangeException. A null or empty name is skipped
        /// but still uses up its type: for fname {"A","","B"}, B gets type[2].
        /// </summary>
        public DataSet GetDataSet(string dsName, string[] fname, Type[] type)
        {
            _ds.Tables.Add(dsName);
            _ds.DataSetName = dsName;
            _ds.AcceptChanges();

            int i = 0;
            foreach (string s in fname)
            {
                CreateColumn(s, type[i]);
                i++;
            }

            _ds.AcceptChanges();

            return _ds;
        }

        /// <summary>
        /// Same as the other overload, but the table gets its own name instead of dsName.
        /// </summary>
        public DataSet GetDataSet(string dsName, string tableName,  string[] fname, Type[] type)
        {
            _ds.Tables.Add(tableName);
            _ds.DataSetName = dsName;
            _ds.AcceptChanges();

            int i = 0;
            foreach (string s in fname)
            {
                CreateColumn(s, type[i]);
                i++;
            }

            _ds.AcceptChanges();

            return _ds;
        }


        /// <summary>
        /// The local _ds shadows the field, so the instance's DataSet is left untouched. "Result"
        /// is true when result is true and null otherwise, never false.
        /// </summary>
        public DataSet GetQueryDataSet(string dsName, string extPropertyName, string extPropertyValue, string queryType, bool result)
        {
            DataSet _ds = new DataSet(dsName);
            _ds.ExtendedProperties[extPropertyName] = extPropertyValue;
            _ds.ExtendedProperties["QueryType"] = queryType;
            _ds.ExtendedProperties["Result"] = null;
            if (result == true)
                _ds.ExtendedProperties["Result"] = true;
            return _ds;
        }

        /// <summary>
        /// Empty names are ignored here, and a duplicate name makes Columns.Add throw
        /// DuplicateNameException.
        /// </summary>
        private void CreateColumn(string name, Type type)
        {
            if (name == null || name == "")
                return;
            _ds.Tables[0].Columns.Add(name, type);
            _ds.Tables[0].Columns[name].AllowDBNull = true;
            _ds.Tables[0].Columns[name].Caption = ResourceReader.Resources.Text.GetText(name);
            _ds.Tables[0].AcceptChanges();
        }

        /// <summary>
        /// The 17 names pair by position with 17 types. For example,
        /// "Field_ProtocolSelectionListNameColumnName" is an Image and "Field_Enabled" is a bool.
        /// The grid column styles look up "Field_" + MappingName and "Field_Enabled", so these
        /// columns give the name column its companion icon and mark rows enabled or disabled.
        /// </summary>
        public DataSet GetProtocolInfoDataSet()
        {
            return GetDataSet(
                "DSGeneral",
                "General",
                new string[] {
                    "ProtocolSelectionListIndexColumnName",
                    "ProtocolSelectionListNameColumnName",
                    "ProtocolSelectionListApplicationColumnName",
                    "ProtocolSelectionListDateCreatedColumnName",
                    "ProtocolSelectionListDateEditedColumnName",
                    "ProtocolSelectionListDateRanColumnName",
                    "Field_6",
                    "Field_7",
                    "Field_Protected",
                    "Field_9",
                    "Field_10",
                    "Field_11",
                    "Field_FileBasedProtocolFileName",
                    "Field_ProtocolSelectionListNameColumnName",
                    "Field_Enabled",
                    "ProtocolSelectionListID_UserCreate",
                    "ProtocolSelectionListID_UserEdited"},
                new Type[] {
                    typeof(int),
                    typeof(string),
                    typeof(string),
                    typeof(DateTime),
                    typeof(DateTime),
                    typeof(DateTime),
                    typeof(string),
                    typeof(int),
                    typeof(int),
                    typeof(int),
                    typeof(string),
                    typeof(double),
                    typeof(string),
                    typeof(Image),
                    typeof(bool),  
                    typeof(string), 
                    typeof(string)  }            
            );
        }

    }
}
