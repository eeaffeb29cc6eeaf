/*
 * Holds a document's views, lets new ones be added, and exposes a settable current view with an
 * event for its changes.
 */
using System;
using System.Collections.Generic;
using SoftMaxPro.DocumentExtensions;

namespace SoftMaxPro.Services
{
    public interface IDocumentViews
    {
        event EventHandler CurrentViewChanged;

        void AddView(IDocumentView view);
        IEnumerable<IDocumentView> AllViews { get; }
        IDocumentView CurrentView { get; set; }
    }
}
