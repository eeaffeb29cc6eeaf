/*
 * Sets up the acquisition settings ribbon group and raises property-change notifications so its
 * XAML bindings can refresh. The group uses itself as its binding source.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Ribbon;
using SoftMaxPro.ApplicationController;
using SoftMaxPro.Constants;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxProApp.Ribbon
{
    /// <summary>
    /// Interaction logic for AcquisitionSettingsRibbonGroup.xaml
    /// </summary>
    public partial class AcquisitionSettingsRibbonGroup : INotifyPropertyChanged
    {
        #region Constructors
        public AcquisitionSettingsRibbonGroup()
        {
            InitializeComponent();
            // XAML bindings without an explicit source resolve against this object, so its own
            // properties and change notifications drive them.
            this.DataContext = this;
        }
        #endregion

        #region Notification members

        /// <summary>
        /// Property Change event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invoke Property Change event
        /// </summary>
        /// <param name="name"></param>
        protected void OnPropertyChanged(string name)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
