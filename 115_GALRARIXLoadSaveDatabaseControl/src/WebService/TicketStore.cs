/*
 * Gets bearer tickets from the ticket service by presenting the user's token, and returns the
 * response body as the ticket, or null when the call fails or throws.
 */
using System;
using System.Diagnostics;
using System.Windows;
using GALRARIX.LoadSaveDatabaseControl.Properties;
using GALRARIX.LoadSaveDatabaseControl.WebServices;
using RestSharp;
using SoftMaxPro;

namespace GALRARIX.LoadSaveDatabaseControl.WebService
{
    internal class TicketStore : StoreBase, Interfaces.ITicketStore
    {
        public TicketStore()
        {
            mPrefix = Resources.PrefixTicket;
        }

        public string GetTicket(IOpenSaveUser user, bool local)
        {
            // user is dereferenced here, before the try, so a null user throws to the caller
            // instead of giving null.
            return GetTicket(user.Token, local);
        }

        private string GetTicket(string token, bool local)
        {
            try
            {
                mStart = DateTime.Now;
                // Local tickets come from BaseUri plus "/local". This makes one attempt with no
                // AddTicket step, unlike StoreBase.GetResponse.
                var request = new RestRequest(BaseUri + (local ? "/local" : ""), Method.GET);
                request.Timeout = ServicesImpl.GeneralTime;
                request.AddHeader(Resources.Authorization, Resources.Bearer + token);
                return GetStringResponse(request, "GetTicket");
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error getting Ticket: " + e.Message);
                return null;
            }
        }
    }
}
