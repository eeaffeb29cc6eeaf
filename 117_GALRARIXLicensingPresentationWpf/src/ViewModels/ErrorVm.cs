/*
 * Holds one error message for an activation results list, raising PropertyChanged when the text
 * changes.
 */
namespace GALRARIX.Licensing.Presentation.Wpf.ViewModels
{
    internal class ErrorVm : VmBase
    {
        private string _errorMesssage;

        public string ErrorMesssage
        {
            get { return _errorMesssage; }
            set
            {
                if (value == _errorMesssage) return;
                _errorMesssage = value;
                OnPropertyChanged("ErrorMesssage");
            }
        }
    }
}
