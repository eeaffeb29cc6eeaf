/*
 * Exposes plate permission checks and the current user name by asking the wrapped GxP object on
 * every property read, with nothing cached, so answers follow the session as it changes.
 */
using System;
using GALRARIX.PlateMap.ViewModel;
using GALRARIX.SoftMaxProGxPInterface;

namespace SoftMaxPro.ViewController
{
    public class GxpPlateUserPermissions : IPlateUserPermissions
    {
        private readonly ISoftMaxProGxP _gxp;

        public GxpPlateUserPermissions(ISoftMaxProGxP gxp)
        {
            // Rejecting null here lets every property below use the field without further checks.
            if (gxp == null) throw new ArgumentNullException(nameof(gxp));

            _gxp = gxp;
        }

        public bool CanModifyGroupLayout => _gxp.HasUserPermission(SMPAdminPermissions.ModifyGroupLayoutPermission);
        public bool CanChangeGroupTableAndTemplate => _gxp.HasUserPermission(SMPAdminPermissions.ChangeGroupTableANdTmplatePermission);
        public bool CanModifyGroupProperties => _gxp.HasUserPermission(SMPAdminPermissions.ModifyGroupPropertiesPermission);
        public bool HasGxPMenu => _gxp.HasGxPMenu;
        public string CurrentUser
        {
            get
            {
                var user = _gxp.GetLoggedInUser(_gxp.GetSessionId());
                // Casting both sides to object forces a reference comparison with the
                // not-logged-in marker, so when no one is logged in the result is an empty string
                // rather than a name.
                return (object)user == (object)User.NOT_LOGGED_IN ? string.Empty : user.GetUserName();
            }
        }
    }
}
