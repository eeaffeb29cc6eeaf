namespace SoftMaxPro.LMBPlugIn
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Extension Methods for arrays.
  /// </summary>
  public static class ArrayHelper
  {
    /// <summary>
    /// Initialize the collection values.
    /// </summary>
    /// <typeparam name="T">Element type of the collection</typeparam>
    /// <param name="source">Value</param>
    /// <param name="defaultValue">Default values to the array</param>
    /// <param name="size">Size of the array</param>
    public static void Initialize<T>(this ICollection<T> source, T defaultValue, int size)
    {
      // The collection is only appended to, never cleared, so existing items stay ahead of the new
      // ones; a size of zero or less adds nothing.
      if (source == null)
      {
        throw new ArgumentNullException(Properties.Resources.ExceptionArgumentNull);
      }

      // Every slot receives the same defaultValue, so for a reference type all added entries point
      // at one shared object.
      for (int i = 0; i < size; i++)
      {
        source.Add(defaultValue);
      }
    }
  }
}
