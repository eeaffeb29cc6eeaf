using System;

namespace Nordanix.Controls
{
    public class PageLinkEventArgs : EventArgs
    {
        /// <summary>
        /// Null when the change concerns the list as a whole or a batch of edits.
        /// </summary>
        public PageLink Link;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageLinkEventArgs" /> class.
        /// </summary>
        public PageLinkEventArgs(PageLink link)
        {
            Link = link;
        }
    }
}
