/*
 * Combines the document view and zoomable view contracts and adds a parameterless ZoomChanged
 * call.
 */
namespace GALRARIX.Workflow.SoftMaxPro.DocumentView
{
    using global::SoftMaxPro.DocumentExtensions;

    internal interface IDocumentWorkflowView : IDocumentView, IZoomableView
    {
        #region Public methods

        void ZoomChanged();

        #endregion Public methods
    }
}
