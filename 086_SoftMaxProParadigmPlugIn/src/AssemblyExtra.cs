using System;

/// <summary>
/// This custom attribute type can be applied to an assembly, allowing the assembly to carry extra data.
/// This type is not defined as a nested class in order to prevent name space pollution of the classes provided in this file.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyExtra : Attribute {

   /// <summary>
   /// Assembly Extra constructor
   /// </summary>
   /// <param name="extraData">
   /// Assembly Extra Data
   /// </param>
   public AssemblyExtra(string extraData) {
      m_extraData = extraData;
   }

   /// <summary>
   /// method returns the extra data
   /// </summary>
   /// <returns>
   /// Assembly extra data
   /// </returns>
   public override string ToString() {
      // Returns the stored string as is, so a null argument makes this return null rather than an
      // empty string.
      return m_extraData;
   }

   /// <summary>
   /// gets the extra data field
   /// </summary>
   public string ExtraData {
      get { return m_extraData; }
   }

   /// <summary>
   /// Only the constructor assigns this field, so it stays whatever string was passed in, including
   /// null; the initializer is overwritten before any member can read it.
   /// </summary>
   private string m_extraData = null;
}
