using SoftMaxPro.AutomationExtensions;

using System;

using NO_RETURN_VALUE = SoftMaxPro.AutomationClient.ExcelWorkflow.Callback.NoReturnValue;

namespace SoftMaxPro.AutomationClient.ExcelWorkflow.Callback
{
  /// <summary>
  /// Holds one macro's return value and type. A VBA string[*] array becomes a zero-based string[]
  /// so callers can treat it like any .NET array.
  /// </summary>
  public class MacroResult
  {
    /// <summary>
    /// Shared by every macro that returns nothing. The null branches below read their value and
    /// type from this instance.
    /// </summary>
    public static MacroResult NO_MACRO_RESULT = new MacroResult(NO_RETURN_VALUE.NO_RETURN_VALUE);
    private Type mType;
    private object mValue;

    public MacroResult(object returnValue)
    {
      MakeResultDotNetFriendly(returnValue);
    }

    public MacroResult(object returnValue, Type returnType)
    {
      MakeResultDotNetFriendly(returnValue, returnType);
    }

    /// <summary>Converts the <paramref name="returnValue"/> into a .Net friendly type.
    /// Currently a VBA string[*] will be converted to a .Net string[].
    /// <para>If the <paramref name="returnValue"/> is null, the type/value will be set to NO_RETURN_VALUE.</para>
    /// </summary>
    /// <param name="returnValue">any value </param>
    private void MakeResultDotNetFriendly(object returnValue)
    {
      if (returnValue == null)
      {
        mValue = NO_MACRO_RESULT.MacroResultValue;
        mType = NO_MACRO_RESULT.MacroResultType;
      }
      else
      {
        MakeResultDotNetFriendly(returnValue, returnValue.GetType());
      }
    }

    /// <summary>Converts the <paramref name="returnValue"/> into a .Net friendly type and captures the passed in <paramref name="returnType"/>.
    /// Currently a VBA string[*] will be converted to a .Net string[].
    /// <para>If the <paramref name="returnValue"/> is null, the type/value will be set to NO_RETURN_VALUE.</para>
    /// <para>If the passed in type is null then the value's GetType will be used.</para>
    /// </summary>
    /// <param name="returnValue">any value. can be null</param>
    /// <param name="returnType"> the type of the value. </param>
    private void MakeResultDotNetFriendly(object returnValue, Type returnType)
    {
      if (returnValue == null)
      {
        mValue = NO_MACRO_RESULT.MacroResultValue;
        mType = NO_MACRO_RESULT.MacroResultType;
        return;
      }

      mValue = returnValue;
      if (returnType == null)
      {
        returnType = returnValue.GetType();
      }

      mType = returnType;
      // A VBA array with a non-zero lower bound reports the type name "System.String[*]". Other
      // types, including a normal string[], are kept as given.
      if (!returnType.FullName.Equals("System.String[*]"))
      {
        //Not a VBA array, so nothing to do
        return;
      }

      Array valueAsArray = (Array)returnValue;
      string[] stringsValue = new string[valueAsArray.Length];
      int index = 0;
      // foreach walks the array in storage order whatever its lower bound, so the copy starts at
      // index 0. For example, a VBA array with bounds 1 to 3 becomes string[3].
      foreach (var item in valueAsArray)
      {
        // A null element in the array is kept as null.
        stringsValue[index] = item == null ? null : item.ToString();
        index++;
      }

      mValue = stringsValue;
      // The type is reset to string[] here. A returnType passed in by the caller is not kept.
      mType = mValue.GetType();
    }

    /// <summary>
    /// Returns the Type of the result.
    /// </summary>
    public Type MacroResultType
    {
      get { return mType; }
    }

    /// <summary>
    /// Returns the value of the result.
    /// </summary>
    public object MacroResultValue
    {
      get { return mValue; }
    }
  }
}
