namespace GALRARIX.LoadSaveDatabaseControl.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GALRARIX.LoadSaveDatabaseControl.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string Actions {
            get {
                return ResourceManager.GetString("Actions", resourceCulture);
            }
        }
        public static string Activated {
            get {
                return ResourceManager.GetString("Activated", resourceCulture);
            }
        }
        public static string AddNewPath {
            get {
                return ResourceManager.GetString("AddNewPath", resourceCulture);
            }
        }
        public static string AddNewPathTitle {
            get {
                return ResourceManager.GetString("AddNewPathTitle", resourceCulture);
            }
        }
        public static string AllSigned {
            get {
                return ResourceManager.GetString("AllSigned", resourceCulture);
            }
        }
        public static string ApiDeleteItem {
            get {
                return ResourceManager.GetString("ApiDeleteItem", resourceCulture);
            }
        }
        public static string ApiDeleteLocalItem {
            get {
                return ResourceManager.GetString("ApiDeleteLocalItem", resourceCulture);
            }
        }
        public static string ApiGetItem {
            get {
                return ResourceManager.GetString("ApiGetItem", resourceCulture);
            }
        }
        public static string ApiGetItemsMetaData {
            get {
                return ResourceManager.GetString("ApiGetItemsMetaData", resourceCulture);
            }
        }
        public static string ApiGetVPath {
            get {
                return ResourceManager.GetString("ApiGetVPath", resourceCulture);
            }
        }
        public static string ApiLocal {
            get {
                return ResourceManager.GetString("ApiLocal", resourceCulture);
            }
        }
        public static string ApiSaveItem {
            get {
                return ResourceManager.GetString("ApiSaveItem", resourceCulture);
            }
        }
        public static string ApiSetItem {
            get {
                return ResourceManager.GetString("ApiSetItem", resourceCulture);
            }
        }
        public static string ApiSetItemSstatus {
            get {
                return ResourceManager.GetString("ApiSetItemSstatus", resourceCulture);
            }
        }
        public static string ApiSetVPath {
            get {
                return ResourceManager.GetString("ApiSetVPath", resourceCulture);
            }
        }
        public static string AuditActivatePath {
            get {
                return ResourceManager.GetString("AuditActivatePath", resourceCulture);
            }
        }
        public static string AuditAddPath {
            get {
                return ResourceManager.GetString("AuditAddPath", resourceCulture);
            }
        }
        public static string AuditDeleteDocument {
            get {
                return ResourceManager.GetString("AuditDeleteDocument", resourceCulture);
            }
        }
        public static string AuditDeletePath {
            get {
                return ResourceManager.GetString("AuditDeletePath", resourceCulture);
            }
        }
        public static string AuditInactivatePath {
            get {
                return ResourceManager.GetString("AuditInactivatePath", resourceCulture);
            }
        }
        public static string AuditMoveDocument {
            get {
                return ResourceManager.GetString("AuditMoveDocument", resourceCulture);
            }
        }
        public static string AuditPathMoved {
            get {
                return ResourceManager.GetString("AuditPathMoved", resourceCulture);
            }
        }
        public static string AuditRenameDocument {
            get {
                return ResourceManager.GetString("AuditRenameDocument", resourceCulture);
            }
        }
        public static string AuditRenamePath {
            get {
                return ResourceManager.GetString("AuditRenamePath", resourceCulture);
            }
        }
        public static string Authorization {
            get {
                return ResourceManager.GetString("Authorization", resourceCulture);
            }
        }
        public static string Bearer {
            get {
                return ResourceManager.GetString("Bearer", resourceCulture);
            }
        }
        public static string Bool_JsonFalse {
            get {
                return ResourceManager.GetString("Bool_JsonFalse", resourceCulture);
            }
        }
        public static string Bool_JsonTrue {
            get {
                return ResourceManager.GetString("Bool_JsonTrue", resourceCulture);
            }
        }
        public static string ButtonAdd {
            get {
                return ResourceManager.GetString("ButtonAdd", resourceCulture);
            }
        }
        public static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }
        public static string ButtonOpen {
            get {
                return ResourceManager.GetString("ButtonOpen", resourceCulture);
            }
        }
        public static string ButtonRename {
            get {
                return ResourceManager.GetString("ButtonRename", resourceCulture);
            }
        }
        public static string ButtonSave {
            get {
                return ResourceManager.GetString("ButtonSave", resourceCulture);
            }
        }
        public static string ClosingBracket {
            get {
                return ResourceManager.GetString("ClosingBracket", resourceCulture);
            }
        }
        public static string ClosingCurlyBraces {
            get {
                return ResourceManager.GetString("ClosingCurlyBraces", resourceCulture);
            }
        }
        public static string Colon {
            get {
                return ResourceManager.GetString("Colon", resourceCulture);
            }
        }
        public static string Comma {
            get {
                return ResourceManager.GetString("Comma", resourceCulture);
            }
        }
        public static string CommandActivatePath {
            get {
                return ResourceManager.GetString("CommandActivatePath", resourceCulture);
            }
        }
        public static string CommandAddPath {
            get {
                return ResourceManager.GetString("CommandAddPath", resourceCulture);
            }
        }
        public static string CommandCutPath {
            get {
                return ResourceManager.GetString("CommandCutPath", resourceCulture);
            }
        }
        public static string CommandDeactivatePath {
            get {
                return ResourceManager.GetString("CommandDeactivatePath", resourceCulture);
            }
        }
        public static string CommandDeletePath {
            get {
                return ResourceManager.GetString("CommandDeletePath", resourceCulture);
            }
        }
        public static string CommandMovePath {
            get {
                return ResourceManager.GetString("CommandMovePath", resourceCulture);
            }
        }
        public static string CommandPastePath {
            get {
                return ResourceManager.GetString("CommandPastePath", resourceCulture);
            }
        }
        public static string CommandRenamePath {
            get {
                return ResourceManager.GetString("CommandRenamePath", resourceCulture);
            }
        }
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        public static string ContenTypeJson {
            get {
                return ResourceManager.GetString("ContenTypeJson", resourceCulture);
            }
        }
        public static string CopyPath {
            get {
                return ResourceManager.GetString("CopyPath", resourceCulture);
            }
        }
        public static string CutDocument {
            get {
                return ResourceManager.GetString("CutDocument", resourceCulture);
            }
        }
        public static string CutPasteActions {
            get {
                return ResourceManager.GetString("CutPasteActions", resourceCulture);
            }
        }
        public static string CutPath {
            get {
                return ResourceManager.GetString("CutPath", resourceCulture);
            }
        }
        public static string DefaultNewName {
            get {
                return ResourceManager.GetString("DefaultNewName", resourceCulture);
            }
        }
        public static string DeleteDocument {
            get {
                return ResourceManager.GetString("DeleteDocument", resourceCulture);
            }
        }
        public static string DeleteDocumentError {
            get {
                return ResourceManager.GetString("DeleteDocumentError", resourceCulture);
            }
        }
        public static string DeleteDocumentQuestion {
            get {
                return ResourceManager.GetString("DeleteDocumentQuestion", resourceCulture);
            }
        }
        public static string DeleteNodeQuestion {
            get {
                return ResourceManager.GetString("DeleteNodeQuestion", resourceCulture);
            }
        }
        public static string DeletePath {
            get {
                return ResourceManager.GetString("DeletePath", resourceCulture);
            }
        }
        public static string DescriptionLabel {
            get {
                return ResourceManager.GetString("DescriptionLabel", resourceCulture);
            }
        }
        public static string DocumentActions {
            get {
                return ResourceManager.GetString("DocumentActions", resourceCulture);
            }
        }
        public static string DocumentExistsAlready {
            get {
                return ResourceManager.GetString("DocumentExistsAlready", resourceCulture);
            }
        }
        public static string DocumentNameAndStoredNameDoesNotMatch {
            get {
                return ResourceManager.GetString("DocumentNameAndStoredNameDoesNotMatch", resourceCulture);
            }
        }
        public static string DocumentOpened {
            get {
                return ResourceManager.GetString("DocumentOpened", resourceCulture);
            }
        }
        public static string DocumentsPathIsNotAccessibleForCurrentUser {
            get {
                return ResourceManager.GetString("DocumentsPathIsNotAccessibleForCurrentUser", resourceCulture);
            }
        }
        public static string DocumentsProjectEqualsNotSelectedProject {
            get {
                return ResourceManager.GetString("DocumentsProjectEqualsNotSelectedProject", resourceCulture);
            }
        }
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        public static string ErrorOpeningDocument {
            get {
                return ResourceManager.GetString("ErrorOpeningDocument", resourceCulture);
            }
        }
        public static string FolderActions {
            get {
                return ResourceManager.GetString("FolderActions", resourceCulture);
            }
        }
        public static string FolderActionsTooltipContent {
            get {
                return ResourceManager.GetString("FolderActionsTooltipContent", resourceCulture);
            }
        }
        public static string FolderActionsTooltipHeader {
            get {
                return ResourceManager.GetString("FolderActionsTooltipHeader", resourceCulture);
            }
        }
        public static string Inactivated {
            get {
                return ResourceManager.GetString("Inactivated", resourceCulture);
            }
        }
        public static string InformationNotAvailable {
            get {
                return ResourceManager.GetString("InformationNotAvailable", resourceCulture);
            }
        }
        public static string IsServiceOnline {
            get {
                return ResourceManager.GetString("IsServiceOnline", resourceCulture);
            }
        }
        public static string IsServiceRunning {
            get {
                return ResourceManager.GetString("IsServiceRunning", resourceCulture);
            }
        }
        public static string ItemLastChangeData {
            get {
                return ResourceManager.GetString("ItemLastChangeData", resourceCulture);
            }
        }
        public static string ItemLastChangeDataToolTip {
            get {
                return ResourceManager.GetString("ItemLastChangeDataToolTip", resourceCulture);
            }
        }
        public static string ItemLatest {
            get {
                return ResourceManager.GetString("ItemLatest", resourceCulture);
            }
        }
        public static string ItemLatestToolTip {
            get {
                return ResourceManager.GetString("ItemLatestToolTip", resourceCulture);
            }
        }
        public static string ItemLocked {
            get {
                return ResourceManager.GetString("ItemLocked", resourceCulture);
            }
        }
        public static string ItemLockedToolTip {
            get {
                return ResourceManager.GetString("ItemLockedToolTip", resourceCulture);
            }
        }
        public static string ItemName {
            get {
                return ResourceManager.GetString("ItemName", resourceCulture);
            }
        }
        public static string ItemNameToolTip {
            get {
                return ResourceManager.GetString("ItemNameToolTip", resourceCulture);
            }
        }
        public static string ItemSize {
            get {
                return ResourceManager.GetString("ItemSize", resourceCulture);
            }
        }
        public static string ItemSizeToolTip {
            get {
                return ResourceManager.GetString("ItemSizeToolTip", resourceCulture);
            }
        }
        public static string ItemStatementsSignProtocolToolTip {
            get {
                return ResourceManager.GetString("ItemStatementsSignProtocolToolTip", resourceCulture);
            }
        }
        public static string ItemStatementsSignToolTip {
            get {
                return ResourceManager.GetString("ItemStatementsSignToolTip", resourceCulture);
            }
        }
        public static string ItemStatus {
            get {
                return ResourceManager.GetString("ItemStatus", resourceCulture);
            }
        }
        public static string ItemStatusToolTip {
            get {
                return ResourceManager.GetString("ItemStatusToolTip", resourceCulture);
            }
        }
        public static string ItemUser {
            get {
                return ResourceManager.GetString("ItemUser", resourceCulture);
            }
        }
        public static string ItemUserToolTip {
            get {
                return ResourceManager.GetString("ItemUserToolTip", resourceCulture);
            }
        }
        public static string ItemVersion {
            get {
                return ResourceManager.GetString("ItemVersion", resourceCulture);
            }
        }
        public static string ItemVersionToolTip {
            get {
                return ResourceManager.GetString("ItemVersionToolTip", resourceCulture);
            }
        }
        public static string LogFilePath {
            get {
                return ResourceManager.GetString("LogFilePath", resourceCulture);
            }
        }
        public static string NewPathName {
            get {
                return ResourceManager.GetString("NewPathName", resourceCulture);
            }
        }
        public static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        public static string OpenAsType {
            get {
                return ResourceManager.GetString("OpenAsType", resourceCulture);
            }
        }
        public static string OpenCurlyBraces {
            get {
                return ResourceManager.GetString("OpenCurlyBraces", resourceCulture);
            }
        }
        public static string OpenDialogTitle {
            get {
                return ResourceManager.GetString("OpenDialogTitle", resourceCulture);
            }
        }
        public static string OpeningBracket {
            get {
                return ResourceManager.GetString("OpeningBracket", resourceCulture);
            }
        }
        public static string PasteDocument {
            get {
                return ResourceManager.GetString("PasteDocument", resourceCulture);
            }
        }
        public static string PastePath {
            get {
                return ResourceManager.GetString("PastePath", resourceCulture);
            }
        }
        public static string PathDeactivated {
            get {
                return ResourceManager.GetString("PathDeactivated", resourceCulture);
            }
        }
        public static string PathDeleted {
            get {
                return ResourceManager.GetString("PathDeleted", resourceCulture);
            }
        }
        public static string PathNameExistsAlready {
            get {
                return ResourceManager.GetString("PathNameExistsAlready", resourceCulture);
            }
        }
        public static string Point {
            get {
                return ResourceManager.GetString("Point", resourceCulture);
            }
        }
        public static string PrefixApi {
            get {
                return ResourceManager.GetString("PrefixApi", resourceCulture);
            }
        }
        public static string PrefixDataService {
            get {
                return ResourceManager.GetString("PrefixDataService", resourceCulture);
            }
        }
        public static string PrefixHttp {
            get {
                return ResourceManager.GetString("PrefixHttp", resourceCulture);
            }
        }
        public static string PrefixTicket {
            get {
                return ResourceManager.GetString("PrefixTicket", resourceCulture);
            }
        }
        public static string ProjectNodeToolTip {
            get {
                return ResourceManager.GetString("ProjectNodeToolTip", resourceCulture);
            }
        }
        public static string ProjectRootName {
            get {
                return ResourceManager.GetString("ProjectRootName", resourceCulture);
            }
        }
        public static string Property_Data {
            get {
                return ResourceManager.GetString("Property_Data", resourceCulture);
            }
        }
        public static string Property_Deleted {
            get {
                return ResourceManager.GetString("Property_Deleted", resourceCulture);
            }
        }
        public static string Property_Description {
            get {
                return ResourceManager.GetString("Property_Description", resourceCulture);
            }
        }
        public static string Property_Guid {
            get {
                return ResourceManager.GetString("Property_Guid", resourceCulture);
            }
        }
        public static string Property_Inactive {
            get {
                return ResourceManager.GetString("Property_Inactive", resourceCulture);
            }
        }
        public static string Property_ItemObject {
            get {
                return ResourceManager.GetString("Property_ItemObject", resourceCulture);
            }
        }
        public static string Property_Name {
            get {
                return ResourceManager.GetString("Property_Name", resourceCulture);
            }
        }
        public static string Property_ParentGuid {
            get {
                return ResourceManager.GetString("Property_ParentGuid", resourceCulture);
            }
        }
        public static string Property_ProjectGuid {
            get {
                return ResourceManager.GetString("Property_ProjectGuid", resourceCulture);
            }
        }
        public static string Property_System {
            get {
                return ResourceManager.GetString("Property_System", resourceCulture);
            }
        }
        public static string Property_Tags {
            get {
                return ResourceManager.GetString("Property_Tags", resourceCulture);
            }
        }
        public static string ProtocolName {
            get {
                return ResourceManager.GetString("ProtocolName", resourceCulture);
            }
        }
        public static string RecoveryFolderDescription {
            get {
                return ResourceManager.GetString("RecoveryFolderDescription", resourceCulture);
            }
        }
        public static string RecoveryFolderName {
            get {
                return ResourceManager.GetString("RecoveryFolderName", resourceCulture);
            }
        }
        public static string RenameDialogTitle {
            get {
                return ResourceManager.GetString("RenameDialogTitle", resourceCulture);
            }
        }
        public static string RenameDocument {
            get {
                return ResourceManager.GetString("RenameDocument", resourceCulture);
            }
        }
        public static string RenameDocumentError {
            get {
                return ResourceManager.GetString("RenameDocumentError", resourceCulture);
            }
        }
        public static string RenameDocumentPrompt {
            get {
                return ResourceManager.GetString("RenameDocumentPrompt", resourceCulture);
            }
        }
        public static string RenameDocumentTitle {
            get {
                return ResourceManager.GetString("RenameDocumentTitle", resourceCulture);
            }
        }
        public static string RenamePath {
            get {
                return ResourceManager.GetString("RenamePath", resourceCulture);
            }
        }
        public static string RenamePathContent {
            get {
                return ResourceManager.GetString("RenamePathContent", resourceCulture);
            }
        }
        public static string SaveAsType {
            get {
                return ResourceManager.GetString("SaveAsType", resourceCulture);
            }
        }
        public static string SaveDialogTitle {
            get {
                return ResourceManager.GetString("SaveDialogTitle", resourceCulture);
            }
        }
        public static string SelectedPath {
            get {
                return ResourceManager.GetString("SelectedPath", resourceCulture);
            }
        }
        public static string SelectItem {
            get {
                return ResourceManager.GetString("SelectItem", resourceCulture);
            }
        }
        public static string SelectPath {
            get {
                return ResourceManager.GetString("SelectPath", resourceCulture);
            }
        }
        public static string SelectProtocolOrDataFile {
            get {
                return ResourceManager.GetString("SelectProtocolOrDataFile", resourceCulture);
            }
        }
        public static string SetActivatePath {
            get {
                return ResourceManager.GetString("SetActivatePath", resourceCulture);
            }
        }
        public static string SetInactivePath {
            get {
                return ResourceManager.GetString("SetInactivePath", resourceCulture);
            }
        }
        public static string SignMinus {
            get {
                return ResourceManager.GetString("SignMinus", resourceCulture);
            }
        }
        public static string Slash {
            get {
                return ResourceManager.GetString("Slash", resourceCulture);
            }
        }
        public static string StatementSignSeperator {
            get {
                return ResourceManager.GetString("StatementSignSeperator", resourceCulture);
            }
        }
        public static string StatementsSign {
            get {
                return ResourceManager.GetString("StatementsSign", resourceCulture);
            }
        }
        public static string StatementsSignProtocol {
            get {
                return ResourceManager.GetString("StatementsSignProtocol", resourceCulture);
            }
        }
        public static string Title_OpenDocument {
            get {
                return ResourceManager.GetString("Title_OpenDocument", resourceCulture);
            }
        }
        public static string TooltipContent_ActivateFolder {
            get {
                return ResourceManager.GetString("TooltipContent_ActivateFolder", resourceCulture);
            }
        }
        public static string TooltipContent_AddFolder {
            get {
                return ResourceManager.GetString("TooltipContent_AddFolder", resourceCulture);
            }
        }
        public static string TooltipContent_CutDocument {
            get {
                return ResourceManager.GetString("TooltipContent_CutDocument", resourceCulture);
            }
        }
        public static string TooltipContent_CutFolder {
            get {
                return ResourceManager.GetString("TooltipContent_CutFolder", resourceCulture);
            }
        }
        public static string TooltipContent_DeleteDocument {
            get {
                return ResourceManager.GetString("TooltipContent_DeleteDocument", resourceCulture);
            }
        }
        public static string TooltipContent_DeleteFolder {
            get {
                return ResourceManager.GetString("TooltipContent_DeleteFolder", resourceCulture);
            }
        }
        public static string TooltipContent_InactivateFolder {
            get {
                return ResourceManager.GetString("TooltipContent_InactivateFolder", resourceCulture);
            }
        }
        public static string TooltipContent_PasteDocument {
            get {
                return ResourceManager.GetString("TooltipContent_PasteDocument", resourceCulture);
            }
        }
        public static string TooltipContent_PasteFolder {
            get {
                return ResourceManager.GetString("TooltipContent_PasteFolder", resourceCulture);
            }
        }
        public static string TooltipContent_RenameDocument {
            get {
                return ResourceManager.GetString("TooltipContent_RenameDocument", resourceCulture);
            }
        }
        public static string TooltipContent_RenameFolder {
            get {
                return ResourceManager.GetString("TooltipContent_RenameFolder", resourceCulture);
            }
        }
        public static string TooltipContent_UnlockDocument {
            get {
                return ResourceManager.GetString("TooltipContent_UnlockDocument", resourceCulture);
            }
        }
        public static string TooltipTitle_ActivateFolder {
            get {
                return ResourceManager.GetString("TooltipTitle_ActivateFolder", resourceCulture);
            }
        }
        public static string TooltipTitle_AddFolder {
            get {
                return ResourceManager.GetString("TooltipTitle_AddFolder", resourceCulture);
            }
        }
        public static string TooltipTitle_CutDocument {
            get {
                return ResourceManager.GetString("TooltipTitle_CutDocument", resourceCulture);
            }
        }
        public static string TooltipTitle_CutFolder {
            get {
                return ResourceManager.GetString("TooltipTitle_CutFolder", resourceCulture);
            }
        }
        public static string TooltipTitle_DeleteDocument {
            get {
                return ResourceManager.GetString("TooltipTitle_DeleteDocument", resourceCulture);
            }
        }
        public static string TooltipTitle_DeleteFolder {
            get {
                return ResourceManager.GetString("TooltipTitle_DeleteFolder", resourceCulture);
            }
        }
        public static string TooltipTitle_InactivateFolder {
            get {
                return ResourceManager.GetString("TooltipTitle_InactivateFolder", resourceCulture);
            }
        }
        public static string TooltipTitle_PasteDocument {
            get {
                return ResourceManager.GetString("TooltipTitle_PasteDocument", resourceCulture);
            }
        }
        public static string TooltipTitle_PasteFolder {
            get {
                return ResourceManager.GetString("TooltipTitle_PasteFolder", resourceCulture);
            }
        }
        public static string TooltipTitle_RenameDocument {
            get {
                return ResourceManager.GetString("TooltipTitle_RenameDocument", resourceCulture);
            }
        }
        public static string TooltipTitle_RenameFolder {
            get {
                return ResourceManager.GetString("TooltipTitle_RenameFolder", resourceCulture);
            }
        }
        public static string TooltipTitle_UnlockDocument {
            get {
                return ResourceManager.GetString("TooltipTitle_UnlockDocument", resourceCulture);
            }
        }
        public static string TopicIdOpenAssignedFolderDialog {
            get {
                return ResourceManager.GetString("TopicIdOpenAssignedFolderDialog", resourceCulture);
            }
        }
        public static string TopicIdOpenDialog {
            get {
                return ResourceManager.GetString("TopicIdOpenDialog", resourceCulture);
            }
        }
        public static string TopicIdOpenFolderDialog {
            get {
                return ResourceManager.GetString("TopicIdOpenFolderDialog", resourceCulture);
            }
        }
        public static string TopicIdSaveDialog {
            get {
                return ResourceManager.GetString("TopicIdSaveDialog", resourceCulture);
            }
        }
        public static string UnlockDocument {
            get {
                return ResourceManager.GetString("UnlockDocument", resourceCulture);
            }
        }
        public static string WebServiceNotRunning {
            get {
                return ResourceManager.GetString("WebServiceNotRunning", resourceCulture);
            }
        }
        public static string WebServiceOffline {
            get {
                return ResourceManager.GetString("WebServiceOffline", resourceCulture);
            }
        }
    }
}
