/*
 * Empty logout message; its type alone is the request.
 */
using System;

namespace Gimli.Shared.Actors.Messages.Outbound
{
    [Serializable]
    public class GxpLogoutMessage
    {
    }
}
