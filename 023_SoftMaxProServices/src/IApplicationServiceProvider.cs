/*
 * A single access point to application-wide services: commands, menus, navigation, instrument,
 * printing, workflow audit, user interaction, audit, logging and plugins.
 */
using SoftMaxPro.AuditTrail;
using SoftMaxPro.Services.AutomationCommand;
using SoftMaxPro.Services.Notification;

namespace SoftMaxPro.Services
{
    public interface IApplicationServiceProvider
    {
        IAutomationCommandService Command { get; }
        ApplicationMenu.IApplicationMenuService Menu { get; }
        INavigationService Navigation { get; }
        IInstrumentService Instrument { get; }
        PrintSection.IPrintSectionService PrintSection { get; }
        WorkflowAudit.IWorkflowAuditService WorkflowAudit { get; }
        IUserInteractivity UserInteractivity { get; }

        IAudit Audit { get; }
        ILogger Log { get; }
        IPlugins Plugins { get; }

        /// <summary>
        /// Per-document services are obtained by passing the document in, unlike the
        /// application-wide properties above.
        /// </summary>
        IDocumentServices GetDocumentServices(IDocumentPublic document);
    }
}
