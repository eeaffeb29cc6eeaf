using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Constants;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.DocumentExtensions;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;
using SoftMaxPro.Enums;
using SoftMaxPro.Logger;
using SoftMaxPro.Services;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.Properties;
using SoftMaxPro.ViewController.Services;
using SoftMaxPro.ViewController.SerializationModel;
using GALRARIX.PluginManager;
using System.IO;
using System.Windows.Media.Imaging;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Summary description for SerializationManager.
    /// </summary>
    public partial class SerializationManager
    {
        #region private variables

        private static string mFileIOErrorMessage;
        #endregion
        #region properties
        private DocumentController DocumentController { get; set; }
        private bool mNewXmlSupported = false;
        public bool UseSectionNameAsXmlTagName { get; set; } = true;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SerializationManager(DocumentController documentController)
        {
            this.DocumentController = documentController;
            ErrorRegistrations.ProgramDataApplicationFolder = SMPConstants.GetSmpApplicationDataFolder();
        }

        /// <summary>
        /// Allow the document controller to determine whether or not it is creating a share
        /// format. This helps it determine whether certain formatting is applied or not for
        /// the UoM specifically. 
        /// </summary>
        public Boolean IsExportingShareFormat { get; private set; }
        #region public functions

        #region Helper Functions

        /// <summary>Gets a string containing the exports as strings</summary>
        private string AdditionalExportsAsString(IEnumerable<IExportable> additionalExports)
        {
            var exportBuilder = new StringBuilder();

            if (additionalExports != null)
            {
                foreach (var exportable in additionalExports)
                {
                    if (exportable.CanExportAsString)
                    {
                        if (exportBuilder.Length > 0)
                        {
                            exportBuilder.AppendLine();
                        }
                        
                        exportBuilder.Append($"{ exportable.Name}:");
                        exportBuilder.AppendLine();
                        exportBuilder.Append(exportable.ExportAsString());
                    }
                }
            }

            return exportBuilder.ToString();
        }

        /// <summary>
        /// Export data as document format
        /// </summary>
        public virtual void ExportData(Collection<SerializableBaseSectionData> sectionsToBeExported,
                                        SMPFileType exportFileType, 
                                        string fileNameAndPath,
                                        string dataFileName,
                                        ExportOption exportOption,
                                        bool appendToFile,
                                        IEnumerable<IExportable> additionalExports = null,
                                        bool signXML = false)
        {
            mNewXmlSupported = SettingsUtility.GetAppSetting("NewXmlFormatSupport", Boolean.FalseString) == Boolean.TrueString;

            switch (exportFileType)
            {
                case SMPFileType.Xml:
                    try
                    {
                        var xdoc = ExportXmlLegacyFormat.CreateXmlDocumentFormat5(sectionsToBeExported, exportOption);
                        xdoc.Save(fileNameAndPath, SaveOptions.OmitDuplicateNamespaces);
                        if (signXML && !XMLDocumentUtilities.SignDocument(dataFileName))
                            mFileIOErrorMessage = Properties.Resources.XMLSigningFailure;
                    }
                    catch (Exception ex)
                    {
                        var errorMessage = "Error exporting data to Xml-V5: " + ex.Message;

                        System.Diagnostics.Trace.WriteLine(errorMessage);
                        DocumentController.User.NotifyOrConfirm(new NotificationParameters(ConfirmationOption.Ok, errorMessage));
                        DocumentController.AuditLog.Audit(new AutoExportErrorAuditMessage(DocumentController.SelectedDocument, dataFileName, errorMessage));
                    }
                    break;
                case SMPFileType.XmlV7:
                    try
                    {
                        var xdoc = new XDocument();
                        var experiment = ExportDataAsXml(sectionsToBeExported, exportOption);
                        xdoc.Add(experiment);

                        if (additionalExports != null && mNewXmlSupported)
                        {
                            var exportsElement = new XElement("AdditionalExports");

                            var elements = from exportable in additionalExports
                                           where exportable.CanExportAsXElement
                                           select exportable.ExportAsXElement();

                            foreach (var element in elements)
                            {
                                exportsElement.Add(element);
                            }

                            experiment.Add(exportsElement);
                        }
                        WriteToFile(xdoc.ToString(), fileNameAndPath, appendToFile);
                        if (signXML && !XMLDocumentUtilities.SignDocument(dataFileName))
                            mFileIOErrorMessage = Properties.Resources.XMLSigningFailure;
                    }
                    catch (Exception ex)
                    {
                        var errorMessage = "Error exporting data to Xml: " + ex.Message;

                        System.Diagnostics.Trace.WriteLine(errorMessage);
                        DocumentController.User.NotifyOrConfirm(new NotificationParameters(ConfirmationOption.Ok, errorMessage));
                        DocumentController.AuditLog.Audit(new AutoExportErrorAuditMessage(DocumentController.SelectedDocument, dataFileName, errorMessage));
                    }
                    break;
                case SMPFileType.ShareFormat:
                    IsExportingShareFormat = true;
                    ExportDataAsShareFormat(sectionsToBeExported, dataFileName, exportOption);
                    IsExportingShareFormat = false;
                    break;
                case SMPFileType.TimeFormat:
                case SMPFileType.PlateFormat:
                    var textFileString = new StringBuilder();

                    if (exportFileType == SMPFileType.PlateFormat)
                    {
                        textFileString.Append(ExportDataAsPlateFormat(sectionsToBeExported, dataFileName, exportOption));
                    }
                    else
                    {
                        textFileString.Append(ExportDataAsTimeFormat(sectionsToBeExported, dataFileName, exportOption));
                    }

                    var exportsAsString = AdditionalExportsAsString(additionalExports);

                    if (!string.IsNullOrEmpty(exportsAsString))
                    {
                        if (textFileString.Length > 0)
                        {
                            textFileString.AppendLine();
                        }

                        textFileString.Append(exportsAsString);
                    }

                    WriteToFile(textFileString.ToString(), fileNameAndPath, appendToFile);
                    break;
                case SMPFileType.TemplateFile:
                    // does nothing as this is only used to create a template file.
                    break;
            }

            RaiseUserNotification();
        }

        private static void WriteToFile(string fileData, string filePathAndName, bool appendToFile)
        {
            StreamWriter textOutputStream = null;
            try
            {
                textOutputStream = new StreamWriter(filePathAndName, appendToFile, Encoding.Unicode);
                textOutputStream.Write(fileData);
                textOutputStream.Close();
                textOutputStream.Dispose();
            }
            catch (UnauthorizedAccessException ex)
            {
                mFileIOErrorMessage = ex.Message;
            }
            catch (AccessViolationException ex)
            {
                mFileIOErrorMessage = ex.Message;
            }
            catch (System.IO.IOException ex)
            {
                mFileIOErrorMessage = ex.Message;
            }
            finally
            {
                if (textOutputStream != null)
                {
                    textOutputStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Export data for an experiment as XML
        /// </summary>
        internal virtual XElement ExportDataAsXml(Collection<SerializableBaseSectionData> sectionsToBeExported, ExportOption exportOption)
        {
            var dataFileWriter = new XElement("Experiment");

            var metadataElement = GetExportMetadataAsXml();
            if (mNewXmlSupported)
            {
                dataFileWriter.Add(metadataElement);
            }

            var noteSections = new XElement("NoteSections");
            var groupSections = new XElement("GroupSections");

            // Serialize each section 
            foreach (var sectionToBeExported in sectionsToBeExported)
            {
                // plate section
                if (sectionToBeExported.GetType() == typeof(SerializablePlateSectionData))
                {
                    var serializablePlateSection = new SerializablePlateSection(sectionToBeExported as SerializablePlateSectionData);

                    if (serializablePlateSection != null)
                    {
                        var plateSectionContent = serializablePlateSection.ExportDataAsXml(exportOption);

                        if (plateSectionContent != null)
                        {
                            dataFileWriter.Add(plateSectionContent);
                        }
                    }
                }
                if (sectionToBeExported.GetType() == typeof(SerializableNoteSectionData))
                {
                    var serializableNoteSection = sectionToBeExported as SerializableNoteSectionData;

                    if (serializableNoteSection != null)
                    {
                        if (serializableNoteSection.Name.StartsWith("Metadata", StringComparison.OrdinalIgnoreCase))
                        {
                            SerializableNoteSection.ExportDataAsMetadata(serializableNoteSection.NotesContent, metadataElement);
                        }
                        else
                        {
                            var xSectionData = SerializableNoteSection.ExportDataAsXml(serializableNoteSection.NotesContent, UseSectionNameAsXmlTagName);
                            if (UseSectionNameAsXmlTagName) xSectionData.Name = serializableNoteSection.Name.RemoveInvalidXmlChars();
                            noteSections.Add(xSectionData);
                        }
                    }
                }

                if (sectionToBeExported.GetType() == typeof(SerializableGroupSectionData))
                {
                    var serializableGroupSection = new SerializableGroupSection(sectionToBeExported as SerializableGroupSectionData);

                    // new XML supported
                    var groupSectionContent = serializableGroupSection.ExportDataAsXmlFormat(true);
                    groupSections.Add(groupSectionContent);
                }
            }

            if (mNewXmlSupported)
            {
                dataFileWriter.Add(noteSections);
                dataFileWriter.Add(groupSections);
            }

            return dataFileWriter;
        }

        private XElement GetExportMetadataAsXml()
        {
            var metadata = new XElement("Metadata");
            var SMPVersionString = ApplicationSettingsHelper.GetSmpApplicationName().Replace("SoftMax Pro", "").Trim();
            var version = new XElement("SMP", new XAttribute("Version", SMPVersionString));
            var userInformation = DocumentController.GetCurrentUserInfo();
            var userId = userInformation.Split('|')[0];
            version.Add(new XElement("UserID") { Value = userId });
            var dataFileName = DocumentController.SelectedDocument.DataFileName;
            string filename = "";
            if (!string.IsNullOrEmpty(dataFileName))
            {
                FileInfo fi = new FileInfo(dataFileName);
                filename = fi.Name;
            }

            version.Add(new XElement("Filename") { Value = filename });
            metadata.Add(version);
            return metadata;

        }

        /// <summary>
        /// Export data for a Share format (encrypted, text and images)
        /// </summary>
        internal virtual void ExportDataAsShareFormat(Collection<SerializableBaseSectionData> sectionsToBeExported, string dataFileName, ExportOption exportOption)
        {
            BaseSection noteSection = null;

            // Set file names
            var dataFileNameOpen = Path.GetFileName(dataFileName);
            // zip file containing entire share format
            var zipFileName = Path.Combine(SMPConstants.GetSmpApplicationTempFolder(), ChangeFileType(dataFileNameOpen, "zip"));
            CreateEmptyZip(zipFileName);

            // Get Password - manufacturer's routine
            string password;

            // Encapsulated plate file name 
            var plateDataFileName = Path.Combine(SMPConstants.GetSmpApplicationTempFolder(), ChangeFileType(dataFileNameOpen, "txt"));
            DeleteTempFile(plateDataFileName);
            var sbTextExportString = new StringBuilder();
            var noteSectionFound = false;
            // Get the Note section 
            if (sectionsToBeExported.Count > 0)
            {
                foreach (var sectionToBeExported in sectionsToBeExported)
                {
                    if (sectionToBeExported.GetType() == typeof(SerializableNoteSectionData) && !noteSectionFound)
                    {
                        var serializableNoteSection = sectionToBeExported as SerializableNoteSectionData;
                        if (serializableNoteSection != null)
                        {
                            var exportContentsAsPlate = SerializableNoteSection.ExportDataAsPlateAndTimeFormat(serializableNoteSection.NotesContent);
                            sbTextExportString.Append(exportContentsAsPlate);
                            noteSectionFound = true;
                        }
                    }
                }
            }
            WriteToFile(sbTextExportString.ToString(), plateDataFileName, false);
            AddFileToZip(zipFileName, plateDataFileName);
            DeleteTempFile(plateDataFileName);

            var bGraphFound = false;
            if (sectionsToBeExported.Count > 0)
            {
                foreach (var sectionToBeExported in sectionsToBeExported)
                {
                    if (sectionToBeExported.GetType() == typeof(SerializableNoteSectionData) && !bGraphFound)
                    {
                        var serializableNoteSection = sectionToBeExported as SerializableNoteSectionData;
                        if (serializableNoteSection != null)
                        {
                            noteSection = serializableNoteSection.NoteSection as BaseSection;
                            bGraphFound = true;
                        }
                    }
                }
            }
            // Image of the graph  
            if (noteSection != null)
            {
                var imageFileName = Path.Combine(SMPConstants.GetSmpApplicationTempFolder(), ChangeFileType(dataFileNameOpen, "png"));
                DeleteTempFile(imageFileName);
                var imageMethods = DocumentController.User as ISectionImageProvider;
                var rtb = imageMethods.GetSectionImage(noteSection);
                var pngEncoder = new PngBitmapEncoder();
                pngEncoder.Frames.Add(BitmapFrame.Create(rtb));
                using (Stream fileStream = File.Create(imageFileName))
                    pngEncoder.Save(fileStream);
                AddFileToZip(zipFileName, imageFileName);
                DeleteTempFile(imageFileName);
            }

            // Create the experiment (SPR) file within the share format
            var protocolFileSelection = new FileSelection();
            protocolFileSelection.FileName = Path.Combine(SMPConstants.GetSmpApplicationTempFolder(), ChangeFileType(dataFileNameOpen, "spr"));
            protocolFileSelection.FileType = SMPFileType.Protocol;
            DeleteTempFile(protocolFileSelection.FileName);
            if (noteSection != null)
            {
                var currentExperiment = noteSection.Parent as ExperimentSection;
                var currentDoc = currentExperiment.ParentDocument;
                var protocolFileStream = new System.IO.FileStream(protocolFileSelection.FileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                SerializeDocument(currentDoc, protocolFileSelection, protocolFileStream);
                protocolFileStream.Close();
                AddFileToZip(zipFileName, protocolFileSelection.FileName);
                DeleteTempFile(protocolFileSelection.FileName);
            }

            password = CreatePassword(dataFileNameOpen);

            DeleteTempFile(dataFileName);

            Encrypt(zipFileName, dataFileName, password);

            DeleteTempFile(zipFileName);
        }

        private static string ChangeFileType(string fullFileName, string newFileType)
        {
            var i = fullFileName.LastIndexOf(".", StringComparison.CurrentCultureIgnoreCase);
            var fileName = fullFileName.Substring(0, i + 1) + newFileType;
            return fileName;
        }

        private static void CreateEmptyZip(string zipFileName)
        {
            DeleteTempFile(zipFileName);

            var p = Package.Open(zipFileName, FileMode.Create);
            p.Close();
        }

        private static void AddFileToZip(string zipFilename, string fileToAdd)
        {
            using (var zip = Package.Open(zipFilename, FileMode.Open))
            {
                string destFilename = ".\\" + Path.GetFileName(fileToAdd);
                var uri = PackUriHelper.CreatePartUri(new Uri(destFilename, UriKind.Relative));
                if (zip.PartExists(uri))
                {
                    zip.DeletePart(uri);
                }

                var part = zip.CreatePart(uri, string.Empty, CompressionOption.Normal);
                using (var fileStream = new FileStream(fileToAdd, FileMode.Open, FileAccess.Read))
                {
                    using (var dest = part.GetStream())
                    {
                        CopyStream(fileStream, dest);  // compress
                    }
                }
            }
        }

        private const long ZipBufferSize = 4096;
        private static void CopyStream(FileStream inputStream, Stream outputStream)
        {
            long bufferSize = inputStream.Length < ZipBufferSize ? inputStream.Length : ZipBufferSize;
            var buffer = new byte[bufferSize];
            int bytesRead;
            while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                outputStream.Write(buffer, 0, bytesRead);
            }
        }

        /// <summary>
        /// An algorithm for generating the password using an MD5 hash of the file name.
        /// This is definitely not industrial strength encryption or generation
        /// of a password based on a seed (which is the file name). But, this
        /// level should be sufficient for prevention of file modification. 
        /// Users will not know how we arrive at the password, so they have to 
        /// import the plate/protocol/graph as view only. 
        /// </summary>
        private static string CreatePassword(string seedString)
        {
            var key = seedString.ToUpper() + "SHARE_FORMAT_SALT_PLACEHOLDER".ToUpper();

            // Convert the key string into a byte array
            var converter = Encoding.Unicode.GetEncoder();
            var keyAsByteArray = new byte[key.Length * 2];
            converter.GetBytes(key.ToCharArray(), 0, key.Length, keyAsByteArray, 0, true);
            System.Security.Cryptography.HashAlgorithm md5Provider = new System.Security.Cryptography.MD5CryptoServiceProvider();

            // Create the hash byte array from the original key
            var keyHash = md5Provider.ComputeHash(keyAsByteArray);
            // Convert the hash byte array into a string	
            StringBuilder result = new StringBuilder();
            for (var i = 0; i < keyHash.Length; i++)
            {
                result.Append(keyHash[i].ToString("X2"));
            }
            // Trunc string
            return result.ToString().Substring(3, 8);
        }

        /// <summary>
        /// This method encrypts the designated file
        /// </summary>
        /// <param name="fileIn">The file to be encrypted </param> 
        /// <param name="fileOut">The file to be output </param> 
        /// <param name="password">The password used in the encryption</param> 
        public static void Encrypt(string fileIn, string fileOut, string password)
        {

            // Get the key from the password. We use the password for the Key and IV.
            // create input and output streams
            var fsIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
            var fsOut = new FileStream(fileOut, FileMode.OpenOrCreate, FileAccess.Write);
            var bpwd = new UnicodeEncoding().GetBytes(password);
            // create encrypter
            var myRm = new RijndaelManaged();
            var cryptStream = new CryptoStream(fsOut, myRm.CreateEncryptor(bpwd, bpwd), CryptoStreamMode.Write);
            // buffer used to transfer bytes from one stream to the other
            var bytes = new Byte[4096];
            int count;
            do
            {
                count = fsIn.Read(bytes, 0, 4096);
                cryptStream.Write(bytes, 0, count);
            } while (count != 0);
            // close when done
            cryptStream.Close();
            fsIn.Close();
        }

        private static void DeleteTempFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        internal virtual string ExportDataAsPlateFormat(Collection<SerializableBaseSectionData> sectionsToBeExported, string dataFileName, ExportOption exportOption)
        {
            var dataFileWriter = new StringBuilder();

            // Write block information and various textual
            // descriptions (sample title, description, etc)
            if (sectionsToBeExported.Count > 0)
            {
                dataFileWriter.Append(GenerateBlockHeader(CalculateNumberOfSections(sectionsToBeExported)));
                // Serialize each section 
                foreach (var sectionToBeExported in sectionsToBeExported)
                {
                    // plate section
                    if (sectionToBeExported.GetType() == typeof(SerializablePlateSectionData))
                    {
                        var serializablePlateSection = new SerializablePlateSection(sectionToBeExported as SerializablePlateSectionData);
                        dataFileWriter.Append(serializablePlateSection.ExportDataAsPlateFormat(exportOption));
                    }
                    // Export data as plate format for group data. Just output the group information
                    // and the experiment content itself
                    if (sectionToBeExported.GetType() == typeof(SerializableGroupSectionData))
                    {
                        var serializableGroupSection = new SerializableGroupSection(sectionToBeExported as SerializableGroupSectionData);
                        dataFileWriter.Append(serializableGroupSection.ExportDataAsPlateAndTimeFormat());
                    }

                    if (sectionToBeExported.GetType() == typeof(SerializableNoteSectionData))
                    {
                        var noteSectionData = sectionToBeExported as SerializableNoteSectionData;
                        if (noteSectionData != null)
                        {
                            dataFileWriter.Append(GetExportedNoteSectionContent(noteSectionData));
                        }
                    }
                }

                // Add the original file name and the export date
                dataFileWriter.Append(GetFileNameAndDateString(dataFileName));
            }
            return dataFileWriter.ToString();
        }

        private static string GetExportedNoteSectionContent(SerializableNoteSectionData noteSection)
        {
            var exportString = new StringBuilder();
            exportString.Append("Note: " + Environment.NewLine);
            exportString.Append(SerializableNoteSection.ExportDataAsPlateAndTimeFormat(noteSection.NotesContent));
            exportString.Append("~End " + Environment.NewLine);

            return exportString.ToString();
        }

        private static int CalculateNumberOfSections(Collection<SerializableBaseSectionData> sectionsToBeExported)
        {
            var noOfSections = 0;
                    // plate section
            foreach (var sectionToBeExported in sectionsToBeExported)
            {
                if (sectionToBeExported.GetType() == typeof(SerializablePlateSectionData))
                {
                    noOfSections += (sectionToBeExported as SerializablePlateSectionData).SerializablePlateClone.Count;
                }
                if ((sectionToBeExported.GetType() == typeof(SerializableGroupSectionData)) || (sectionToBeExported.GetType() == typeof(SerializableNoteSectionData)))
                {
                    noOfSections++;
                }
            }
            return noOfSections;
        }

        internal virtual string ExportDataAsTimeFormat(Collection<SerializableBaseSectionData> sectionsToBeExported, string dataFileName, ExportOption exportOption)
        {
            var dataFileWriter = new StringBuilder();

            // Write block information and various textual
            // descriptions (sample title, description, etc)
            if (sectionsToBeExported.Count > 0)
            {
                dataFileWriter.Append(GenerateBlockHeader(CalculateNumberOfSections(sectionsToBeExported)));
                // Serialize each section 
                foreach (var sectionToBeExported in sectionsToBeExported)
                {
                    // plate section
                    if (sectionToBeExported.GetType() == typeof(SerializablePlateSectionData))
                    {
                        var serializablePlateSection = new SerializablePlateSection(sectionToBeExported as SerializablePlateSectionData);
                        dataFileWriter.Append(serializablePlateSection.ExportDataAsTimeFormat(exportOption));
                    }
                    // Export data as plate format for group data. Just output the group information
                    // and the experiment content itself
                    if (sectionToBeExported.GetType() == typeof(SerializableGroupSectionData))
                    {
                        var serializableGroupSection = new SerializableGroupSection(sectionToBeExported as SerializableGroupSectionData);
                        dataFileWriter.Append(serializableGroupSection.ExportDataAsPlateAndTimeFormat());
                    }

                    if (sectionToBeExported.GetType() == typeof(SerializableNoteSectionData))
                    {
                        var noteSectionData = sectionToBeExported as SerializableNoteSectionData;
                        if (noteSectionData != null)
                        {
                            dataFileWriter.Append(GetExportedNoteSectionContent(noteSectionData));
                        }
                    }
                }

                // Add the original file name and the export date
                dataFileWriter.Append(GetFileNameAndDateString(dataFileName));
            }
            return dataFileWriter.ToString();
        }

        /// <summary>
        /// Write the blocks header to the stream.
        /// DO NOT EDIT THIS FILE! Change block data in plate reader
        /// </summary>
        /// <param name="dataSectionCount">The number of plates and groups included
        /// in the experiment. Pass zero to return an empty string.</param>
        internal static string GenerateBlockHeader(int dataSectionCount)
        {
            if (dataSectionCount > 0)
            {
                var tempString = new StringBuilder();
                tempString.Append("##BLOCKS= ");
                tempString.Append(dataSectionCount.ToString(CultureInfo.CurrentCulture));
                tempString.Append("\r\n");
                return tempString.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Generates the file name and date string.
        /// </summary>
        internal static string GetFileNameAndDateString(string dataFileName)
        {
            var outputStringBuilder = new StringBuilder();
            if (string.IsNullOrEmpty(dataFileName))
            {
                outputStringBuilder.Append("Original Filename: Untitled   Date Last Saved: Unsaved");
            }
            else
            {
                outputStringBuilder.Append("Original Filename: " + Path.GetFileNameWithoutExtension(dataFileName));
                outputStringBuilder.Append("; Date Last Saved: " + DateTime.Now);
                outputStringBuilder.AppendLine(""); // Add blank line required before ~End
            }

            return outputStringBuilder.ToString();
        }

        /// <summary>
        /// Write plate data in XML format
        /// </summary>
        internal virtual void SerializePlateDataAsXml(PlateSection plateSection, string fileNameAndPath, ExportOption exportOption)
        {
            var serializablePlate = new SerializablePlateSectionData();

            var serializablePlateSection = new SerializablePlateSection(serializablePlate);
            var xmlString = serializablePlateSection.ExportDataAsXml(exportOption);

            var fileData = xmlString.ToString();
            var appendToFile = false;

            WriteToFile(fileData, fileNameAndPath, appendToFile);
        }

        /// <summary>
        /// Serialize a document
        /// </summary>
        internal virtual void SerializeDocument(IDocument document, FileSelection fileSelection, Stream protocolFileStream)
        {
            protocolFileStream.SetLength(0);
            protocolFileStream.Position = 0;
            var extensionList = new Pair<string, string>(PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension(), PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolFileExtension());
            var documentServices = DocumentController.ApplicationServiceProvider.GetDocumentServices(document);
            var persistence = documentServices.Persistence;

            var serializedObjects = new Collection<SerializableDocumentExtension>();

            if (fileSelection.FileType == SMPFileType.Protocol)
                serializedObjects = new Collection<SerializableDocumentExtension>(
                        persistence.Serialize(new ProtocolFileSerializer()).Select(
                                                                                        pair => new SerializableDocumentExtension
                                                                                        {
                                                                                            KeyId = pair.Key,
                                                                                            Data = pair.Value
                                                                                        }).ToList());
            else
                serializedObjects = new Collection<SerializableDocumentExtension>(
                        persistence.Serialize(new DataFileSerializer()).Select(
                                                                                        pair => new SerializableDocumentExtension
                                                                                        {
                                                                                            KeyId = pair.Key,
                                                                                            Data = pair.Value
                                                                                        }).ToList());

            var serializedDocument = new SerializableDocumentData()
            {
                DocumentExtensionData = serializedObjects,
                IsGxPPluginAvailable = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasGxPMenu,
                IsProtocolOrDataFile = System.IO.Path.GetExtension(fileSelection.FileName).Contains(extensionList.DataFileExtention, StringComparison.CurrentCultureIgnoreCase) || System.IO.Path.GetExtension(fileSelection.FileName).Contains(extensionList.ProtocolFileExtention, StringComparison.CurrentCultureIgnoreCase)
            };

            SerializableDocument.CopyToSerializableProperties(document, serializedDocument, fileSelection.FileType, fileSelection.FileName, false, false);

            var writer = new BinaryDataWriter();

            if (writer.CreateWriter(protocolFileStream) == 0)
            {
                ISectionWriter sectionWriter = writer.GetSectionWriter(new SectionObject("Doc") { Version = SerializableDocumentData.DataPersistenceVersionNumber });
                sectionWriter.RemoveRuntimeInfo = (fileSelection.FileType == SMPFileType.Protocol);
                serializedDocument.Serialize(sectionWriter);
                sectionWriter.Done();
            }

        }

        internal virtual FileOperationResult DeserializeDocumentFile(FileSelection fileSelection, Stream fileStream, out SerializableDocumentData deserializedDocument)
        {
            SmpLogger.Trace(TraceEventId.TimeMessage, "[SerializationManager] Deserializing document", "");
            deserializedDocument = null;

            try
            {
                IComponentError error;
                var reader = BinaryDataReader.CreateBinaryReader(fileStream, out error, true);
                var serializationManager = reader.GetSectionReader("Doc");

                int currentVersion = SerializableDocumentData.DataPersistenceVersionNumber;

                if (currentVersion > 0 && currentVersion < serializationManager.GetSectionObject().Version)
                {
                    SmpLogger.Trace(TraceEventId.TimeMessage, "[DocumentController] Current File Version is higher than the current product version", currentVersion.ToString(CultureInfo.CurrentCulture));
                    return FileOperationResult.HigherVersion;
                }


                var extensionList = new Pair<string, string>(PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolAndDataFileExtension(), PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetProtocolFileExtension());
                var fileExtension = Path.GetExtension(fileSelection.FileName);
                var isProtocolOrDataFile = false;
                var isGxPMenu = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).HasGxPMenu;
                foreach (var pair in PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetFilterEntriesForOpen(SMPConstants.GetVersionStringWithPoints))
                {
                    if (!isGxPMenu && pair.Key.ToLowerInvariant().Contains("x"))
                        continue;

                    if (pair.Key.ToLowerInvariant().Equals(fileExtension.ToLowerInvariant().Replace(".", "")))
                        isProtocolOrDataFile = true;
                }

                deserializedDocument = new SerializableDocumentData()
                {
                    IsGxPPluginAvailable = isGxPMenu,
                    IsProtocolOrDataFile = isProtocolOrDataFile,
                    DocumentGuid = fileSelection.ItemGuid,
                    IsNonGxpDocument = fileExtension.ToLowerInvariant().EndsWith("x") ? false : true
                };

                    var success = deserializedDocument.Deserialize(serializationManager);
                if (!success)
                    return FileOperationResult.FileCorrupted;
                // Check file type 

                var deserializedDocumentType = (SMPFileType)Enum.Parse(typeof(SMPFileType), deserializedDocument.FileType);
                if (deserializedDocumentType != fileSelection.FileType)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                    return FileOperationResult.DifferentFileTypes;
                }
                deserializedDocument.OriginalFileName = fileSelection.FileName;
            }
            catch (Exception ex)
            {
                SmpLogger.Error("DeserializeDocument Failed");
                SmpLogger.Error(ex.Message);
                SmpLogger.Error(ex.StackTrace);
                for (var ex1 = ex.InnerException; ex1 != null; ex1 = ex1.InnerException)
                {
                    SmpLogger.Error(ex1.Message);
                    SmpLogger.Error(ex1.StackTrace);
                }

                if (fileStream != null)
                    fileStream.Close();

                fileStream?.Dispose();

                return GetReasonForException(ex, fileSelection);


            }

            SmpLogger.Trace(TraceEventId.TimeMessage, "[SerializationManager] Document deserialized", "");
            return FileOperationResult.Success;
        }

        static bool ExceptionDueToMissingPlugin(Exception e)
        {
            if (e.Message.Contains("CurrentReaderSettings"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Serializes the template to the given path
        /// </summary>
        /// <param name="templateToBeExported">The template to be exported.</param>
        /// <param name="dataFileName">Name of the data file.</param>
        internal void ExportDataAsTemplateFormat(SerializableTemplatePlate templateToBeExported, string dataFileName)
        {
            var exportContent = templateToBeExported.ExportAsTemplateFormat();
            var appendToFile = false;
            WriteToFile(exportContent.ToString(), dataFileName, appendToFile);
            RaiseUserNotification();
        }
        /// <summary>
        /// Check for file IO errors and raise them with the UserPrompt service
        /// </summary>
        private void RaiseUserNotification()
        {
            if (!string.IsNullOrEmpty(mFileIOErrorMessage))
            {
                var parameters = new NotificationParameters("Export Document Data",mFileIOErrorMessage, ConfirmationOption.Ok);
                DocumentController.User.NotifyOrConfirm(parameters);
            }
            mFileIOErrorMessage = string.Empty;
        }
        #endregion
        #endregion

    }
}
