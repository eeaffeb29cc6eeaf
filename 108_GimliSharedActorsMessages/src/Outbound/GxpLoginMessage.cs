/*
 * Login message that carries the GxpUser to sign in.
 */
using System;
using Gimli.JsonObjects.Outbound;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class GxpLoginMessage
    {
        public GxpUser GxpUser { get; set; }
    }
}
