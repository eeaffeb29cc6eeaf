namespace SoftMaxPro
{
    /// <summary>
    /// The part of a document section that services and plug-ins may see.
    /// </summary>
    public interface ISectionPublic
    {
        string Name { get; set; }
    }
}
