/*
 * Lets a caller hand an object its document services and an application service provider.
 */
namespace GALRARIX.Workflow.SoftMaxPro.Activities
{
    using global::SoftMaxPro.Services;

    public interface IDocumentContainer
    {
        void SetDocumentServices(IDocumentServices value);

        void SetApplicationServiceProvider(IApplicationServiceProvider value);
    }
}
