/*
 * Holds the settings for exporting measurement tables to a file: a save path, a file type that
 * defaults to Excel, and a worksheet title, each marked persistent. The path's browsing filter is
 * bound to the file type through a dependency handler, so the file picker offers CSV or
 * spreadsheet filters to match the selected type.
 */
namespace BelleRo.Measurement
{
    using System.Diagnostics.CodeAnalysis;

    using BelleRo.Utilities;
    using BelleRo.Utilities.BaseTypes;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Globals;

    [Scriptable]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessageAttribute("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FileMeasurementExportParameters : ParameterSuite
    {
        private const string PathId = "Path";

        private const string FileTypeId = "FileType";

        private const string WorksheetTitleId = "WorksheetTitle";

        public FileMeasurementExportParameters()
            : base("FileMeasurementExportParameters")
        {
            // The path starts empty and is created as a file-save path, so browsing picks a
            // destination rather than an existing file.
            Path = PathParameter.CreatePathParameter(
                    this,
                    PathId,
                    UserStrings.FileExportParameterPathDisplayName,
                    UserStrings.FileExportParameterPathDescription,
                    string.Empty,
                    PathType.FileSave);
            Path.SetIsPersistent(true);

            // The default is passed as the enum's integer value, not as the enum itself.
            FileType = FixedEnumParameter<DataExportFileType>.Create(
                        this,
                        FileTypeId,
                        UserStrings.FileExportParameterFileTypeDisplayName,
                        UserStrings.FileExportParameterFileTypeDescription,
                        (int)DataExportFileType.Excel);
            FileType.SetIsPersistent(true);

            // This registers _HandleFileTypeChanged as the handler for the dependency on FileType,
            // keeping the path filter in step with the chosen format.
            Path.AddDependencyOn(FileType, _HandleFileTypeChanged);

            WorksheetTitle = ValueParameter<string>.Create(
                        this,
                        WorksheetTitleId,
                        UserStrings.FileExportParameterWorksheetDisplayName,
                        UserStrings.FileExportParameterWorksheetDescription,
                        string.Empty);
            WorksheetTitle.SetIsPersistent(true);
        }

        public PathParameter Path { get; private set; }

        public FixedEnumParameter<DataExportFileType> FileType { get; private set; }

        public ValueParameter<string> WorksheetTitle { get; private set; }

        private void _HandleFileTypeChanged(Facets obj)
        {
            // Only Csv selects the CSV filter; any other value, including the Excel default, gets
            // the spreadsheet filter.
            Path.BrowsingFilter = FileType.GetValueAsEnum() == DataExportFileType.Csv
                                    ? UserStrings.ExcelExportPathCsvBrowsingFilter
                                    : UserStrings.ExcelExportPathXlsBrowsingFilter;
        }
    }
}
