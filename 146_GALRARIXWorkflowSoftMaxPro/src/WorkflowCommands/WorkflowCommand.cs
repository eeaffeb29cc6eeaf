/*
 * Implements the start, pause, resume and cancel commands against the workflow host of the
 * currently selected document. Each command finds the document's IWorkflowDocumentExtension
 * through WorkflowCommandBase. CanExecute reports why a command cannot run as a failed
 * WorkflowCommandResult, and Execute calls straight into the host, relying on CanExecute having
 * passed. Start also scans the workflow XML for ReadPlateActivity elements and applies a check or
 * an action to each plate section they name.
 */
using GALRARIX.Workflow.SoftMaxPro.DocumentView;
using GALRARIX.Workflow.SoftMaxPro.Properties;
using System.Linq;
using System.Threading.Tasks;
// using GALRARIX.Workflow.Serialization; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.Services.Notification;

namespace GALRARIX.Workflow.SoftMaxPro.WorkflowCommands
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Linq;
    using global::SoftMaxPro;
    using global::SoftMaxPro.Services;

    /// <summary>
    /// Result of a command check: either success with an empty error string, or failure carrying a
    /// message.
    /// </summary>
    internal class WorkflowCommandResult : ICommandResult
    {
        public WorkflowCommandResult()
        {
            IsSuccessful = true;
            ErrorString = string.Empty;
        }

        public WorkflowCommandResult(string errorString)
        {
            SetErrorString(errorString);
        }

        public bool IsSuccessful { get; private set; }
        public string ErrorString { get; private set; }
        /// <summary>
        /// Also turns an existing success into a failure; nothing sets it back to success.
        /// </summary>
        public void SetErrorString(string errorString)
        {
            IsSuccessful = false;
            ErrorString = errorString;
        }
    }

    internal class CancelWorkflowCommand : WorkflowCommandBase
    {
        public CancelWorkflowCommand(IApplicationServiceProvider applicationServiceProvider) : base(applicationServiceProvider)
        {
        }

        /// <summary>
        /// Cancel is allowed while the host runs or is paused; the checks stop at the first
        /// failure, in the order extension, host, state.
        /// </summary>
        public override ICommandResult CanExecute()
        {
            var ext = GetCurrentWorkflowExtension();
            if (ext == null)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_ExtensionNotFound);
            }
            var host = ext.Host;
            if (host == null)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_NoHost);
            }
            if (!host.IsRunning && !host.IsPaused)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_NotRunning);
            }

            return new WorkflowCommandResult();
        }

        public override void Execute(object sender)
        {
            // Precondition: CanExecute succeeded, so the extension and its host exist.
            var host = GetCurrentWorkflowExtension().Host;
            ApplicationServiceProvider.Log.Debug($"[{nameof(sender)}] Stopping workflow");
            host.Stop();
        }
    }

    internal class PauseWorkflowCommand : WorkflowCommandBase
    {
        public PauseWorkflowCommand(IApplicationServiceProvider applicationServiceProvider) : base(applicationServiceProvider)
        {
            // Subscribes for the command's lifetime, so instrument errors can pause a run even
            // when nobody issues the pause command.
            ApplicationServiceProvider.Instrument.InstrumentError += OnInstrumentError;
        }

        private void OnInstrumentError(object sender, InstrumentErrorArgs args)
        {
            var ext = GetCurrentWorkflowExtension();
            // Only a host that is running and neither pausing nor paused gets paused, so further
            // errors during one pause do not call Pause again.
            if (ext?.Host != null &&
                ext.Host.IsRunning &&
                !ext.Host.IsPausing &&
                !ext.Host.IsPaused)
            {
                ext.Host.Pause();

                // The notification is shown on a thread-pool task, so this handler returns without
                // waiting for the user to dismiss it; the task is not awaited.
                Task.Run(() =>
                {
                    // With no args or no exception, the message argument is null, which
                    // string.Format renders as empty text.
                    var notification = new NotificationParameters(
                        Properties.Resources.InstrumentService_ErrorNotifyDialogCaption,
                        string.Format(Properties.Resources.InstrumentService_DisconnectedExceptionMessage, args?.InstrumentException?.Message),
                        ConfirmationOption.Ok, System.Windows.MessageBoxImage.Error);

                    return ApplicationServiceProvider.UserInteractivity.Notify(notification);
                });
            }
        }

        /// <summary>
        /// Pause needs a running host that is neither pausing nor already paused; all three states
        /// share the same resource message.
        /// </summary>
        public override ICommandResult CanExecute()
        {
            var ext = GetCurrentWorkflowExtension();
            if (ext == null)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_ExtensionNotFound);
            }
            var host = ext.Host;
            if (host == null)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_NoHost);
            }
            if (!host.IsRunning || host.IsPaused || host.IsPausing)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_NotRunning);
            }
            if (!ApplicationServiceProvider.Instrument.IsInstrumentServiceReadyToUse && !host.IsRunning)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_DeviceNotReady);
            }
            return new WorkflowCommandResult();
        }

        public override void Execute(object sender)
        {
            var host = GetCurrentWorkflowExtension().Host;
            ApplicationServiceProvider.Log.Debug($"[{nameof(sender)}] Pausing workflow");
            host.Pause();
        }
    }

    internal class ResumeWorkflowCommand : WorkflowCommandBase
    {
        public ResumeWorkflowCommand(IApplicationServiceProvider applicationServiceProvider) : base(applicationServiceProvider)
        {
        }

        /// <summary>
        /// After the extension lookup, resume requires a valid workflow, a host, a paused state,
        /// and an instrument service that is ready and not locked, checked in that order.
        /// </summary>
        public override ICommandResult CanExecute()
        {
            var ext = GetCurrentWorkflowExtension();
            if (ext == null)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_ExtensionNotFound);
            }
             if (!ext.DesignerValidationService.IsWorkFlowValid)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_InvalidWorkflow);
            }
            var host = ext.Host;
            if (host == null)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_NoHost);
            }

            if (!host.IsPaused)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_NotPaused);
            }
            if (!ApplicationServiceProvider.Instrument.IsInstrumentServiceReadyToUse)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_DeviceNotReady);
            }
            if (ApplicationServiceProvider.Instrument.InstrumentServiceLocked)
            {
                return new WorkflowCommandResult("Workflow is not ready to be used.");
            }
            return new WorkflowCommandResult();
        }

        public override void Execute(object sender)
        {
            var host = GetCurrentWorkflowExtension().Host;
            var docView = GetCurrentDocumentViewsService();
            if (docView != null)
            {
                // Switches the document to its first workflow view before resuming so the run is
                // visible; if there is none, CurrentView is set to null.
                docView.CurrentView = docView.AllViews.OfType<IDocumentWorkflowView>().FirstOrDefault();
            }
            // Re-checked here; a host that is no longer paused is left alone.
            if (host.IsPaused)
            {
                ApplicationServiceProvider.Log.Debug($"[{nameof(sender)}] Resuming workflow");
                host.Resume();
            }
        }
    }

    internal class StartWorkflowCommand : WorkflowCommandBase
    {
        /// <summary>
        /// Same provider as the base's ApplicationServiceProvider; PlateSectionsInitialize reads
        /// through this copy.
        /// </summary>
        private IApplicationServiceProvider _application;

        public StartWorkflowCommand(IApplicationServiceProvider applicationServiceProvider) : base(applicationServiceProvider)
        {
            _application = applicationServiceProvider;
        }

        public override ICommandResult CanExecute()
        {
            var ext = GetCurrentWorkflowExtension();
            if (ext == null)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_ExtensionNotFound);
            }
            if (!ext.DesignerValidationService.IsWorkFlowValid)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_InvalidWorkflow);
            }
            var host = ext.Host;
            if (host == null)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_NoHost);
            }
            // A paused host is refused here as well, since Execute skips Start for it.
            if (host.IsRunning || host.IsPausing || host.IsPaused)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_IsRunning);
            }
            if (!ApplicationServiceProvider.Instrument.IsInstrumentServiceReadyToUse)
            {
                return new WorkflowCommandResult(Resources.AutomationCommand_DeviceNotReady);
            }
            if (ApplicationServiceProvider.Instrument.InstrumentServiceLocked)
            {
                return new WorkflowCommandResult("Workflow is not ready to be used.");
            }
            // Last check: parses the workflow XML and asks the instrument whether each section
            // named by a ReadPlateActivity may be read.
            if (PlateSectionsInitialize(CanExecuteFunction) == false)
            {
                return new WorkflowCommandResult("Read not permitted for current user.");
            }
            return new WorkflowCommandResult();
        }

        public override void Execute(object sender)
        {
            var host = GetCurrentWorkflowExtension().Host;
            var docView = GetCurrentDocumentViewsService();
            // The audit of all activities is logged before any section is touched, even if the
            // start is then abandoned.
            ApplicationServiceProvider.WorkflowAudit.LogAllWorkflowActivities();

            // Overwrites the data of each plate section the workflow reads. The loop stops at the
            // first section that returns false, so later sections are not processed and the view
            // switch and Start are skipped.
            if (!PlateSectionsInitialize(ExecuteFunction))
            {
                return;
            }

            if (docView != null)
            {
                docView.CurrentView = docView.AllViews.OfType<IDocumentWorkflowView>().FirstOrDefault();
            }
            if (!host.IsPaused)
            {
                ApplicationServiceProvider.Log.Debug($"[{nameof(sender)}] Starting workflow");
                host.Start();
            }
        }

        /// <summary>
        /// Check used by CanExecute: read permission for each section, from the instrument service.
        /// </summary>
        private bool CanExecuteFunction(IPlateSectionPublic plateSection)
        {
            return ApplicationServiceProvider.Instrument.IsReadPermitted(plateSection);
        }

        /// <summary>
        /// Action used by Execute; a false return aborts the start.
        /// </summary>
        private bool ExecuteFunction(IPlateSectionPublic plateSection)
        {
            return plateSection.OverwriteData();
        }

        /// <summary>
        /// Applies f to every plate section of the selected document that some ReadPlateActivity in
        /// the workflow XML names. Returns false at the first false from f, and true otherwise,
        /// including when the XML has no activities element or nothing matches.
        /// </summary>
        private bool PlateSectionsInitialize(Func<IPlateSectionPublic, bool> f)
        {
            try
            {
                var document = _application.Navigation.SelectedDocument;
                var workflowDocument = _application.GetDocumentServices(document);
                // With no document services, the XML is the empty string.
                var value = workflowDocument?.GetExtension<IWorkflowDocumentExtension>().Host.WorkflowXml ?? string.Empty;
                using (var reader = XmlReader.Create(new StringReader(value)))
                {
                    reader.MoveToContent();
                    // Only the first element with this exact qualified name is searched;
                    // ReadPlateActivity elements anywhere beneath it count, at any nesting depth.
                    if (reader.ReadToFollowing("RootActivity.Activities"))
                    {
                        var nestedActivities =
                            ((XElement)XElement.ReadFrom(reader)).Descendants()
                                .Where(el => el.Name.LocalName.Equals("ReadPlateActivity"));
                        // Without a document or sections, the list is empty and no section
                        // matches.
                        var plateSections = workflowDocument?.Document?.AllSections?.OfType<IPlateSectionPublic>()
                                    ?? new IPlateSectionPublic[0];
                        foreach (var activity in nestedActivities)
                        {
                            // Builds a "section@experiment" key: the section name goes before the
                            // "@" and the experiment name after it. For example,
                            // SectionNameToRead="Plate1" with ExperimentNameToRead="Exp1" gives
                            // "Plate1@Exp1", and a missing attribute leaves its side empty, as in
                            // "Plate1@".
                            var sectionNameToRead = "@";
                            foreach (var attribute in activity.Attributes())
                            {
                                // XName.ToString gives the bare local name only for attributes
                                // without a namespace, so only those attributes match.
                                if (attribute.Name.ToString().Equals("SectionNameToRead"))
                                {
                                    sectionNameToRead = attribute.Value + sectionNameToRead;
                                }
                                if (attribute.Name.ToString().Equals("ExperimentNameToRead"))
                                {
                                    sectionNameToRead += attribute.Value;
                                }
                            }
                            foreach (var sec in plateSections)
                            {
                                // Every section whose name and experiment name form the same key
                                // gets f, so duplicate matches are each processed.
                                if ((sec.Name + "@" + sec.GetExperimentName()).Equals(sectionNameToRead))
                                {
                                    var result = f(sec);
                                    if (result == false)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                throw e;
            }
            return true;
        }
    }

    internal abstract class WorkflowCommandBase : IWorkflowCommand
    {
        protected WorkflowCommandBase(IApplicationServiceProvider applicationServiceProvider)
        {
            ApplicationServiceProvider = applicationServiceProvider;
        }

        public IApplicationServiceProvider ApplicationServiceProvider { get; private set; }

        public abstract ICommandResult CanExecute();
        public abstract void Execute(object sender);

        /// <summary>
        /// Returns null when no document is selected; the helpers below pass that null on through
        /// ?. instead of throwing.
        /// </summary>
        protected IDocumentServices GetCurrentDocumentServices()
        {
            var document = ApplicationServiceProvider.Navigation.SelectedDocument;
            return document == null ? null : ApplicationServiceProvider.GetDocumentServices(document);
        }

        protected IWorkflowDocumentExtension GetCurrentWorkflowExtension() 
            => GetCurrentDocumentServices()?.GetExtension<IWorkflowDocumentExtension>();

        protected IDocumentViews GetCurrentDocumentViewsService() => GetCurrentDocumentServices()?.Views;
    }
}
