using System;

namespace Gimli.Shared.Actors.Actors
{
    /// <summary>
    /// Key of one shutdown block: the reason and an id of its own, so that the same reason given
    /// twice gives two keys.
    /// </summary>
    public class ReasonIdentifier
    {
        public ShutdownForbiddenReason Reason { get; set; }

        public Guid Id { get; set; } = Guid.NewGuid();
    }
}
