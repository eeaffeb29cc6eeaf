/*
 * Holds the read order choices for a plate area together with the WPF control that edits them.
 * PropertyChanged is raised when the supported or selected read order changes. Instances come from
 * Generate, and ReadAreaSettingsChanged is raised only when a caller invokes
 * NotifyReadAreaSettingsChange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace AcquisitionPlanLib
{
    public sealed class ReadAreaSettingsImpl : IReadAreaSettings, INotifyPropertyChanged
    {
        #region Member Variables
        
        private string mSelectedReadOrder;
        private IEnumerable<string> supportedReadOrder;

        #endregion

        #region Constructors 

        public static IReadAreaSettings Generate(Control control, IEnumerable<string> allReadOrder)
        {
            return new ReadAreaSettingsImpl(control, allReadOrder);
        }

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check even when nobody
        /// subscribes.
        /// </summary>
        public event EventHandler<EventArgs> ReadAreaSettingsChanged = (c, e) => {};
        
        private ReadAreaSettingsImpl(Control control, IEnumerable<string> allReadOrder)
        {
            EditingControl = control;
            SupportedReadOrder = allReadOrder;
        }

        #endregion
        
        #region Public Methods

        public Control EditingControl
        {
            get; 
            set;
        }

        public string PlateAreaFillType
        {
            get; 
            set;
        }

        public IEnumerable<string> SupportedReadOrder
        {
            get { return supportedReadOrder; }
            set
            {
                supportedReadOrder = value;
                OnPropertyChanged("SupportedReadOrder");
            }
        }

        /// <summary>
        /// A value outside SupportedReadOrder is rejected with ArgumentOutOfRangeException before
        /// anything changes. Replacing SupportedReadOrder later does not re-check the current
        /// selection.
        /// </summary>
        public string SelectedReadOrder
        {
            get { return mSelectedReadOrder; }
            set
            {
                if (!SupportedReadOrder.Contains(value))
                {
                    throw new ArgumentOutOfRangeException(SelectedReadOrder);
                }
                mSelectedReadOrder = value;
                OnPropertyChanged("SelectedReadOrder");
            }
        }

        public void NotifyReadAreaSettingsChange()
        {
            // Passes null as the event arguments, so handlers must not rely on them.
            ReadAreaSettingsChanged(this, null);
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
