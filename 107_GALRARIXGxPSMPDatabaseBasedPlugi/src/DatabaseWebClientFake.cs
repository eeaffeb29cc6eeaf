/*
 * An in-memory IDatabaseWebClient that answers every call from fixed data and makes no network
 * calls. The constructor fills a five-project list. GetProjectsForUser hands out that same list,
 * and GetRolesForUserAndProject compares its argument against the list's first entry, so both
 * depend on that list and its order. Credential checks accept only "admin" with "password", except
 * that Login also lets any user in whose password is "expire" and marks that login as expired.
 * Session, audit and logout calls do nothing or return constants, and a few members throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using GALRARIX.GxPInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientResponse;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.GxPSMPDatabaseBasedPlugin.WebClientReturn;

namespace GALRARIX.GxPSMPDatabaseBasedPlugin
{
    public class DatabaseWebClientFake : IDatabaseWebClient
    {
        public event EventHandler<NetworkEventArgs> OnNetworkChangeEventHandler;

        /// <summary>
        /// Order matters here: the project at index 0 is the one that gets an empty permission list
        /// from GetRolesForUserAndProject.
        /// </summary>
        private List<IGxPProject> _projects;
        /// <summary>
        /// Attached to every DatabaseWebClientException this class throws.
        /// </summary>
        private Uri _fakeUri = new Uri("http://fake.com/");

        public DatabaseWebClientFake()
        {
            _projects = new List<IGxPProject>
            {
                new GxPProject
                {
                    ProjectId = Guid.Parse("{823AD5A0-8C26-4A34-BAC9-E3D1566BCF1A}"),
                    ProjectName = "Test Project 1 - No Permissions",
                    RoleName = "Guest"
                },
                new GxPProject
                {
                    ProjectId = Guid.Parse("{AAFE429A-9F65-4A46-8C34-72A79C9E4203}"),
                    ProjectName = "Test Project 2",
                    RoleName = "Administrator"
                },
                new GxPProject
                {
                    ProjectId = Guid.Parse("{66670B77-4D7B-488D-AF4D-A05142062B2F}"),
                    ProjectName = "Test Project 3",
                    RoleName = "Lab Technician"
                },
                new GxPProject
                {
                    ProjectId = Guid.Parse("{F8B0A4A7-8486-436F-BD0D-52E383806FE5}"),
                    ProjectName = "Test Project 4",
                    RoleName = "Scientist"
                },
                new GxPProject
                {
                    ProjectId = Guid.Parse("{A895C5D1-F462-446E-A0DA-696B74262B2B}"),
                    ProjectName = "Test Project 5",
                    RoleName = "Lab Administrator"
                }
            };
        }

        /// <summary>
        /// Ignores reThrow and always reports Online, so callers never see another state.
        /// </summary>
        public ConnectionState IsWebServiceOnline(bool reThrow)
        {
            return ConnectionState.Online;
        }

        public GxPLogin Login(string username, string userPassword, string softwareVersion, string computerName, int timeShiftLocal)
        {
            // Three outcomes: ("admin","password") logs in with expire false; any other pair whose
            // password is "expire" logs in with expire true, e.g. ("admin","expire") or
            // ("bob","expire"); every other pair throws.
            bool expire = false;

            if (username != "admin" || userPassword != "password")
            {
                if (userPassword == "expire")
                {
                    expire = true;
                }
                else
                {
                    throw new DatabaseWebClientException("Invalid username or password", _fakeUri);
                }
            }

            // A new Guid is generated on each call, so repeated logins never share that value; the
            // contact text comes from AdminContact.
            return new GxPLogin("Fake user name", this.AdminContact, Guid.NewGuid(), "ThisIsAFakeUserToken", expire, false, "FakeUser");
        }

        public void Logout()
        {
        }

        /// <summary>
        /// The old password is ignored; only a new password of exactly "awesome" succeeds, and
        /// anything else throws with the PasswordChangeFailed error type.
        /// </summary>
        public void ChangePassword(string oldpassword, string newpassword)
        {
            if (newpassword != "awesome")
            {
                throw new DatabaseWebClientException("Testing: Only awesome is acceptable!", DatabaseWebClientErrorType.PasswordChangeFailed, _fakeUri);
            }
        }

        /// <summary>
        /// Same fixed pair as Login but with no "expire" case; failure is returned as a false
        /// result with a message rather than thrown, and success carries an empty message.
        /// </summary>
        public GxPVerifyLogin VerifyLogin(string username, string password)
        {
            if (username != "admin" || password != "password")
                return new GxPVerifyLogin(false, "Invalid credentials");

            return new GxPVerifyLogin(true, string.Empty);
        }

        /// <summary>
        /// Identical check and results to VerifyLogin.
        /// </summary>
        public GxPVerifyLogin VerifySign(string username, string password)
        {
            if (username != "admin" || password != "password")
                return new GxPVerifyLogin(false, "Invalid credentials");

            return new GxPVerifyLogin(true, string.Empty);
        }

        /// <summary>
        /// Identical check and results to VerifyLogin.
        /// </summary>
        public GxPVerifyLogin VerifyUnsign(string username, string password)
        {
            if (username != "admin" || password != "password")
                return new GxPVerifyLogin(false, "Invalid credentials");

            return new GxPVerifyLogin(true, string.Empty);
        }

        public List<IGxPProject> GetProjectsForUser()
        {
            // Returns the internal list itself, not a copy, so a caller that reorders or edits it
            // changes which project later calls treat as index 0.
            return this._projects;
        }

        public GxPRole GetRolesForUserAndProject(Guid projectId)
        {
            // new Guid() is Guid.Empty, so every role returned here has an empty RoleGuid
            // whichever branch runs.
            var gxpRole = new GxPRole() {Permissions = new List<GxPPermissions>(), RoleGuid = new Guid()};
            // Only an exact match with the first project's id yields no permissions; any other
            // Guid, including one not in the list, falls through to the full set.
            if (projectId == _projects[0].ProjectId)
            {
                return gxpRole;
            }
            else
            {
                // Eighteen permissions with string ids "0" through "17".
                gxpRole.Permissions = new List<GxPPermissions>
                {
                    new GxPPermissions("0","Smp_SaveDataFiles","overwrite existing electronic records","Save data files"),
                    new GxPPermissions("1","Smp_ESignaturePermission","sign e-statements","Sign Statements"),
                    new GxPPermissions("2","Smp_ModifyEStatements","may modify e-statements","Add/Modify Statements"),
                    new GxPPermissions("3","Smp_ClearAuditPermission","may clear the audit trail","Clear Audit Trail"),
                    new GxPPermissions("4","Smp_ChangeAutosavePermission","need change prefs permission..","Change AutoSave settings"),
                    new GxPPermissions("5","Smp_ChangeGroupTableANdTmplatePermission","change group table and template settings","Add/Delete Groups"),
                    new GxPPermissions("6","Smp_ChangeReductionPermission","should be called change Experiment","Edit Graphs, Summaries, and reductions"),
                    new GxPPermissions("7","Smp_UseInstSettingPermission","can modify instrument settings (this overlaps delete plate data)","Edit reader settings"),
                    new GxPPermissions("8","Smp_EditNotesPermission","can type in the notes sections.","Edit Notes text"),
                    new GxPPermissions("9","Smp_ChangeWellMaskPermission","may change well masking","Mask/UnMask wells"),
                    new GxPPermissions("10","Smp_ReadPlatePermission","may read once to empty plate","Read empty plates/cuvettes"),
                    new GxPPermissions("11","Smp_DeletePlateDataPermission","may zap existing plate data","Overwrite plate/cuvette data"),
                    new GxPPermissions("12","Smp_RemoveESignaturePermission","may remove e-signature authority","Remove Signatures"),
                    new GxPPermissions("13","Smp_SaveProtocolFilesPermission","save protocol file","Save protocol files"),
                    new GxPPermissions("14","Smp_ModifyGroupPropertiesPermission","modify group properties (Sample Name, Concentration, etc.)","Edit Sample & Group information"),
                    new GxPPermissions("15","Smp_ModifyGroupLayoutPermission","modify group layouts","Assign Plate layouts"),
                    new GxPPermissions("16","Smp_LockSectionsPermission","lock/unlock a section","Lock/Unlock Sections"),
                    new GxPPermissions("17","Smp_EditFormulaPermission","edit formula","Edit formula")
                };

                return gxpRole;
            }
        }

        public List<Tuple<Guid, string, string>> GetUserNames()
        {
            // Built fresh on every call with the same three entries, so changes a caller makes do
            // not carry over to the next call.
            var userNames = new List<Tuple<Guid, string, string>>();

            userNames.Add(new Tuple<Guid, string, string>(Guid.Parse("65B8A5C6-F97E-4033-B7AF-79D696241CF1"), "Testuser", "Test" ));
            userNames.Add(new Tuple<Guid, string, string>(Guid.Parse("BDAAB3AD-2CA1-4BCF-952D-5B7365955D9C"), "Asample", "Alex Sample" ));
            userNames.Add(new Tuple<Guid, string, string>(Guid.Parse("B9D6648D-0FD7-4CB0-92BA-660BA8411547"), "bexample2", "Blake Example" ));

            return userNames;
        }

        public int GetLockTimeout()
        {
            // Constant value; nothing in this class enforces it.
            return 60;
        }

        public string GetAdminContact()
        {
            // Returns the same text as the AdminContact property.
            return AdminContact;
        }

        public string AdminContact
        {
            get
            {
                // A multi-line string whose lines are separated by \r\n; Login passes it into
                // every GxPLogin.
                string sysAdmin
                    = "I am your administrator for office 1\r\ne-mail: admin@office.example\r\nphone: 111 111 111";
                return sysAdmin;
            }
        }

        public string IpAddress
        {
            // Both accessors throw NotSupportedException, so reading or setting IpAddress always
            // fails.
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// No-op: session values passed here are not stored or checked.
        /// </summary>
        public void SetSessionProperties(Guid projectGuid, Guid roleGuid, long permissions)
        {
        }

        /// <summary>
        /// No-op: audit entries are neither stored nor returned later.
        /// </summary>
        public void WriteAuditEntry(string eventType, string eventMessage, string comment, string commentedEntryId, string itemGuid)
        {
        }

        public List<AuditEntryListResponse> GetListOfAuditEntries(string documentGuid)
        {
            // Always throws, so audit entries cannot be listed from this client.
            throw new NotSupportedException();
        }

        public int WriteBulkAuditEntry(IEnumerable<string> audits, string itemGuid)
        {
            // Returns 0 however many entries are passed, and records nothing.
            return 0;
        }
    }
}
