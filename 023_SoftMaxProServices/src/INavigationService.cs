/*
 * Reports which document is selected and signals when the selection changes.
 */
using System;

namespace SoftMaxPro.Services
{
    public interface INavigationService
    {
        event EventHandler SelectionChanged;

        IDocumentPublic SelectedDocument { get; }
    }
}
