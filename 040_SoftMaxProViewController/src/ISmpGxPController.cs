using SoftMaxPro.AuditTrail;
using System;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// This interface is intended to provide underneath (UI specific) components a central contract to some pertinent GxP functionality.
    /// Eventually this could include global functionality/properties as well as those properties that are specific to a particular Document/Document UI.
    /// </summary>
    public interface ISmpGxpController
    {
         /// <summary>
         /// Raised when permissions change, so the UI can re-query the permission properties below.
         /// </summary>
         event EventHandler OnUpdatePermissionChangedEventHandler;
        /// <summary>"Gets the Object Identifier CFR part of the instance, this is an AuditTrail Object Identifier (ie what is in the GAL ie ConfigureAuditTrail.XML).</summary>
        IAuditObjectIdentifier GetAuditObjectIdentifier();

        /// <summary>GxpDefaultPermission.</summary>
        bool IsUserHasDefaultPermission { get; }

        /// <summary>Whether Guest Permission Enabled or not.</summary>
        bool IsGuestPermissionEnabled { get; }

        /// <summary>Whether User Logged In or Guest Account is logged.</summary>
        bool IsUserLoggedIn { get; set; }

        /// <summary>Whether SelectedSection Locked or not.</summary>
        bool IsSelectedSectionLocked { get; }

        /// <summary>UserHasPermissionToReadEmptyPlateOrCuvette.</summary>
        bool UserHasPermissionToReadEmptyPlateOrCuvette { get; }

        /// <summary>UserHasPermissionToReadPlateOrCuvette.</summary>
        bool UserHasPermissionToReadPlateOrCuvette { get; }

        /// <summary>UserHasPermissionToOverwritePlateCuvetteDataFile.</summary>
        bool HasUserPermissionToOverwritePlateCuvetteData { get; }

        /// <summary>StatementInformation.</summary>
        string StatementInformation { get; }

        /// <summary>Statement Count.</summary>
        int StatementCount { get; }

        /// <summary>Sign Count.</summary>
        int SignCount { get; }

        /// <summary>UserHasPermissionToEditGroupSection.</summary>
        bool UserHasPermissionToEditGroupSection { get; }

        /// <summary>UserHasPermissionToSaveDataOrExportDataOrProtocolFile.</summary>
        bool IsUserHasPermissionToSaveDataFile { get; }

        /// <summary>UserHasPermissionToSaveDataFileOrProtocolFile.</summary>
        bool UserHasPermissionToSaveDataOrProtocolFile { get; }

        /// <summary>Check's User Permission To Edit Notes Text.</summary>
        bool HasUserPermissionToEditNotesText { get; }

        /// <summary>Check's User Permission To Edit Graph</summary>
        bool UserHasPermissionToEditGraph();

        /// <summary>Checks the user's default permission for the given login state.</summary>
        void CheckUserDefaultPermission(bool isUserLoggedIn);
    }
}
