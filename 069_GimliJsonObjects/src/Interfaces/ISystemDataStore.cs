namespace Gimli.JsonObjects.Interfaces
{
    /// <summary>
    /// The store of system data, made by an ISystemDataStoreFactory.
    /// </summary>
    public interface ISystemDataStore
    {
    }
}
