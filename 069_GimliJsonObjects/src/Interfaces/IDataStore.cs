namespace Gimli.JsonObjects.Interfaces
{
    /// <summary>
    /// A store of documents, made by an IDataStoreFactory.
    /// </summary>
    public interface IDataStore
    {
    }
}
