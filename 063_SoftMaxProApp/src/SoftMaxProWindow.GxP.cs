/*
 * Adds the main window's GxP behavior: enable checks and handlers for user session commands (log
 * off, log in, lock, change password), instrument lock and unlock, document status, release
 * protocol, statements and audit trail, plus window load and close and the recent-file menu. Most
 * checks read state from the static document controller's command and read controllers and from
 * the static mGxPPlugin field, which StoreLoadedGxPPlugin fills from the plugin manager. On load,
 * Window_Loaded runs the regional warning, GxP logon, ribbon setup, autosave recovery, toolbar
 * load and the auto-logoff watcher in that order. The mIsUserLoggedIn field is set by the logon
 * and logoff methods here and gates both the auto-logoff handler and the permission recomputation
 * in the command controller. Recent-file buttons in the application menu follow the recent
 * documents collection and are renumbered after each change.
 */
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.DockManager.Events;
using Infragistics.Windows.DockManager;
using GALRARIX.ExceptionLogging;
using GALRARIX.SoftMaxProGxPInterface;
using GALRARIX.PluginManager;
using System;
using System.Runtime;
using System.Collections.Specialized;
using System.Collections.Generic;
using SoftMaxPro;
using SoftMaxPro.AutomationServer;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.DocumentExtensions;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Services.Notification;
using SoftMaxPro.Logger;
using SoftMaxPro.Constants;
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController;
using SoftMaxPro.ViewController.AuditTrail.Messages;
using SoftMaxPro.ViewController.ViewModel;
using SoftMaxPro.ViewController.Utilities;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoftMaxProApp.Properties;
using System.Globalization;
using System.Threading;
using SoftMaxProApp.Instrument;
using FileSelection = SoftMaxPro.DocumentExtensions.FileSelection;
using ApplicationController = SoftMaxPro.ApplicationController;

namespace SoftMaxProApp
{
  /// <summary>
  /// Interaction logic for SoftMaxProWindow.xaml
  /// </summary>
  public sealed partial class SoftMaxProWindow : IUser
    {
        #region MenuCommands

