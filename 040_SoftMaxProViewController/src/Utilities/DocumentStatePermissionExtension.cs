/*
 * Answers whether a document in the given status has at least one next status the given
 * permissions allow. It builds the rules with a new reader on every call.
 */
using System.Linq;
using GALRARIX.SoftMaxProGxPInterface;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController.Utilities
{
    public static class DocumentStatePermissionExtension
    {
        public static bool UserCanChangedStatus(this DocumentStatus status, SMPAdminPermissions allowedPermissions)
        {
            var statusRules = new DocumentStatusReader().GetStatusRules(allowedPermissions);
            return statusRules.Flows.Any(flow => flow.ActualStatus == status && flow.NextStati.Count > 0);
        }
    }
}
