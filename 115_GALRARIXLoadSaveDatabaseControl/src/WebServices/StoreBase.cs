/*
 * Shared REST plumbing for the service stores. It builds addresses from a base URI and a per-store
 * prefix, runs requests with retries, maps HTTP outcomes to a FileOperationResult in ErrorCode and
 * tracks online state. It can also append one tab-separated line per response to a log file.
 * Subclasses set mPrefix and may override AddTicket, which GetResponse calls before every attempt
 * to attach authorization. GetResponse and GetResponse<T> are the paths data calls take.
 * GetStringResponse is a single call without retries whose body is kept out of the log.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Diagnostics;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using RestSharp;
using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl.WebServices
{
    internal class StoreBase
    {
        /// <summary>
        /// Appended to BaseUri, and also the text that IsAlive and IsOnline swap for a status
        /// resource name. With the default empty string, string.Replace throws, so each subclass
        /// sets it.
        /// </summary>
        protected string mPrefix = "";
        private string mBaseUri;
        private bool mIsInCommunication;
        private static RestClient mClient;
        protected DateTime mStart;
        /// <summary>
        /// Cleared when a request answers 410 Gone or 500, or when the online probe fails; set back
        /// to true at the start of each IsOnline probe.
        /// </summary>
        public bool mIsOnline = true;
        /// <summary>
        /// Plain concatenation, so the LogFilePath resource carries its own leading separator.
        /// </summary>
        private string logfilename = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
            + Resources.LogFilePath;

        protected bool IsInCommunication
        {
            get => mIsInCommunication;
            set => mIsInCommunication = value;
        }

        /// <summary>
        /// Probes the status resource with a fixed 5000 ms timeout; any exception, such as an unset
        /// base URI, reports false.
        /// </summary>
        public virtual bool IsAlive
        {
            get
            {
                try
                {
                    mStart = DateTime.Now;
                    var resource = Resources.IsServiceRunning;
                    var request = new RestRequest(BaseUri.Replace(mPrefix, resource), Method.GET) {Timeout = 5000};
                    return GetResponse(request);
                }
                catch (Exception )
                {
                }

                return false;
            }
        }


        public virtual bool IsOnline
        {
            get
            {
                try
                {
                    var resource = Resources.IsServiceOnline;
                    var request = new RestRequest(BaseUri.Replace(mPrefix, resource), Method.GET)
                    { Timeout = ServicesImpl.ConnectionStateTime };
                    mIsOnline = true;
                    var resp = GetResponse<int>(request, "IsOnline");
                    // Only reply values 1 and 7 count as online. A null response, from a failure
                    // or a caught exception, also counts as offline.
                    if (resp?.Data != 1 && resp?.Data != 7)
                        mIsOnline = false;
                    return mIsOnline;
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error IsOnline: " + e.Message);
                    mIsOnline = false;
                }
                return mIsOnline;
            }
        }

        /// <summary>
        /// Success is IsSuccessful or a 200 status. Otherwise the numeric status becomes ErrorCode
        /// when FileOperationResult defines that value, and OfflineError when it does not.
        /// </summary>
        protected bool SetErrorCode(IRestResponse response)
        {
            ErrorCode = FileOperationResult.Failed;
            if (response.IsSuccessful || response.StatusCode == HttpStatusCode.OK)
            {
                IsInCommunication = false;
                return true;
            }

            if (Enum.IsDefined(typeof(FileOperationResult), (int)response.StatusCode))
                ErrorCode = (FileOperationResult)response.StatusCode;
            else ErrorCode = FileOperationResult.OfflineError;
            IsInCommunication = false;
            return false;
        }

        public FileOperationResult ErrorCode { get; set; }

        public void SetUser(IOpenSaveUser user)
        {
            User = user;
        }

        public IOpenSaveUser User { get; private set; }

        protected RestClient Client => mClient ?? new RestClient(mBaseUri);

        protected string GetStringResponse(IRestRequest request, string traceName)
        {
            lock (Client)
                {
                    var response = Client.Execute(request);
                    // Logged without content, so the returned ticket text is not written to the
                    // log.
                    CreateLogEntry(response, false);
                    if (string.IsNullOrEmpty(traceName))
                        TraceTime(traceName);
                    // A failed call gives null, not the error body.
                    return response.IsSuccessful ? response.Content : null;
                }
        }

        protected bool GetResponse(IRestRequest request, string traceName = "")
        {
                lock (Client)
                {
                    IRestResponse response = null;
                    // The loop runs once, then retries while the counter is still positive: the
                    // checks at 3, 2 and 1 allow retries and 0 stops, so there are up to four
                    // executions. Every status other than 200 is retried, not only errors.
                    var tryCount = 3;
                    do
                    {
                        // Applied on every attempt, so each retry gets the subclass's
                        // authorization again.
                        request = AddTicket(request);
                        response = Client.Execute(request);
                        CreateLogEntry(response);
                        if (response.StatusCode == HttpStatusCode.Gone || response.StatusCode == HttpStatusCode.InternalServerError)
                            mIsOnline = false;
                    }
                    while (tryCount-- > 0 && response.StatusCode != HttpStatusCode.OK);

                    TraceTime(string.IsNullOrEmpty(traceName) ? "Datastore " + request.Resource + ": "
                        : traceName);
                    return SetErrorCode(response);
                }
        }

        /// <summary>
        /// Returns the response only when SetErrorCode accepts it; otherwise, or on any exception,
        /// it returns null. ErrorCode reflects the last status only if SetErrorCode ran.
        /// </summary>
        protected IRestResponse<T> GetResponse<T>(IRestRequest request, string traceName) where T : new()
        {
                lock (Client)
                {
                    IRestResponse<T> response = null;
                    try
                    {
                        var tryCount = 3;
                        do
                        {
                            request = AddTicket(request);
                            response = Client.Execute<T>(request);
                            CreateLogEntry(response);
                            if (response.StatusCode == HttpStatusCode.Gone
                                    || response.StatusCode == HttpStatusCode.InternalServerError)
                            {
                                mIsOnline = false;
                                // A 410 or 500 from the online probe itself stops the retries. The
                                // exception is caught below, so IsOnline gets null and reports
                                // offline.
                                if(request.Resource.Contains(Resources.IsServiceOnline))
                                    throw new Exception("IsOffline");
                            }
                        }
                        while (tryCount-- > 0 && response.StatusCode != HttpStatusCode.OK);

                        if (SetErrorCode(response))
                        {
                            if (string.IsNullOrEmpty(traceName))
                                TraceTime(traceName);
                            return response;
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                    }

                    return null;
                }
        }

        /// <summary>
        /// Does nothing unless database logging is on. Failed writes are swallowed, so logging
        /// never breaks a request.
        /// </summary>
        private void CreateLogEntry(IRestResponse response, bool withContent = true)
        {
            if (!ServicesImpl.ActivateDatabaseLogging)
                return;
            // Authorization parameters are left out so bearer tokens do not reach the log.
            var parameters = response.Request.Parameters.Count > 0 ?
                string.Join(", ", response.Request.Parameters
                    .Where(parameter => !Resources.Authorization.Equals(parameter.Name))) : "";
            if (response.Request.Resource.Contains("setItem"))
                parameters += " ";
            var rootElement = response.Request.RootElement != null ?
                response.Request.RootElement : "";
            var docprops = "";
            var stream = new MemoryStream();
            // The metadata part is read back by running its writer into a memory stream and
            // decoding the bytes as UTF-8.
            foreach (FileParameter par in response.Request.Files)
            {
                if ("documentProperties".Equals(par.FileName))
                {
                    par.Writer(stream);
                    var bytes = stream.ToArray();
                    docprops = new UTF8Encoding().GetString(bytes);
                }
            }

            // Log lines are tab-separated: timestamp, method, resource, parameters, root element,
            // document properties and status. The body is left out for getItem responses, which
            // carry the document data, and for string responses such as tickets.
            var line = DateTime.Now.ToString("O") + "\t" + response.Request.Method + "\t" +
                    response.Request.Resource + "\tParams: \t" + parameters + "\t" + rootElement + "\t"
                    + docprops + "\t";
            line += "R: " + response.StatusCode;
            if (withContent && !response.Request.Resource.Contains("getItem"))
                line += "\t" + response.Content;
            line += "\n";
            try
            {
                File.AppendAllText(logfilename, line);
            }
            catch (Exception )
            {
            }
        }

        public string BaseUri
        {
            get
            {
                if (!mBaseUri.EndsWith("/"))
                    mBaseUri += "/";
                return mBaseUri + mPrefix;
            }
            set => mBaseUri = value;
        }
        protected void TraceTime(string description)
        {
        }

        /// <summary>
        /// The default adds nothing; DataStore overrides it to attach a bearer ticket.
        /// </summary>
        public virtual IRestRequest AddTicket(IRestRequest request)
        {
            return request;
        }
    }
}
