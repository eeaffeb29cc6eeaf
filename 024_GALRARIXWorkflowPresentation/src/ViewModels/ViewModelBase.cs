/*
 * Base for view models that raise INotifyPropertyChanged; CallerMemberName lets a property setter
 * call OnPropertyChanged without naming itself, and the null-conditional invoke makes raising with
 * no subscribers a no-op.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GALRARIX.Workflow.Annotations;

namespace GALRARIX.Workflow.Presentation.ViewModels
{
    [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public virtual event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
