/*
 * Workflow items presenter whose visual content is defined in the paired XAML. The constructor
 * only loads that markup through InitializeComponent.
 */
using System.Activities.Presentation;
using System.Activities.Presentation.Model;
using System.Diagnostics.CodeAnalysis;

namespace GALRARIX.Workflow.Presentation.Activities
{
    /// <summary>
    /// Interaction logic for ThemedSequencePresenter.xaml
    /// </summary>
    public partial class ThemedSequencePresenter : WorkflowItemsPresenter
    {
        public ThemedSequencePresenter()
        {
            InitializeComponent();
        }
    }
}
