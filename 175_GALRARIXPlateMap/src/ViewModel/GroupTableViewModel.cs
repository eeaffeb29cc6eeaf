using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using GALRARIX.PlateMap.Properties;
using GALRARIX.PlateMapModel;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel.DynamicXamDataGridVM.Model;
using SoftMaxPro.Utilities;
using DocumentModelInterface;

namespace GALRARIX.PlateMap.ViewModel {
    /// <summary>
    /// View model representing a group and all it's columns to be displayed in the Plate Map's Group Table control view
    /// </summary>
    public class GroupTableViewModel : DataGridVM {
        /// <summary>
        /// Construct a new group table view model
        /// </summary>
        /// <param name="group">Group to be displayed</param>
        public GroupTableViewModel(Group group) {
            IsColumnMoveAllowed = true;

            SetGroup( group );

            // Clear the cut/copied columns collection since the user will have made changes to the group table
            // and the cut/copied columns collection can no longer be shown from the group table
            SubscribeFieldsChanged( OnGroupColumnsVMCollectionChanged );
        }

        /// <remarks>
        /// This method runs when any changes have been made to the group table
        /// </remarks>
        private void OnGroupColumnsVMCollectionChanged( object sender, NotifyCollectionChangedEventArgs e ) {
            // Any change to the field list, including the moves made while pasting, empties the
            // cut/copy list. Positions stored for a paste would no longer hold.
            ClearCutOrCopiedColumns();
        }

        /// <summary>
        /// When user selects the Samples Group, show samples in row(s) of the Group View control
        /// </summary>
        public bool ShowSampleRows {
            get { return mShowSampleRows; }
            set {
                mShowSampleRows = value;
                RefreshRows( false );
            }
        }

        /// <summary>
        /// Are the selected columns equals one
        /// </summary>
        public bool IsOnlyOneFieldSelected {
            get { return SelectedFields.Count() == 1; }
        }

        /// <summary>
        /// Collection of cut or copied columns the user has cut or copied with the cut or copy keyboard shortcut
        /// and can later be pasted with the ctrl-v keyboard shortcut
        /// </summary>
        public Collection<GroupColumnVM> CopiedColumns {
            get { return mCutOrCopiedColumns; }
        }

        /// <summary>
        /// Get the 0-based index of the next Column to be inserted in the Group's View based on user selection(s)
        /// </summary>
        /// <value>Either the last selected column index + 1 or the number of columns</value>
        public int NextFieldIndexToInsert {
            get {
                var lastSelectedFieldIndex = LastSelectedFieldIndex;
                // -1 means nothing is selected, so new columns go at the end. Example: 4 fields
                // with none selected gives 4. Field 1 selected gives 2.
                return lastSelectedFieldIndex == -1 ? NumberOfFields : lastSelectedFieldIndex + 1;
            }
        }

        /// <summary>
        /// Whether or not the user is allowed to move columns in the Group Table
        /// </summary>
        public bool IsColumnMoveAllowed { get; set; }

        /// <summary>
        /// Get the group backing this table
        /// </summary>
        public Group GetGroup {
            get { return mGroup; }
        }

        /// <summary>
        /// Set the underlying group
        /// </summary>
        /// <param name="group">Backing model that backs this View Model</param>
        public void SetGroup( Group group ) {
            // Only the columns handler is removed here. The samples handler added below stays on
            // the old group, so the old group's sample changes still refresh this table's rows.
            if (mGroup != null) {
                mGroup.UnsubscribeToColumnsUpdated( mGroup_ColumnsUpdated );
            }

            mGroup = group;

            mGroup.SubscribeToColumnsUpdated( mGroup_ColumnsUpdated );
            mGroup.SubscribeToSamplesUpdated( mGroup_SamplesUpdated );

            // Rows are refreshed before columns, and with values not recalculated.
            RefreshGroupTable( false );
        }

        #region Adding and moving Fields / Rows

        /// <summary>
        /// Move individual group column from old index to new column index
        /// </summary>
        /// <param name="oldIndex">Old 0-based column index of column</param>
        /// <param name="newIndex">New 0-based column index of column</param>
        public override void MoveField( int oldIndex, int newIndex ) {
            // To move column in the table view, specified group column to move from old starting to new index.
            if (IsColumnMoveAllowed) {
                // The group does the move. The view only follows once the group raises a Move
                // action in mGroup_ColumnsUpdated, which calls base.MoveField so this override is
                // not re-entered.
                mGroup.MoveColumn( oldIndex, newIndex );
            }
        }

