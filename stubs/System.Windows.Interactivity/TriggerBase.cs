// Stands in for the Blend SDK's System.Windows.Interactivity (triggers and actions), which is not
// served here. A trigger is attached to one element and, when it fires, runs its actions in order.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction : DependencyObject
    {
        protected internal abstract void Invoke(object parameter);
    }

    public abstract class TriggerBase<T> : DependencyObject where T : DependencyObject
    {
        public Collection<TriggerAction> Actions { get; } = new Collection<TriggerAction>();

        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.Invoke(parameter);
            }
        }
    }
}
