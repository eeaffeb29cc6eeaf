/*
 * Runs the offline activation flow. The user saves a C2V file holding the machine fingerprint from
 * Licensing.GetFingerprint, then takes it to the activation website, which can be copied to the
 * clipboard or saved as a shortcut. The user then picks the returned V2C file. On Activate, the
 * base class calls PreActivation on the UI thread, which checks the V2C file and reads its text.
 * Then OnAsyncActivate passes that text and NewKey to Licensing.ActivateOffline on the background
 * task. So the two overrides share _v2CContent, and the read must finish before the task starts.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    internal class ActivateOfflineVm : ActivateVmBase
    {
        private string _c2VSaveLocation;
        private string _v2CFileLocation;
        private string _c2VCreationStatus;
        private string _activationWebSiteUrl;
        /// <summary>
        /// Filled only by PreActivation and read by OnAsyncActivate. It is not cleared after
        /// activation.
        /// </summary>
        private string _v2CContent;

        /// <summary>
        /// Default dialog and file implementations are created here. Both properties have public
        /// setters, so either can be replaced after construction.
        /// </summary>
        public ActivateOfflineVm(ILicensing licensing) : base(licensing)
        {
            Dialogs = new WpfDialogs();
            FileIo = new SystemFileIo();
        }

        public string C2VSaveLocation
        {
            get { return _c2VSaveLocation; }
            set
            {
                if (value == _c2VSaveLocation) return;
                _c2VSaveLocation = value;
                OnPropertyChanged("C2VSaveLocation");
            }
        }

        public string C2VCreationStatus
        {
            get { return _c2VCreationStatus; }
            set
            {
                if (value == _c2VCreationStatus) return;
                _c2VCreationStatus = value;
                OnPropertyChanged("C2VCreationStatus");
            }
        }

        public string V2CFileLocation
        {
            get { return _v2CFileLocation; }
            set
            {
                if (value == _v2CFileLocation) return;
                _v2CFileLocation = value;
                OnPropertyChanged("V2CFileLocation");
            }
        }

        public IDialog Dialogs { get; set; }
        public IFileIo FileIo { get; set; }

        public string ActivationWebSiteUrl
        {
            get { return _activationWebSiteUrl; }
            set
            {
                if (_activationWebSiteUrl == value) return;
                _activationWebSiteUrl = value;
                OnPropertyChanged("ActivationWebSiteUrl");
            }
        }

        /// <summary>
        /// Each read builds a new Command with no CanExecute predicate, so saving a C2V file stays
        /// enabled even while an activation is running.
        /// </summary>
        public ICommand SaveC2VFile
        {
            get { return new Command(OnSaveC2VFile); }
        }

        public ICommand CopyWebsiteToClipboard
        {
            get
            {
                return new Command(
                    o =>
                        {
                            Clipboard.SetDataObject(ActivationWebSiteUrl);
                        });
            }
        }

        public ICommand SelectV2CFile
        {
            get { return new Command(OnSelectV2CFile); }
        }

        public ICommand SaveUrlToDisk { get { return new Command(OnSaveUrlToDiskExecute); } }

        /// <summary>
        /// Writes an Internet shortcut: an "[InternetShortcut]" section header followed by a "URL="
        /// line holding ActivationWebSiteUrl. If the dialog is cancelled, nothing is written. Only
        /// an IOException is shown as an error dialog; other exceptions propagate to the caller.
        /// </summary>
        private void OnSaveUrlToDiskExecute(object o)
        {
            string filePath;

            var result = Dialogs.ShowSaveFileDialog(
                filter: "URL (*.url)|*.url|All files (*.*)|*.*"
                , initialDirectory: Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                , fileName: out filePath);

            if (!result)
            {
                return;
            }

            try
            {
                using (var streamWriter = new StreamWriter(filePath))
                {
                    streamWriter.WriteLine("[InternetShortcut]");
                    streamWriter.WriteLine("URL=" + ActivationWebSiteUrl);
                    streamWriter.Flush();
                }
            }
            catch(IOException exception)
            {
                Dialogs.ShowErrorMessage(@"Error", exception.Message);
            }
        }

        protected override System.Collections.Generic.IEnumerable<IEntitlement> OnAsyncActivate()
        {
            return Licensing.ActivateOffline(NewKey, _v2CContent);
        }

        /// <summary>
        /// Both path checks run before returning, so every applicable error is listed together in
        /// ActivateResults. The whole V2C file is then read into _v2CContent, so the background
        /// task never touches the file system. A read IOException adds the resource message with
        /// the exception text appended and returns false, which stops the base class from creating
        /// a task.
        /// </summary>
        protected override bool PreActivation()
        {
            bool hasError = false;
            if (string.IsNullOrEmpty(V2CFileLocation))
            {
                ActivateResults.Add( new ErrorVm {ErrorMesssage = Properties.Resources.ActivateOfflineVm_PreActivation_UndefinedV2CFileLocation});
                hasError = true;
            }

            if (!FileIo.FileExists(V2CFileLocation))
            {
                ActivateResults.Add( new ErrorVm {ErrorMesssage = Properties.Resources.ActivateOfflineVm_PreActivation_VendorToCustomerFileDoesNotExits});
                hasError = true;
            }

            if (hasError)
            {
                return false;
            }

            try
            {
                _v2CContent = FileIo.ReadAllFileText(V2CFileLocation, FileMode.Open, FileAccess.Read);
            }
            catch (IOException exception)
            {
                ActivateResults.Add( new ErrorVm {ErrorMesssage = Properties.Resources.ActivateOfflineVm_PreActivation_FailedToReadV2CFile + exception.Message});
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only records the chosen path. The file is not opened until PreActivation runs on the
        /// next Activate.
        /// </summary>
        private void OnSelectV2CFile(object o)
        {
            string filePath;

            var result = Dialogs.ShowOpenFileDialog(
                filter: "Vendor To Customer files (*.v2c)|*.v2c|All files (*.*)|*.*"
                , initialDirectory: Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                , fileName: out filePath);

            if (result)
            {
                V2CFileLocation = filePath;
            }
        }

        /// <summary>
        /// If the dialog is cancelled, the previous C2VSaveLocation and status stay unchanged. A
        /// confirmed path is stored and the file is written at once by CreateC2V.
        /// </summary>
        private void OnSaveC2VFile(object o)
        {
            string filePath;

            var result = Dialogs.ShowSaveFileDialog(
                filter: "Customer To Vendor files (*.c2v)|*.c2v|All files (*.*)|*.*"
                , initialDirectory: Environment.GetFolderPath(Environment.SpecialFolder.Personal)
                , fileName: out filePath);

            if (!result)
            {
                return;
            }

            C2VSaveLocation = filePath;

            CreateC2V();
        }

        /// <summary>
        /// Reports every outcome through C2VCreationStatus instead of throwing. An empty location,
        /// an empty fingerprint, or any exception while writing each sets its failure text and
        /// stops. Only a completed write reaches the success text.
        /// </summary>
        private void CreateC2V()
        {
            if (string.IsNullOrEmpty(C2VSaveLocation))
            {
                C2VCreationStatus = Properties.Resources.ActivateOfflineVm_CreateC2V_C2VFileLocationIsNotDefined;
                return;
            }

            var fingerprint = Licensing.GetFingerprint();

            if (fingerprint.Length == 0)
            {
                C2VCreationStatus = Properties.Resources.ActivateOfflineVm_CreateC2V_FailedToGenerateC2V;
                return;
            }

            try
            {
                // The fingerprint string is written as UTF-8 bytes.
                var bytes = Encoding.UTF8.GetBytes(fingerprint);
                FileIo.CreateFile(C2VSaveLocation, bytes, fingerprint.Count());
            }
            catch (Exception ex)
            {
                C2VCreationStatus = string.Format(Properties.Resources.ActivateOfflineVm_CreateC2V_ErrorOccuredWhileWritingFile, ex.Message);
                return;
            }
            C2VCreationStatus = Properties.Resources.ActivateOfflineVm_CreateC2V_Success;
        }

        /// <summary>
        /// The base call comes first; it clears NewKey and the results and raises
        /// ActivationComplete. The offline paths and status are reset afterwards, and
        /// ActivationWebSiteUrl is kept.
        /// </summary>
        protected override void OnActivationComplete()
        {
            base.OnActivationComplete();

            C2VCreationStatus = string.Empty;
            V2CFileLocation = string.Empty;
            C2VSaveLocation = string.Empty;
        }
    }
}
