/*
 * Notification that carries an InjectorsUpdate value describing a change in injector status.
 */
using System;
using Gimli.JsonObjects.InjectorMaintenance;

namespace Gimli.Shared.Actors.Messages.InjectorMaintenance
{
    [Serializable]
    public class InjectorStatusChangedMessage
    {
        public InjectorsUpdate Injectors { get; set; }
    }
}
