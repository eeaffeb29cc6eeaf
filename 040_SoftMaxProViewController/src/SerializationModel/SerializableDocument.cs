/*
 * Turns a live document into SerializableDocumentData for saving and fills a new document back
 * from deserialized data. Saving copies identity, GxP statement and audit print-lock state, the
 * original file name (kept or dropped by file type and extension), function descriptors, every
 * experiment, view settings, and auto-export, auto-save and printing options. Loading runs in a
 * fixed order: function descriptors, the first experiment into the document's existing first
 * section, statements, the remaining experiments as new sections, GUID and audit trail, graph axes
 * per experiment, summary container references and formulas, selection, view flags, settings and
 * extension data. Experiments are matched by list position in some steps and by name in others, so
 * the serialized order and unique names both matter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows;
using GALRARIX.Import.Interfaces;
using GALRARIX.PlateMapModel;
using GALRARIX.PluginManager;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Import.ReaderSettings;
using SoftMaxPro.ImportFeature.Interfaces;
using DocumentModelWrapper;
using SoftMaxPro.Enums;
using SoftMaxPro.Reduction;
using SoftMaxPro.Services;

namespace SoftMaxPro.ViewController.SerializationModel
{ 
    static public class SerializableDocument
    {
        //used for serialization - less parameters could be used but code readability
        public static void CopyToSerializableProperties(IDocument document,
                                                        SerializableDocumentData serializableDocumentData, 
                                                        SMPFileType fileType, string fileName, bool isAutoSaveAfterPlateRead, bool serializeForExport)
        {
            serializableDocumentData.DataFileName = document.DataFileName;
            serializableDocumentData.DocumentGuid = document.DocumentGuid;

            // Statement data always gets a collection; a document with null Statements is saved
            // with an empty one.
            GetStatementData(serializableDocumentData, document);

            serializableDocumentData.GxPData.AuditData.IsAuditTrailPrintLocked = document.IsAuditTrailPrintLocked;

			string originalExtension = Path.GetExtension(document.OriginalFileName);
            // Non-default types (SPR, PPR, EPR or GxP sessions) keep the original file name as it
            // is.
            if (fileType != SMPFileType.Default)
            {//SPR, PPR, EPR or gxp sessions open
				serializableDocumentData.OriginalFileName = document.OriginalFileName;
            }
			else
			{//protocol opened on instrument - verify the opened and saved file details
                //if not have session set prefix as per a protocol name. 
                var supportedProtocolFormats = new ArrayList { ".epr", ".ppr", ".spr" };
                string gxpProtocolFormat = "."+PluginManager.GetLoadedPlugin<ISoftMaxProGxP>
                                                        (PluginManager.GxPPlugin).GetProtocolFileExtension();
                if (!supportedProtocolFormats.Contains(gxpProtocolFormat))
                    supportedProtocolFormats.Add(gxpProtocolFormat);
				// In the default case, the original name is saved only if it has an extension that
				// is not a protocol extension and the target is not the Default protocol file. For
				// example, "a.spr" or a name with no extension is not saved, and neither is any
				// name when saving to DefaultProtocolFolder\Default plus the GxP extension.
				// Otherwise OriginalFileName is left unset.
				if (!String.IsNullOrEmpty(originalExtension)
					&& !supportedProtocolFormats.Contains(originalExtension))//check whether current allowed extension
				{//it is not protocol but can be bmk file ( a session opened on instrument software)
					string defaultFile = document.DocumentController.DefaultProtocolFolder +
						"\\Default" + gxpProtocolFormat;
					// string.Equals is an ordinal, case-sensitive comparison, so a path that
					// differs only in letter case counts as a different file.
					if (!defaultFile.Equals(fileName))
					{
						serializableDocumentData.OriginalFileName = document.OriginalFileName;
					}
				}
			}        

            // Each descriptor kind is written only when the document has at least one of it.
            GetFunctionDescriptors(serializableDocumentData, document);

            // Experiments are written in list order; loading relies on this order, putting the
            // first into the existing first section and matching selection flags by index.
            foreach (ExperimentSection experiment  in document.ExperimentList)
            {
                var serializableExperimentSectionData = new SerializableExperimentSectionData();
                SerializableExperimentSection.CopyToSerializableProperties(experiment,
                                                                           serializableExperimentSectionData, fileType, isAutoSaveAfterPlateRead, serializeForExport);
                serializableDocumentData.ExperimentList.Add(serializableExperimentSectionData);
            }
            // Name is set only for SPR (file name without its extension) and GO (document name);
            // other file types leave Name unset.
            if (fileType == SMPFileType.SPR)
            {
                serializableDocumentData.Name = Path.GetFileNameWithoutExtension(fileName);

            }

            else if (fileType == SMPFileType.GO)
            {
                serializableDocumentData.Name = document.Name;

            }
            serializableDocumentData.IsClassicView = document.IsClassicView;
            serializableDocumentData.IsComparisonView = document.IsComparisonView;
            serializableDocumentData.SelectedExtendedViewId = document.SelectedExtendedViewId;
            serializableDocumentData.ContentFactor = document.ContentScale;
            // GO is written as "SPR", so a GO save reloads with file type SPR.
            var fileTypeEnumValue = (fileType == SMPFileType.GO) ? SMPFileType.SPR : fileType;
            serializableDocumentData.FileType = fileTypeEnumValue.ToString();
            // The selected experiment is remembered by name, and loading reselects it by comparing
            // names.
            if (document.SelectedExperiment != null)
            {
                serializableDocumentData.LastSelectedExperimentName = document.SelectedExperiment.Name;
            }

            // Auto-export and auto-save both use SerializableAutoSaveSettingsData, each filled
            // from its own view model.
            var autoExportSettingsData = new SerializableAutoSaveSettingsData();
            SerializableAutoSaveSettings.CopyToSerializableProperties(document.AutoExportViewModel,
                                                                      autoExportSettingsData);
            serializableDocumentData.AutoExportSettingsData = autoExportSettingsData;

            var autoSaveSettingsData = new SerializableAutoSaveSettingsData();
            SerializableAutoSaveSettings.CopyToSerializableProperties(document.AutoSaveViewModel,
                                                                      autoSaveSettingsData);
            serializableDocumentData.AutoSaveSettingsData = autoSaveSettingsData;

            var printingOptionsData = new SerializablePrintingOptionsData();
            SerializablePrintingOptions.CopyToSerializableProperties(document.CustomizableHeaderAndFooterViewModel,
                                                                     printingOptionsData);
            serializableDocumentData.PrintingOptionsData = printingOptionsData;
        }

        /// <summary>
        /// Copies the signed, statement-lock and print-lock flags and the statements into the GxP
        /// statement section. It assumes GxPData and its StatementSection already exist on the data
        /// object.
        /// </summary>
        private static void GetStatementData(SerializableDocumentData serializableDocumentData, IDocument document)
        {
            var statements = document.Statements;
            if (statements == null)
                statements = new Collection<ISoftMaxProStatement>();
            serializableDocumentData.GxPData.StatementSection.IsDocumentSigned = document.IsDocumentSigned;
            serializableDocumentData.GxPData.StatementSection.IsStatementLocked = document.IsStatementLocked;
            serializableDocumentData.GxPData.StatementSection.IsStatementPrintLocked = document.IsStatementPrintLocked;
            SerializableStatement.CopyToSerializeStatementData(
                serializableDocumentData.GxPData.StatementSection.SerializableStatement, statements);
        }

        /// <summary>
        /// Each descriptor wrapper is assigned only for a non-empty collection, so an empty kind
        /// leaves that property as the data object created it.
        /// </summary>
        private static void GetFunctionDescriptors(SerializableDocumentData serializableDocumentData, IDocument document)
        {
            ObservableCollection<ExplicitFunctionDescriptor> explicitFDCollection =
                document.GetExplicitFunctionDescriptors();
            if (explicitFDCollection.Count > 0)
                serializableDocumentData.ExplicitFunctionDescriptors =
                    new SerializableExplicitFunctionDescriptors(explicitFDCollection);

            ObservableCollection<FunctionDescriptor> implicitFDCollection =
                document.GetImplicitFunctionDescriptors();
            if (implicitFDCollection.Count > 0)
                serializableDocumentData.FunctionDescriptors =
                    new SerializableFunctionDescriptors(implicitFDCollection);

            ObservableCollection<DifferentialFunctionDescriptor> differentialFDCollection =
                document.GetDifferentialFunctionDescriptors();
            if (differentialFDCollection.Count > 0)
                serializableDocumentData.DifferentialFunctionDescriptors =
                    new SerializableDifferentialFunctionDescriptors(differentialFDCollection);
        }

        //used for deserialization- less parameters could be used but code readability
        internal static void CopyFromDeserializedProperties(SerializableDocumentData deserializedDocumentData, 
                                                            IDocument newDocument, 
                                                            IPersistence documentPersistence = null)
        {
            // Enum.Parse throws if FileType is null or does not name an SMPFileType member, so
            // this fails before anything is copied.
            var fileType = (SMPFileType)Enum.Parse(typeof(SMPFileType), deserializedDocumentData.FileType);
            // Function descriptors are added to the document before any experiment is copied.
            SetFunctionDescriptors(deserializedDocumentData, newDocument);

            // The new document must already have one experiment, which receives the first
            // serialized experiment; an empty serialized list throws here.
            SerializableExperimentSection.CopyFromDeserializedProperties(
                deserializedDocumentData.ExperimentList[0],
                newDocument.ExperimentList[0], fileType);
            SetStatementData(deserializedDocumentData, newDocument);

            for (int i = 1; i < deserializedDocumentData.ExperimentList.Count; i++)
            {
                // Selection is cleared before each AddNewExperimentSection call, and the section
                // it returns receives experiment i.
                newDocument.SelectedExperiment = null;
                SerializableExperimentSection.CopyFromDeserializedProperties(
                    deserializedDocumentData.ExperimentList[i],
                    newDocument.AddNewExperimentSection(), fileType);
            }

            newDocument.DocumentGuid = deserializedDocumentData.DocumentGuid;
            // Audit data is restored after every experiment section exists.
            SetAuditData(deserializedDocumentData, newDocument);

            //Graph axis details are restored on the graphs of their own experiment
            foreach (var deserializedExperimentData in deserializedDocumentData.ExperimentList)
            {
                // Single throws if no experiment, or more than one, has this name, so experiment
                // names must be unique and must survive the copy unchanged.
                var experimentSection = newDocument.ExperimentList.Single(
                    experiment => experiment.Name.Equals(deserializedExperimentData.Name));
                SerializableExperimentSection.CopyGraphPlotAxisDetailsFromDeserializedProperties(deserializedExperimentData, experimentSection, newDocument);
            }

                //First CANVAS and DATA SOURCE are built now, need to build CONNECTION using IMAGE REFERENCE (in CANVAS)...
                foreach (ExperimentSection experiment in newDocument.ExperimentList)
                {
                    // Image references are updated before formulas are initialized, and both run
                    // only after all experiments and graphs are in place.
                    foreach (var movableSectionViewModel in experiment.SectionList)
                    {
                        var summaryContainerSection = movableSectionViewModel as SummaryContainerSection;
                        if (summaryContainerSection != null)
                        {
                            summaryContainerSection.UpdateMovableSectionImageReferences();
                            summaryContainerSection.InitializeMovableFormulas();
                        }
                    }
                }
            //Above logic is used to support new movable data source

            for (int i = 0; i < deserializedDocumentData.ExperimentList.Count; i++)
            {
                // Flags are matched by index, so position i in the serialized list must be
                // position i in the document. If several names equal LastSelectedExperimentName,
                // the last match wins.
                SerializableExperimentSection.SetSelectionFlag(deserializedDocumentData.ExperimentList[i],
                                                               newDocument.ExperimentList[i]);
                if (!string.IsNullOrEmpty(
                    deserializedDocumentData.LastSelectedExperimentName) &&
                    deserializedDocumentData.ExperimentList[i].Name.Equals(
                        deserializedDocumentData.LastSelectedExperimentName))
                {
                    newDocument.SelectedExperiment = newDocument.ExperimentList[i];
                }
            }

            // The original name is restored only when it does not contain "." plus the GxP
            // protocol extension. This is a case-sensitive substring test, so the extension
            // anywhere in the name blocks it.
            if (!string.IsNullOrEmpty(deserializedDocumentData.OriginalFileName) &&
                 !deserializedDocumentData.OriginalFileName.Contains("." +
                  PluginManager.GetLoadedPlugin<ISoftMaxProGxP>
                                (PluginManager.GxPPlugin).GetProtocolFileExtension())) 
                newDocument.OriginalFileName = deserializedDocumentData.OriginalFileName;
            // Older files without view flags open in classic view with comparison off.
            newDocument.IsClassicView = deserializedDocumentData.IsClassicView ?? true;
            newDocument.IsComparisonView = deserializedDocumentData.IsComparisonView ?? false;
            newDocument.SelectedExtendedViewId = deserializedDocumentData.SelectedExtendedViewId;
            newDocument.ContentScale = deserializedDocumentData.ContentFactor;
            // A default-type document always reopens in classic view, overriding the saved view
            // flags.
            if (fileType == SMPFileType.Default)
            {
                newDocument.IsClassicView = true;
                newDocument.IsComparisonView = false;
                newDocument.SelectedExtendedViewId = string.Empty;
            }
            
            // Settings are applied only when the data and its AutoSaveLocations list are present.
            // The new instance is replaced at once, so the deserialized object itself is passed
            // on.
            if (deserializedDocumentData.AutoExportSettingsData != null && deserializedDocumentData.AutoExportSettingsData.AutoSaveLocations != null)
            {
                var deserializedAutoExportSettingsData = new SerializableAutoSaveSettingsData();
                deserializedAutoExportSettingsData = deserializedDocumentData.AutoExportSettingsData;
                SerializableAutoSaveSettings.CopyFromSerializableProperties(deserializedAutoExportSettingsData, newDocument.AutoExportViewModel);
            }

            if (deserializedDocumentData.AutoSaveSettingsData != null && deserializedDocumentData.AutoSaveSettingsData.AutoSaveLocations != null)
            {
                var deserializedAutoSaveSettingsData = new SerializableAutoSaveSettingsData();
                deserializedAutoSaveSettingsData = deserializedDocumentData.AutoSaveSettingsData;
                SerializableAutoSaveSettings.CopyFromSerializableProperties(deserializedAutoSaveSettingsData, newDocument.AutoSaveViewModel);
            }

            // Printing options need only a non-null data object; the fresh instance is replaced in
            // the same way.
            if (deserializedDocumentData.PrintingOptionsData != null )
            {
                var deserializedPrintingOptionsData = new SerializablePrintingOptionsData();
                deserializedPrintingOptionsData = deserializedDocumentData.PrintingOptionsData;
                SerializablePrintingOptions.CopyFromDeserializedProperties(deserializedPrintingOptionsData, newDocument.CustomizableHeaderAndFooterViewModel);
            }

            //Document extension data can be initialized
            if (documentPersistence != null && deserializedDocumentData.DocumentExtensionData != null)
            {
                // Each extension entry becomes a KeyId/Data pair for the persistence layer. This
                // step is skipped when no persistence is given or the file has no extension data.
                var extensionData =
                    deserializedDocumentData.DocumentExtensionData.Select(
                        extension => new KeyValuePair<string, string>(extension.KeyId, extension.Data));
                documentPersistence.Deserialize(extensionData);
            }
        }

        /// <summary>
        /// When GxPData or its StatementSection is missing, the document keeps its current signed
        /// and lock flags and statements.
        /// </summary>
        private static void SetStatementData(SerializableDocumentData deserializedDocumentData, IDocument newDocument)
        {
            if ((deserializedDocumentData.GxPData != null) && deserializedDocumentData.GxPData.StatementSection != null)
            {
                newDocument.IsDocumentSigned = deserializedDocumentData.GxPData.StatementSection.IsDocumentSigned;
                newDocument.IsStatementLocked = deserializedDocumentData.GxPData.StatementSection.IsStatementLocked;
                newDocument.IsStatementPrintLocked = deserializedDocumentData.GxPData.StatementSection.IsStatementPrintLocked;
                newDocument.Statements = SerializableStatement.CopyFromDeserializeStatementData(
                    deserializedDocumentData.GxPData.StatementSection.SerializableStatement);
            }
        }

        /// <summary>
        /// Only the inner FunctionDescriptors lists may be null; the three wrapper objects are read
        /// without a check and must exist. Each stored descriptor is converted and added in its
        /// stored order.
        /// </summary>
        private static void SetFunctionDescriptors(SerializableDocumentData deserializedDocumentData,
                                                   IDocument newDocument)
        {
            if (deserializedDocumentData.ExplicitFunctionDescriptors.FunctionDescriptors != null)
            {
                foreach (
                    SerializableExplicitFunctionDescriptor serializableExplicitFD in
                        deserializedDocumentData.ExplicitFunctionDescriptors.FunctionDescriptors)
                    newDocument.AddExplicitFunctionDescriptor(serializableExplicitFD.GetFunctionDescriptor());
            }

            if (deserializedDocumentData.FunctionDescriptors.FunctionDescriptors != null)
            {
                foreach (
                    SerializableFunctionDescriptor serializableImplicitFD in
                        deserializedDocumentData.FunctionDescriptors.FunctionDescriptors)
                    newDocument.AddImplicitFunctionDescriptor(serializableImplicitFD.GetFunctionDescriptor());
            }

            if (deserializedDocumentData.DifferentialFunctionDescriptors.FunctionDescriptors != null)
            {
                foreach (
                    SerializableDifferentialFunctionDescriptor serializableDifferentialFD in
                        deserializedDocumentData.DifferentialFunctionDescriptors.FunctionDescriptors)
                    newDocument.AddDifferentialFunctionDescriptor(serializableDifferentialFD.GetFunctionDescriptor());
            }
        }

        /// <summary>
        /// Builds one audit list for the document: the legacy audit text comes first as a single
        /// SerializableAudit note, then the deserialized entries. For example, legacy text plus
        /// three entries gives four items. The plugin's SelectedAuditKey and the dictionary key are
        /// both the document's audit ID, and the print-lock flag is restored last.
        /// </summary>
        private static void SetAuditData(SerializableDocumentData deserializedDocumentData, IDocument newDocument)
        {
            if ((deserializedDocumentData.GxPData != null) && deserializedDocumentData.GxPData.AuditData != null)
            {
                IEnumerable<ISoftMaxProAudit> auditData = SerializableAuditTrail.CopyFromDeserializeAuditData(deserializedDocumentData.GxPData.AuditData.SerializableAudit);
                    
                PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).SelectedAuditKey =
                    newDocument.GetAuditId();
                var auditList = new Collection<ISoftMaxProAudit>();
                if (!string.IsNullOrEmpty(deserializedDocumentData.GxPData.AuditData.LegacyAuditData))
                {
                    ISoftMaxProAudit legacyAudit = new SerializableAudit();
                    legacyAudit.Note = deserializedDocumentData.GxPData.AuditData.LegacyAuditData;
                    auditList.Add(legacyAudit);
                }

                // A null deserialized collection adds nothing, leaving only the legacy entry or an
                // empty list.
                if (auditData != null)
                {
                    foreach (var audit in auditData)
                    {
                        auditList.Add(audit);
                    }
                }
                var deserializedAuditTrails = new Dictionary<string, IEnumerable<ISoftMaxProAudit>>();
                deserializedAuditTrails.Add(newDocument.GetAuditId(), auditList);
                newDocument.AuditData = deserializedAuditTrails;
                newDocument.IsAuditTrailPrintLocked =
                    deserializedDocumentData.GxPData.AuditData.IsAuditTrailPrintLocked;
            }
        }
        
    }
}
