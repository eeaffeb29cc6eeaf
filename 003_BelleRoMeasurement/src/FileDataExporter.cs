/*
 * Writes DataTables to either a CSV text file or an Excel workbook, one target at a time, because
 * each Open method first closes whatever was open. For CSV, the stream is created at once,
 * ExportData writes rows straight to it, and CloseFile closes it. For Excel, OpenExcelFile records
 * the path and creates an in-memory workbook, AddExcelWorksheet adds and selects a sheet,
 * ExportData fills the selected sheet, and CloseFile saves the workbook to the path only if a
 * sheet is selected. Failures are reported and rethrown as DataExporterException, and Dispose runs
 * CloseFile once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Infragistics.Documents.Excel;
using BelleRo.Globals;
using BelleRo.Utilities;

namespace BelleRo.Measurement
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class FileDataExporter : IDisposable
    {
        /// <summary>
        /// At most one of these two is non-null at a time, because each Open method starts by
        /// calling CloseFile.
        /// </summary>
        private TextWriter _textFileWriter;
        private Workbook _excelWorkbook;
        /// <summary>
        /// Held until CloseFile, since nothing is written to this path before then.
        /// </summary>
        private string _excelFilePath;

        /// <summary>
        /// Set only after a Dispose call finishes CloseFile without throwing.
        /// </summary>
        private bool _alreadyDisposed;

        /// <summary>
        /// Creates or overwrites a text file for CSV output. CloseFile runs before the null check,
        /// so even a call with a null path first closes and saves whatever was open.
        /// </summary>
        public void OpenCsvFile(string path)
        {
            CloseFile();

            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // Each failure is reported, then rethrown as a DataExporterException that carries it
            // as the inner exception. The IOException subtypes are caught before IOException
            // itself, an order the compiler requires.
            try
            {
                _textFileWriter = new StreamWriter(path);
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Cannot open csv file", exception);
            }
            catch (DirectoryNotFoundException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Cannot open csv file because directory not found", exception);
            }
            catch (PathTooLongException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Cannot open csv file because path is too long", exception);
            }
            catch (IOException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Cannot open csv file because of IO error", exception);
            }
            catch (System.Security.SecurityException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Cannot open csv file because of security", exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Cannot open csv file because of unauthorized access", exception);
            }
        }

        /// <summary>
        /// Creates only an in-memory workbook. The path is not checked or touched until CloseFile
        /// saves, so a bad path shows up only then.
        /// </summary>
        public void OpenExcelFile(string path)
        {
            CloseFile();

            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            _excelFilePath = path;

            _excelWorkbook = new Workbook();
        }

        public void AddExcelWorksheet(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (_excelWorkbook == null)
            {
                throw new DataExporterException("Cannot add a worksheet if there is no open Excel spreadsheet");
            }

            // Each new worksheet becomes the selected one, and ExportData always writes to the
            // selected sheet, so data goes to the most recently added sheet. ArgumentNullException
            // must be caught before ArgumentException, which it derives from.
            try
            {
                Worksheet newWorksheet = _excelWorkbook.Worksheets.Add(name);
                _excelWorkbook.WindowOptions.SelectedWorksheet = newWorksheet;
            }
            catch (ArgumentNullException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Cannot add spreadsheet", exception);
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Cannot add spreadsheet", exception);
            }
        }

        /// <summary>
        /// Writes all tables into the selected worksheet one below another, counting rows from 0
        /// within this call. Each table gets a header row of visible column names followed by its
        /// data rows.
        /// </summary>
        private void _ExportToExcel(IEnumerable<DataTable> tables)
        {
            Worksheet worksheet = _excelWorkbook.WindowOptions.SelectedWorksheet;

            int excelRow = 0;

            foreach (DataTable table in tables)
            {
                // excelColumn counts only visible columns, so hidden ones leave no gap. With A
                // visible, B hidden and C visible, A goes to cell 0 and C to cell 1.
                int excelColumn = 0;
                for (int column = 0; column < table.Columns.Count; column++)
                {
                    if (DataTableUtilities.IsColumnIsVisible(table.Columns[column]))
                    {
                        worksheet.Rows[excelRow].Cells[excelColumn].Value = table.Columns[column].ColumnName;
                        excelColumn++;
                    }
                }
                excelRow++;

                for (int row = 0; row < table.Rows.Count; row++)
                {
                    excelColumn = 0;
                    for (int column = 0; column < table.Columns.Count; column++)
                    {
                        if (DataTableUtilities.IsColumnIsVisible(table.Columns[column]))
                        {
                            worksheet.Rows[excelRow].Cells[excelColumn].Value = table.Rows[row][column];
                            excelColumn++;
                        }
                    }
                    excelRow++;
                }
            }
        }

        /// <summary>
        /// Only the first table contributes a header line. Rows of later tables follow directly
        /// beneath it, so all tables are written as if they share the first table's columns.
        /// </summary>
        private void _ExportToCsv(IEnumerable<DataTable> tables)
        {
            // ObjectDisposedException and IOException raised while writing are reported and
            // wrapped in DataExporterException; other exceptions pass through unchanged.
            try
            {
                bool first = true;
                foreach (DataTable table in tables)
                {
                    if (first)
                    {
                        for (int column = 0; column < table.Columns.Count; column++)
                        {
                            if (DataTableUtilities.IsColumnIsVisible(table.Columns[column]))
                            {
                                if (column > 0)
                                {
                                    _textFileWriter.Write(",");
                                }

                                _textFileWriter.Write(table.Columns[column].ColumnName);
                            }
                        }

                        first = false;
                        _textFileWriter.Write(_textFileWriter.NewLine);
                    }

                    for (int row = 0; row < table.Rows.Count; row++)
                    {
                        for (int column = 0; column < table.Columns.Count; column++)
                        {
                            if (DataTableUtilities.IsColumnIsVisible(table.Columns[column]))
                            {
                                if (column > 0)
                                {
                                    _textFileWriter.Write(",");
                                }

                                // Values are written with their default string form, quoted when
                                // they contain a comma, quote or line break.
                                _textFileWriter.Write(_EscapeCsvValue(table.Rows[row][column]));
                            }
                        }
                        _textFileWriter.Write(_textFileWriter.NewLine);
                    }
                }
            }
            catch (ObjectDisposedException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Error writing file", exception);
            }
            catch (IOException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception);
                throw new DataExporterException("Error writing file", exception);
            }
        }

        /// <summary>
        /// Convert.ToString gives the value's text, and a DBNull cell gives an empty string. Text
        /// containing a comma, double quote, CR or LF is wrapped in quotes with each inner quote
        /// doubled, so a,"b becomes "a,""b".
        /// </summary>
        private static string _EscapeCsvValue(object value)
        {
            string text = Convert.ToString(value);
            if (text != null && text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + text.Replace("\"", "\"\"") + "\"";
            }

            return text;
        }

        /// <summary>
        /// Requires an open file, and when a workbook is open it also requires a selected
        /// worksheet. Because the Open methods close each other's target, only one branch can
        /// apply.
        /// </summary>
        public void ExportData(IEnumerable<DataTable> tables)
        {
            if (_excelWorkbook == null && _textFileWriter == null)
            {
                throw new DataExporterException("OpenCsvFile or OpenExcelFile must be called before data can be exported.");
            }
            else if (_excelWorkbook != null)
            {
                if (_excelWorkbook.WindowOptions.SelectedWorksheet == null)
                {
                    throw new DataExporterException("AddExcelWorksheet must be called before data can be exported.");
                }
                else
                {
                    _ExportToExcel(tables);
                }
            }
            else 
            {
                if (_textFileWriter != null)
                {
                    _ExportToCsv(tables);
                }
            }
        }

        /// <summary>
        /// Closes the CSV writer, then saves the workbook to _excelFilePath only if a worksheet is
        /// selected; a workbook with no sheets is dropped without writing anything. If Save throws,
        /// the workbook reference is kept, so a later CloseFile or Dispose tries the save again.
        /// </summary>
        public void CloseFile()
        {
            if (_textFileWriter != null)
            {
                _textFileWriter.Close();
                _textFileWriter = null;
            }
            
            if (_excelWorkbook != null)
            {
                try
                {
                    if (_excelWorkbook.WindowOptions.SelectedWorksheet != null)
                    {
                        _excelWorkbook.Save(_excelFilePath);
                    }
                }
                catch (InvalidOperationException exception)
                {
                    ExceptionReporter.Reporter.HandleException(exception);
                    throw new DataExporterException("Error exporting to excel", exception);
                }
            }

            _excelWorkbook = null;
        }

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        } 

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        protected virtual void Dispose(bool isDisposing)
        {
            // The lock and flag make CloseFile run at most once across Dispose calls. The flag is
            // set after CloseFile, so if CloseFile throws, a later Dispose tries again.
            lock (this)
            {
                if (_alreadyDisposed)
                {
                    return;
                }

                if (isDisposing)
                {
                    // Free managed resources
                    CloseFile();
                }

                _alreadyDisposed = true;
            }
        }

        #endregion IDisposable implementation
    }
}
