using System;

// This attribute is used to pass more information about the assembly software version; the version number of the assembly itself is limited to 4 numbers
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyExtra : Attribute
{
    /// <summary>
    /// The text is stored as given, so a null argument gives a null ExtraData and a null ToString
    /// result.
    /// </summary>
    public AssemblyExtra(string extraData)
    {
        m_extraData = extraData;
    }

    public override string ToString()
    {
        return m_extraData;
    }

    public string ExtraData { get { return m_extraData; } }

    private string m_extraData = null;
}
