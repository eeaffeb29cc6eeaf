/*
 * Notification that carries the InjectorsSetup describing the changed injector configuration.
 */
using System;
using Gimli.JsonObjects.InjectorMaintenance;

namespace Gimli.Shared.Actors.Messages.InjectorMaintenance
{
    [Serializable]
    public class InjectorConfigChangedMessage
    {
        public InjectorsSetup InjectorsSetup { get; set; }
    }
}
