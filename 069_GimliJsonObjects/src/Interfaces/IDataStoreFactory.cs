/*
 * Factory contract whose Generate method returns a new IDataStore instance.
 */
namespace Gimli.JsonObjects.Interfaces
{
    public interface IDataStoreFactory
    {
        IDataStore Generate();
    }
}
