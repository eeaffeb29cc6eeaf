/*
 * Holds the text and title for a simple message dialog whose OK command closes the dialog through
 * DialogManagerUI, if one is attached.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Resources;
using GALRARIX.SoftMaxProGxP.Commands;
using GALRARIX.SoftMaxProGxP.Properties;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    public class GxPMessageViewModel : ViewModelBase
    {
        #region Data Members

        private string mGxPMessage = string.Empty;

        #endregion

        #region Public Properties
        
        public string GxPMessageDialogTitle
        {
            get;
            set;
        }
        public string GxPMessage
        {
            get
            {
                return mGxPMessage;
            }
            set
            {
                // The value is trimmed before it is stored, so a null value throws here.
                mGxPMessage = value.Trim();
                OnPropertyChanged("GxPMessage");
            }
        }

        #endregion

        #region Public Constructors

        public GxPMessageViewModel()
        {
            
        }

        #endregion

        #region Public Commands

        /// <summary>
        /// A new RelayCommand is created on every read rather than being cached.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(param => OnOk());
            }
        }

        #endregion

        #region Private Functions

        private void OnOk()
        {
            if(DialogManagerUI != null)
            {
                DialogManagerUI.CloseUI();
            }
        }

        /// <summary>
        /// Looks up a named string in the project's Resources table; ResourceManager returns null
        /// for a name it does not contain.
        /// </summary>
        private static string GetResourceString(string resource)
        {
            return Resources.ResourceManager.GetString(resource);
        }

        #endregion
    }
}
