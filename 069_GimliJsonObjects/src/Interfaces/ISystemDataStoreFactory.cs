/*
 * Factory contract whose Generate method returns a new ISystemDataStore instance.
 */
namespace Gimli.JsonObjects.Interfaces
{
    public interface ISystemDataStoreFactory
    {
        ISystemDataStore Generate();
    }
}
