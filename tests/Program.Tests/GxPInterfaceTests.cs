/*
 * Tests the extension methods that classify SMPAdminPermissions flags and ConnectionState values,
 * and the shared User.NOT_LOGGED_IN.
 */
using System;
using GALRARIX.SoftMaxProGxPInterface;
using Xunit;

namespace Program.Tests
{
    public class GxPInterfaceTests
    {
        [Fact]
        public void StatusChangeIsAnyOfTheDocSetFlags()
        {
            // One doc-set flag is enough, even when it is combined with a flag that is not a
            // status change.
            Assert.True((SMPAdminPermissions.ReadPlatePermission | SMPAdminPermissions.DocSetOutdated).HasKindOfStatusChange());
            Assert.True(SMPAdminPermissions.DocSetReviewed.HasKindOfStatusChange());
            // Bit 32 must not wrap onto bit 0.
            Assert.False(SMPAdminPermissions.SaveDataFilesPermission.HasKindOfStatusChange());
            Assert.False(SMPAdminPermissions.DocOpenReleased.HasKindOfStatusChange());
            // None has no bits set, so it matches no group.
            Assert.False(SMPAdminPermissions.None.HasKindOfStatusChange());
        }

        [Fact]
        public void OpenDocumentIsAnyOfTheDocOpenFlags()
        {
            Assert.True((SMPAdminPermissions.EditNotesPermission | SMPAdminPermissions.DocOpenImported).HasKindOfOpenDocument());
            Assert.False(SMPAdminPermissions.DocSetReleased.HasKindOfOpenDocument());
            Assert.False(SMPAdminPermissions.None.HasKindOfOpenDocument());
        }

        [Fact]
        public void ConnectionStatesAreClassified()
        {
            // A state can fall in more than one class: Syncing counts as both offline and in sync.
            Assert.True(ConnectionState.ClientIsServer.IsOnline());
            Assert.True(ConnectionState.Syncing.IsOffline());
            Assert.True(ConnectionState.Syncing.IsInSync());
            Assert.False(ConnectionState.Online.IsInSync());
            Assert.True(ConnectionState.None.IsInError());
            Assert.False(ConnectionState.Offline.IsInError());
        }

        [Fact]
        public void NotLoggedInUserIsEmptyAndHandsOutAFreshPermissionList()
        {
            User user = User.NOT_LOGGED_IN;
            // The list is changed and then read again. The next assertion finds it empty, so each
            // GetPermissions call returns a new list.
            user.GetPermissions().Add(SMPAdminPermissions.ReadPlatePermission);

            Assert.Empty(user.GetPermissions());
            Assert.Equal(string.Empty, user.GetUserName());
            Assert.Equal(Guid.Empty, user.GetUserGuid());
            Assert.False(user.GetIsLdapUser());
        }
    }
}
