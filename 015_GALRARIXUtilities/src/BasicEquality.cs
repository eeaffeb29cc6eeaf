/*
 * Null checks and runtime-type checks for a pair of objects being compared for equality.
 */
using System;

namespace GALRARIX.Utilities
{
  public static class BasicEquality
  {
    public static bool AreBothNullOrBothNotNull(object obj1, object obj2)
    {
      if (obj1 == null && obj2 != null || obj2 == null && obj1 != null)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Compares exact runtime types, so a derived instance never matches its base type. Throws if
    /// either argument is null.
    /// </summary>
    public static bool AreSameTypeCompare(object obj1, object obj2)
    {
      if (obj1 != null && obj2 != null)
      {
        if (obj1.GetType() != obj2.GetType())
        {
          return false;
        }

        return true;
      }

      throw new NullReferenceException("Comparing Null Objects. The object used to compare are not initialized.");
    }
  }
}
