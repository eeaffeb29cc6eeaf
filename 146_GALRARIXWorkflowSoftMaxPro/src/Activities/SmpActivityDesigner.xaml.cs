/*
 * Activity designer that, on every data context change, passes the edited activity the document
 * services and application service provider from the designer's editing context. Only activities
 * implementing IDocumentContainer receive them, and the services must already be published in that
 * context's service manager.
 */
using System.Activities.Presentation.Model;
using System.Windows;
// using GALRARIX.Presentation.Attributes; (nothing of it is used, and no part holds such a namespace)
using GALRARIX.Workflow.Presentation.Activities;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Activities
{
    public class SmpActivityDesigner : ThemedActivityDesigner
    {

        public SmpActivityDesigner()
        {
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var context = ModelItemExtensions.GetEditingContext(ModelItem);
            var serviceManager = context.Services;
            var documentContainer = ModelItem.GetCurrentValue() as IDocumentContainer;
            if (documentContainer == null)
            {
                return;
            }
            documentContainer.SetDocumentServices(serviceManager.GetService<IDocumentServices>());
            documentContainer.SetApplicationServiceProvider(serviceManager.GetService<IApplicationServiceProvider>());
        }
    }
}
