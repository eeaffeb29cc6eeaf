/*
 * Shows audit trails in a dialog, renders them to a bitmap for printing, and opens a dialog for
 * adding a note. Viewing and printing both build an AuditTrailViewModel from the trails gxp
 * returns for the audit key. Printing also passes a width limit and marks the dialog as a print
 * dialog. It then opens the dialog, snapshots its audit-point element with page-break row
 * candidates, and closes it again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GALRARIX.GxPInterface;
using GALRARIX.SoftMaxProGxP.View;
using GALRARIX.SoftMaxProGxP.ViewModel;
using GALRARIX.SoftMaxProGxPInterface;

namespace GALRARIX.SoftMaxProGxP.Audit
{
    public class ManualAuditTrail : IAuditTrailRequestHandler
    {
        // DPI of the monitor depends on each monitor, but output device(print preview image) for RenderTargetBitmap is 96 dip basically.
        // Decide the maximum width considering width of print image.
        private static double TargetDPI = 96;
        /// <summary>
        /// Width limit in device-independent units, passed to the view model only when printing; at
        /// 96 DPI one unit renders as one pixel.
        /// </summary>
        private static double MaxWidth = 650;
        public void ViewAuditTrail(IGxPInterface gxp, IAuditManager iAuditManager, string auditKey, string sessionId, string header)
        {
            var auditTrailDialog = new AuditTrailDialog(new AuditTrailViewModel(gxp, iAuditManager, auditKey, sessionId, header, gxp.GetAuditTrails(auditKey)))
            {
                IsPrint = false
            };
            auditTrailDialog.ShowUI();
        }

        public object PrintAuditTrail(IGxPInterface gxp, IAuditManager iAuditManager, string auditKey, string sessionId, out double[] pageBreakRowCandidates)
        {
            AuditTrailDialog auditTrailDialog;
            var auditTrailViewModel = new AuditTrailViewModel(gxp, iAuditManager, auditKey, sessionId, string.Empty, MaxWidth, gxp.GetAuditTrails(auditKey));
            // Returned unchanged if no dispatcher is found, so the caller then gets a plain object
            // and null page-break candidates.
            var auditImageThread = new object();
            var uiThread = Dispatcher.FromThread(Dispatcher.CurrentDispatcher.Thread);
            double[] tmpPageBreakCandidates = null;
            // Carries a failure out of the dispatcher delegate so it can be rethrown after Invoke
            // returns and the dialog is closed.
            System.Exception tmpException = null;
            if (uiThread != null)
            {
                uiThread.Invoke(() =>
                {
                    auditTrailDialog = new AuditTrailDialog(auditTrailViewModel) { IsPrint = true };
                    // Shown before GetSnapshot, which reads the element's ActualWidth and
                    // ActualHeight to size the bitmap.
                    auditTrailDialog.ShowUI();
                    try
                    {
                        auditImageThread = GetSnapshot(auditTrailDialog, out tmpPageBreakCandidates);
                    }
                    catch (System.Exception ex)
                    {
                        tmpException = ex;
                    }
                    finally
                    {
                        // Runs whether or not the snapshot failed, so the print dialog does not
                        // stay open.
                        auditTrailDialog.CloseUI();
                    }
                });
            }
            if (tmpException != null)
            {
                // throw here on uiThread, invoke from different thread
                throw tmpException;
            }
            pageBreakRowCandidates = tmpPageBreakCandidates;
            return auditImageThread;
        }

        private RenderTargetBitmap GetSnapshot(AuditTrailDialog auditTrailDialog, out double[] pageBreakRowCandidates)
        {
            return GetSnapshotFromUI(auditTrailDialog.mAuditPoints, out pageBreakRowCandidates);
        }

        private static RenderTargetBitmap GetSnapshotFromUI(FrameworkElement inFrameworkElement, out double[] pageBreakRowCandidates)
        {
            FrameworkElement target = inFrameworkElement;

            // Size is the element's actual size truncated to whole pixels, so 650.7 by 1200.4
            // becomes 650 by 1200.
            var auditImageSource = new RenderTargetBitmap((int)target.ActualWidth, (int)target.ActualHeight, TargetDPI, TargetDPI, PixelFormats.Pbgra32);
            auditImageSource.Render(target);

            // The rendered element is passed as both arguments to get its candidate rows for page
            // breaks.
            List<double> tmpCandidates = SoftMaxPro.CommonWpfLibrary.PaginationHelper.GetPageBreakRowCandidates(target, target);
            pageBreakRowCandidates = tmpCandidates.ToArray();

            return auditImageSource;
        }

        public void AddAuditNote(IAuditManager iAuditManager, string auditKey, string sessionId)
        {
            var addAudit = new AddNoteToAuditTrailDialog(new AddNoteToAuditTrailViewModel());
            addAudit.ShowUI();
        }
    }
}
