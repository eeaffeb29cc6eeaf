/*
 * View model for an auto log-off dialog that counts down once per second on the dispatcher thread
 * and shows the remaining seconds in CurrentStatusString. The constructor formats the first
 * message and starts a one-second DispatcherTimer. Each tick reformats the message and decrements
 * the counter. When the counter reaches zero, the timer stops and IsDialogClose is set to false,
 * which raises PropertyChanged so that a bound view can react.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Represents a ViewModel for the workstation AutoLogOff Dialog.
    /// </summary>
    public class AutoLogOffDialogViewModel : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// The current status string.
        /// </summary>
        public static readonly DependencyProperty CurrentStatusStringProperty =
            DependencyProperty.Register("CurrentStatusString", typeof(string), typeof(AutoLogOffDialogViewModel),
                                        new FrameworkPropertyMetadata());

        private DispatcherTimer mTimer;

        private bool? mIsDialogClose;

        /// <summary>
        /// Gets or sets the current status string.
        /// </summary>
        [Bindable(true)]
        public string CurrentStatusString
        {
            get { return (string)GetValue(CurrentStatusStringProperty); }
            set { SetValue(CurrentStatusStringProperty, value); }
        }

        public string DialogTitle
        {
            get
            {
                return ResourceHelper.GetString("AutoLogOffDialogTitle");
            }
        }

        /// <summary>
        /// Seconds left; starts at 60 and is decremented once per tick.
        /// </summary>
        private int countdown = 60;

        public AutoLogOffDialogViewModel()
        {
            CurrentStatusString = string.Format(ResourceHelper.GetString("AutoLogOffMessage"), countdown,'\n');
            mTimer = new DispatcherTimer();
            mTimer.Interval = TimeSpan.FromSeconds(1);
            mTimer.Tick += new EventHandler(mTimer_Tick);
            mTimer.Start();
        }

        private void mTimer_Tick(object sender, EventArgs e)
        {
            // Post-decrement, so the message shows the value from before the decrement: the
            // constructor shows 60, the first tick shows 60 again and leaves 59, and the sixtieth
            // tick shows 1 and leaves 0.
            CurrentStatusString = string.Format(ResourceHelper.GetString("AutoLogOffMessage"), countdown--, '\n');
            if (countdown == 0)
            {
                mTimer.Stop();
                // Assigning through the property rather than the field is what raises
                // PropertyChanged for IsDialogClose.
                this.IsDialogClose = false;
            }
        }

        public bool? IsDialogClose
        {
            get
            { return mIsDialogClose; }
            set 
            {
                mIsDialogClose = value;
                OnPropertyChanged("IsDialogClose"); 
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
