namespace SoftMaxPro
{
    /// <summary>
    /// One tag of a stored document; system tags are set by the program, the others by users.
    /// </summary>
    public interface ITagItem
    {
        string name { get; }

        bool system { get; }
    }
}
