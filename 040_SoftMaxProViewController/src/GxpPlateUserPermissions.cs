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
            // Every member calls into the GxP interface, so a null one is rejected here rather
            // than on first property read.
            if (gxp == null) throw new ArgumentNullException(nameof(gxp));

            _gxp = gxp;
        }

        /// <summary>
        /// Each permission is queried on every read and is never cached, so changes to the
        /// logged-in user apply at once.
        /// </summary>
        public bool CanModifyGroupLayout => _gxp.HasUserPermission(SMPAdminPermissions.MODIFY_GROUP_LAYOUT);
        public bool CanChangeGroupTableAndTemplate => _gxp.HasUserPermission(SMPAdminPermissions.CHANGE_PLATE_TABLE_OR_TEMPLATE);
        public bool CanModifyGroupProperties => _gxp.HasUserPermission(SMPAdminPermissions.MODIFY_GROUP_WELL_CALCULATIONS);
        public bool HasGxPMenu => _gxp.HasGxPMenu;
        public string CurrentUser
        {
            get
            {
                var user = _gxp.GetLoggedInUser(_gxp.GetSessionId());
                // The casts force a reference comparison, so only the NOT_LOGGED_IN instance
                // itself maps to an empty name; any overloaded equality on User is bypassed.
                return (object)user == (object)User.NOT_LOGGED_IN ? string.Empty : user.GetUserName();
            }
        }
    }
}
