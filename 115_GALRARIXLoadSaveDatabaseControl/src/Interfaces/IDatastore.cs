/*
 * Contract for a document store: read, save, lock, delete and set the status of item documents by
 * Guid, list and save virtual path entries, and report liveness, online state and status changes.
 */
using GALRARIX.LoadSaveDatabaseControl.Definitions;
using SoftMaxPro;
using SoftMaxPro.DynamicHelp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GALRARIX.LoadSaveDatabaseControl.Interfaces
{
    internal interface IDatastore
    {
        bool IsAlive { get; }

        bool IsOnline { get; }

        List<item> GetDocuments(item filteritem = null, bool local = false);
        item GetDocument(Guid guid, bool local = false);
        bool SetDocument(item document, bool local = false);
        bool SetDocumentStatus(Guid guid, DocumentStatus status);
        bool LockDocument(Guid guid, bool value);
        bool DeleteDocument(Guid guid, bool local = false);
        List<VirtualPathItem> GetPathlist(VirtualPathItem filteritem = null);
        bool SetPath(VirtualPathItem pathItem);

        FileOperationResult ErrorCode { get; }

        /// <summary>
        /// The user can only be set through SetUser, because the User property is read-only.
        /// </summary>
        void SetUser(IOpenSaveUser user);

        IOpenSaveUser User { get; }

        event EventHandler<PropertyChangedEventArgs> DatabaseServiceStatusChanged;
    }
}
