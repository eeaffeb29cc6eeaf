/*
 * Holds a whole document's settings, experiment sections and function descriptors, and turns them
 * into one binary "Document" section and back. Serialize writes every item into a separate
 * in-memory writer, then hands the resulting bytes to the outer writer as a single list, prefixed
 * by a 32-byte MD5 checksum when both IsGxPPluginAvailable and IsProtocolOrDataFile are set.
 * Deserialize reverses this: in that mode, unless IsNonGxpDocument is set, it strips and checks
 * the checksum, then DeserializeDocumentData reads the items back in the order they were written,
 * skipping or adding items by the stored section version. These flags must be set before either
 * call, since they choose the layout.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;

namespace SoftMaxPro.DataPersistence
{
    [XmlRoot("SerializableDocument")]
    public class SerializableDocumentData : SerializableObject
    {
        /// <summary>
        /// The list object is never replaced; DeserializeDocumentData fills this same instance
        /// through ReadList, and the XML serializer adds to it through the getter-only property.
        /// </summary>
        readonly Collection<SerializableExperimentSectionData> mExperimentList = new Collection<SerializableExperimentSectionData>();
        /// <summary>
        /// These start with new objects, so a freshly built document already has GxP data and
        /// descriptor objects to write.
        /// </summary>
        private SerializableGxPData mGxPData = new SerializableGxPData();
        private SerializableFunctionDescriptors mFunctionDescriptors = new SerializableFunctionDescriptors();
        private SerializableExplicitFunctionDescriptors mExplicitFunctionDescriptors = new SerializableExplicitFunctionDescriptors();
        private SerializableDifferentialFunctionDescriptors mDifferentialFunctionDescriptors = new SerializableDifferentialFunctionDescriptors();
        /// <summary>
        /// Length of the checksum prefix: the MD5 hex string has 32 characters, which UTF-8 encodes
        /// as 32 bytes, so CreateCheckSumArray returns it without padding or cutting.
        /// </summary>
        private const int c_hashArrayLength = 32;
        /// <summary>
        /// Name under which the extension list is written and later found again by name when
        /// reading.
        /// </summary>
        private const string DocumentExtensionSectionName = "DocumentExtension";

        #region PublicData

        public static int DataPersistenceVersionNumber
        {
            // Taken from the version of the assembly that holds this class, through
            // SerializationUtilities.
            get { return SerializationUtilities.VersionNumber(typeof(SerializableDocumentData).Assembly); }
        }

        [XmlAttribute]
        public string FileType { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement(typeof(SerializableExperimentSectionData), ElementName = "ExperimentSection")]
        public Collection<SerializableExperimentSectionData> ExperimentList
        {
            get { return mExperimentList; }
        }

        [XmlAttribute]
        public string LastSelectedExperimentName { get; set; }

        [XmlElement]
        public SerializableAutoSaveSettingsData AutoExportSettingsData { get; set; }

        [XmlElement]
        public SerializableAutoSaveSettingsData AutoSaveSettingsData { get; set; }

        [XmlElement]
        public SerializablePrintingOptionsData PrintingOptionsData { get; set; }

        [XmlElement]
        public SerializableGxPData GxPData
        {
            get { return mGxPData; }
            set { mGxPData = value; }
        }

        public Guid ParentGuid { get; set; }

        public Guid DocumentGuid { get; set; }

        public string DataFileName { get; set; }

        public string OriginalFileName { get; set; }

        public bool? IsClassicView { get; set; }

        public bool? IsComparisonView { get; set; }

        public string SelectedExtendedViewId { get; set; }

        public bool IsGxPPluginAvailable { get; set; }

        public bool IsProtocolOrDataFile { get; set; }

        /// <summary>
        /// Stored as a whole number of hundredths, so only two decimal places survive a round trip;
        /// sections of version 60549 or lower load it as 1.
        /// </summary>
        public double ContentFactor { get; set; }

        /// <summary>
        /// Gets or sets DocumentExtensionData.
        /// Each instance of input in a collection represents a DocumentExtension and it has an associated type and version of data.
        /// </summary>
        /// <remarks>
        /// Use this in the case of nested document extensions to get all the extensions associated at all levels of document hierarchy.
        /// </remarks>       
        public Collection<SerializableDocumentExtension> DocumentExtensionData { get; set; }

        public SerializableFunctionDescriptors FunctionDescriptors
        {
            get { return mFunctionDescriptors; }
            set { mFunctionDescriptors = value; }
        }

        public SerializableExplicitFunctionDescriptors ExplicitFunctionDescriptors
        {
            get { return mExplicitFunctionDescriptors; }
            set { mExplicitFunctionDescriptors = value; }
        }

        public SerializableDifferentialFunctionDescriptors DifferentialFunctionDescriptors
        {
            get { return mDifferentialFunctionDescriptors; }
            set { mDifferentialFunctionDescriptors = value; }
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            BinaryDataWriter writer = new BinaryDataWriter();
            var errObject = writer.CreateMemoryWriter();
            // Nothing at all is written when the memory writer can't be created, that is when the
            // result is nonzero.
            if ((errObject == 0))
            {
                // The section carries this object's Version, which DeserializeDocumentData
                // compares against thresholds such as 60549 and 60551 to know which items exist.
                var section = new SectionObject("Document") { Version = Version };
                ISectionWriter docSectionWriter = writer.GetSectionWriter(section);
                // Copies the outer writer's RemoveRuntimeInfo flag so the nested section follows
                // the same setting.
                docSectionWriter.RemoveRuntimeInfo = sectionWriter.RemoveRuntimeInfo;

                // The write order from here must match the read order in DeserializeDocumentData;
                // items given a name can also be found there by that name.
                docSectionWriter.WriteItem(FileType, string.Empty);
                docSectionWriter.WriteItem(Name, string.Empty);
                docSectionWriter.WriteList(ExperimentList, string.Empty);
                docSectionWriter.WriteItem(LastSelectedExperimentName, string.Empty);
                docSectionWriter.WriteItem(DataFileName, string.Empty);
                docSectionWriter.WriteItem(OriginalFileName, string.Empty);
                docSectionWriter.WriteItem(IsClassicView, string.Empty);
                docSectionWriter.WriteItem(IsComparisonView, string.Empty);
                docSectionWriter.WriteItem(SelectedExtendedViewId, string.Empty);
                // Example: 1.25 is written as 125 and read back as 1.25, while 1.234 becomes 123
                // and comes back as 1.23.
                int contentFactor = (int) Math.Round(ContentFactor*100);
                docSectionWriter.WriteItem(contentFactor, string.Empty);
                docSectionWriter.WriteItem(DocumentGuid.ToString(), "DocumentGuid");

                docSectionWriter.WriteItem(AutoExportSettingsData, "AutoExportSettingsData");
                docSectionWriter.WriteItem(AutoSaveSettingsData, "AutoSaveSettingsData");

                docSectionWriter.WriteItem(PrintingOptionsData, string.Empty);
                docSectionWriter.WriteItem(GxPData, "GxPDataHG");

                // The extension list is written only when it has been set.
                if (DocumentExtensionData != null)
                {
                    docSectionWriter.WriteList(DocumentExtensionData, DocumentExtensionSectionName);
                }

                docSectionWriter.WriteItem(ExplicitFunctionDescriptors, "ExplicitFunctionDescriptors");
                docSectionWriter.WriteItem(FunctionDescriptors, "FunctionDescriptors");
                docSectionWriter.WriteItem(DifferentialFunctionDescriptors, "DifferentialFunctionDescriptors");

                var memoryStream = writer.GetWriter().GetStream() as MemoryStream;

                memoryStream.Flush();
                docSectionWriter.Done();
                writer.Done();

                // The bytes are copied out after both Done calls, so the array holds the finished
                // section.
                var documentData = memoryStream.ToArray();
                // GxP layout: 32 checksum bytes followed by the document bytes, with the
                // checksum's text as the item name; for example 500 document bytes give a 532-byte
                // list.
                if (IsGxPPluginAvailable && IsProtocolOrDataFile)
                {
                    using (MD5 md5Hash = new MD5CryptoServiceProvider())
                    {
                        var hashCode = MD5Utility.CreateCheckSumArray(md5Hash, documentData, c_hashArrayLength);
                        var data = new byte[hashCode.Length + documentData.Length];
                        Array.ConstrainedCopy(hashCode, 0, data, 0, hashCode.Length);
                        Array.ConstrainedCopy(documentData, 0, data, hashCode.Length, documentData.Length);
                        var headerString = Encoding.UTF8.GetString(hashCode);
                        sectionWriter.WriteList(data, headerString);

                    }
                }
                else
                {
                    // Plain layout: the document bytes alone, with no name.
                    sectionWriter.WriteList(documentData, string.Empty);
                }
            }
        }

        /// <summary>
        /// When true, Deserialize takes the plain path even if the other two GxP flags are set;
        /// Serialize does not read it.
        /// </summary>
        public bool IsNonGxpDocument { get; set; }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Returns false only when the checksum check fails; the document is still loaded then,
            // but its GxP data is reset instead of read from the stored item.
            byte[] dataArray = SerializableObjectUtilities.ReadBytes(sectionReader.GetFirst());

            if (IsGxPPluginAvailable && !IsNonGxpDocument && IsProtocolOrDataFile)
            {
                byte[] header;
                byte[] target;
                // When the data is 32 bytes or shorter no split is made, and the bytes are read
                // below as a plain document.
                if (DeserializeHeader(dataArray, out header, out target))
                {
                    using (MD5 md5Hash = new MD5CryptoServiceProvider())
                    {
                        // Create a checkSum from given data
                        MD5Utility.GetMd5Hash(md5Hash, dataArray);
                        
                        IComponentError error;
                        IObjectReader documentObjectReader = BinaryDataReader.CreateBinaryReader(new MemoryStream(target), out error, true);
                        // VerifyMd5Hash rebuilds the checksum of the bytes after the prefix and
                        // compares it with the first 32 bytes; any difference gives false, which
                        // makes DeserializeDocumentData skip the stored GxP data.
                        var hashValuesVerified = MD5Utility.VerifyMd5Hash(md5Hash, target, header, c_hashArrayLength);
                        DeserializeDocumentData(documentObjectReader, !hashValuesVerified);
                        return hashValuesVerified;
                    }
                }
            }
            // Plain path: the whole array is one document and the GxP data is read as stored.
            IComponentError err;
              IObjectReader objectReader = BinaryDataReader.CreateBinaryReader(new MemoryStream(dataArray), out err, true);
            DeserializeDocumentData(objectReader, false);
            return true;
        }

        /// <summary>
        /// Reads the items in the order Serialize wrote them; clearGxpData set to true means the
        /// stored GxP item is not read and the existing GxPData is reset instead.
        /// </summary>
        void DeserializeDocumentData(IObjectReader documentObjectReader, bool clearGxpData)
        {
            ISectionReader docSectionReader = documentObjectReader.GetSectionReader("Document");
            FileType = docSectionReader.GetFirst().ReadItem<string>();
            Name = docSectionReader.GetNext().ReadItem<string>();
            docSectionReader.GetNext().ReadList(ExperimentList);
            LastSelectedExperimentName = docSectionReader.GetNext().ReadItem<string>();
            DataFileName = docSectionReader.GetNext().ReadItem<string>();
            OriginalFileName = docSectionReader.GetNext().ReadItem<string>();
            // Sections older than version 60549 hold one more string item at this point, read only
            // to step past it.
            if (docSectionReader.GetSectionObject().Version < 60549)
            {
                 string unused = docSectionReader.GetNext().ReadItem<string>();   
            }

            IsClassicView = docSectionReader.GetNext().ReadItem<bool>();
            IsComparisonView = docSectionReader.GetNext().ReadItem<bool>();
            // From version 60549 on, the extended view id sits right after the two view flags.
            if (docSectionReader.GetSectionObject().Version >= 60549)
            {
                SelectedExtendedViewId = docSectionReader.GetNext().ReadItem<string>();
            }

            ContentFactor = 1;
            //Default value must be 1, if its missing in document
            if (docSectionReader.GetSectionObject().Version > 60549)
            {
                // Only sections newer than 60549 store the content factor and the GUIDs; the
                // stored hundredths are divided back, so 150 gives 1.5.
                int contentFactor = docSectionReader.GetNext().ReadItem<int>();
                ContentFactor = contentFactor/100.0;

                long unused;
                // The GUIDs are found by name from the start of the section; when one is present
                // GetNext is called so the sequential reads that follow stay in step, and when
                // absent the property keeps its current value.
                IElement parentElement = docSectionReader.GetElement("ParentGuid", 0, out unused);
                if (parentElement != null)
                {
                    string parentGuid = parentElement.ReadItem<string>();
                    ParentGuid = new Guid(parentGuid);
                    docSectionReader.GetNext();
                }
                IElement docElement = docSectionReader.GetElement("DocumentGuid", 0, out unused);
                if (docElement != null)
                {
                    string docGuid = docElement.ReadItem<string>();
                    DocumentGuid = new Guid(docGuid);
                    docSectionReader.GetNext();
                }
            }
             // Sections with a named AutoExportSettingsData item hold AutoSaveSettingsData right
             // after it; otherwise only one settings item exists, read positionally into
             // AutoExportSettingsData, and AutoSaveSettingsData is left as it was.
             IElement autoExportElement = docSectionReader.GetElement("AutoExportSettingsData", 0, out var key);
             if (autoExportElement != null)
             {
                 AutoExportSettingsData = autoExportElement.ReadItem<SerializableAutoSaveSettingsData>();
                 docSectionReader.GetNext();
                 AutoSaveSettingsData = docSectionReader.GetNext().ReadItem<SerializableAutoSaveSettingsData>();
             }
             else
             {
                 AutoExportSettingsData = docSectionReader.GetNext().ReadItem<SerializableAutoSaveSettingsData>();
             }

             PrintingOptionsData = docSectionReader.GetNext().ReadItem<SerializablePrintingOptionsData>();


             long startKeyLocation = 0L;
            DocumentExtensionData = new Collection<SerializableDocumentExtension>();  //Perform clear and initialization while reading items each time, because this could be called multiple times.
            // The extension list is found by name, and startKeyLocation receives its position so
            // the descriptor lookups below search from there onward.
            docSectionReader.GetElement(DocumentExtensionSectionName, 0, out startKeyLocation).ReadList(DocumentExtensionData);

            // Function descriptors exist only in sections of version 60551 or higher; for older
            // ones the values already on this instance are kept.
            if (docSectionReader.GetSectionObject().Version >= 60551)
            {
                ExplicitFunctionDescriptors = docSectionReader.GetElement("ExplicitFunctionDescriptors", startKeyLocation, out startKeyLocation).ReadItem<SerializableExplicitFunctionDescriptors>();
                FunctionDescriptors = docSectionReader.GetElement("FunctionDescriptors", startKeyLocation, out startKeyLocation).ReadItem<SerializableFunctionDescriptors>();
                DifferentialFunctionDescriptors = docSectionReader.GetElement("DifferentialFunctionDescriptors", startKeyLocation, out startKeyLocation).ReadItem<SerializableDifferentialFunctionDescriptors>();
            }

            // When the checksum failed, the stored GxP item is skipped: a null GxPData is replaced
            // by an empty one, otherwise only its audit entries are cleared.
            if (clearGxpData)
            {
                if (GxPData == null)
                {
                    GxPData = new SerializableGxPData();
                }
                else
                {
                    GxPData.AuditData.SerializableAudit.Clear();
                }
            }
            else
            {
                GxPData = docSectionReader.GetNext().ReadItem<SerializableGxPData>();
            }
            documentObjectReader.Done();

        }

        /// <summary>
        /// Splits the data into a 32-byte header and the rest only when the GxP plugin flag is set
        /// and more than 32 bytes exist; 100 bytes give a 32-byte header and a 68-byte target,
        /// while exactly 32 bytes give false and two nulls.
        /// </summary>
        bool DeserializeHeader(byte[] documentData, out byte[] header, out byte[] target)
        {
            if (IsGxPPluginAvailable && (documentData.Length - c_hashArrayLength) > 0)
            {
                header = new byte[c_hashArrayLength];
                target = new byte[documentData.Length - c_hashArrayLength];
                Array.Copy(documentData, 0, header, 0, c_hashArrayLength);
                Array.Copy(documentData, c_hashArrayLength, target, 0, documentData.Length - c_hashArrayLength);
                return true;
            }
            header = null;
            target = null;
            return false;
        }
        #endregion
    }
}
