/*
 * Declares a value holder that raises value-change events: an object Value with get and set
 * methods, a check against its Limiter, and a reset to the default value.
 */
using System.Diagnostics.CodeAnalysis;

namespace BelleRo.Utilities.Parameters
{
  public interface IValue : INotifyValuePropertyChanged
  {
    object Value { get; set; }
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
    object GetValueAsObject();
    void SetValueAsObject(object newValue);

    bool IsValueWithinLimits();
    void ResetToDefault();
    IParameterLimit Limiter { get; }
  }
}
