/*
 * Event delegate passing a sender and PropertySpecEventArgs to its handlers.
 */
namespace Nordanix.Utilities {
   public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
