using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.Interfaces;

namespace GALRARIX.SoftMaxProGxP.ViewModel
{
    /// <summary>
    /// The base class for all ViewModel classes in the application.
    ///  + Implements the Dispose method
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        #region Implementation of INotifyPropertyChanged
        /// <summary>
        ///     Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IDisposable
        /// <summary>
        ///     Gets or sets the dialog manager ui.
        /// </summary>
        /// <value>The dialog manager ui.</value>
        public IDialogManager DialogManagerUI { get; set; }

        #region Disposable: Methods, Variables
        
        /// <summary>
        ///     Gets a value indicating whether this <see cref="ViewModelBase"/> has been disposed.
        /// </summary>
        /// <value><c>true</c> if disposed; otherwise, <c>false</c>.</value>
        public bool Disposed { get; private set; }

        /// <summary>
        ///     Raises this object's <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The property that has a new value.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so a subscriber removed between the null check and the call cannot
            // cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #region Implementation of IDisposable

        /// <summary>
        ///     Releases all the resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        
        /// <summary>
        ///     Override this method to free up your subclasses
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return at once, so teardown in overrides that call the base last may
            // run more than once unless they check Disposed first.
            if (Disposed)
            {
                return;
            }

            Disposed = true;
        }

        #endregion
        #endregion
    }
}