        /// <summary>
        /// User has added a new group column
        /// </summary>
        /// <param name="groupColumn">The new column to be added</param>
        /// <param name="addIndex">0-based index to add the column in the Group's View</param>
        /// <param name="isUpdateValues">Whether or not to update all the record field values</param>
        public GroupColumnVM AddColumn( GroupColumn groupColumn, int addIndex, bool isUpdateValues ) {
            // To add column to certain place in the table view, specify group column's added index. The rest 
            // of columns should move correspondingly.
            var groupColumnVM = new GroupColumnVM( groupColumn );
            AddField( groupColumnVM, addIndex, isUpdateValues );
            return groupColumnVM;
        }

        /// <summary>
        /// Whether or not the user is allowed to move each individual field view model
        /// </summary>
        /// <param name="oldField">Original field to move</param>
        /// <param name="newField">New field to move to</param>
        /// <returns>Whether or not that field movement is allowed</returns>
        public override bool IsMoveFieldAllowed( FieldVM oldField, FieldVM newField ) {
            // Samples column is always in the leftmost column of Group Table. Hence it is not movable
            if (IsSampleColumn( oldField as GroupColumnVM ) || IsSampleColumn( newField as GroupColumnVM )) {
                // Blocking both source and target keeps another column from being dropped in front
                // of the samples column.
                return false;
            }

            return true;
        }

        #endregion

        #region New column operations (Add, Cut, Copy, Paste)

        /// <summary>
        /// Generate new column name
        /// </summary>
        /// <returns>Return new column name starting with "Col" and ending with integer</returns>
        public string GetNewColumnName() {
            return NameGenerator.GetNextName( DataFields, "Col" );
        }

        /// <summary>
        /// Copy selected column(s).
        /// </summary>
        /// <param name="isCutGroupColumnOperationExecuting">Boolean value which tells whether the function is called for cut group column operation or copy group column operation</param>
        public void CopySelectedColumns( bool isCutGroupColumnOperationExecuting ) {
            // Clear existing copied columns
            mCutOrCopiedColumns.Clear();
            // If the column is selected put it in the copied columns collection and, when cutting, trigger the column cut event
            foreach (GroupColumnVM item in DataFields) {
                // Columns are collected in table order, not in the order they were selected, so a
                // paste keeps their left-to-right order.
                if (item.IsSelected) {
                    mCutOrCopiedColumns.Add( item );
                    if (isCutGroupColumnOperationExecuting) {
                        // Fire cut group column event to inform user that column was cut
                        RaiseColumnCutEvent( item.Name );
                    }
                }
            }
        }

