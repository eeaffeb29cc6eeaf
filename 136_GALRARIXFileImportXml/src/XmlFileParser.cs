using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using GALRARIX.Import.FileBased.Interfaces;
using GALRARIX.Import.Interfaces;
using System.Xml.Schema;
using System.Reflection;
using GALRARIX.FileImport.Xml.Properties;

namespace GALRARIX.FileImport.Xml
{
    internal class XmlFileParser : IFileParser
    {
        #region Private Fields

        private readonly IFileIo _fileIo;

        #endregion

        #region Constructors

        public XmlFileParser(IFileIo fileIo)
        {
            _fileIo = fileIo;
        }

        #endregion

        ///   <summary>
        ///   Parses the given file.
        ///   </summary>
        ///   <param name="filePath"> The file path of the file to be parsed. </param>
        ///   <exception cref="GALRARIX.Import.Interfaces.ImportException">Exceptions encountered during parsing, such as
        /// File not found, unsupported format, malformed data, etc.
        ///  </exception>
        ///   <returns> An enumerable of <see cref="IImportData"/> objects that encapsulates the parsed data </returns>
        public IEnumerable<IImportData> ParseFile(string filePath)
        {
            try
            {
                // Parse errors from XDocument are not ImportException, so they pass through the
                // catch below unwrapped.
                var xdoc = XDocument.Parse(_fileIo.ReadFile(filePath));

                // Validation runs before the Experiment lookup, so a schema failure is reported
                // ahead of a missing root.
                ValidateXmlFileAgainstXsd(xdoc);

                var pRoot = xdoc.Element("Experiment");

                if (pRoot is null)
                {
                    throw new ImportException(Resources.ExperimentNodeMissingError);
                }

                // ToList forces every ImportData to be built here, so per-section errors are
                // thrown inside this try and get the file path attached. A file with no
                // PlateSection yields an empty list.
                var experimentElementList = pRoot.Elements("PlateSections").SelectMany(element => element.Elements("PlateSection"))
                    .Select(element => new ImportData(element, filePath)).ToList();
                return experimentElementList;

            }
            catch (ImportException exception)
            {
                // If this exception has information on the import source, then it was
                // properly encapsulated with the additional information and will be let through.
                // If the exception has no information on the source, then add it and rethrow
                if (string.IsNullOrEmpty(exception.ImportSourceInformation))
                {
                    // Wraps the message with the file path as source information; exceptions that
                    // already carry it are rethrown unchanged.
                    throw new ImportException(exception.Message,
                        filePath, exception);
                }

                throw;
            }
        }

        /// <summary>
        /// Validate the given file contents against the XML schema
        /// </summary>
        /// <exception cref="GALRARIX.Import.Interfaces.ImportException">
        /// Thrown if the fileContent is not valid against one of the available XML format schemas
        /// </exception>
        /// <param name="fileContent"></param>
        private static void ValidateXmlFileAgainstXsd(XDocument fileContent)
        {
            // The fallback schema is loaded from a Schema folder beside this assembly, so it must
            // be deployed with it.
            string executingDirPath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(XmlFileParser)).Location);

            var smpExportSchema = new XmlSchemaSet();
            smpExportSchema.Add(string.Empty,
                System.Xml.XmlReader.Create(new StringReader(Resources.SMP6XMLExportSchema)));
            var smpExportSchemaErrors = new List<System.Xml.Schema.ValidationEventArgs>();
            // Errors are collected instead of thrown so a mismatch with the embedded export schema
            // can fall back to the second schema.
            fileContent.Validate(smpExportSchema, (sender, args) =>
                {
                    smpExportSchemaErrors.Add(args);
                },
                false
            );

            var importSchemaErrors = new List<System.Xml.Schema.ValidationEventArgs>();
            // The file is accepted if it matches either schema; only when both fail is an error
            // raised.
            if (smpExportSchemaErrors.Any())
            {
                var importSchema = new XmlSchemaSet();
                importSchema.Add(string.Empty, Path.Combine(executingDirPath, @"Schema\XmlImportSchema.xsd"));

                fileContent.Validate(importSchema, (sender, args) =>
                    {
                        importSchemaErrors.Add(args);
                    },
                    false
                );
                if (importSchemaErrors.Any())
                {
                    // Only the first error of the fallback schema is shown to the user; export
                    // schema errors are dropped.
                    var importSchemaError = importSchemaErrors.First().Message;
                    throw new ImportException(string.Format(Resources.XmlFileParser_XmlSchemaErrorMessage,
                        importSchemaError, System.Environment.NewLine));
                }
            }
        }
    }
}
