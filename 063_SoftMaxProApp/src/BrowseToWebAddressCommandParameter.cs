/*
 * Bundles a target address, a display description and an optional fallback handler for a browse
 * command.
 */
using System;

namespace SoftMaxProApp
{
    public class BrowseToWebAddressCommandParameter
    {
        public Uri DestinationWebAddress { get; set; }
        public string Description { get; set; }
        public EventHandler AlternateActionHandler { get; set; }
    }
}
