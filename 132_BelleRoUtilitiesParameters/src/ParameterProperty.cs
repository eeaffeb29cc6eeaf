/*
 * Holds a facet, whether it has been set, and flags choosing copy or serialization; Option is
 * settable only within this class or subclasses.
 */
namespace BelleRo.Utilities.Parameters
{
  internal class ParameterProperty
  {
    public ParameterProperty(
        Facets facet,
        bool isPropertySet,
        Options options)
    {
      Facet = facet;
      IsPropertySet = isPropertySet;
      Option = options;
    }

    public bool IsPropertySet { get; set; }
    public Facets Facet { get; set; }
    public Options Option { get; protected set; }

    [System.FlagsAttribute]
    internal enum Options
    {
      None = 0x00,
      Serialize = 0x01,
      Copy = 0x02,
      CopyAndSerialize = 0x03,
    }
  }
}
