namespace Gimli.JsonObjects.Parameter
{
  using System;

  /// <summary>
  /// Old and new value of a changed parameter.
  /// </summary>
  [Serializable]
  public class GimliValueChangedEvent : EventArgs
  {
    /// <summary>
    /// 
    /// </summary>
    public GimliValueChangedEvent(object oldValue, object newValue)
    {
      OldValue = oldValue;
      NewValue = newValue;
    }

    /// <summary>
    /// 
    /// </summary>
    public object OldValue { get; }

    /// <summary>
    /// 
    /// </summary>
    public object NewValue { get; }
  }
}