        /// <summary>
        /// Export is refused outright when the user has neither default permission nor enabled
        /// guest permission; if either one holds, the plate section state alone decides.
        /// </summary>
        private void CommandBindingExportTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission &&
                !ApplicationController.ApplicationController.DocumentController.CommandController.IsGuestPermissionEnabled)
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPlateSectionOperationPossible;
        }

        /// <summary>
        /// Unlike export, import needs default permission by itself, so a guest-only user never
        /// gets this command.
        /// </summary>
        private void CommandBindingImportTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission)
            {
                e.CanExecute = false;
                return;
            }
            e.CanExecute = ApplicationController.ApplicationController.DocumentController.CommandController.IsPlateSectionOperationPossible;
        }

        /// <summary>
        /// Closes all open items first; if the user cancels that, the method returns and the
        /// session stays active.
        /// </summary>
        private void CommandBinding_UserLogOff(object sender, ExecutedRoutedEventArgs e)
        {
            if(ApplicationController.ApplicationController.DocumentController.CloseOpenItems() == FileOperationResult.Cancelled)
            {
                return;
            }

            // g e t    u s e r    a u t o   l o g e d i n    i n f o m
            this.mIsUserLoggedIn = !mGxPPlugin.LogOff(mGxPPlugin.GetSessionId(), false);

            // The login flag is the inverse of LogOff's result, so a successful logoff leaves
            // mIsUserLoggedIn false and the command controller recomputes permissions for a
            // logged-out user before the recent items are refreshed.
            ApplicationController.ApplicationController.DocumentController.CommandController.CheckUserDefaultPermission(this.mIsUserLoggedIn);
            UpdateRecentItemState();

            // The idle handler is detached so no auto-logoff dialog can appear while the login
            // prompt is open; UserLoginAfterLogoff attaches it again through
            // InitializeAutoLogoffFeature when a login succeeds.
            SmpAutoLogOffHelper.MakeAutoLogOffEvent -= this.SmpAutoLogOffHelper_MakeAutoLogOffEvent;

            // When nobody logs in again, the process ends with the current exit code instead of
            // returning to the window.
            if (!this.UserLoginAfterLogoff())
            {
                SmpLogger.Trace(TraceEventId.UserInteraction, "[SoftMaxPro] Application exiting\r\n\r\n", string.Empty);
                Environment.Exit(Environment.ExitCode);
            }

            // Only reached when a user has logged in again after the logoff.
            this.CheckIfSimulatorIsAllowed();
        }

        /// <summary>
        /// Logoff is blocked while a workflow is running or a read is in progress, so the session
        /// cannot end in the middle of an acquisition.
        /// </summary>
        private void UserLogOff_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !ApplicationController.ApplicationController.DocumentController.ApplicationServiceProvider.WorkflowAudit.WorkflowIsRunning()
                           && !ApplicationController.ApplicationController.DocumentController.ReadController.ReadIsInProgress();
        }

        /// <summary>
        /// The password dialog is handled by the plugin for the current session id.
        /// </summary>
        private void CommandBinding_ChangePassword(object sender, ExecutedRoutedEventArgs e)
        {
            mGxPPlugin.ChangePassword(mGxPPlugin.GetSessionId());
        }

        private void ChangePassword_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var sessionId = mGxPPlugin.GetSessionId();
            // Enabled only for a real session (an id that is not the string form of the empty
            // Guid), for a user the plugin does not report as LDAP, and while the plugin's
            // OnlineState is anything other than Connected.
            e.CanExecute = sessionId != Guid.Empty.ToString() && !mGxPPlugin.GetLoggedInUser(sessionId).GetIsLdapUser() && mGxPPlugin.OnlineState != ConnectionState.Connected;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Runs the whole start-up sequence on the UI thread. GxPLogOn must come before GxPUiInit
        /// and the auto-logoff setup, because both read values from the plugin after logon. The
        /// read-status view model is notified last, after the login state is known.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WarnUserIfDecimalSymbolIsNotPeriod();
            ((SoftMaxProApplication)Application.Current).CloseSplashScreen();

            // G X P    l o g O n
            this.GxPLogOn();

            // I n i t i a l i z e    G x P    U I    p a r t s
            GxPUiInit();

            // After finishing all initialize the GxP part, look if autosaved files exist. If so, restoring of them is possible
            // Then the default documents must be opened
            RecoverAutoSavedFilesAndOpenDefaultFiles();

            // Restores the quick access toolbar content; SoftMaxProWindow_Closing saves it back
            // before shutdown.
            QuickAccessToolbarController.LoadQuickAccessToolbarContent(Ribbon.QuickAccessToolbar);

            // Started only after logon, so the timeout is read once the logon has completed.
            this.InitializeAutoLogoffFeature();

            this.instrumentControlReadStatus.ViewModel.OnGxpUserRelatedPropertyChanged();
        }

        /// <summary>
        /// Reads the idle timeout from the plugin; zero or a negative value disables auto-logoff,
        /// e.g. a timeout of 0 starts no watcher and attaches no handler.
        /// </summary>
        private void InitializeAutoLogoffFeature()
        {
            this.mIdleTimeout = mGxPPlugin.GetIdleTimeout();
            if (this.mIdleTimeout > 0)
            {
                this.StartAutoLogoffWatcher();
            }
        }

        /// <summary>
        /// Pushes the timeout into the static helper, subscribes and only then starts it, so an
        /// event raised right after start finds the handler attached. Each call adds another
        /// subscription to the static event, which is why the idle handler and the logoff command
        /// detach before the watcher is started again.
        /// </summary>
        private void StartAutoLogoffWatcher()
        {
            SmpAutoLogOffHelper.LogOffTime = this.mIdleTimeout;

            SmpAutoLogOffHelper.MakeAutoLogOffEvent += this.SmpAutoLogOffHelper_MakeAutoLogOffEvent;
            SmpAutoLogOffHelper.StartAutoLogoffOption();
        }

        /// <summary>
        /// Raised by the static helper when the idle time has elapsed. With nobody logged in the
        /// event is ignored; otherwise the handler detaches itself so only one dialog is shown,
        /// asks whether the user is still active, and then either restarts the watcher or locks the
        /// session.
        /// </summary>
        private void SmpAutoLogOffHelper_MakeAutoLogOffEvent()
        {
            if (!this.mIsUserLoggedIn)
            {
                return;
            }

            SmpAutoLogOffHelper.MakeAutoLogOffEvent -= this.SmpAutoLogOffHelper_MakeAutoLogOffEvent;
            AutoLogOffDialog autoLogOffDlg = new AutoLogOffDialog(new AutoLogOffDialogViewModel());
            // ShowDialog returns a nullable bool; only an explicit true counts as active, and
            // false or a dialog closed without a result both fall through to locking.
            if (autoLogOffDlg.ShowDialog() == true) // user A C T I V E
            {
                // Uses the same positive-timeout rule as InitializeAutoLogoffFeature before
                // subscribing again.
                if (this.mIdleTimeout > 0)
                {
                    this.StartAutoLogoffWatcher();
                }

                return;
            }

            // user I N A C T I V E
            this.LockSession();
        }

        /// <summary>
        /// Forwards to the application object; the cast assumes Application.Current is the
        /// program's own application type.
        /// </summary>
        private static void ShowProductSpecificSplashScreen()
        {
            ((SoftMaxProApplication)Application.Current).ShowProductSpecificSplashScreen();
        }

        /// <summary>
        /// Also forwards to the application object, with the same cast on Application.Current.
        /// </summary>
        private static void StartThreadToReceiveArgumentsFromOtherApplicationInstance()
        {
            ((SoftMaxProApplication)Application.Current).StartThreadToReceiveArgumentsFromOtherApplicationInstance();
        }

        /// <summary>
        /// Here we store the plugin from singleton after some time,
        /// because the first loading and initialization from plugin takes sometimes more than minute.
        /// </summary>
        private static void StoreLoadedGxPPlugin()
        {
            ((SoftMaxProApplication)Application.Current).GxPInitializationCompletion();
            // The field is static and shared by every instance and static member here, so every
            // handler that calls mGxPPlugin depends on this assignment having run first.
            mGxPPlugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
        }

        /// <summary>
        ///  Make GxP part of logon.
        /// </summary>
        /// <remarks>
        /// The logon is also part of the SoftMaxPro document construction.
        /// We can't split here in a preconstruction of the main window and a GxP logon and afterwards initialize the window content, because
        /// the order of windows (login etc. windows) will be changed then.
        /// </remarks>
        private void GxPLogOn()
        {
            // Wait until all document processes are ready.
            while (!DocumentController.Initialized)
            {
                // Polls the static Initialized flag once a second on the calling thread. Because
                // Window_Loaded calls this method, the UI thread stays blocked until
                // initialization finishes, and there is no timeout.
                Thread.Sleep(1000);
            }
            // The connection-state event is hooked before the logon dialog is displayed.
            ApplicationController.ApplicationController.DocumentController.HookConnectionStateEvent();
            // D I S P L A Y    l o g o n    m e n u 
            this.mIsUserLoggedIn = mGxPPlugin.StartupLogOn();
            // Services are switched to GxP mode once the startup logon returns, whether or not it
            // succeeded.
            ServicesImpl.IsGxP = true;

            // Remote logon path. If the plugin supports guest logon, the guest logon command runs
            // through the log-on view model accessor and the user counts as logged in. Without
            // guest support, an untitled default document is created instead.
            if (((SoftMaxProApplication)Application.Current).RemoteLogOn)
            {
                // Dispatcher.Invoke runs synchronously on the window's dispatcher, so the guest
                // logon has finished before the next check runs.
                this.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        if (PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GuestLogonSupport)
                        {
                            PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GetGuiAccessor("GALRARIX.SoftMaxProGxP.ViewModel.LogOnViewModel").ExecuteCommand("GuestLogOn");
                            this.mIsUserLoggedIn = true;
                        }
                    }));

                // Create an untitled document, so that the guest can not open 
                // files via file dialog
                if (!PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).GuestLogonSupport)
                {
                    this.CreateDefaultDocument();
                }

                // A fixed five-second pause on the calling thread ends the remote logon steps.
                Thread.Sleep(5000);
            }

            // Turns display suppression off in the plugin once the logon steps are done.
            PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin).SuppressDisplays(false);

            // Permissions are computed from the final login flag, so a guest logged on remotely is
            // treated as logged in.
            ApplicationController.ApplicationController.DocumentController.CommandController.CheckUserDefaultPermission(this.mIsUserLoggedIn);

            // Recent-file buttons are enabled or disabled from the permissions just computed.
            this.UpdateRecentItemState();

            // After login finished, all files, which are not allowed to open shall be closed;
            OpenSaveDialogHelper.DataPersistence.AutoSelect.User = DocumentController.GetOpenSaveUser();

            // The open/save auto-select user is assigned before this call, so later open and save
            // dialogs use the logged-in user; the controller then closes its open documents.
            ApplicationController.ApplicationController.DocumentController.CloseOpenDocuments();
        }

        /// <summary>
        /// Initialize GxP ui parts.
        /// </summary>
        private static void GxPUiInit()
        {
            // The GxP ribbon tab follows whether the plugin provides a GxP menu, while opening
            // legacy files is enabled in every case.
            ApplicationController.ApplicationController.DocumentController.CommandController.VisibleTabsRibbonViewModel.GxPTabVisible =
                mGxPPlugin.HasGxPMenu;
            ApplicationController.ApplicationController.DocumentController.CommandController.VisibleTabsRibbonViewModel.IsOpenLegacyEnable = true;
        }

        /// <summary>
        /// Shows the warning when the current culture's decimal separator is not a period and the
        /// stored setting is exactly "True" (the default when it is absent); e.g. a comma-decimal
        /// culture on a first start shows the dialog.
        /// </summary>
        private static void WarnUserIfDecimalSymbolIsNotPeriod()
        {
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != "." &&
                SettingsUtility.GetAppSetting("ShowRegionalSettingsDialog","True") == "True")
            {
                var dlg = new RegionalSettingsWarningDialog();
                dlg.ShowDialog();
            
                // Check if user wants to show the dialog next time.
                if (dlg.DoNotShowAgain)
                {
                    // Stores "False", so the string comparison above fails on later starts and the
                    // dialog is skipped.
                    SettingsUtility.AddOrUpdateAppSetting("ShowRegionalSettingsDialog", "False");
                }
            }
        }

        private void CommandBinding_UserAccountInformation(object sender, ExecutedRoutedEventArgs e)
        {
            mGxPPlugin.DisplayUserAccountInformation();
        }

        private void UserAccountInformation_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Account information is offered only when the plugin has a GxP menu.
            e.CanExecute = mGxPPlugin.HasGxPMenu;
        }

        private void UserLogin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var sessionId = mGxPPlugin.GetSessionId();
            // Compares two booleans: whether a real session exists, and RemoteLogOn. Without
            // remote logon the command is enabled only while there is no session (the empty Guid
            // string); with remote logon it is enabled only while a session exists.
            e.CanExecute = (sessionId != Guid.Empty.ToString() == ((SoftMaxProApplication)Application.Current).RemoteLogOn);
        }

        private void UserLock_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var sessionId = mGxPPlugin.GetSessionId();
            // Only the empty Guid string disables the command; a null or empty id passes this
            // check, unlike IsGxP_CanExecute, which also rejects those.
            e.CanExecute = (sessionId != Guid.Empty.ToString());
        }

        private void CommandBinding_UserLogin(object sender, ExecutedRoutedEventArgs e)
        {
            this.UserLoginAfterLogoff();
        }

        // return true if User still connected
        private bool UserLoginAfterLogoff()
        {
            // On a successful login, the method refreshes the idle watcher, the permissions, the
            // recent items, the read-status view model and the open/save user for the new user.
            // The returned flag is false after a failed login, and CommandBinding_UserLogOff then
            // exits the process.
            this.mIsUserLoggedIn = mGxPPlugin.LogOnAfterLogOff();
            if (this.mIsUserLoggedIn)
            {
                this.InitializeAutoLogoffFeature();

                ApplicationController.ApplicationController.DocumentController.CommandController.CheckUserDefaultPermission(this.mIsUserLoggedIn);

                this.UpdateRecentItemState();
                this.instrumentControlReadStatus.ViewModel.OnGxpUserRelatedPropertyChanged();
                // After user changing files which are not allowed to open for the current user shall be closed;
                ApplicationController.ApplicationController.DocumentController.OpenedDocuments.CloseDocumentsWhereUserHasNoPermission();
                // Points the open/save dialogs at the user who just logged in.
                OpenSaveDialogHelper.DataPersistence.AutoSelect.User = DocumentController.GetOpenSaveUser();
            }

            return this.mIsUserLoggedIn;
        }

        private void CommandBinding_UserLock(object sender, ExecutedRoutedEventArgs e)
        {
            this.LockSession();
        }

        private void CommandBinding_UnlockInstrument(object sender, ExecutedRoutedEventArgs e)
        {
            // Clearing the read controller's GxP lock status is the whole unlock action; the
            // enable check ensures the instrument was locked.
            ApplicationController.ApplicationController.DocumentController.ReadController.GxPLockStatus = false;
        }

        private void UnlockInstrument_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.IsGxP_CanExecute(false);
        }

        /// <summary>
        /// Shared check for both lock commands. Every prerequisite must hold: a GxP menu, a session
        /// id that is neither null, empty nor the empty Guid string, a connected reader that is
        /// ready and not offline, the SmpUnlockLockInstrument permission, and an instrument that
        /// supports GxP locking. The current lock status then picks the command: with prerequisites
        /// met and GxPLockStatus true, Lock is disabled and Unlock enabled, and the reverse when it
        /// is false.
        /// </summary>
        private bool IsGxP_CanExecute(bool lockInstrument)
        {
            var sessionId = mGxPPlugin.GetSessionId();
            bool foundPermission = mGxPPlugin.HasGxPMenu && !string.IsNullOrEmpty(sessionId) &&
                sessionId != Guid.Empty.ToString() &&
                ApplicationController.ApplicationController.DocumentController.ReadController.IsConnectedReaderReadyForRead() &&
                    !ApplicationController.ApplicationController.DocumentController.ReadController.IsOffline &&
                    ApplicationController.ApplicationController.DocumentController.CommandController.HasUserPermission(
                        SMPAdminPermissions.SmpUnlockLockInstrument) &&
                    ApplicationController.ApplicationController.DocumentController.ReadController.CanGxPLockInstrument;

            if (foundPermission)
            {
                return lockInstrument ? !ApplicationController.ApplicationController.DocumentController.ReadController.GxPLockStatus : 
                    ApplicationController.ApplicationController.DocumentController.ReadController.GxPLockStatus;
            }

            return false;
        }

        private void CommandBinding_LockInstrument(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting the lock status to true locks the instrument; LockInstrument_CanExecute
            // allows this only while it is unlocked.
            ApplicationController.ApplicationController.DocumentController.ReadController.GxPLockStatus = true;
        }

        private void LockInstrument_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.IsGxP_CanExecute(true);
        }

        /// <summary>
        /// After the plugin's statements dialog closes, the selected document's regulated data is
        /// pushed and the document is notified; Statements_CanExecute ensures a document is
        /// selected.
        /// </summary>
        private void CommandBinding_Statements(object sender, ExecutedRoutedEventArgs e)
        {
            mGxPPlugin.DisplayStatements();
            ApplicationController.ApplicationController.DocumentController.PushRegulatedData(
                ApplicationController.ApplicationController.DocumentController.SelectedDocument.Key);
            ApplicationController.ApplicationController.DocumentController.SelectedDocument.Notify();
        }

        /// <summary>
        /// Builds one flags value from every enum member the user holds. It starts at zero, so a
        /// user without permissions gets 0. The first match is assigned directly, which gives the
        /// same result as OR-ing it with zero; e.g. two held members with values 1 and 4 give 5.
        /// </summary>
        private SMPAdminPermissions GetPermissionSet()
        {
            SMPAdminPermissions permissionSet = (SMPAdminPermissions)0L;
            foreach (SMPAdminPermissions permission in Enum.GetValues(typeof(SMPAdminPermissions)))
            {
                if (ApplicationController.ApplicationController.DocumentController.CommandController.HasUserPermission(permission))
                {
                    if (permissionSet == 0)
                    {
                        permissionSet = permission;
                    }
                    else
                    {
                        permissionSet |= permission;
                    }
                }
            }

            return permissionSet;
        }

        private void CommandBinding_DocumentStatus(object sender, ExecutedRoutedEventArgs e)
        {
            // Nothing happens without a selected document; untitled documents only get a notice
            // asking the user to save first.
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument == null)
            {
                return;
            }

            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsUntitled)
            {
                this.NotifyOrConfirm(new NotificationParameters(ResourceHelper.GetString("SoftMaxPro"),
                                                                Properties.Resources.SaveDocumentPriorSetState,
                                                                ConfirmationOption.Ok));
                return;
            }

            // Captured before the dialog because the dialog changes DocumentState, and the audit
            // entry needs both the old and the new state.
            DocumentStatus oldStatus = ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState;
            DocumentStatusViewModel documentStatusViewModel = new DocumentStatusViewModel(
                ApplicationController.ApplicationController.DocumentController.SelectedDocument,
                GetPermissionSet()
                );
            Window dialog = new DocumentStatusUi(documentStatusViewModel)
            {
                Owner = this
            };
            // Cancelling or closing the dialog without a result writes no audit entry and skips
            // saving.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // The audit entry is written before the save, using the message entered in the dialog.
            this.WriteStatusChangedAuditEntry(
                ApplicationController.ApplicationController.DocumentController.SelectedDocument,
                oldStatus,
                documentStatusViewModel.AuditTrailMessage);

            // Saves through the window's own save handler, passing null event arguments.
            this.CommandBinding_SaveExecuted(this, null);
            ApplicationController.ApplicationController.DocumentController.SelectedDocument.Notify();
            ApplicationController.ApplicationController.DocumentController.RefreshGxPInfo();

            // Checks the open permission required by the new state against the open/save user;
            // e.g. moving a document to a state this user may not open closes it right after it is
            // saved.
            if (!OpenSaveDialogHelper.DataPersistence.AutoSelect.User.HasPermission(
                    ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState.GetNecessaryOpenPermission
                        ()))
            {
                ApplicationController.ApplicationController.DocumentController.CloseDocument(
                    ApplicationController.ApplicationController.DocumentController.SelectedDocument);
            }
        }

        private void WriteStatusChangedAuditEntry(IDocument selectedDocument, DocumentStatus oldStatus, string comment)
        {
            // Old and new states are recorded by their display names together with the comment and
            // the document.
            ApplicationController.ApplicationController.DocumentController.AuditLog.Audit(new DocumentStatusChangedAuditMessage(
                                                  oldStatus.DisplayName(),
                                                  selectedDocument.DocumentState.DisplayName(),
                                                  comment,
                                                  selectedDocument
                                                  ));
        }

        /// <summary>
        /// Every condition must hold: a GxP menu, no browser view selected, at least one open
        /// document, a selected document that is unlocked and titled and whose state allows a
        /// change under the user's permission set, no read in progress, a permission set that
        /// includes some kind of status change, and a non-empty session id. GetPermissionSet runs
        /// twice for each query.
        /// </summary>
        private void DocumentStatus_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var sessionId = mGxPPlugin.GetSessionId();
            e.CanExecute = (mGxPPlugin.HasGxPMenu) &&
                            (!ApplicationController.ApplicationController.DocumentController.BrowserSelected) &&
                           (ApplicationController.ApplicationController.DocumentController.Documents.Count != 0) &&
                           (ApplicationController.ApplicationController.DocumentController.SelectedDocument != null) &&
                            (!ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsLocked) &&
                            (!ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsUntitled) &&
                            (ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState.UserCanChangedStatus(GetPermissionSet())) &&
                            (!ApplicationController.ApplicationController.DocumentController.ReadController.ReadIsInProgress()) &&
                            (GetPermissionSet().HasKindOfStatusChange()) &&
                            (!string.IsNullOrEmpty(sessionId));
        }

        private void CommandBinding_ReleaseProtocol(object sender, ExecutedRoutedEventArgs e)
        {
            // Acts only on a selected document that is already Released; any other state returns
            // at once.
            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument == null)
            {
                return;
            }

            if (ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState != DocumentStatus.Released)
            {
                return;
            }

            DocumentReleaseProtocolViewModel documentReleaseProtocolViewModel = new DocumentReleaseProtocolViewModel(
                ApplicationController.ApplicationController.DocumentController.SelectedDocument, 
                mGxPPlugin.GetUserNames()
                );
            Window dialog = new DocumentReleaseProtocol(documentReleaseProtocolViewModel)
            {
                Owner = this
            };

            // OK pressed
            if (dialog.ShowDialog() != true)
            {
                // Without an OK the document is neither saved nor closed.
                return;
            }

            // if released, than we regenerate and store in new file
            ApplicationController.ApplicationController.DocumentController.SaveDocument(ApplicationController.ApplicationController.DocumentController.SelectedDocument, true,
                                            documentReleaseProtocolViewModel.FileSelection);

            // and close document in order to prevent changes to released document
            ApplicationController.ApplicationController.DocumentController.CloseDocument(ApplicationController.ApplicationController.DocumentController.SelectedDocument);
        }

        /// <summary>
        /// Requires the DocSetReleased permission through the plugin's own check, a titled Released
        /// document, no browser view and an online GxP connection.
        /// </summary>
        private void ReleaseProtocol_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var sessionId = mGxPPlugin.GetSessionId();
            e.CanExecute = mGxPPlugin.HasGxPMenu &&
                           mGxPPlugin.HasUserPermission(SMPAdminPermissions.DocSetReleased) &&
                           (!ApplicationController.ApplicationController.DocumentController.BrowserSelected) &&
                           (ApplicationController.ApplicationController.DocumentController.Documents.Count != 0) &&
                           (ApplicationController.ApplicationController.DocumentController.SelectedDocument != null) &&
                           (!ApplicationController.ApplicationController.DocumentController.SelectedDocument.IsUntitled) &&
                           (ApplicationController.ApplicationController.DocumentController.SelectedDocument.DocumentState == DocumentStatus.Released) &&
                            this.GxPIsOnline() &&
                           (!string.IsNullOrEmpty(sessionId));
        }

        /// <summary>
        /// Statements only need a GxP menu, a selected document, no running read and a non-empty
        /// session id; the document state does not matter.
        /// </summary>
        private void Statements_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var sessionId = mGxPPlugin.GetSessionId();
            e.CanExecute = mGxPPlugin.HasGxPMenu &&
                           (!ApplicationController.ApplicationController.DocumentController.BrowserSelected) &&
                           (ApplicationController.ApplicationController.DocumentController.Documents.Count != 0) &&
                           (ApplicationController.ApplicationController.DocumentController.SelectedDocument != null) &&
                           (!ApplicationController.ApplicationController.DocumentController.ReadController.ReadIsInProgress()) &&
                           (!string.IsNullOrEmpty(sessionId));
        }

        private void CommandBinding_AuditTrail(object sender, ExecutedRoutedEventArgs e)
        {
            // This assumes a document is selected. AuditTrail_CanExecute checks the document count
            // and SelectedDocument.
            mGxPPlugin.DisplayAuditTrail(ApplicationController.ApplicationController.DocumentController.SelectedDocument.GetAuditId(), ApplicationController.ApplicationController.DocumentController.SelectedDocument.Name);
        }

        /// <summary>
        /// Unlike the other GxP commands, the audit trail does not require a GxP menu, but it does
        /// require an online GxP connection and a selected document.
        /// </summary>
        private void AuditTrail_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var sessionId = mGxPPlugin.GetSessionId();
            e.CanExecute = (!ApplicationController.ApplicationController.DocumentController.BrowserSelected) &&
                           (ApplicationController.ApplicationController.DocumentController.Documents.Count != 0) &&
                           (ApplicationController.ApplicationController.DocumentController.SelectedDocument != null) &&
                           this.GxPIsOnline() &&
                           (!string.IsNullOrEmpty(sessionId));
        }
        #endregion

        #region EventHandling

        /// <summary>
        /// The close is vetoed while a read runs or when the user cancels closing open items. Both
        /// vetoes return before the logoff, so a cancelled close leaves the session intact. Only
        /// after both checks pass are the toolbar saved, the session logged off and the application
        /// shut down.
        /// </summary>
        private void SoftMaxProWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string caption = ResourceHelper.GetString("SoftMaxPro");

            if (ApplicationController.ApplicationController.DocumentController.ReadController.ReadIsInProgress())
            {
                MessageBox.Show(ResourceHelper.GetString("CloseOnReadMessage"), caption);
                e.Cancel = true;
                return;
            }

            if (ApplicationController.ApplicationController.DocumentController.CloseOpenItems() == FileOperationResult.Cancelled)
            {
                e.Cancel = true;
                return;
            }

            QuickAccessToolbarController.SaveQuickAccessToolbarContent(Ribbon.QuickAccessToolbar);

            // log f  u s e r   o f f
            mGxPPlugin.LogOff(mGxPPlugin.GetSessionId(), false);
            // Shutdown is only requested here; the trace line after it still runs in this call.
            Application.Current.Shutdown();
            SmpLogger.Trace(TraceEventId.UserInteraction, "[SoftMaxPro] Application closed\r\n\r\n", string.Empty);
        }

        /// <summary>
        /// Sources other than a DocumentPane are ignored; for a pane, its document is saved and
        /// closed, and the pane close is cancelled when that returns false.
        /// </summary>
        private void documentPane_Closing(object sender, PaneClosingEventArgs e)
        {
            DocumentPane focusedPane = e.OriginalSource as DocumentPane;

            if (focusedPane == null)
            {
                return;
            }
            if (!ApplicationController.ApplicationController.DocumentController.SaveAndCloseDocument(focusedPane.DocumentKey, true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A command was entered into the command textbox.
        /// </summary>
        /// <param name="command">The command that was entered.</param>
        /// <returns>THe controller or reader response given back to the textbox.</returns>
        private string OnCommandEntered(string command)
        {
            // The text is passed unchanged to the read controller, and its reply is returned to
            // the textbox.
            return ApplicationController.ApplicationController.DocumentController.ReadController.SendCommand(command);
        }

        private void ExitSoftMaxPro_Click(object sender, RoutedEventArgs e)
        {
            SmpLogger.Trace(TraceEventId.UserInteraction, "[SoftMaxPro] Click Exit", string.Empty);
            // When the user cancels closing open items, the click is marked handled and the window
            // stays open.
            if (ApplicationController.ApplicationController.DocumentController.CloseOpenItems() == FileOperationResult.Cancelled)
            {
                e.Handled = true;
                return;
            }

            // Close raises SoftMaxProWindow_Closing, which runs its own read check and close-items
            // check before logging off.
            this.Close();
        }

        private void SoftMaxProOptions_Click(object sender, RoutedEventArgs e)
        {
            DisplaySMPOptionsDialog();
        }

        /// <summary>
        /// Modal options dialog owned by the main window; it is disposed once ShowDialog returns.
        /// </summary>
        private static void DisplaySMPOptionsDialog()
        {
            var optionsDialog = new SoftMaxProOptionsDialog { Owner = Application.Current.MainWindow };
            optionsDialog.ShowDialog();
            optionsDialog.Dispose();
        }

        #endregion

        #region Ribbon Menu handling
        /// <summary>
        /// Keeps the application menu's recent buttons in step with the controller's recent
        /// documents. Replace, Move and Reset are not mirrored, but numbering is refreshed after
        /// every action.
        /// </summary>
        private void RecentDocuments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (FileInfo fileInfo in e.NewItems)
                    {
                        // Each new file is inserted at the index it has in the controller's list,
                        // so the menu order matches that list.
                        int indexPosition = ApplicationController.ApplicationController.DocumentController.RecentDocuments.DocumentList.IndexOf(fileInfo);

                        RecentFileButton newRecentFileButton = this.GetRecentFileButtonTool(indexPosition, fileInfo);

                        this.mApplicationMenu.RecentItems.Insert(indexPosition, newRecentFileButton);
                    }  
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < this.mApplicationMenu.RecentItems.Count; ++i )
                    {
                        // Only the first removed item is compared, by string form;
                        // FileInfo.ToString returns the path it was created with, so a match needs
                        // both objects to carry the same path text.
                        if (e.OldItems != null && e.OldItems.Count > 0 && ((RecentFileButton)this.mApplicationMenu.RecentItems[i]).Tag.ToString() == e.OldItems[0].ToString())
                        {
                            this.mApplicationMenu.RecentItems.Remove(this.mApplicationMenu.RecentItems[i]);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
            }
            this.UpdateRecentItemsNumbering();
        }

        /// <summary>
        /// Numbers buttons from 0 in menu order and skips buttons whose Tag is not a FileInfo; e.g.
        /// three file buttons get 0, 1 and 2. The foreach cast expects every menu item to be a
        /// RecentFileButton.
        /// </summary>
        private void UpdateRecentItemsNumbering()
        {
            int counter = 0;
            foreach (RecentFileButton recentFileButton in this.mApplicationMenu.RecentItems)
            {
                var fileInfo = recentFileButton.Tag as FileInfo;
                if (fileInfo != null)
                {
                    recentFileButton.Content = GetRecentFileButtonContent(counter, GetFileNameString(fileInfo));
                    ++counter;
                }
            }
        }

        /// <summary>
        /// The function returns the file name without the extension if its a GxP system in order to show for example 'newTest_000001' instead of 'newTest_000001.pda'
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        private static string GetFileNameString(FileInfo fileInfo)
        {
            if(fileInfo == null)
            {
                return string.Empty;
            }
            // With a GxP menu the extension is removed with string Replace, e.g. "plate.pda"
            // becomes "plate"; Replace removes every occurrence of that text in the name, not only
            // the trailing one.
            return mGxPPlugin.HasGxPMenu ? fileInfo.Name.Replace(fileInfo.Extension,"") : fileInfo.Name;
        }
        
        private RecentFileButton GetRecentFileButtonTool(int positionIndex, FileInfo fileInfo)
        {
            // Content uses the same numbering helper as the renumbering step, and Tag holds the
            // FileInfo that the click and remove handlers read back.
            RecentFileButton newRecentFileButton = new RecentFileButton
                {
                    Content = GetRecentFileButtonContent(positionIndex, GetFileNameString(fileInfo)),
                    Tag = fileInfo
                };
            newRecentFileButton.Click += this.recentFileButton_Click;
            // The as-cast yields null when the resource is not a Style.
            newRecentFileButton.Style = FindResource("RecentItemsButtonStyle") as Style;
            return newRecentFileButton;
        }

        private void recentFileButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's Tag supplies the file; the FileSelection created here only
            // carries its path, and OpenRecentFile returns the selection whose result is shown.
            FileInfo fileInfo = (sender as RecentFileButton).Tag as FileInfo;

            FileSelection fileSelection = new FileSelection();

            Cursor originWindowCursor = Cursor;
            // The wait cursor covers the open and the result display; the previous cursor is
            // restored afterwards.
            Cursor = Cursors.Wait;

            fileSelection.FileName = fileInfo.FullName;
            fileSelection = ApplicationController.ApplicationController.DocumentController.OpenedDocuments.OpenRecentFile(fileSelection.FileName);
            ShowOpenFileResult(fileSelection);

            Cursor = originWindowCursor;
        }

        /// <summary>
        /// Applies the same default-or-guest rule as export to every recent-file button and skips
        /// items of any other type; it is called after each permission recomputation here.
        /// </summary>
        private void UpdateRecentItemState()
        {
            foreach (var item in this.mApplicationMenu.RecentItems)
            {
                var recentFileButton= item as RecentFileButton;
                if (recentFileButton != null)
                    recentFileButton.IsEnabled = ApplicationController.ApplicationController.DocumentController.CommandController.IsUserHasDefaultPermission ||
                                 ApplicationController.ApplicationController.DocumentController.CommandController.IsGuestPermissionEnabled;
            }
            
        }
        #endregion

        #region Tip Handling
        private void SMPWindow_KeyUp(object sender, KeyEventArgs e)
        {
            // True unless Ctrl, Shift and Alt are all held, so releasing a key outside that exact
            // combination hides the chat panel.
            if (!IsCtrlKeyDown(e.KeyboardDevice) || !IsShiftKeyDown(e.KeyboardDevice) || !IsAltKeyDown(e.KeyboardDevice))
            {
                ApplicationController.ApplicationController.DocumentController.CommandController.IsChatPanelVisible = false;
            }

            // Exactly one of Ctrl or Shift held (Alt is not checked) switches views; e.g.
            // releasing a key with only Ctrl down switches and returns.
            if (IsCtrlKeyDown(e.KeyboardDevice) && !IsShiftKeyDown(e.KeyboardDevice) ||
                !IsCtrlKeyDown(e.KeyboardDevice) && IsShiftKeyDown(e.KeyboardDevice))
            {
                ApplicationController.ApplicationController.DocumentController.SwitchBetweenViews(false);
                return;
            }

            // Leaves the event unhandled in the remaining cases so it keeps routing.
            e.Handled = false;
        }
        #endregion
    }
}
