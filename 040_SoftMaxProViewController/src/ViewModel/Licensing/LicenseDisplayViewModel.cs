/*
 * Drives the license dialog. It shows the licensing log, which is seeded from the existing history
 * and then grows from live log events marshalled to the UI thread. It also handles three mutually
 * exclusive views whose selection sets the dialog title and tab index. Commands save a text report
 * of the log, entitlement sources and logged-on tokens, or ask the view to show activation.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GALRARIX.Licensing;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using GALRARIX.CommonComponents.Logging;

namespace SoftMaxPro.ViewController.ViewModel.Licensing
{
    public class LicenseDisplayViewModel : NotifyPropertyChanged
    {
        private readonly ILicenseLogProvider _logHistory;

        private bool _isViewByEntitlementVisible;
        private bool _isViewBySourceVisible;
        private bool _isLogVisible;

        public ILicenseDisplayView View { get; set; }

        public LicenseDisplayViewModel(ILicensing service, ILicenseLogProvider logHistory, string dialogMainMessage, IEnumerable<SmpLicensingMetadata> metadata)
        {
            if (service == null) throw new ArgumentNullException("service");
            if (logHistory == null) throw new ArgumentNullException("logHistory");
            if (dialogMainMessage == null) throw new ArgumentNullException("dialogMainMessage");
            if (metadata == null) throw new ArgumentNullException("metadata");

            // An empty message gives an empty suffix; otherwise the suffix is " : " followed by
            // the message.
            DialogMainMessage = string.IsNullOrEmpty(dialogMainMessage) ? string.Empty : " : " + dialogMainMessage;
            Service = service;

            _logHistory = logHistory;
            LicenseLog = new ObservableCollection<LicenseLogEventViewModel>(from arg in logHistory.LogHistory
                                                                            select new LicenseLogEventViewModel(arg));
            logHistory.OnLicenseLogEvent += LogHistoryOnLicenseLogEvent;
            // Runs SelectionNotify, so the dialog starts on the summary view with its title set.
            IsViewByEntitlementVisible = true;

            Metadata = metadata;
        }

        /// <summary>
        /// Log events can come from another thread. Such calls are re-posted to the dispatcher and
        /// run there again, so the collection is changed only on the UI thread. Without a running
        /// application, the event is dropped.
        /// </summary>
        private void LogHistoryOnLicenseLogEvent(object sender, LogEventArg logEventArg)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
                return;
            if (dispatcher.CheckAccess())
            {
                //.Add is not thread safe  and will be called from the licensing logger thread.
                if (LicenseLog == null)
                    return;
                LicenseLog.Add(new LicenseLogEventViewModel(logEventArg));
            }
            else
                dispatcher.BeginInvoke(new Action(() => LogHistoryOnLicenseLogEvent(sender, logEventArg)), null);
        }

        public ILicensing Service { get; private set; }

        public ICommand Activate
        {
            get { return new RelayCommand(OnActivateExecute); }
        }

        public string DialogMainMessage { get; private set; }

        public string DialogTitle { get; private set; }

        public ObservableCollection<LicenseLogEventViewModel> LicenseLog { get; private set; }

        public int SelectedTab
        {
            // Maps the visible view to a tab index: entitlement 0, source 1, log 2.
            get { return IsViewByEntitlementVisible ? 0 : IsViewBySourceVisible ? 1 : 2; }
        }


        /// <summary>
        /// Each view setter clears the other two flags. Clearing the only visible flag lets
        /// SelectionNotify fall back to the entitlement view, so one view is always visible.
        /// </summary>
        public bool IsViewByEntitlementVisible
        {
            get { return _isViewByEntitlementVisible; }
            set
            {
                if(_isViewByEntitlementVisible == value)
                    return;
                _isViewByEntitlementVisible = value;
                _isViewBySourceVisible = false;
                _isLogVisible = false;
                SelectionNotify();
            }
        }

        public bool IsViewBySourceVisible
        {
            get
            {
                return _isViewBySourceVisible;
            }
            set
            {
                if (_isViewBySourceVisible == value)
                    return;
                _isViewByEntitlementVisible = false;
                _isViewBySourceVisible = value;
                _isLogVisible = false;
                SelectionNotify();
            }
        }

        public bool IsLogVisible
        {
            get { return _isLogVisible; }
            set
            {
                if (_isLogVisible == value)
                    return;
                _isViewByEntitlementVisible = false;
                _isViewBySourceVisible = false;
                _isLogVisible = value;
                SelectionNotify();
            }
        }

        public ICommand SaveLog
        {
            get { return new RelayCommand(OnSaveLogExecute); }
        }

        public IEnumerable<SmpLicensingMetadata> Metadata { get; private set; }
        
        /// <summary>
        /// A cancelled dialog or empty filename ends without writing. Any failure while deleting or
        /// writing is shown in a message box.
        /// </summary>
        private void OnSaveLogExecute(object obj)
        {
            var filename = SoftMaxPro.Utilities.OpenSaveDialogHelper.DataPersistence.Filebased.GetFilename(null,string.Empty, string.Empty, "Log Files (*.log)|*.log|All Files (*.*)|*.*", true, string.Empty);
            if (string.IsNullOrEmpty(filename))
                return;
            try
            {
                if (File.Exists(filename))
                    File.Delete(filename);
                var fileContent = new List<string> { "----------- Session Log ------------" };
                // Each log line is written as "yy-MM-dd HH:mm:ss - entry".
                fileContent.AddRange(_logHistory.LogHistory.Select(arg => string.Format("{0:yy-MM-dd} {0:HH:mm:ss} - {1}", arg.LogTimeStamp, arg.LogEntry)).ToList());
                fileContent.Add("------- Entitlement Source ---------");
                foreach (var p in Service.GetAvailableEntitlements())
                {
                    fileContent.Add(string.Format("source:{0} - date activated: {1}", p.GetSourceName(), p.GetActivatedDate()));
                    fileContent.AddRange(p.GetEntitlements().Select(entitlement => string.Format("---> {0}", entitlement)));
                }
                fileContent.Add("----- Logged on entitlements -------");
                fileContent.AddRange(Service.GetLoggedOnTokens().Select(token => string.Format("---> {0}", token)));
                fileContent.Add("----- Licensing engine assembly used -------");
                fileContent.Add(Assembly.GetAssembly(Service.GetType()).FullName);
                File.WriteAllLines(filename, fileContent);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error while writing log.  " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);                
            }
        }
        
        /// <summary>
        /// When all three flags are false, it sets the entitlement flag, which calls this method
        /// again to set the title and raise the notifications.
        /// </summary>
        private void SelectionNotify()
        {
            if (!IsViewByEntitlementVisible && !IsViewBySourceVisible && !IsLogVisible)
            {
                IsViewByEntitlementVisible = true;
                return;
            }
            if (IsViewByEntitlementVisible)
                DialogTitle = "License Summary";
            else if (IsViewBySourceVisible)
                DialogTitle = "License Details";
            else if (IsLogVisible)
                DialogTitle = "License Log";

            OnPropertyChanged("DialogTitle");
            OnPropertyChanged("IsViewByEntitlementVisible");
            OnPropertyChanged("IsViewBySourceVisible");
            OnPropertyChanged("IsLogVisible");
            OnPropertyChanged("SelectedTab");
        }

        /// <summary>
        /// View must be assigned before this command runs.
        /// </summary>
        private void OnActivateExecute(object o)
        {
            View.ShowActivate(this);
        }
        
        public interface ILicenseDisplayView
        {
            void ShowActivate(LicenseDisplayViewModel licenseDisplayViewModel);
        }

    }
}
