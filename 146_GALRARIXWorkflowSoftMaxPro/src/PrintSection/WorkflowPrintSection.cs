using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using SoftMaxPro.Services;
using SoftMaxPro.Services.PrintSection;

namespace GALRARIX.Workflow.SoftMaxPro.PrintSection
{
	internal class WorkflowPrintSection : IPrintSection
	{
		/// <summary>
		/// 96 DPI matches the WPF device-independent unit, so the bitmap's pixel size equals the
		/// element's layout size.
		/// </summary>
		private static double TargetDPI = 96;
		/// <summary>
		/// Layout width for the printed text, in device-independent units at TargetDPI.
		/// </summary>
		private static double MaxWidth = 650;

		public string DisplayName { get; }
		public IApplicationServiceProvider ApplicationServiceProvider { get; private set; }

		public WorkflowPrintSection(IApplicationServiceProvider applicationServiceProvider)
		{
			DisplayName = Resources.WorkflowName;
			ApplicationServiceProvider = applicationServiceProvider;
		}

		private IDocumentServices GetCurrentDocumentServices()
		{
			var currentDocument = ApplicationServiceProvider.Navigation.SelectedDocument;
			if (currentDocument is null)
				return null;
			return ApplicationServiceProvider.GetDocumentServices(currentDocument);
		}

		private IWorkflowDocumentExtension GetCurrentWorkflowExtension()
		{
			var documentService = GetCurrentDocumentServices();
			if (documentService is null)
				return null;
			return documentService.GetExtension<IWorkflowDocumentExtension>();
		}

		/// <summary>
		/// Printing requires a selected document with a workflow extension, a valid design, a host
		/// with workflow XML, and a non-empty text conversion of that XML.
		/// </summary>
		public bool CanGetBitmapForPrinting()
		{
			var workflowExtension = GetCurrentWorkflowExtension();
			if (workflowExtension is null)
				return false;
			if (workflowExtension.DesignerValidationService.IsWorkFlowValid == false)
				return false;
			if (workflowExtension.Host is null)
				return false;
			if (string.IsNullOrEmpty(workflowExtension.Host.WorkflowXml))
				return false;
			if (string.IsNullOrEmpty(WorkflowGxPAudit.ConvertWorkflowActivitiesToString(workflowExtension.Host.WorkflowXml)))
				return false;
			return true;
		}

		public object GetBitmapForPrinting(out double[] pageBreakCandidates)
		{
			// No page break due to lack of visual for markers
			pageBreakCandidates = null;

			if (!CanGetBitmapForPrinting())
				return null;

			object bitmap = null;

			// The label must be created and rendered on the UI thread; if there is no dispatcher
			// the method returns null.
			System.Windows.Application.Current.Dispatcher?.Invoke(() =>
			{
				var outputWorkflowContainer = new Label();
				outputWorkflowContainer.Content = new TextBlock { Text = WorkflowGxPAudit.ConvertWorkflowActivitiesToString(GetCurrentWorkflowExtension().Host.WorkflowXml) };

				// Layout has to finish before the snapshot, otherwise ActualWidth and ActualHeight
				// are zero and the bitmap is empty.
				InvalidateMeasureArrangeUpdateLayout(outputWorkflowContainer);
				bitmap = GetSnapshotFromUI(outputWorkflowContainer);
			});

			return bitmap;
		}

		private static RenderTargetBitmap GetSnapshotFromUI(FrameworkElement inFrameworkElement)
		{
			var currentModelView = inFrameworkElement;

			// Sizes are truncated to whole pixels; for example, a height of 120.7 gives 120 rows.
			var snapshotOfPrintData = new RenderTargetBitmap((int)currentModelView.ActualWidth,
				(int)currentModelView.ActualHeight, TargetDPI, TargetDPI, PixelFormats.Pbgra32);
			// render the object
			snapshotOfPrintData.Render(currentModelView);

			return snapshotOfPrintData;
		}

		private void InvalidateMeasureArrangeUpdateLayout(UIElement uiElement)
		{
			uiElement.InvalidateMeasure();
			// Calc the measure and arrange so that we can properly snapshot the UIElement
			// Measure the size that we want, Infinity indicates we want as much space as required to fill the contents of elementToPrint. MaxWidth is set to make sure the print job isn't too narrow horiztonally. This need to be set to the max width of a letter size paper.
			uiElement.Measure(new Size(MaxWidth, double.PositiveInfinity));
			// Arrange the UIElement with the desired size, 0 indicates where in our orientation we want to begin.
			uiElement.Arrange(new Rect(0, 0, MaxWidth, uiElement.DesiredSize.Height));
			// Make sure the layout is updated for the size of elementToPrint
			uiElement.UpdateLayout();
		}
	}
}
