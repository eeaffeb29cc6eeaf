/*
 * View model for the user account dialog. On construction it reads the current session's summary
 * and stores the user name, log-on time, administrator contact and permission list in properties
 * with private setters. When no summary exists, the name falls back to an unknown-user text and
 * the log-on time and permissions are empty. The OK command closes the dialog through the dialog
 * manager.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxP.Properties;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class UserAccountInfoViewModel : ViewModelBase
    {
        private RelayCommand mOnOkCommand;
        public bool IsAccountInfoDialogClose { get; private set; }
        public string UserName { get; private set; }
        public string LogOnTime { get; private set; }
        public string PrimaryAdmin { get; private set; }
        public IList<string> Permissions { get; private set; }

        /// <summary>
        /// Joins the non-empty permissions, each followed by a semicolon; for example, A, an empty
        /// entry and B give "A;B;".
        /// </summary>
        public string PermissionsString
        {
            get
            {
                var result = string.Empty;

                foreach (var permission in Permissions)
                {
                    if (!permission.Equals(string.Empty))
                        result += permission + ";";
                }

                return result;
            }
        }

        public ICommand OnOkCommand
        {
            get { return mOnOkCommand ?? (mOnOkCommand = new RelayCommand(param => OnOk())); }
        }

        private IGxPInterface mIGxPInterface;

        public static string CloseContent
        {
            get { return Resources.CloseButtonContent; }
        }

        public UserAccountInfoViewModel(IGxPInterface gxPInterface)
        {
            mIGxPInterface = gxPInterface;
            IsAccountInfoDialogClose = false;
            GetUserInfo();
        }

        private void OnOk()
        {
            DialogManagerUI.CloseUI();
        }

        private void GetUserInfo()
        {
            // The session id comes from the SoftMaxProGxP singleton instance.
            var userInfo = mIGxPInterface.GetSessionSummary(SoftMaxProGxP.Instance.GetSessionId());
            UserName = userInfo != null ? userInfo.GetUserName() : Resources.UnknownUser;
            LogOnTime = userInfo != null ? userInfo.GetLogOnTime() : string.Empty;
            PrimaryAdmin = mIGxPInterface.GetAdminContactInformation();
            Permissions = GetPermissions();
        }

        private IList<string> GetPermissions()
        {
            // Fetches the summary again. Carriage returns become semicolons before splitting, so
            // "A\rB;C" yields A, B and C; doubled separators leave empty entries, which
            // PermissionsString skips.
            var userInfo = mIGxPInterface.GetSessionSummary(SoftMaxProGxP.Instance.GetSessionId());
            if (userInfo == null)
                return new List<string>();
            return userInfo.GetPermissions().Replace("\r", ";").Split(';').ToList();
        }
    }
}
