using System;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace GALRARIX.SoftMaxPro.CommonWpfLibraryModel
{

    /// <summary>
    /// NotifyPropertyChanged gives ability for derived
    /// classes to use OnPropertyChanged with intellisense support.
    /// </summary>
    public class NotifyPropertyChanged :INotifyPropertyChanged
    {

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private Methods

        private string GetPropertyName<T>(Expression<Func<T>> propertyCallExpression)
        {
            // Only a plain member access such as () => Name yields a name; any other lambda body
            // falls through to an empty name.
            var memberExpression = propertyCallExpression.Body as MemberExpression;
            if (memberExpression != null)
            {
                return memberExpression.Member.Name;
            }
            // An empty property name tells WPF bindings that every property of the object may have
            // changed.
            return string.Empty;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// This provides support for intellisense. Use this function when establishing
        /// OnPropertyChanged.
        /// </summary>
        /// <typeparam name="T">Generic type of property</typeparam>
        /// <param name="propertyCallExpression">Expression defining property name.</param>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyCallExpression)
        {
            // The name is taken from the expression tree, so renaming the property renames the
            // notification with it.
            string propertyName = GetPropertyName(propertyCallExpression);

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Wrapper PropertyChanged event to expose to derived class
        /// </summary>
        /// <param name="name">name of the property that has been modified.</param>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // The handler is read twice, so an unsubscribe from another thread between the test
            // and the call can leave it null.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }



        #endregion
    }
}
