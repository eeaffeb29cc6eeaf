/*
 * Declares one event, ValuePropertyChanged, that carries ValuePropertyChangedEventArgs to its
 * subscribers.
 */
using System;

namespace BelleRo.Utilities.Parameters
{
  public interface INotifyValuePropertyChanged
  {
    event EventHandler<ValuePropertyChangedEventArgs> ValuePropertyChanged;
  }
}
