/*
 * Contract for injector actions that target injectors chosen through InjectorSel.
 */
namespace Gimli.JsonObjects.InjectorMaintenance
{
    public interface IInjectorSpecificAction
    {
        InjectorSel Injector { get; set; }
    }
}