        /// <summary>
        /// Cut the selected columns.
        /// </summary>
        /// <returns>Boolean value which tells whether cut operation succeeded or failed</returns>
        public bool CutSelectedColumns() {
            // Cut operation can be performed only when the selected columns are contiguous(excluding the SamplesColumn)
            // Otherwise the cut operation fails.
            if (IsFieldsSelectedContiguously) {
                // Cut marks the columns by copying them and raising the cut event per column. The
                // columns stay in place until a paste moves them.
                CopySelectedColumns( true );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check whether selected columns contain any sample columns
        /// </summary>
        /// <value>True if contains sample columns</value>
        public bool IsSampleColumnSelected {
            get {
                foreach (GroupColumnVM selectedColumn in SelectedFields) {
                    if (IsSampleColumn( selectedColumn )) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Check if passed in column is the sample column (the first column of the group) or another group column
        /// added by user
        /// </summary>
        /// <param name="columnVM">Column to check</param>
        /// <returns>True if sample's column</returns>
        public bool IsSampleColumn( GroupColumnVM columnVM ) {
            // The samples column is whichever field is at index 0. That is why IsMoveFieldAllowed
            // refuses any move to or from the first slot.
            return columnVM != null && DataFields.IndexOf( columnVM ) == 0;
        }

        /// <summary>
        /// Paste the cut columns.
        /// </summary>
        /// <returns>Boolean value which tells whether paste operation succeeded or failed</returns>
        public bool PasteCutColumns() {
            // Get the last selected column from Group View
            var selectedColumn = LastSelectedField as GroupColumnVM;

            // Convert copied columns collection to an array.
            var cutOrCopiedColsAsList = mCutOrCopiedColumns.ToArray();

            // If the selected column is one of the cut columns, paste operation fails.
            // Else perform paste operation to move columns in the copied columns collection to target location in Group View.
            if (cutOrCopiedColsAsList.Contains( selectedColumn )) {
                return false;
            }

            // Old indexes are looked up fresh on every pass because each MoveField call renumbers
            // the fields between the two positions.
            for ( var index = 0 ; index < cutOrCopiedColsAsList.Count() ; index++ ) {
                // Get old index of the current column in copied columns collection
                var oldIndex = IndexOfField( cutOrCopiedColsAsList.ElementAt( index ) );
                // Get new index that is one after the selected column or last column in the Group View.
                var newIndex = selectedColumn == null ? (NumberOfFields - 1) : IndexOfField( selectedColumn );
                // Offset by the position in the cut list, so the pasted columns keep their order.
                // The second column lands one past the first.
                newIndex +=  index ;  // To maintain the order of columns to be pasted.
                // Pasting to the left of the target shifts the target right by one, so the slot
                // just after it moves too. Example: target at 5, column at 2 gives 5 then 5 after
                // removal; column at 8 gives 6.
                if( newIndex < oldIndex ) { newIndex++; }  // To properly handle the forward shifting of columns between old and new location during paste.

                var columnName = cutOrCopiedColsAsList.ElementAt( index ).Name;

                RaiseColumnPasteEvent( columnName );

                // Move the column to its pasted location
                MoveField( oldIndex, newIndex );
            }

            // Clear cut or copy columns after paste 
            ClearCutOrCopiedColumns();

            return true;
        }

        /// <summary>
        /// Clear the cut or copy columns from the copy columns collection.
        /// Column data will be retained in respective Group view.
        /// </summary>
        public void ClearCutOrCopiedColumns() {
            mCutOrCopiedColumns.Clear();
        }

        /// <summary>
        /// Set the group column properties with the user given inputs.
        /// </summary>
        /// <param name="editColumn">Group column whose properties can be edited</param>
        /// <param name="formulaString">Formula to be modified</param>
        /// <param name="commentsString">Comment to be modified</param>
        /// <param name="numberFormat">Format(notation and precision) to be modified</param>
        /// <param name="isIntellisenseEnabled">Whether intellisense should be enabled for this column?</param>
        /// <returns>Whether a change was made to the group column</returns>
        public bool SetColumnProperties( GroupColumnVM editColumn, string formulaString, string commentsString, NumberFormatBase numberFormat, bool isIntellisenseEnabled ) {
            var wasColumnChanged = false;
            // Check if formula needs to be changed, if so set Column with new formula
            if (!editColumn.Formula.Equals( formulaString )) {
                editColumn.Formula = formulaString;
                wasColumnChanged = true;
            }

            // Check if comments needs to be chagned, if so set Column with new comments
            if (!editColumn.Comments.Equals( commentsString )) {
                editColumn.Comments = commentsString;
                wasColumnChanged = true;
            }

            // Check if format needs to be changed, if so set Column with new format
            if (!numberFormat.IsEqual( editColumn.NumberFormat )) {
                editColumn.NumberFormat = numberFormat;
                wasColumnChanged = true;
            }

            // Set whether intellisense disabled or not.
            editColumn.IsIntellisenseEnabled = isIntellisenseEnabled;

            return wasColumnChanged;
        }

        /// <summary>
        /// Recalculate a column (is only valid on Formula columns)
        /// </summary>
        /// <param name="column">Column to recalculate</param>
        public void UpdateColumn( GroupColumn column ) {
            UpdateField( GetField( column.Name ) );
        }

        /// <summary>
        /// Paste the copied columns.
        /// </summary>
        /// <returns>Enumerable of the pasted columns</returns>
        public IEnumerable<GroupColumn> PasteCopiedColumns( IEnumerable<GroupColumnVM> copiedColumns ) {
            var pastedColumns = new Collection<GroupColumn>();
            var fieldNames = new Collection<string>();

            // Get existing data field names to create new column names for copied/pasted columns
            // so that they can be inserted into the Group View in the same order.
            foreach (var field in DataFields) {
                fieldNames.Add( field.Name );
            }

            // Get next column index where the copied column(s) should be pasted
            var columnIndexToInsert = NextFieldIndexToInsert;

            // Paste each columns in copied columns to the Group View
            foreach (var column in copiedColumns) {
                // Create a new column name for copied column and get a column object for Group View 
                var newColumnName = CopyName.GetCopyOfItemInList( column.Name, fieldNames );
                var newGroupColumn = new GroupColumn {
                    Name = newColumnName,
                    HeaderLabel = newColumnName,
                    Formula = column.Formula,
                    Comments = column.Comments,
                    IsIntellisenseEnabled = column.IsIntellisenseEnabled,
                    NumberFormat = new NumberFormatBase( column.NumberFormat.mUseScientificNotation,
                                                         column.NumberFormat.mUseDecimalPlaces,
                                                         column.NumberFormat.mNumDecimalPlaces,
                                                         column.NumberFormat.mUseSignificantFigures,
                                                         column.NumberFormat.mNumSignificantFigures ),
                    Width = column.Width
                };

                // Insert the column, trigger the columnPasteEvent and update the data fields with newColumnName
                mGroup.InsertColumn( newGroupColumn, columnIndexToInsert );
                pastedColumns.Add( newGroupColumn );
                fieldNames.Add( newColumnName );
                RaiseColumnPasteEvent( newColumnName );
                columnIndexToInsert++;
            }
            return pastedColumns;
        }

        #endregion

        #region Copy for export

        /// <summary>
        /// Header row associated with the cut or copied columns
        /// </summary>
        /// <returns>Header row of the cut/copied fields of the group view</returns>
        public string[] GetHeaderRow() {
            var dataRow = new string[mCutOrCopiedColumns.Count];

            var i = 0;
            foreach (var field in CopiedColumns) {
                dataRow[ i ] = field.HeaderLabel;
                ++i;
            }
            return dataRow;
        }

        /// <summary>
        /// Data row associated with the cut or copied columns
        /// </summary>
        /// <param name="record">Data row of the cut/copied columns from group view</param>
        /// <returns>Data row of the cut/copied fields of the group view</returns>
        public string[] GetDataRow( RecordVM record ) {
            var dataRow = new string[mCutOrCopiedColumns.Count];

            var i = 0;
            foreach (var field in CopiedColumns) {
                // Throws if the record has no value under a copied column's name.
                dataRow[ i ] = record.FieldToValueMap[ field.Name ].ToString();
                ++i;
            }
            return dataRow;
        }

        #endregion

        #region Exporting

        /// <summary>
        /// Convert group contents to string format which can be copied easily to the clipboard and exported to any spreadsheet
        /// </summary>
        /// <returns>The group data as a string</returns>
        public string CopyGroupForExport() {
            // Copy all data in the Group View to the clipboard so that the user can paste it into a spreadsheet of their choice.
            var strBld = new StringBuilder();

            // Copy the header
            // Just append the header row data in a string with '\t' as a delimiter.
            // Initially, it is being added in a string format with '\t' as a delimiter.
            // An additional '\t' will be added accordingly to the end.
            foreach (var item in DataFields) {
                // Header cells each end with a tab, so every line ends with a tab. Data rows from
                // ExportGridData follow the same layout.
                if (item.IsVisible || mIncludeHiddenColumns) {
                    strBld.Append( ReplaceLineFeedWithSpace( item.HeaderLabel ) );
                    strBld.Append( "\t" );
                }
            }
            strBld.Append( Environment.NewLine );

                // Copy the data
                foreach (var record in DataRecords) {
                    strBld.Append( ExportGridData( GetDataRowToExport( record ) ) );
                }
            strBld.Append( Environment.NewLine );

            return strBld.ToString();
        }

        /// <summary>
        /// Convert group column details to string format which can be copied easily to the clipboard
        /// and exported to any spreadsheet
        /// </summary>
        /// <returns>The group data as a string</returns>
        public string CopyGroupColumnsDetailsForExport() {
            // Copy all data containing group column details like its position, name, number format, formula string..to the clipboard so that the user can paste it into a spreadsheet of their choice.
            var strBld = new StringBuilder();

            var columnNumber = 1;
            for (var index = 0; index < DataFields.Count; index++) {
                if (DataFields[ index ] is GroupColumnVM columnVM) {
                    // Export only visible columns and columns that are marked to be visible but hidden at runtime
                    if (columnVM.IsVisible || mIncludeHiddenColumns) {
                        // Rows will be exported column numberwise.
                        strBld.Append( columnNumber++ );
                        strBld.Append( "\t" );

                        // Next 4 information about the group column are appended as strings with '\t' as the delimiter.
                        strBld.Append( columnVM.Name );
                        strBld.Append( "\t" );
                        strBld.Append( columnVM.Formula );
                        strBld.Append( "\t" );
                        // Only one precision is written. Significant figures win, and otherwise
                        // the decimal places are used.
                        strBld.Append( columnVM.NumberFormat.mUseSignificantFigures
                                           ? String.Format( System.Globalization.CultureInfo.CurrentCulture, Resources.SignificantFormat, columnVM.NumberFormat.mNumSignificantFigures )
                                           : String.Format( System.Globalization.CultureInfo.CurrentCulture, Resources.DecimalFormat, columnVM.NumberFormat.mNumDecimalPlaces ) );
                        strBld.Append( "\t" );
                        strBld.Append( columnVM.NumberFormat.mUseScientificNotation ? Resources.ScientificString : Resources.NumericString );
                        strBld.Append( Environment.NewLine );
                    }
                }
            }
            strBld.Append( Environment.NewLine );

            return strBld.ToString();
        }

        /// <summary>
        /// Convert Group data to XML format which can be exported to any spreadsheet easily.
        /// <br/>
        /// XML Format 5 (Row Number appended to the Row XML format)
        /// <para/>
        /// &lt;groupTable&gt;
        /// <para/>
        ///      &lt;groupTableHeader&gt;
        /// <para/>
        ///           &lt;columnInfo&gt;
        /// <para/>
        ///                &lt;colIndex&gt;<para/>"value&lt;/colIndex&gt;
        /// <para/>
        ///                &lt;colName&gt;<para/>"value&lt;/colName&gt;<para/>
        ///           &lt;/columnInfo&gt;
        /// <para/>
        ///      &lt;/groupTableHeader&gt;
        /// <para/>
        ///      &lt;groupTableData&gt;
        /// <para/>
        ///          &lt;tableRow rowNo="<para/>value "&gt;
        /// <para/>
        ///               &lt;tableCol&gt;<para/>
        ///                    &lt;colNo&gt;<para/>"value&lt;/colNo&gt;
        ///<para/>
        ///                    &lt; value &gt;<para/>Row 3 Column 1&lt;/value&gt;
        /// <para/>
        ///               &lt;/tableCol&gt;
        /// <para/>
        ///          &lt;/tableRow&gt;
        /// <para/>
        ///      &lt;/groupTableData&gt;
        /// <para/>
        ///&lt;/groupTable&gt;
        /// </summary>
        /// <returns>Group view data as an xml string</returns>
        public virtual XElement ExportGroupDataAsXmlFormat5() {

            var groupTable = new XElement( "groupTable" );

            var columnsHeaderInfo = new XElement( "groupTableHeader" );
            groupTable.Add( columnsHeaderInfo );
            var index = 0;

            // Header entries cover every field, including hidden ones, numbered from 1. Data cells
            // below skip hidden fields unless mIncludeHiddenColumns is set.
            foreach (var field in DataFields) {
                index++;
                var columnInfo = new XElement( "columnInfo" );
                columnsHeaderInfo.Add( columnInfo );

                columnInfo.Add( new XElement( "colIndex", index ) );
                columnInfo.Add( new XElement( "colName", field.HeaderLabel.ExchangeCrLfXmlChars() ) );
            }

            var columnsTableData = new XElement( "groupTableData" );
            groupTable.Add( columnsTableData );
            // Starts at 2 and is incremented before use, so the first record is rowNo 3.
            var rowNumber = 2;


            foreach (var record in DataRecords) {
                rowNumber++;
                var tableRowAttribute = new XAttribute( "rowNo", rowNumber);
                var tableRow = new XElement( "tableRow", tableRowAttribute );
                columnsTableData.Add( tableRow );
                // Starts at -2 and is incremented before use, so the first field is colNo -1 and
                // the second is 0. The count includes hidden fields, so numbers can skip.
                var colNo = -2;

                foreach (var field in DataFields) {
                    colNo++;
                    if (field.IsVisible || mIncludeHiddenColumns) {
                        var tableCol = new XElement( "tableCol" );
                        tableRow.Add( tableCol );

                        var fieldValue = record.FieldToValueMap[ field.Name ].ToString();

                        var valueFormatted = new XElement( "value" ) { Value = fieldValue.ExchangeCrLfXmlWithSpace() };

                        tableCol.Add( new XElement("colNo", colNo));
                        tableCol.Add( valueFormatted );
                    }
                }
            }

            return groupTable;
        }

        /// <summary>
        /// Check whether XML Format 5 is supported or not. XML Format 5 support exists when XmlFormat5Support is set
        /// to true in App.config, else not supported. XML Format4 will be shipped as default when XML format 5 is not supported
        /// </summary>
        /// <returns>Boolean value which tells whether the xml format 5 exists or not</returns>
        public static bool IsXmlFormat5Supported {
            get {
                // A missing or unparsable setting gives false, since TryParse leaves the out value
                // false when it fails.
                bool.TryParse( SettingsUtility.GetAppSetting( "XmlFormat5Support", bool.FalseString ), out var xmlFormat5Support );
                return xmlFormat5Support;
            }
        }



        /// <summary>
        /// Convert Group data to XML format which can be exported to any spreadsheet easily.
        /// <br/>
        /// XML Format 4
        /// <para/>
        /// &lt;GroupData&gt;
        /// <para/>
        ///      &lt;Row&gt;
        ///<para/>
        ///            &lt;value&gt;Row 1 Column 1&lt;/value&gt;
        ///<para/>
        ///           &lt;value&gt;Row 1 Column 2&lt;/value&gt;
        ///<para/>
        ///      &lt;/Row&gt;
        ///<para/>
        ///      &lt;Row&gt;
        ///<para/>
        ///         &lt; value &gt;  Row 2 Column 1&lt;/value&gt;
        ///<para/>
        ///         &lt; value &gt;  Row 2 Column 2&lt;/value&gt;
        ///<para/>
        ///      &lt;/Row&gt;
        ///<para/>
        ///      &lt;Row&gt;
        ///<para/>
        ///           &lt; value &gt; Row 3 Column 1&lt;/value&gt;
        ///<para/>
        ///           &lt; value &gt; Row 3 Column 2&lt;/value&gt;
        ///<para/>
        ///      &lt;/Row&gt;
        ///<para/>
        ///&lt;/GroupData&gt;
        /// </summary>
        /// <returns>Group view data as an xml string</returns>
        public virtual XElement ExportGroupDataAsXmlFormat() {
            var xmlElement = new XElement( "GroupData" );
            foreach (var record in DataRecords) {
                var xElementRow = new XElement( "Row" );
                foreach (var field in DataFields) {
                    if (field.IsVisible || mIncludeHiddenColumns) {
                        // Replace invalid leading characters and line feeds in the header label used as element name
                        var headerLabel = ReplaceLineFeedWithSpace( field.HeaderLabel.ExchangeInvalidLeadingChars() );
                        var groupViewElement = record.FieldToValueMap[ field.Name ].ToString();
                        var valueFormatted = new XElement( headerLabel ) { Value = groupViewElement };
                        xElementRow.Add( valueFormatted );
                    }
                }
                xmlElement.Add( xElementRow );
            }

            return xmlElement;
        }

        /// <summary>
        /// Convert group column details to XML format which can be exported to any spreadsheet easily.
        /// <br/>
        /// XML Format 4
        /// <para/>
        /// &lt;GroupColumns&gt;
        /// <para/>
        ///      &lt;Column Number="n" Notation="?????" Precision="n" PrecisionType="?????"&gt;
        /// <para/>
        ///           &lt;FormulaName&gt; Value of Formula Name &lt;/FormulaName&gt;
        /// <para/>
        ///           &lt;Formula&gt; Value of Formula &lt;/Formula&gt;
        /// <para/>
        ///      &lt;/Column&gt;
        /// <para/>
        ///&lt;/GroupColumns&gt;
        /// </summary>
        /// <returns>Group view column's details as an xml string</returns>
        public XElement ExportGroupColumnsDetailsAsXmlFormat() {
            var xmlElement = new XElement( "GroupColumns" );

            var columnNumber = 1;
            for (var index = 0; index < DataFields.Count; index++) {
                if (DataFields[ index ] is GroupColumnVM columnVM) {
                    // Export only visible columns and columns that are marked to be visible but hidden at runtime
                    if (columnVM.IsVisible || mIncludeHiddenColumns) {
                        var xElementColumn = new XElement( "Column" );

                        // Create XML elements to export each column's view information(name, number format)
                        xElementColumn.Add( new XAttribute( "Number", $"{columnNumber++}" ) );

                        var notation = columnVM.NumberFormat.mUseScientificNotation ? Resources.ScientificString : Resources.NumericString;
                        xElementColumn.Add( new XAttribute( "Notation", notation ) );

                        if (columnVM.NumberFormat.mUseSignificantFigures) {
                            xElementColumn.Add( new XAttribute( "Precision", columnVM.NumberFormat.mNumSignificantFigures ) );
                            xElementColumn.Add( new XAttribute( "PrecisionType", "Significant Figures" ) );
                        }
                        else {
                            xElementColumn.Add( new XAttribute( "Precision", columnVM.NumberFormat.mNumDecimalPlaces ) );
                            xElementColumn.Add( new XAttribute( "PrecisionType", "Decimal Places" ) );
                        }

                        var xElementFormulaName = new XElement( "FormulaName" ) { Value = columnVM.Name };
                        xElementColumn.Add( xElementFormulaName );

                        var xElementFormula = new XElement( "Formula" ) { Value = columnVM.Formula };
                        xElementColumn.Add( xElementFormula );

                        xmlElement.Add( xElementColumn );
                    }
                }
            }

            return xmlElement;
        }

        #endregion

        #region Private methods

        private static string ReplaceLineFeedWithSpace( string inString ) {
            // "\r\n" is replaced before '\n', so a CRLF becomes a single space instead of two.
            return inString.Replace( "\r\n", " " ).Replace( '\n', ' ' );
        }

        /// <remarks>
        /// This method runs when user has made a change to the Group's Samples, need to respond accordingly
        /// </remarks>
        void mGroup_SamplesUpdated( object sender, NotifyCollectionChangedEventArgs e ) {
            // Refresh the rows, any sample's changed (maybe it was sorted, or a sample was added/deleted) and therefore should be updated.
            RefreshRows( false );
        }

        /// <remarks>
        /// This method runs when user has made a change to the Group's columns, need to respond accordingly
        /// </remarks>
        void mGroup_ColumnsUpdated( object sender, NotifyCollectionChangedEventArgs e ) {
            switch (e.Action) {
            case NotifyCollectionChangedAction.Add: {
                    // The column is added to the Group model first. Upon the completion of the add, the Group raises
                    // the ColumnsChanged event; the index specified in the EventArgs is the index that we should add
                    // this column into in our Group Table View Model.
                    var index = e.NewStartingIndex;
                    foreach (GroupColumn newColumn in e.NewItems) {
                        AddColumn( newColumn, index++, false );
                    }
                    break;
                }
            case NotifyCollectionChangedAction.Move: {
                    // Move field from old starting to new starting index
                    base.MoveField( e.OldStartingIndex, e.NewStartingIndex );

                    // Raise an event to inform "Move column(s)" has been successful.
                    RaiseColumnMovedEvent();

                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                // DataGrid will handle removing the particular column header so we need only call DeleteField()
                DeleteField( e.OldStartingIndex );
                break;
            case NotifyCollectionChangedAction.Replace:
                // If user selects the row and column of the group view and changes the column name, 
                // then we need to handle the replace action. 
                var newGroupColumn = e.NewItems[ 0 ] as GroupColumn;
                // A replace is handled as a delete then an add at the same index, so the field
                // view model is rebuilt from the new column.
                DeleteField( e.OldStartingIndex );
                AddColumn( newGroupColumn, e.OldStartingIndex, false );
                break;
            case NotifyCollectionChangedAction.Reset:
                // The group will issue this action when the cells are all refreshed due to 
                // a complete Group Layout block change or something of the like
                RefreshGroupTable( true );
                break;
            }
        }

        private string[] GetDataRowToExport( RecordVM record ) {
            // The array size must match the filter below. Both count every field when hidden
            // columns are included, and only the visible ones otherwise.
            var dataRow = new string[CountExportedColumns( base.DataFields, mIncludeHiddenColumns )];

            var columnNumber = 0;
            foreach (var field in base.DataFields) {
                if (field.IsVisible || mIncludeHiddenColumns) {
                    dataRow[ columnNumber ] = record.FieldToValueMap[ field.Name ].ToString();
                    ++columnNumber;
                }
            }
            return dataRow;
        }

        private static int CountExportedColumns( Collection<FieldVM> dataFields, bool includeHiddenColumns ) {
            return includeHiddenColumns ? dataFields.Count : dataFields.Count( field => field.IsVisible );
        }

        /// <summary>
        /// Take the multi-line string values in each column of a row of group data and assemble it into a single row string
        /// </summary>
        /// <returns>A single group row string with all multi-line column values appropriately aligned</returns>
        private static string ExportGridData( string[] dataRow ) {
            var strBuilder = new StringBuilder();
            var maxRows = 0;
            var colData = new ObservableCollection<string[]>();

            for (var row = 0; row < dataRow.Length; row++) {
                //Seprate each dataRow cell to seprate string array based on newline delimiter
                var fields = dataRow[ row ].Split( new[] { "\n" }, StringSplitOptions.None );
                colData.Add( fields );
                if (fields.Length > maxRows) {
                    maxRows = fields.Length;
                }
            }

            // A cell with fewer lines than the tallest cell is padded with a space, so every
            // tab-separated line has one cell per column. Example: cells with 1 and 3 lines give 3
            // lines, and the first column reads value, space, space.
            for (var nPairs = 0; nPairs < maxRows; nPairs++) {
                foreach (var fields in colData) {
                    if (fields.Length > nPairs) {
                        strBuilder.Append( fields[ nPairs ] );
                    }
                    else {
                        strBuilder.Append( " " );
                    }
                    strBuilder.Append( "\t" );
                }
                strBuilder.Append( Environment.NewLine );
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Refresh the group table, reshowing all the Records and Fields in the Group
        /// </summary>
        /// <param name="isUpdateValues">Indicating whether the values of the row and column should be calculated</param>
        private void RefreshGroupTable( bool isUpdateValues ) {
            // Clear any of the selected records/fields then show the records / fields again
            ClearRecords();
            ClearFields();
            RefreshRows( isUpdateValues );
            RefreshColumns( isUpdateValues );
        }

        /// <summary>
        /// Refresh the columns by re-reading the columns from the group and creating a view model for each group column
        /// </summary>
        /// <param name="isUpdateValues">Indicating whether the values of the row and column should be calculated</param>
        private void RefreshColumns( bool isUpdateValues ) {
            ClearFields();
            foreach (var col in mGroup.Columns) {
                AddField( new GroupColumnVM( col ), isUpdateValues );
            }
        }

        /// <summary>
        /// Refresh the rows by re-reading the samples from the group and creating the necessary number of row view models
        /// to bind against
        /// </summary>
        /// <param name="isUpdateValues">Indicating whether the values of the row and column should be calculated</param>
        private void RefreshRows( bool isUpdateValues ) {
            // Clear any previous row view model
            ClearRecords();
            // With samples hidden the table has no rows at all, and the exports give only headers.
            if (ShowSampleRows) {
                // Only need one empty row view model per sample, the actual values will be managed by
                // the plate map
                var sampleCount = mGroup.Samples.Count;
                // One empty record per sample. The values are filled in elsewhere.
                for (uint sample = 0; sample < sampleCount; sample++) {
                    AddRecord( new RecordVM(), isUpdateValues );
                }
            }
        }

        #endregion

        #region Member variables

        /// <summary>
        /// The group this GroupTableViewModel is bound to
        /// </summary>
        protected Group mGroup;

        /// <summary>
        /// The collection of cut or copied columns that the user may later paste
        /// </summary>
        private Collection<GroupColumnVM> mCutOrCopiedColumns = new Collection<GroupColumnVM>();

        /// <summary>
        /// Whether or not the samples row should be shown in the group table
        /// </summary>
        private bool mShowSampleRows;

        /// <summary>
        /// Whether to include the currently hidden columns in the export or not
        /// </summary>
        protected bool mIncludeHiddenColumns;

        #endregion
    }
}
