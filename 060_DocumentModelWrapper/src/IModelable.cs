namespace DocumentModelWrapper
{
    /// <summary>
    /// A model object the user can name.
    /// </summary>
    public interface IModelable
    {
        string Name { get; set; }
    }
}
