/*
 * Sender-plus-arguments event delegate carrying PageLinkEventArgs to its handlers.
 */
namespace Nordanix.Controls {

   public delegate void PageLinkEventHandler(object sender, PageLinkEventArgs e);
}
