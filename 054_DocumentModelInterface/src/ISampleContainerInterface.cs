namespace DocumentModelInterface
{
    /// <summary>
    /// Common base of the plate and cuvette data access interfaces; callers pass it around as a
    /// handle to the sample container of the document model.
    /// </summary>
    public interface ISampleContainerInterface
    {
    }
}
