/*
 * Client for the document data service. Over REST it lists, reads, writes, locks and deletes
 * documents and manages virtual-path entries, and most document calls can target a local endpoint
 * by appending the ApiLocal suffix to the resource. Each public operation builds a RestRequest
 * through GetRequest and passes it to StoreBase.GetResponse. GetResponse retries and calls the
 * AddTicket override here before each attempt. That override asks the owned TicketStore for a
 * bearer ticket, choosing the local ticket when the resource carries the local suffix. Document
 * metadata travels as a serialized "documentProperties" file part, and content as a separate file
 * part.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using GALRARIX.LoadSaveDatabaseControl.Definitions;
using GALRARIX.LoadSaveDatabaseControl.EnCoding;
using GALRARIX.LoadSaveDatabaseControl.Interfaces;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using GALRARIX.LoadSaveDatabaseControl.WebServices;
using RestSharp;
using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl.WebService
{
    internal class DataStore : StoreBase, IDatastore
    {
        private const string TempFileLocation = @"Northwind Labs\TempFolder\";
        private const string TempFileName = "documentProperties.json";
        /// <summary>
        /// Last online state reported by IsOnline. It starts as true, so the first offline reading
        /// raises DatabaseServiceStatusChanged.
        /// </summary>
        private bool mIsOnline = true;

        /// <summary>
        /// ticketUri is the ticket service address only; this store's own BaseUri must be set
        /// before any request is built, because GetRequest reads it.
        /// </summary>
        public DataStore(string ticketUri)
        {
            mPrefix = Resources.PrefixDataService;
            TicketStore = new TicketStore { BaseUri = ticketUri };
        }

        /// <summary>
        /// Liveness is taken from the ticket service rather than probed on this store's address.
        /// </summary>
        public override bool IsAlive => TicketStore.IsAlive;
        public event EventHandler<PropertyChangedEventArgs> DatabaseServiceStatusChanged;

        public override bool IsOnline
        {
            // The event fires only when the ticket store's reading differs from the previous one,
            // and only as a side effect of reading this property.
            get
            {
                var storeOnline = TicketStore.IsOnline;
                var changed = !mIsOnline.Equals(storeOnline);
                mIsOnline = storeOnline;
                if (changed)
                    DatabaseServiceStatusChanged?.Invoke(this, new PropertyChangedEventArgs("IsOnline"));
                return mIsOnline;
            }
        }

        private ITicketStore TicketStore { get; set; }

        /// <summary>
        /// Without a filter the request is scoped to the current user's project (see
        /// GetRequestWithFilter). A failed request gives an empty list, never null.
        /// </summary>
        public List<item> GetDocuments(item filteritem = null, bool local = false)
        {
            var localExtension = local ? Resources.ApiLocal : "";
            var request = GetRequestWithFilter(Resources.ApiGetItemsMetaData + localExtension, filteritem);
            request.Timeout = ServicesImpl.DataTime;
            return GetResponse<List<item>>(request, "Datastore GetDocuments: ")?.Data ?? new List<item>();
        }

        /// <summary>
        /// Works in two steps: first metadata through GetDocuments filtered on the guid, then the
        /// raw content from ApiGetItem. It returns an empty item when no metadata matches but null
        /// when the content request fails, so callers meet two different failure shapes.
        /// </summary>
        public item GetDocument(Guid guid, bool local = false)
        {
            var items = GetDocuments(new item { guid = guid }, local);
            if (items.Count < 1)
                return new item();
            var doc = items[0];
            // A tag list with exactly one entry is replaced by an empty list; longer lists are
            // kept as returned.
            if (doc.tags.Count == 1)
                doc.tags = new List<tagItem>();
            var localExtension = local ? Resources.ApiLocal : "";
            var request = GetGetRequest(Resources.ApiGetItem + localExtension, guid);
            request.Timeout = ServicesImpl.DataTime;
            var resp = GetResponse<item>(request, "Datastore GetItem: ");
            if (resp == null)
                return null;
            // Content bytes are wrapped in a MemoryStream, the form SetDocument needs before it
            // will upload them again.
            if (resp.RawBytes != null)
                doc.data = new MemoryStream(resp.RawBytes);
            // Opening an editable document from the remote store also locks it, unless it is
            // already locked or is a protocol. The lock result is not checked, and a local open
            // never locks.
            if (!local && doc.status.IsEditable())
            {
                if (doc.locked != true && !doc.IsProtocol())
                    LockDocument(doc.guid, true);
            }
            TraceTime("Datastore GetItem: ");
            return doc;
        }

        /// <summary>
        /// Content goes out as its own multipart file part named after the document. Data is then
        /// set to "x" before the metadata is serialized, so the bytes are not embedded in
        /// documentProperties. The caller's item is changed: data no longer holds the stream, and a
        /// local save also clears locked.
        /// </summary>
        public bool SetDocument(item item, bool local = false)
        {
            var localExtension = local ? Resources.ApiLocal : "";
            var request = GetPutRequest(Resources.ApiSetItem + localExtension, Guid.Empty, local);
            request.Timeout = ServicesImpl.DataTime;
            if (item.data != null && item.data is MemoryStream)
            {
                request.AddFile(Resources.Property_Data,
                    (item.data as MemoryStream).ToArray(), item.name);
                item.data = "x";
                request.AlwaysMultipartFormData = true;
            }
            if (local)
                item.locked = false;
            AddFile(request, item, true);
            return GetResponse(request);
        }

        public bool SetDocumentStatus(Guid guid, DocumentStatus status)
        {
            return SaveDocumentAndStatus(new SetStatusClass { Guid = guid, Status = status },
                Resources.ApiSetItemSstatus);
        }

        /// <summary>
        /// Sends only guid and locked, serialized in lock form, always to the remote endpoint. Any
        /// exception, including one from getting the ticket, is traced and gives false.
        /// </summary>
        public bool LockDocument(Guid guid, bool value)
        {
            try
            {
                var request = GetPutRequest(Resources.ApiSetItem, Guid.Empty, false);
                AddFile(request, new item { guid = guid, locked = value }, true, true);
                return GetResponse(request);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error LockDocument: " + e.Message);
            }

            return false;
        }

        public bool DeleteDocument(Guid guid, bool local = false)
        {
            var localExtension = local ? Resources.ApiLocal : "";
            var request = GetRequest(Resources.ApiDeleteItem + localExtension,
                Method.DELETE, guid, local);
            return GetResponse(request);
        }

        /// <summary>
        /// Asks only for entries that are not deleted. Unlike GetDocuments, a failed request
        /// returns null rather than an empty list.
        /// </summary>
        public List<VirtualPathItem> GetPathlist(VirtualPathItem filteritem = null)
        {
            mStart = DateTime.Now;
            var request = GetRequestWithFilter(Resources.ApiGetVPath, filteritem);
            request.AddParameter("deleted", false, ParameterType.QueryString);
            request.Timeout = ServicesImpl.GeneralTime;
            var resp = GetResponse<List<VirtualPathItem>>(request, "Datastore GetPathItems: ");
            return resp?.Data;
        }

        public bool SetPath(VirtualPathItem item)
        {
            var request = GetPutRequest(Resources.ApiSetVPath, Guid.Empty, false);
            AddSingleParameter(request, item);
            return GetResponse(request, "SetPath");
        }

        private bool SaveDocumentAndStatus(SetStatusClass setStatus, string uriExtension)
        {
            var request = GetPutRequest(uriExtension, Guid.Empty, false);
            request.Timeout = ServicesImpl.DataTime;
            request.AddJsonBody(setStatus);
            return GetResponse(request, "SaveDocumentAndStatus");
        }

        private bool GetResponseUsingTicket(Guid guid, string uriExtension)
        {
            return GetResponse(GetGetRequest(uriExtension, guid));
        }

        /// <summary>
        /// A filter object replaces the project scope: when one is given, no ProjectGuid parameter
        /// is added. With no filter and no user the request has no scope.
        /// </summary>
        private IRestRequest GetRequestWithFilter(string uriExtension, object filteritem)
        {
            var request = GetGetRequest(uriExtension, Guid.Empty);

            if (filteritem != null)
            {
                AddItemParameter(request, filteritem);
            }
            else if (User != null)
            {
                if (User?.ProjectGuid != Guid.Empty)
                    request.AddParameter(Resources.Property_ProjectGuid, User.ProjectGuid.ToString(), ParameterType.QueryString);
            }

            // Makes the response deserialize as JSON whatever content type the server declares.
            request.OnBeforeDeserialization = resp => { resp.ContentType = Resources.ContenTypeJson; };
            return request;
        }

        private IRestRequest GetPutRequest(string uriExtension, Guid guid, bool local)
        {
            return GetRequest(uriExtension, Method.PUT, guid, local);
        }

        private IRestRequest GetGetRequest(string uriExtension, Guid guid)
        {
            return GetRequest(uriExtension, Method.GET, guid, false);
        }

        /// <summary>
        /// Every request starts with the general timeout, and data transfers raise it to DataTime
        /// afterwards. Guid.Empty means no guid query parameter is added.
        /// </summary>
        private IRestRequest GetRequest(string uriExtension, Method method, Guid guid, bool local)
        {
            mStart = DateTime.Now;
            var request = new RestRequest(BaseUri + uriExtension, method);
            request.Timeout = ServicesImpl.GeneralTime;
            if (guid != Guid.Empty)
                request.AddParameter(Resources.Property_Guid, guid, ParameterType.QueryString);
            return request;
        }

        public override IRestRequest AddTicket(IRestRequest request)
        {
            // Decides on a local ticket by checking whether the resource path contains the local
            // suffix.
            var local = request.Resource.Contains(Resources.ApiLocal);
            return AddTicket(request, local);
        }

        private IRestRequest AddTicket(IRestRequest request, bool local)
        {
            // GET requests go out without a ticket. A null or empty ticket also leaves the request
            // without authorization instead of failing.
            if (request.Method != Method.GET)
            {
                var ticket = TicketStore.GetTicket(User, local);
                if (!string.IsNullOrEmpty(ticket))
                {
                    // StoreBase.GetResponse calls AddTicket again on every retry, so any earlier
                    // Authorization header is removed first and exactly one stays.
                    request.Parameters.RemoveAll(parameter => Resources.Authorization.Equals(parameter.Name));
                    request.AddHeader(Resources.Authorization, Resources.Bearer + ticket);
                }
            }

            return request;
        }

        private void AddParameter(IRestRequest request, Guid guid, string name)
        {
            if (guid != Guid.Empty)
                request.AddParameter(name, guid);
        }

        private void AddParameter(IRestRequest request, string text, string name)
        {
            if (!string.IsNullOrEmpty(text))
                request.AddParameter(name, text);
        }

        private void AddParameter(IRestRequest request, DocumentStatus? status, string name)
        {
            if (status != null)
                request.AddParameter(name, status);
        }

        private void AddParameter(IRestRequest request, bool? status, string name)
        {
            if (status != null)
                request.AddParameter(name, status);
        }

        private void AddParameter(IRestRequest request, long sizeData, string name)
        {
            if (sizeData != 0)
                request.AddParameter(name, sizeData);
        }

        private void AddParameter(IRestRequest request, DateTime date, string name)
        {
            var newDateTime = date.ToLocalTime();
            var default1 = new DateTime();
            if (newDateTime != default1.ToLocalTime())
                request.AddParameter(name, date);
        }

        private static byte[] StringToByteArray(string str)
        {
            byte[] bytes = new UTF8Encoding().GetBytes(str);
            return bytes;
        }

        /// <summary>
        /// Part name and file name are both "documentProperties"; StoreBase.CreateLogEntry finds
        /// the metadata for its log line by that file name.
        /// </summary>
        private void AddFile(IRestRequest request, item item,
                    bool asFile, bool forLock = false)
        {
            var value = SerializeViewItem.Serialize(item, forLock);
            request.AddFile("documentProperties",
                StringToByteArray(value), "documentProperties");
        }

        private void AddItemParameter(IRestRequest request, object item)
        {
            // The filter is sent as one serialized value rather than as separate query fields.
            request.AddParameter(Resources.Property_ItemObject,
                SerializeViewItem.Serialize(item));
        }

        /// <summary>
        /// Path fields go as individual parameters, and booleans as the resource JSON literals
        /// rather than as .NET bool text.
        /// </summary>
        private void AddSingleParameter(IRestRequest request, VirtualPathItem item)
        {
            request.AddParameter(Resources.Property_ProjectGuid, item.projectGuid);
            request.AddParameter(Resources.Property_ParentGuid, item.parentGuid);
            request.AddParameter(Resources.Property_Name, item.name);
            request.AddParameter(Resources.Property_Guid, item.guid);
            request.AddParameter(Resources.Property_Deleted,
                item.deleted ? Resources.Bool_JsonTrue : Resources.Bool_JsonFalse);
            request.AddParameter(Resources.Property_Description, item.description);
            request.AddParameter(Resources.Property_Inactive,
                item.inactive ? Resources.Bool_JsonTrue : Resources.Bool_JsonFalse);
        }
    }
}
