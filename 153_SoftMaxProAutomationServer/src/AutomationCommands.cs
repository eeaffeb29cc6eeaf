/*
 * Carries out automation requests against the desktop application by turning each public call into
 * a small command object whose work runs on the WPF dispatcher thread. Each public method builds a
 * RunOnGUIThreadAndSuspend subclass, stores it in mLastCommand and calls RunCommand, which calls
 * Suspend on the requesting side; the command releases that side with Resume when it is done. A
 * command first checks the login, signature, lock and permission rules through the shared static
 * helpers, then works on the static mDocumentController and puts any result into the CommandQueue.
 * Commands derived from RunAsynchronousCommandAndSuspend may leave Resume to
 * ApplicationAutomationStateChange, which acts when the application returns to
 * ReadyForNextCommand. IsError and ErrorString report on whichever command ran last, and the GxP
 * operations drive plug-in view models by name through the shared reflection helper
 * CommonGxPClassForAutomation.
 */
namespace SoftMaxPro.AutomationServer
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text;
	using System.Threading;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Threading;

	using GALRARIX.CommonComponents.Logging;
	using GALRARIX.ExceptionLogging;
	using GALRARIX.GuiAccessor;
	using GALRARIX.GuiAccessorInterface;
	using GALRARIX.PluginManager;

	using GALRARIX.SoftMaxProGxPInterface;
	
	using SoftMaxPro.AuditTrail;
	using SoftMaxPro.AutomationInterface;
	using SoftMaxPro.AutomationExtensions;
	using SoftMaxPro.Constants;
	using SoftMaxPro.DataPersistence;
	using SoftMaxPro.DocumentExtensions;
	using SoftMaxPro.Enums;
	using SoftMaxPro.ImportFeature.Interfaces;
	using SoftMaxPro.Logger;
	using SoftMaxPro.ReaderFramework;
	using SoftMaxPro.ReaderInterface;
	using SoftMaxPro.Utilities;
	using SoftMaxPro.ViewController;
	using SoftMaxPro.ViewController.AuditTrail.Messages;
	using SoftMaxPro.ViewController.SerializationModel;
	using SoftMaxPro.ViewController.ViewModel;

	/// <summary>
	/// command processor for automation.  Contains PollingThread member
	/// to handle polling output from PollingThread.
	/// </summary>
	public class AutomationCommands : PollingThread, IAutomationCommands, IAutomationCommands2, IHGAutomationCommands
	{
		#region Private members
		#region Different levels of asynchronousness
		/// <summary>
		/// abstract class template pattern
		/// command that runs against gui thread and suspends
		/// calling thread until calling thread is processed
		///   in PollingThread
		/// </summary>
		private abstract class RunOnGUIThreadAndSuspend
		{
			#region Public Members
			/// <summary>
			/// direct value 
			/// </summary>
            public System.Windows.Threading.Dispatcher dispatcher;
			/// <summary>
			/// SoftMax.ApplicationServices
			/// </summary>
            public SoftMaxPro.ViewController.DocumentController documentController;

			/// <summary>
			/// From the caller thread
			/// </summary>
            public AutomationCommands mCommandObject;

			/// <summary>
			/// if this is false at the end, our caller will resume and we will
			/// return an error message and invalid data
			/// </summary>
			public bool mCommandSuccessful = true;

			/// <summary>
			/// Error message if mCommandSuccessful is false
			/// </summary>
			public string mErrorString;
			#endregion

			/// <summary>
			/// command to run (to be implemented by subclasses)
			/// </summary>
			protected abstract void Command();

			/// <summary>
			/// Run command but block until execution is complete.
			///   
			/// Assumptions:
			///   dispatcher is set
			///   documentController is set
			///   mCommandObject is set
			///	mErrorString is set prior to calling Command
			///	</summary>
            public void RunCommand()
			{
				// are we running on the right thread?
				if (dispatcher.CheckAccess())
				{
					// yes, we can call Command() directly on our main thread
					try
					{
						// Runs PreCommand, Command and PostCommand in that order. Each Command is
						// expected to call Resume on every exit path. The one exception is the
						// successful path of an asynchronous command, where the automation state
						// callback issues the Resume instead.
						CommandTemplate();
                        // Shows a failure recorded by Command in the optional dialog. mDialog is
                        // null when Initialize was given no dialog, which is why it is checked
                        // before use.
                        if (!mCommandSuccessful && mCommandObject.mDialog != null)
                        {
                            mCommandObject.mDialog.AppendMessage(mErrorString);
                        }
					}
					catch (Exception e)
					{
						// Every exception thrown inside a Command ends up here. That includes the
						// TargetException raised by the named drawer commands when the reader is
						// disconnected, and a failed Double.Parse of the reader temperature.
						mErrorString = e.Message;
                        if (mCommandObject.mDialog != null) mCommandObject.mDialog.AppendMessage(mErrorString);
						mCommandSuccessful = false;
						// The Resume after logging is needed because the throwing Command never
						// reached its own Resume. Without it the requesting thread would stay
						// suspended.
						ExceptionLogger.LogException(e);
						// make sure the calling thread isn't hanging
						mCommandObject.Resume(cTimeout);
					}
				}
				else
				{
					// invoke asynchronously
                    this.dispatcher.BeginInvoke(new EventHandler(delegate
                    {
                        // When RunCommand is called from a thread other than the dispatcher's, it
                        // posts itself to the dispatcher. The posted call runs with CheckAccess
                        // true and takes the direct branch above. BeginInvoke returns at once, so
                        // the requesting thread continues to the Suspend below and waits for the
                        // Resume issued by the command.
                        this.RunCommand();
                    }), null, null);

					// NOW that we kicked off a request, suspend the calling
					// working thread until command has completed
					mCommandObject.Suspend(cTimeout);
				}
			}

			#region Private interface

			/// <summary>
			/// Add mandatory actions here if wanted by ancestry
			/// </summary>
			private void CommandTemplate()
			{
				// PreCommand is empty in the base class. The asynchronous subclass uses it to mark
				// the automation state as ProcessingCommand before Command starts the work.
				PreCommand();
				Command();
				PostCommand();
			}

			#endregion

			/// <summary>
			/// Hook run on the dispatcher thread just before Command; it does nothing by default.
			/// </summary>
			protected virtual void PreCommand()
			{ }
			/// <summary>
			/// Hook run just after Command; none of the command classes in this file override it.
			/// </summary>
			protected virtual void PostCommand()
			{ }
		}

		/// <summary>
		/// abstract class
		/// Sets nextAppAutomationState to Reader
		/// </summary>
		private abstract class RunAsynchronousCommandAndSuspend :
			RunOnGUIThreadAndSuspend
		{
			/// <summary>
			/// Setting ProcessingCommand here matters for the later callback. When the application
			/// next reports ReadyForNextCommand, ApplicationAutomationStateChange sees a change of
			/// state and calls Resume. That is what releases the caller after a read, a workflow
			/// start or resume, a simulation switch or a reader change has finished.
			/// </summary>
			protected override void PreCommand()
			{
				mCommandObject.LastAppAutomationState = // store
					SoftMaxPro.ViewController.ApplicationAutomationState.ProcessingCommand;
			}
		}

		#endregion

		/// <summary>
		/// Bit flags, so one Verify call can request several checks; for example IsLoggedIn |
		/// IsDocumentSelected | IsDocumentUnsigned has the value 7. Verify always tests them in the
		/// fixed order login, selection, signature, whatever order the caller combines them in.
		/// </summary>
		[Flags]
		private enum VerifyOptions
		{
			IsLoggedIn = 1,
			IsDocumentSelected = 2,
            IsDocumentUnsigned = 4
		}

		#region Static Method rules checker

		#region Security

		/// <summary>
		/// Returns false with the resource text of the first check that fails, in the order login,
		/// selected document, unsigned document. A user who is not logged in therefore gets the
		/// login message even when no document is open. On success errorString is set to an empty
		/// string.
		/// </summary>
		private static bool Verify(VerifyOptions options, out string errorString)
		{
			if (options.HasFlag(VerifyOptions.IsLoggedIn))
			{
				if(!IsLoggedIn())
				{
                    errorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					return false;
				}
			}
			if (options.HasFlag(VerifyOptions.IsDocumentSelected))
			{
				if (mDocumentController.SelectedDocument == null)
				{
                    errorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_NoDocumentSelected;
					return false;
				}
			}
            if (options.HasFlag(VerifyOptions.IsDocumentUnsigned))
            {
                // IsDocumentSigned is false when no document is selected, so this check alone does
                // not require a document. The workflow commands combine it with IsDocumentSelected
                // for that.
                if (IsDocumentSigned())
                {
                    errorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    return false;
                }
            }

            errorString = string.Empty;
			return true;		
		}

		/// <summary>
		/// Runs Verify for a command. On failure it records the error on the command and releases
		/// the suspended caller itself, so the calling Command only has to return when this yields
		/// false.
		/// </summary>
		private static bool VerifyCommand(RunOnGUIThreadAndSuspend command, VerifyOptions options)
		{
			string errorString;
			var successfullyVerified = Verify(options, out errorString);
			if (!successfullyVerified)
			{
				command.mCommandSuccessful = false;
				command.mErrorString = errorString;
				command.mCommandObject.Resume(cTimeout);
			}
			return successfullyVerified;
		}

		#endregion

		/// <summary>
		/// Runs a named command through the application's command service and copies the outcome
		/// into the command object. A null result means the command is not available. An
		/// unsuccessful result keeps its own error text, or defaultErrorString when that text is
		/// null or empty; a success clears the error text to empty.
		/// </summary>
		private static void ExecuteAutomationCommand(RunOnGUIThreadAndSuspend command, string commandName, string defaultErrorString)
		{
			var result = command.documentController.ApplicationServiceProvider.Command.ExecuteAutomationCommand(commandName);
			if (result == null)
			{
				command.mCommandSuccessful = false;
				command.mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_CommandNotAvailable;
			}
			else if (!result.IsSuccessful)
			{
				command.mCommandSuccessful = false;
				command.mErrorString = result.ErrorString;
				if (string.IsNullOrEmpty(command.mErrorString))
				{
					command.mErrorString = defaultErrorString;
				}
			}
			else
			{
				command.mCommandSuccessful = true;
				command.mErrorString = string.Empty;
			}

			if (command.mCommandSuccessful)
			{
				// On success only synchronous commands resume here. For an asynchronous command
				// such as StartWorkflowGUI or ResumeWorkflowGUI the caller stays suspended, so the
				// work can get under way before the next automation request is taken.
				var isAsync = command is RunAsynchronousCommandAndSuspend;
				if (!isAsync)
				{
					command.mCommandObject.Resume(cTimeout);
				}
				// Else: The Resume() happens in Utilities.Timer when the reader goes into busy state
			}
			else
			{
				// Failures always resume at once, whatever the kind of command. Work that never
				// started produces no later state change that could release the caller.
				command.mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#endregion

		#region GetAllFolders
		/// <summary>
		/// Lists the folders that the data persistence layer reports for mFolder and mType and
		/// returns them as one string. The persistence object must support IOpenSaveData2. When it
		/// does not, the command fails but still queues an empty string, and no error text is set.
		/// </summary>
		private class GetAllFoldersGUI : RunOnGUIThreadAndSuspend
		{
			public CommandQueue mQueue;
			public string mFolder;
			public string mType;

			protected override void Command()
			{

				// Every GUI command repeats this login check first. Outside GxP mode IsLoggedIn is
				// always true, so in practice the check only gates GxP sessions.
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}

				var folderList = string.Empty;
				
				// AutoSelect is cast with as rather than assumed, because only persistence
				// implementations that support IOpenSaveData2 offer GetAllFolders.
				var openSaveData2 = OpenSaveDialogHelper.DataPersistence.AutoSelect as IOpenSaveData2;
				if (openSaveData2 != null)
				{
					var folders = openSaveData2.GetAllFolders(mFolder, mType);

					// Each name is followed by Environment.NewLine, including the last one.
					// Folders A and B therefore give A, newline, B, newline.
					foreach (var folder in folders)
					{
						folderList += folder + Environment.NewLine;
					}
					mCommandSuccessful = true;
				}
				else
				{
					mCommandSuccessful = false;
				}
				var instrumentData = new SMPInstrumentData {stringData = folderList};
				// The data is queued before Resume, so it is already in the queue when the
				// requesting thread continues.
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#region GetDocuments
		/// <summary>
		/// Works like GetAllFoldersGUI but lists documents through GetAllDocuments. The result has
		/// one document name per line, followed by a trailing newline.
		/// </summary>
		private class GetDocumentsGUI : RunOnGUIThreadAndSuspend
		{
			public CommandQueue mQueue;
			public string mFolder;
			public string mType;

			protected override void Command()
			{

				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}

				var documentList = string.Empty;

				var openSaveData2 = OpenSaveDialogHelper.DataPersistence.AutoSelect as IOpenSaveData2;
				if (openSaveData2 != null)
				{
					var documents = openSaveData2.GetAllDocuments(mFolder, mType);

					foreach (var document in documents)
					{
						documentList += document + Environment.NewLine;
					}
					mCommandSuccessful = true;
				}
				else
				{
					mCommandSuccessful = false;
				}
				var instrumentData = new SMPInstrumentData { stringData = documentList };
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region GetPlates
		/// <summary>
		/// Returns the number of plate sections in the selected experiment, both as intData and as
		/// its decimal text. With no document the count is 0, so the caller receives 0 and "0"
		/// rather than an error.
		/// </summary>
		private class GetNumberPlateSectionsGUI : RunOnGUIThreadAndSuspend
		{
			public CommandQueue mQueue;

			protected override void Command()
			{

				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				var document = documentController.SelectedDocument;
				var numberOfPlates = document != null ? document.SelectedExperiment.NumberOfPlateSections : 0;
				var instrumentData = new SMPInstrumentData { intData = numberOfPlates, stringData = numberOfPlates.ToString() };
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
			}
		}
		/// <summary>
		/// Moves the selection to the plate section that follows the currently selected plate
		/// section in the selected experiment's section list. Non-plate sections in between are
		/// skipped.
		/// </summary>
		private class SelectNextPlateSectionGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = false;
				var isSelected = false;
				var document = documentController.SelectedDocument;
				// The walk only starts when the single selected section is itself a plate. Any
				// other selection, or having no document, fails with the general error text set
				// below.
				if (document != null && document.SelectedExperiment.SingleSelectedSection is PlateSection)
				{
					// isSelected becomes true at the first selected plate; the next plate after it
					// is then selected and the loop stops. Example: with Plate1 (selected), Notes,
					// Plate2 in that order, Plate2 is selected. When the selected plate is the
					// last plate, the loop ends without a match and the command fails.
					foreach (var section in documentController.SelectedDocument.SelectedExperiment.SectionList)
					{
						var baseSection = ((BaseSection)section);
						if (baseSection is PlateSection)
						{
							if (!isSelected && baseSection.IsSelected)
							{
								isSelected = true;
							}
							else if (isSelected)
							{
								baseSection.SelectSection();
								mCommandSuccessful = true;
								break;
							}
						}
					}
				}
                if (!mCommandSuccessful)
                {
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommands_ErrorMessage;
                }
				mCommandObject.Resume(cTimeout);
			}
		}

		#endregion
		#region GetAutoSaveState
		/// <summary>
		/// Reports whether the selected document saves data after a read: intData 1 with "On", or 0
		/// with "Off". A missing document or a missing auto-save view model reports Off rather than
		/// an error.
		/// </summary>
		private class GetAutoSaveStateGUI : RunOnGUIThreadAndSuspend
		{
			public CommandQueue mQueue;

			protected override void Command()
			{

				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				var document = documentController.SelectedDocument;
				var autoSaveViewModel = document != null ? document.AutoSaveViewModel : null;
				var state = autoSaveViewModel != null ? autoSaveViewModel.IsSaveDataAfterReadChecked : false;

				var instrumentData = new SMPInstrumentData { intData = state ? 1 : 0, stringData = state ? "On" : "Off" };
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region ExportAs
        /// <summary>
        /// Exports the whole selected document to FileName in the format given by FileType. The
        /// document is serialized as protocol and data, every section of every experiment is
        /// collected in list order, raw and reduced data are exported, and an export entry is
        /// written to the audit log.
        /// </summary>
        private class ExportAsGUI : RunOnGUIThreadAndSuspend
        {
            public string FileName;

            public SMPFileType FileType;

            protected override void Command()
            {

                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                var document = documentController.SelectedDocument;
                if (document != null)
                {
                    //common code to export data to text, csv, sda(Universally readable document)
                    var serializedData = new SerializableDocumentData();
                    // The exporter receives this serialized copy, not the live view models. The
                    // copy's ExperimentList is then walked in order to collect the sections.
                    SerializableDocument.CopyToSerializableProperties(
                                                                         document,
                                                                         serializedData,
                                                                         SMPFileType.ProtocolAndData,
                                                                         string.Empty,
                                                                         false,
                                                                         true
                                                                         );
                    var dataCollection = new Collection<SerializableBaseSectionData>();
                    for (int i = 0; i < serializedData.ExperimentList.Count; i++)
                    {
                        foreach (var section in serializedData.ExperimentList[i].SectionList)
                        {
                            dataCollection.Add(section);
                        }
                    }

                    // FileName is passed for both name arguments. The final false is the same
                    // append flag that ExportSectionAsGUI sets from AppendToFile.
                    documentController.SMPSerializer.ExportData(
                                                                  dataCollection,
                                                                  FileType,
                                                                  FileName,
                                                                  FileName,
                                                                  ExportOption.RawAndReduced,
                                                                  false);

                    documentController.AuditLog.Audit(
                                                       new DocumentExportAuditMessage(document, FileName));
                }
                
                // Success is reported even when no document was selected, in which case nothing is
                // exported or audited.
                mCommandSuccessful = true;
                mCommandObject.Resume(cTimeout);
            }
		}
		#endregion

		#region ExportSectionAs
        /// <summary>
        /// Exports only the selected section of the selected experiment, and can append to an
        /// existing file. This lets a script collect several sections into one file. Unlike
        /// ExportAsGUI, it writes no audit entry.
        /// </summary>
        private class ExportSectionAsGUI : RunOnGUIThreadAndSuspend
        {
            public string FileName;

            public SMPFileType FileType;

            public bool AppendToFile;

            protected override void Command()
            {

                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                var document = documentController.SelectedDocument;
                if (document != null)
                {
                    //common code to export data to text, csv, sda(Universally readable document)
                    var serializedData = new SerializableDocumentData();
                    SerializableDocument.CopyToSerializableProperties(
                                                                         document,
                                                                         serializedData,
                                                                         SMPFileType.ProtocolAndData,
                                                                         string.Empty,
                                                                         false,
                                                                         true
                                                                         );
                    var dataCollection = new Collection<SerializableBaseSectionData>();
                    // IndexOfExperiment gives the position of the live selected experiment, so the
                    // matching serialized experiment can be read from ExperimentList.
                    var index = document.IndexOfExperiment(document.SelectedExperiment);
                    // Only the first section flagged IsSelected is exported. When none is flagged,
                    // an empty collection is passed to ExportData.
                    foreach (var section in serializedData.ExperimentList[index].SectionList)
                    {
                        if (section.IsSelected)
                        {
                            dataCollection.Add(section);
                            break;
                        }
                    }
                    documentController.SMPSerializer.ExportData(
                                                                  dataCollection,
                                                                  FileType,
                                                                  FileName,
                                                                  FileName,
                                                                   ExportOption.RawAndReduced,
                                                                   AppendToFile);
                }
                mCommandSuccessful = true;
                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion

		#region ImportPlateTemplate
        /// <summary>
        /// Loads template data from FileName into the selected plate section. The command refuses
        /// when the user is not logged in, the document is signed, or the section or document is
        /// locked. IsSectionLocked is also true when no document is selected.
        /// </summary>
        private class ImportPlateTemplateGUI : RunOnGUIThreadAndSuspend
        {
            public string FileName;

            protected override void Command()
            {

                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsSectionLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                var document = documentController.SelectedDocument;
                if (document != null)
                {
                    // When the selected section is not a plate, mCommandSuccessful keeps its
                    // initial value true and nothing is imported.
                    var plateSection = document.SelectedExperiment.SingleSelectedSection as PlateSection;
                    if (plateSection != null)
                    {
                        // The plate section's own result decides success; a false result sets no
                        // error text here.
                        mCommandSuccessful = plateSection.ReadTemplateDataFromFile(FileName);
                    }
                }
                else
                {
                    mCommandSuccessful = true; 
                }
                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion

		#region ImportPlateType
        /// <summary>
        /// Imports a plate type definition file into the current reader model. It first checks
        /// login, signature and document edit state, then a permission that only some models need,
        /// and finally the section lock.
        /// </summary>
        private class ImportPlateTypeGUI : RunOnGUIThreadAndSuspend
        {
            public string fileName;

            protected override void Command()
            {
                mCommandSuccessful = true;
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentIsNotEditable;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                // For the two reader models named here, importing a plate type also requires the
                // instrument settings permission.
                if(documentController.Reader.ModelName == "SpectraMax Paradigm" || documentController.Reader.ModelName == "FilterMax")
                {
                    if (!HasUserPermission(SMPAdminPermissions.UseInstSettingPermission.ToString()))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        mCommandObject.Resume(cTimeout);
                        return;
                    }
                }
                if (IsSectionLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                // A false result sets a specific error text. A true result keeps the success set
                // at the start of Command.
                var result = documentController.Reader.ReaderModel.ImportPlateType(fileName);

                if (!result)
                {
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_ImportPlateTypeFailed;
                    mCommandSuccessful = false;
                }

                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion

		#region SetFormula
        /// <summary>
        /// Replaces the text of a movable formula in a summary section. The formula reference has
        /// the form name@section@experiment and is resolved one step at a time. Each step that
        /// finds nothing fails with its own message.
        /// </summary>
        private class SetFormulaGUI : RunOnGUIThreadAndSuspend
        {
            private string mFormulaName;
            private string mFormulaText;

            /// <summary>
            /// The arguments are captured in the constructor. It runs on the thread that builds the
            /// command, before RunCommand moves the work to the dispatcher.
            /// </summary>
            public SetFormulaGUI(string formulaName, string formulaText)
            {
                mFormulaName = formulaName;
                mFormulaText = formulaText;
            }

            protected override void Command()
            {
                mCommandSuccessful = true;
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (!HasUserPermission(SMPAdminPermissions.EditFormulaPermission.ToString()))
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsSectionLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                // Splitting on '@' must give exactly three parts. "Mean@Summary1@Exp1" gives
                // formula Mean, section Summary1 and experiment Exp1. "Mean@Summary1", or a
                // reference with an extra '@', fails as malformed.
                string[] nameParts = mFormulaName.Split('@');
                if (nameParts.Count() != 3)
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_MalformedFormulaReference;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                
                string formulaName =  nameParts[0];
                string sectionName = nameParts[1];
                string experimentName = nameParts[2];

                var document = documentController.SelectedDocument;
                if (document == null)
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_NoDocumentSelected;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                // Experiment names here, and section names below, are matched with case-sensitive
                // Equals, and the first match wins.
                var experiment = document.ExperimentList.FirstOrDefault(
                    (experimentSection) =>
                    {
                        return experimentSection.Name.Equals(experimentName);
                    });
                if (experiment == null)
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotFindExperiment;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                ISection sectionFromFormulaLocation =
                experiment.SectionList.FirstOrDefault(
                sectionObject =>
                {
                    return sectionObject.Name.Equals(sectionName);
                });
                if (sectionFromFormulaLocation == null)
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotFindSection;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                // The named section must be a summary container, because FindFormula and the edit
                // methods used below belong to that type.
                SummaryContainerSection summaryContainer = sectionFromFormulaLocation as SummaryContainerSection;
                if (summaryContainer == null)
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotFindSummarySection;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                MovableFormulaViewModel foundFormula = summaryContainer.FindFormula(formulaName);
                if (foundFormula == null)
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotFindFormula;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                // EditMovableFormula returns an editor view model. The new text is set on that
                // editor and then committed against the formula that was found, provided the
                // editor allows editing.
                var formulaEditorViewModel = summaryContainer.EditMovableFormula(foundFormula);
                if (!formulaEditorViewModel.IsFormulaEditable)
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_FormulaNotEditable;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                formulaEditorViewModel.Formula = mFormulaText;
                summaryContainer.CommitMovableFormulaEdit(formulaEditorViewModel, foundFormula);

                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion

		#region SaveAs
        /// <summary>
        /// Saves the selected document under the FileSelection prepared by
        /// AutomationCommands.SaveAs. Both supported types need the save permission, and the
        /// Document type is refused entirely in GxP mode. Any other file type, including None,
        /// leaves hasRight false and is refused.
        /// </summary>
        private class SaveAsGUI : RunOnGUIThreadAndSuspend
        {
            public FileSelection saveAsFileSelection;

            protected override void Command()
            {
                // The persistence layer is switched to GxP mode before anything else. This happens
                // even when the login check that follows will fail.
                if (IsGxP())
                {
                    ((IGxPOpenSave)OpenSaveDialogHelper.DataPersistence.AutoSelect).IsGxP = true;
                }
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                var document = documentController.SelectedDocument;
                var hasRight = false;
                if (saveAsFileSelection.FileType == SMPFileType.Document)
                {
                    hasRight = HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission.ToString());
                    if (IsGxP())
                    {
                        hasRight = false;
                    }
                }
                else if (saveAsFileSelection.FileType == SMPFileType.ProtocolAndData)
                {
                    hasRight = HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission.ToString());
                }
                if (!hasRight)
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                // GetGxPFilename returns an empty name when saving over a document that already
                // exists in the database folder. That is why this case reports the overwrite
                // permission message.
                if (string.IsNullOrEmpty(saveAsFileSelection.FileName))
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermissionToOverwriteDocument;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                
                // This is the sentinel that GetGxPFilename returns when the folder part of the
                // path has no matching database folder.
                if (saveAsFileSelection.FileName == "PATH_DOES_NOT_EXIST")
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPPathNotExisting;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                // The Guid taken from the database reference by SaveAs is written to the document,
                // and the GxP information is refreshed before saving.
                document.DocumentGuid = saveAsFileSelection.ItemGuid;
                documentController.RefreshGxPInfo();
				// SaveDocument's result decides success. With no document the result is success.
				mCommandSuccessful = document != null ? documentController.SaveDocument(document, true, false, saveAsFileSelection) : true;
				mCommandObject.Resume(cTimeout);
			}
		}
        #endregion

        #region CopyToClient
        /// <summary>
        /// Returns the selected plate or cuvette set data as text from GetDataCopyAsText. Other
        /// section types fail with the copy-not-enabled message. With no document the command
        /// succeeds and queues nothing.
        /// </summary>
        private class CopyToClientGUI : RunOnGUIThreadAndSuspend
        {
            public CommandQueue mQueue;

            protected override void Command()
            {

                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                mCommandSuccessful = true;
                var document = documentController.SelectedDocument;
                if (document != null)
                {
                    var plateOrCuvette = document.SelectedExperiment.SingleSelectedSection as PlateOrCuvetteSetSection;
                    if (plateOrCuvette != null)
                    {
                        var instrumentData = new SMPInstrumentData { stringData = plateOrCuvette.GetDataCopyAsText() };
                        mQueue.ReturnData(instrumentData);
                    }
                    else
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.CopyNotEnabledMessage;
                    }
                }
                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion

		#region GetGroupNameAssignments
        /// <summary>
        /// Returns the group name of every well of the selected plate as one tab-separated string,
        /// in the order of the plate control data. Wells without a group, or with an unnamed group,
        /// give an empty field.
        /// </summary>
        private class GetGroupAssigmentsGUI : RunOnGUIThreadAndSuspend
        {
            public CommandQueue mQueue;

            protected override void Command()
            {

                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                mCommandSuccessful = true;
                var document = documentController.SelectedDocument;
                if (document != null)
                {
                    var plateSection = document.SelectedExperiment.SingleSelectedSection as PlateSection;
                    if (plateSection != null)
                    {
                        var wellCollection = plateSection.SelectedPlateClone.MainPlateControlViewModel.PlateControlData;
                        var list = new StringBuilder();
                        foreach (var wellCtrl in wellCollection)
                        {
                            var group = wellCtrl.Group;
                            var groupName = group != null && group.Name != null ? group.Name : string.Empty;
                            list.Append(groupName + "\t");
                        }
                        // Each name is appended with a trailing tab, so the last character is cut
                        // off. Wells grouped Std, none, Blank give Std, tab, tab, Blank.
                        var instrumentData = new SMPInstrumentData { stringData = list.ToString().Substring(0, list.ToString().Length - 1) }; // trim tab
                        mQueue.ReturnData(instrumentData);
                    }
                    else
                    {
                        // A selection that is not a plate, such as a cuvette set, fails with the
                        // cuvettes-not-supported text.
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.CuvettesNotSupported;
                        mCommandSuccessful = false;
                    }
                }
                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion

		#region ImportData
        /// <summary>
        /// Import in to a section
        /// </summary>
        private class ImportDataCommand : RunOnGUIThreadAndSuspend
        {
            /// <summary>
            /// Import type
            /// </summary>
            private readonly string _importType;

            /// <summary>
            /// Specific parameters for the importType
            /// </summary>
            private readonly string[] _parameters;

            /// <summary>
            /// The import type and parameters are captured on the thread that builds the command.
            /// The parameters are later passed unchanged to the chosen option's ImportCommand.
            /// </summary>
            public ImportDataCommand(string importType, string[] parameters)
            {
                _importType = importType;
                _parameters = parameters;
            }

            protected override void Command()
            {
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentIsNotEditable;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
               
                // The available import options come from the import view model. Their button texts
                // are both the accepted values for the import type and the list shown in error
                // messages, joined with ", " (for example "CSV, XML").
                var importOptions = mDocumentController.ImportVm.ImportOptions.ToList();
                IImportOption foundOption = null;
                var importTypesString = string.Join(", ", importOptions.Select(option => option.ImportButtonText));

                try
                {
                    // An empty import type fails and lists the valid types, instead of picking
                    // one.
                    if (string.IsNullOrEmpty(_importType))
                    {
                        mCommandSuccessful = false;
                        mErrorString = String.Format(SoftMaxPro.ViewController.Properties.Resources.ParserNotSpecifiedError, importTypesString);
                        mCommandObject.Resume(cTimeout);
                        return;
                    }

                    // SingleOrDefault throws when two options share the same button text. The
                    // catch below logs that at debug level and leaves foundOption null, so the
                    // request is then reported as not found.
                    foundOption = importOptions.SingleOrDefault(option => option.ImportButtonText == _importType);
                }
                catch (Exception e)
                {
                    LoggerFactory.Logger.Debug(e.Message);
                }

                if (foundOption == null)
                {
                    mCommandSuccessful = false;
                    mErrorString = String.Format(
                        SoftMaxPro.ViewController.Properties.Resources.ImportDataPluginTypeNotFoundErrorMessage, _importType, importTypesString);
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                // The option's command runs here on the dispatcher thread. Success is reported
                // without examining what the import did.
                foundOption.ImportCommand.Execute(_parameters);                

                mCommandSuccessful = true;
                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion

		#region No login required GUI tasks
		#region CloseDrawer
		/// <summary>
		/// Closes the reader drawer, then waits until the drawer reports Closed while the reader is
		/// not Running.
		/// </summary>
		private class CloseDrawerGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				// CloseDrawer only starts the motion, so the loop below polls the read controller
				// for the drawer and reader status.
				documentController.ReadController.CloseDrawer();
				// block until drawer is closed
				// drawer closing is asynchronous
				int count = 0;
				bool keepGoing = false;
				// The loop checks at most 11 times, 500 ms apart (about 5.5 seconds), before
				// marking failure and leaving. The extra 500 ms after the loop runs in both cases.
				// All of this waiting happens on the dispatcher thread.
				while (!keepGoing)
				{
					keepGoing = ((documentController.ReadController.DrawerStatus == DrawerStatus.Closed) && // drawer is closed
					             (documentController.ReadController.ReaderStatusEnum !=
					              ReaderStatus.Running)); // not running
					Thread.Sleep(500);
					// time out but allow drawer to settle down a bit
					if (++count > 10)
					{
						mCommandSuccessful = false;
						break;
					}
				}
				Thread.Sleep(500); // settling
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#region OpenDrawer
		/// <summary>
		/// Opens the reader drawer, at a given eject position if one is set, then waits until the
		/// drawer reports Open while the reader is not Running.
		/// </summary>
		private class OpenDrawerGUI : RunOnGUIThreadAndSuspend
		{
			/// <summary>
			/// The eject coordinates default to -1, so the parameterless OpenDrawer overload takes
			/// the plain OpenDrawer(true) path.
			/// </summary>
			public int mEjectXPosition = -1;

			public int mEjectYPosition = -1;

			public bool mLocked;

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				// Both coordinates must be positive to use the positioned open. For example, (0,
				// 5) or (-1, -1) falls back to OpenDrawer(true), and mLocked is then not used.
				if (mEjectXPosition > 0 && mEjectYPosition > 0)
				{
					documentController.ReadController.OpenDrawer(mEjectXPosition, mEjectYPosition, mLocked);
				}
				else
				{
					documentController.ReadController.OpenDrawer(true);
				}
				// block until drawer is opened
				// drawer open is asynchronous
				int count = 0;
				bool keepGoing = false;
				// Allows up to 21 checks, 500 ms apart (about 10.5 seconds), which is about twice
				// the close limit, before failing.
				while (!keepGoing)
				{
					keepGoing = ((documentController.ReadController.DrawerStatus == DrawerStatus.Open) && // drawer is opened
					             (documentController.ReadController.ReaderStatusEnum !=
					              ReaderStatus.Running)); // not running
					Thread.Sleep(500);
					// time out but allow drawer to settle down a bit
					if (++count > 20)
					{
						mCommandSuccessful = false;
						break;
					}
				}
				Thread.Sleep(500); // settling
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#region GetDrawerStatus
		/// <summary>
		/// Reports the main drawer as intData 1 with "Opened" when its status is Open, and 0 with
		/// "Closed" otherwise. Any status other than Open is reported as closed.
		/// </summary>
		private class GetDrawerStatusGUI : RunOnGUIThreadAndSuspend
		{
			public CommandQueue mQueue;

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				var instrumentData = new SMPInstrumentData
				                     	{
				                     		intData = documentController.ReadController.DrawerStatus == DrawerStatus.Open ? 1 : 0,
				                     		stringData =
				                     			documentController.ReadController.DrawerStatus == DrawerStatus.Open
				                     				? "Opened" : "Closed"
				                     	};
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region GetFormulaResult
        /// <summary>
        /// Returns the result text of the named calculation in the selected document, or an empty
        /// string when no document is selected. The lookup itself is done by GetCalculationResult.
        /// </summary>
        private class GetFormulaResultGUI : RunOnGUIThreadAndSuspend
        {
            public CommandQueue mQueue;
            public string mFormulaName;

            protected override void Command()
            {

                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                mCommandSuccessful = true;
                var document = documentController.SelectedDocument;
                var instrumentData = new SMPInstrumentData { stringData = document != null ? document.GetCalculationResult(mFormulaName) : string.Empty };
                mQueue.ReturnData(instrumentData);
                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion
		#endregion
		
		#region Things that really require a reader
		#region IO gui functions
		#region NewExperiment
		/// <summary>
		/// Adds a new experiment to the selected document after the login, signature, edit state
		/// and save permission checks.
		/// </summary>
		private class NewExperimentGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentIsNotEditable;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (!HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission.ToString()))
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                
				mCommandSuccessful = true;
					// no way to know if we added new empty experiment or not
				if (documentController.SelectedDocument == null)
				{
					mCommandSuccessful = false;
					mCommandObject.Resume(cTimeout);
					return;
				}
				documentController.SelectedDocument.AddNewExperimentSectionCommand();
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#region NewNotes
		/// <summary>
		/// Adds a note section to the selected experiment and fills it with text when text is
		/// neither null nor empty. It needs the edit notes permission and an unsigned, editable
		/// document.
		/// </summary>
		private class NewNotesGUI : RunOnGUIThreadAndSuspend
		{
			public string text;

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentIsNotEditable;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                 if (!HasUserPermission(SMPAdminPermissions.EditNotesPermission.ToString()))
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                
				mCommandSuccessful = true;
				var document = documentController.SelectedDocument;
				if (document != null)
				{
					var noteSection = document.SelectedExperiment.AddNewNoteSectionCommand();
                    if (!String.IsNullOrEmpty(text))
                    {
                        noteSection.AddText(text);
                    }
				}
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#region NewPlate
		/// <summary>
		/// Adds a plate section to the selected experiment. Adding a plate requires the instrument
		/// settings permission rather than a document permission.
		/// </summary>
		private class NewPlateGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentIsNotEditable;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (!HasUserPermission(SMPAdminPermissions.UseInstSettingPermission.ToString()))
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                
				mCommandSuccessful = true;
				var document = documentController.SelectedDocument;
				if (document != null)
				{
					document.SelectedExperiment.AddNewPlateSectionCommand();
				}
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#region NewDocument
		/// <summary>
		/// Creates a new document, outside GxP mode only. The main window is enabled around
		/// CreateNewDocument and disabled again after Resume, so it is left disabled once the
		/// command ends.
		/// </summary>
		private class NewDocumentGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
                if (IsGxP())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailableInGxP;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                mDocumentController.CommandController.IsUserLoggedIn = true;
                Application.Current.MainWindow.IsEnabled = true;

				mCommandSuccessful = true;
				documentController.CreateNewDocument();
				mCommandObject.Resume(cTimeout);
                Application.Current.MainWindow.IsEnabled = false;
			}
		}
		#endregion

		#region SelectDocument
		/// <summary>
		/// Shows the application's open or save file dialog with a filter built from the plug-in's
		/// file types, and returns the chosen name as string data. Open selects between the open
		/// and the save filter sets.
		/// </summary>
		private class SelectDocumentGUI : RunOnGUIThreadAndSuspend
		{
			#region Public Members
			public bool Protocol;

			public bool Data;

			public bool Open;

			public CommandQueue mQueue; 
			#endregion

		    /// <summary>
		    /// Builds a dialog filter of entries "Description (*.ext)|*.ext" joined by '|'. In GxP
		    /// mode only keys containing sprx or sdax are kept. Outside GxP mode those keys are
		    /// dropped, and so is any key containing epr or eda. Protocol keys containing spr, ppr
		    /// or epr are kept only when Protocol is true.
		    /// </summary>
		    private string GetFilterEntriesForOpen()
		    {
		        var getFilterEntriesForOpen = CommonGxPClassForAutomation.NewInstance.Plugin.GetFilterEntriesForOpen(SMPConstants.GetVersionStringWithPoints);
		        var filterEntries = string.Empty;

		        foreach (var filterEntry in getFilterEntriesForOpen)
		        {
		            if (IsGxP() && !(filterEntry.Key.Contains("sprx") || filterEntry.Key.Contains("sdax")))
                    {
                        continue;
                    }
                    if(!IsGxP() && (filterEntry.Key.Contains("sprx") || filterEntry.Key.Contains("sdax") || filterEntry.Key.Contains("epr") || filterEntry.Key.Contains("eda")))
                    {
                        continue;
                    }
                    // Because "sprx" contains "spr", a GxP request with Protocol false keeps only
                    // sdax entries. For example, keys sprx and sdax with Protocol false give just
                    // the sdax filter.
                    if((filterEntry.Key.Contains("spr") || filterEntry.Key.Contains("ppr") || filterEntry.Key.Contains("epr")) && !Protocol)
                    {
                        continue;
                    }
		            if (!string.IsNullOrEmpty(filterEntries))
		            {
		                filterEntries += @"|";
		            }
		            // Key is the extension and Value the description. Key sdax with value Data
		            // File gives "Data File (*.sdax)|*.sdax", and a '|' separates it from any
		            // earlier entry.
		            filterEntries += string.Format(@"{1} (*.{0})|*.{0}", filterEntry.Key, filterEntry.Value);
		        }
                return filterEntries;
		    }

		    /// <summary>
		    /// Save filters never offer protocol types. Any key containing spr, ppr or epr is
		    /// dropped first, which also removes sprx. In GxP mode only sdax entries are then left.
		    /// </summary>
		    private string GetFilterEntriesForSave()
		    {
		        var filterEntries = string.Empty;
                foreach (KeyValuePair<String, String> filterEntry in CommonGxPClassForAutomation.NewInstance.Plugin.GetFilterEntriesForSave())
                {
                    if (filterEntry.Key.Contains("spr") || filterEntry.Key.Contains("ppr") || filterEntry.Key.Contains("epr"))
                    {
                        continue;
                    }
                    if (IsGxP() && !(filterEntry.Key.Contains("sprx") || filterEntry.Key.Contains("sdax")))
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(filterEntries))
                    {
                        filterEntries += @"|";
                    }
                    filterEntries += string.Format(@"{1} (*.{0})|*.{0}", filterEntry.Key, filterEntry.Value);
                }
		        return filterEntries;
		    }

		    protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}

                mDocumentController.CommandController.IsUserLoggedIn = true;
                Application.Current.MainWindow.IsEnabled = true;

				mCommandSuccessful = true;
				// An empty filter means this user and mode have no file type available, and it is
				// reported as a permission error.
				string filterEntries = Open ? GetFilterEntriesForOpen() : GetFilterEntriesForSave();
				if (String.IsNullOrEmpty(filterEntries))
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
					mCommandObject.Resume(cTimeout);
					return;
				}
				// The dialog is owned by the main window's owner; its save mode is the inverse of
				// Open.
				string fileNameAndPath =
					documentController.OpenSavePersistence.AutoSelect.GetFilename(
					Application.Current.MainWindow.Owner, "", "", filterEntries, !Open, "Document");
				string fileNameWithoutExtension =
					documentController.OpenSavePersistence.AutoSelect.ResolveFileName(fileNameAndPath);
				// In GxP mode the resolved name may lack the extension, so the text after the last
				// '.' of the full path is added when the name does not already end with it.
				// Example: a path ending in Run1.sdax that resolves to Run1 becomes Run1.sdax.
				if (IsGxP())
				{
					if (!string.IsNullOrEmpty(fileNameWithoutExtension))
					{
						string[] parts = fileNameAndPath.Split('.');
						string lastPart = "." + parts[parts.Length - 1];
						if (!fileNameWithoutExtension.ToLowerInvariant().EndsWith(lastPart))
						{
							fileNameWithoutExtension += lastPart;
						}
					}
				}

				var instrumentData = new SMPInstrumentData {stringData = fileNameWithoutExtension};
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
                // The window is disabled only after Resume, so the requesting thread may already
                // be continuing while this line runs.
                Application.Current.MainWindow.IsEnabled = false;
			}
		}
		#endregion

		#region OpenFile
        /// <summary>
        /// Opens a protocol or data file. In GxP mode the path is first translated by
        /// GetGxPFilename into a database reference.
        /// </summary>
        private class OpenFileGUI : RunOnGUIThreadAndSuspend
        {
            public string mFilename;

            private void OpenFileGUI_Completed(object sender, EventArgs e)
            {
                GetGxPFilename(mFilename, false);
            }

            protected override void Command()
            {
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                // GetGxPFilename called with saving false never returns an empty string. It
                // returns either the sentinel checked next or a project/folder/document/name
                // reference.
                var fileName = IsGxP() ? GetGxPFilename(mFilename, false) : mFilename;
                if (fileName == "PATH_DOES_NOT_EXIST")
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPPathNotExisting;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                // UseFilebased is true only outside GxP mode. In GxP mode FileName holds the
                // database reference built above.
                var fileSelection = documentController.OpenedDocuments.OpenProtocolOrDataFile(
                    new FileSelection { FileName = fileName, UseFilebased = !IsGxP() }, true);
                // Success needs a non-null selection whose FileOperationResult is Success. A null
                // selection is reported as a permission problem; any other result is reported with
                // the text from ShowOpenFileResult.
                mCommandSuccessful = fileSelection != null && fileSelection.FileOperationResult == FileOperationResult.Success;
                if (!mCommandSuccessful)
                {
                    mErrorString = fileSelection == null ? SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission
                                                         : documentController.ShowOpenFileResult(fileSelection);
                }
                mCommandObject.Resume(cTimeout);
            }
		}
		#endregion

		#region Close
		/// <summary>
		/// Saves every open document and then shuts the application down. Dirty documents need the
		/// save permission, and the first dirty document without it stops the command. Documents
		/// earlier in the loop have already been saved by then.
		/// </summary>
		private class CloseGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				var docs = documentController.Documents.Values.ToList();
				foreach (var document in docs)
				{
                    if (document.IsDirty)
                    {
                        if (!HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission.ToString()))
                        {
                            mCommandSuccessful = false;
                            mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                            mCommandObject.Resume(cTimeout);
                            return;
                        }
                    }
					// Each document, dirty or not, is saved as CommonApplicationData\name.sda with
					// type ProtocolAndData. A document named Run1 goes to Run1.sda in that folder.
					var fileSelection = new FileSelection
                    {
                        FileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    };
					fileSelection.FileName += @"\";
					fileSelection.FileName += document.Name;
                    fileSelection.FileName += ".sda";
					fileSelection.FileType = SMPFileType.ProtocolAndData;
					
					document.Save(fileSelection, true);
				}
				// Shutdown is requested before Resume, so the requesting thread is released after
				// the application has begun to close.
				Application.Current.Shutdown();
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region CloseDocument
		/// <summary>
		/// Closes the selected document without prompting and selects the previous one. Closing a
		/// dirty document requires the save permission. With no document the command simply
		/// succeeds.
		/// </summary>
		private class CloseDocumentGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				var document = documentController.SelectedDocument;
                if (document != null && document.IsDirty)
                {
                    if (!HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission.ToString()))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        mCommandObject.Resume(cTimeout);
                        return;
                    }
                }
				mCommandSuccessful = true;
				// close but don't ask
				if (document != null)
				{
					documentController.CloseDocumentAndSelectPriorDocument();
				}
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region CloseAllDocuments
		/// <summary>
		/// Closes all documents through the controller. Unlike the other commands, it performs no
		/// login or permission check.
		/// </summary>
		private class CloseAllDocumentsGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				mCommandSuccessful = true;
				documentController.CloseDocuments();
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region AppendTitle
        /// <summary>
        /// Appends text to the name of the single selected section. UniqueName makes the result
        /// unique within the selected experiment.
        /// </summary>
        private class AppendTitleGUI : RunOnGUIThreadAndSuspend
        {
            public string append;

            protected override void Command()
            {
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (documentController.SelectedDocument != null)
                {
                    // When a document is selected, renaming a group section needs the modify group
                    // permission, and every rename needs the save permission.
                    if ((documentController.SelectedDocument.SelectedExperiment.SingleSelectedSection is GroupSection && !HasUserPermission(SMPAdminPermissions.ModifyGroupPropertiesPermission.ToString()))
                     || (!HasUserPermission(SMPAdminPermissions.SaveDataFilesPermission.ToString())))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        mCommandObject.Resume(cTimeout);
                        return;
                    }
                }
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsSectionLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                 
                mCommandSuccessful = true;
                var document = documentController.SelectedDocument;
                // Nothing changes when no single section is selected or append is empty. Example:
                // Plate1 with append _A becomes Plate1_A, or Plate1_A(1) if another section
                // already has that name.
                if (document != null && document.SelectedExperiment.IsSingleSectionSelected && append.Length > 0)
                {
                    var selectedSection = document.SelectedExperiment.SingleSelectedSection;
                    var currentTitle = selectedSection.Name + append;
                    selectedSection.CommitRenamePreservingWhiteSpace(mCommandObject.UniqueName(currentTitle));
                }
                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion

		#region SetTitle
        /// <summary>
        /// Sets the name of the single selected section. It needs the edit notes permission and an
        /// unsigned, unlocked document and section.
        /// </summary>
        private class SetTitleGUI : RunOnGUIThreadAndSuspend
        {
            public string title;

            protected override void Command()
            {
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (!HasUserPermission(SMPAdminPermissions.EditNotesPermission.ToString()))
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsSectionLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                mCommandSuccessful = true;
                var document = documentController.SelectedDocument;
                if (document != null && document.SelectedExperiment.IsSingleSectionSelected && title.Length > 0)
                {
                    var selectedSection = document.SelectedExperiment.SingleSelectedSection;
                    // The rename is skipped when the new title equals the current name, ignoring
                    // case. Passing it through UniqueName would find the section's own name
                    // already taken and produce a name such as Plate1(1).
                    if (!selectedSection.Name.Equals(title, StringComparison.OrdinalIgnoreCase))
                    {
                        selectedSection.CommitRenamePreservingWhiteSpace(mCommandObject.UniqueName(title));
                    }
                }
                mCommandObject.Resume(cTimeout);
            }
        }
		#endregion
		#endregion

		#region Timepoint Read

		#region StartRead
        /// <summary>
        /// Starts a normal or append read on the next data section. It derives from the
        /// asynchronous base, so a successful start does not call Resume. The caller stays
        /// suspended until the application reports ReadyForNextCommand.
        /// </summary>
        private class StartReadGUI : RunAsynchronousCommandAndSuspend
        {
            public bool IsAppendRead;

            /// <summary>
            /// Returns the selected section as a plate, or null when there is no document or the
            /// selection is not a plate.
            /// </summary>
            private PlateSection GetCurrentPlateSection()
            {
                if (documentController.SelectedDocument == null)
                {
                    return null;
                }
                return documentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as PlateSection;
            }

            private CuvetteSetSection GetCurrentCuvetteSection()
            {
                if (documentController.SelectedDocument == null)
                {
                    return null;
                }
                return documentController.SelectedDocument.SelectedExperiment.SingleSelectedSection as CuvetteSetSection;
            }

            /// <summary>
            /// An append requires three things: a read can start, the user may read an empty plate
            /// or cuvette, and the selected plate or cuvette set already holds data. A plate
            /// selection is checked before a cuvette set.
            /// </summary>
            private bool CanAppendStart()
            {
                if (!documentController.ReadCanBeStarted() || !documentController.CommandController.UserHasPermissionToReadEmptyPlateOrCuvette)
                {
                    return false;
                }

                if (GetCurrentPlateSection() != null)
                {
                    return GetCurrentPlateSection().HasData;
                }
                var cuvetteSetSection = GetCurrentCuvetteSection();
                return cuvetteSetSection != null && cuvetteSetSection.HasData;
            }

            /// <summary>
            /// Returns true only when the selected plate or cuvette set has Endpoint as its read
            /// type. Any other read type, or no such selection, returns false.
            /// </summary>
            private bool IsSelectedPlateOrCuvetteConfiguredForTimepointRead()
            {
                ISettingsContainer section = GetCurrentPlateSection();
                if (section != null && section.CurrentReaderSettings.ReadType == ReadType.Endpoint)
                {
                    return true;
                }

                section = GetCurrentCuvetteSection();
                if (section != null && section.CurrentReaderSettings.ReadType == ReadType.Endpoint)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Combines the conditions for an append: no read in progress, CanAppendStart, the
            /// section's CanAppendData flag, and the read type check above.
            /// </summary>
            private bool CanAppend()
            {
                var readAppendConditionPasses = !documentController.ReadController.ReadIsInProgress()
                                     && CanAppendStart();

                if (readAppendConditionPasses)
                {
                    if ((GetCurrentPlateSection() != null && GetCurrentPlateSection().CanAppendData)
                        || (GetCurrentCuvetteSection() != null && GetCurrentCuvetteSection().CanAppendData))
                    {
                        return IsSelectedPlateOrCuvetteConfiguredForTimepointRead();
                    }
                }

                return false;
            }

            protected override void Command()
            {
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (!HasUserPermission(SMPAdminPermissions.ReadPlatePermission.ToString()))
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsSectionLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (documentController.SelectedDocument == null)
                {
                    mCommandSuccessful = false;
                    mErrorString =  SoftMaxPro.AutomationServer.Properties.Resources.Automation_NoDocumentSelected;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                // GetNextDataSection picks the plate or cuvette set the read will use. The checks
                // that follow apply to that section, not to the current selection.
                var dataSection = documentController.GetNextDataSection();
                if (dataSection == null)
                {
                    mCommandSuccessful = false;
					mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotFindPlateOrCuvetteSetSection;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                //When Autosave is turned off and document is unsaved, start read should not be printed
                if (documentController.SelectedDocument.IsUntitled && IsGxP())
                {
                    // An untitled GxP document is read only when auto-save after read is on and
                    // AutoSaveDocument succeeds. Because of &&, AutoSaveDocument is not attempted
                    // when auto-save is off.
                    if (!(mDocumentController.SelectedDocument.AutoSaveViewModel.IsSaveDataAfterReadChecked && mDocumentController.AutoSaveDocument(null)))
                    {
                        mCommandSuccessful = false;
						mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_DocumentIsNotSaved;
                        mCommandObject.Resume(cTimeout);
                        return;
                    }
                }
                //Overwriting a plate that already has data requires the read permission
                var plateSection = dataSection as PlateSection;
                if (plateSection != null && plateSection.HasData)
                {
                    if (!HasUserPermission(SMPAdminPermissions.ReadPlatePermission.ToString()))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        mCommandObject.Resume(cTimeout);
                        return;
                    }
                }
                //Overwriting a cuvette set that already has data requires the read permission
                var cuvetteSection = dataSection as CuvetteSetSection;
                if (cuvetteSection != null && cuvetteSection.SelectedCuvetteSetHasData())
                {
                    if (!HasUserPermission(SMPAdminPermissions.ReadPlatePermission.ToString()))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        mCommandObject.Resume(cTimeout);
                        return;
                    }
                }

                // The reader must be Idle. Offline gets its own message, and every other non-idle
                // state shares one message.
                if (documentController.ReadController.ReaderStatusEnum != ReaderStatus.Idle)
                {
                    mCommandSuccessful = false;
                    if (documentController.ReadController.ReaderStatusEnum == ReaderStatus.Offline)
                    {
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_ReaderOffline;
                    }
                    else
                    {
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_Reader_IdleState;
                    }
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                // The data section is selected before CanAppend runs, because CanAppend and its
                // helpers inspect SingleSelectedSection.
                dataSection.SelectSection();
                if (IsAppendRead && !CanAppend())
                {
                    mCommandSuccessful = false;
                    mErrorString =  SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotStartRead;
                    mCommandObject.Resume(cTimeout);
                    return;
                }

                // StartAppendRead or StartRead returns false when the read could not be started.
                // Only in that case is the caller resumed here.
                if (IsAppendRead)
                {
                    mCommandSuccessful = documentController.StartAppendRead(dataSection, true);
                }
                else
                {
                    mCommandSuccessful = documentController.StartRead(dataSection, true);
                }

                if (!mCommandSuccessful)
                {
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_Reader_Incompatible;
                    mCommandObject.Resume(cTimeout);
                }
            }
        }
		#endregion
		#region StopRead
		/// <summary>
		/// Stops the current read through the read controller and reports success straight away.
		/// </summary>
		private class StopReadGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				documentController.ReadController.StopRead();
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#region InterruptRead
		/// <summary>
		/// Interrupts the current read when the controller allows it; otherwise it fails without
		/// contacting the reader.
		/// </summary>
		private class InterruptReadGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				if (!documentController.CanInterrupt())
				{
					mCommandSuccessful = false;
					mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotInterruptRead;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				documentController.ReadController.InterruptRead();
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#endregion

		#region MicroWave Workflow

		#region StartWorkflow

		/// <summary>
		/// Starts the workflow after the login, selection and signature checks. As an asynchronous
		/// command, its successful path leaves Resume to the automation state callback.
		/// </summary>
		private class StartWorkflowGUI : RunAsynchronousCommandAndSuspend
		{
			protected override void Command()
			{
				var condition = VerifyCommand(
					this,
					VerifyOptions.IsLoggedIn | VerifyOptions.IsDocumentSelected | VerifyOptions.IsDocumentUnsigned);
				if (!condition)
				{
					return;
				}
				ExecuteAutomationCommand(this, "Workflow.Start", SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotStartWorkflow);
			}
		}

		#endregion

		#region PauseWorkflow

		/// <summary>
		/// Pause is synchronous: ExecuteAutomationCommand resumes the caller as soon as the command
		/// service returns.
		/// </summary>
		private class PauseWorkflowGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				var condition = VerifyCommand(
					this,
					VerifyOptions.IsLoggedIn | VerifyOptions.IsDocumentSelected | VerifyOptions.IsDocumentUnsigned);
				if (!condition)
				{
					return;
				}
				ExecuteAutomationCommand(this, "Workflow.Pause", SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotPauseWorkflow);
			}
		}

		#endregion

		#region ResumeWorkflow

		/// <summary>
		/// Resume is asynchronous like start, so on success the caller is released by the
		/// automation state callback rather than by ExecuteAutomationCommand.
		/// </summary>
		private class ResumeWorkflowGUI : RunAsynchronousCommandAndSuspend
		{
			protected override void Command()
			{
				var condition = VerifyCommand(
					this,
					VerifyOptions.IsLoggedIn | VerifyOptions.IsDocumentSelected | VerifyOptions.IsDocumentUnsigned);
				if (!condition)
				{
					return;
				}
				ExecuteAutomationCommand(this, "Workflow.Resume", SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotResumeWorkflow);
			}
		}

		#endregion

		#region CancelWorkflow
		/// <summary>
		/// Cancel is synchronous and releases the caller as soon as the command service returns.
		/// </summary>
		private class CancelWorkflowGUI : RunOnGUIThreadAndSuspend
        {
			#region Overrides of RunOnGUIThreadAndSuspend

			protected override void Command()
			{
				var condition = VerifyCommand(
					this,
					VerifyOptions.IsLoggedIn | VerifyOptions.IsDocumentSelected | VerifyOptions.IsDocumentUnsigned);
				if (!condition)
				{
					return;
				}
				ExecuteAutomationCommand(this, "Workflow.Cancel", SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotCancelWorkflow);
			}

			#endregion
		}
		#endregion

		#endregion

		#region SuspendCalculation
		/// <summary>
		/// Suspends formula calculation in the controller and reports success.
		/// </summary>
		private class SuspendCalculationGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
					mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				documentController.SuspendCalculation();
				mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommands_ErrorMessage;
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region ResumeCalculation
		/// <summary>
		/// Resumes formula calculation in the controller and reports success.
		/// </summary>
		private class ResumeCalculationGUI : RunOnGUIThreadAndSuspend
		{
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
					mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				documentController.ResumeCalculation();
				mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommands_ErrorMessage;
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#region SetSimulation
        /// <summary>
        /// Switches the reader model between simulated and real operation. No login check is done.
        /// Because the class is asynchronous and calls no Resume of its own, the caller is released
        /// by the automation state callback.
        /// </summary>
        private class SetSimulationModeGUI : RunAsynchronousCommandAndSuspend
        {
            public bool enable;

            protected override void Command()
            {
                mCommandSuccessful = true;

                //In AUtoruntime, simulate mode gets called before Firmware upgrade in automation file.
                //. this lead to SetIsInAutomationMode(true). This lead to F-missing dialog not getting displayed when F fails.
                documentController.ReadController.ReinitializeReaderManager();

                // The flag is set only after the reader manager has been reinitialized.
                // SetReaderConfigurationChange follows, the same call SetReaderGUI makes after a
                // port or model change.
                documentController.Reader.ReaderModel.IsSimulated = enable;
                documentController.ReadController.SetReaderConfigurationChange();

                //This is to avoid bootloader update/bootload path
                documentController.SetIsInAutomationMode(true);
            }
        }
		#endregion
        #region SetReader
        /// <summary>
        /// Changes the reader port and model. Nothing happens when both already match, and an
        /// unsupported model fails with a list of the supported names. Otherwise the change is
        /// made, automation mode is set and an audit entry is written; the automation state
        /// callback then releases the caller.
        /// </summary>
        private class SetReaderGUI : RunAsynchronousCommandAndSuspend
        {
            public string mPort;
            public string mReader;

            protected override void Command()
            {
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                mCommandSuccessful = true;
                // Port and model are compared with case-sensitive Equals, so a difference in case
                // is handled as a change.
                if (ReaderManager.Instance.CurrentComPortName.Equals(mPort)
                    && ReaderManager.Instance.CurrentReaderModelName.Equals(mReader))
                {
                    // no change
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                var supportedReaderModelNames = ReaderManager.Instance.SupportedModelNames().ToList();
                if (!supportedReaderModelNames.Contains(mReader))
                {
                    var sb = string.Empty;
                    // Builds a quoted, comma-separated list. Models A and B give "A", "B", with
                    // the quotes included. A comma follows every name whose text differs from the
                    // last name in the list.
                    foreach (var supportedReaderModelName in supportedReaderModelNames)
                    {
                        sb += "\"";
                        sb += supportedReaderModelName;
                        sb += "\"";
                        if (supportedReaderModelName != supportedReaderModelNames[supportedReaderModelNames.Count - 1])
                        {
                            sb += @", ";
                        }
                    }
                    string supportedModels = string.Format(SoftMaxPro.AutomationServer.Properties.Resources.AutoamtionCommand_ReaderModel, mReader, sb);
                    mErrorString = supportedModels;
                    mCommandSuccessful = false;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                // do the change
                ReaderManager.Instance.SetNewPortAndReaderModel(mPort, mReader);
                // refresh all plate and reader related data
                // just prior to this comment, the port and/or reader changed
                // go thew the following to force a reload of configuration data
                documentController.ReadController.SetReaderConfigurationChange();
                // this is to avoid bootloader update/bootload path
                documentController.SetIsInAutomationMode(true);
                // The audit entry records the newly selected reader model, after the change and
                // configuration reload have been requested.
                documentController.AuditLog.Audit(
                    new InstrumentSelectedAuditMessage(mReader)
                    );
            }
        }
		#endregion
		#region GetReader
		/// <summary>
		/// Returns the reader name held by the read controller.
		/// </summary>
		private class GetReaderGUI : RunOnGUIThreadAndSuspend
		{
			public CommandQueue mQueue;

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				var instrumentData = new SMPInstrumentData { stringData = documentController.ReadController.ReaderName };
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region SelectSection by name
		/// <summary>
		/// Selects a section by name. The name may also give the experiment and document, as
		/// section@experiment@document.
		/// </summary>
		private class SelectSectionGUI : RunOnGUIThreadAndSuspend
		{
			public string mSectionName;

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}

                // The main window is enabled for the selection, and each exit after this point
                // disables it again.
                Application.Current.MainWindow.IsEnabled = true;
				var lineageArray = mSectionName.Split('@'); // can include document and experiment
				
				mCommandSuccessful = false;
				mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_Sectionnotfound;
				// With three parts the document with that display name is selected first. If no
				// document matches, the current selection is kept and the search continues in it.
				if (lineageArray.Count() > 2)
				{
					// select document
					foreach (var doc in documentController.Documents)
					{
						if (doc.Key.DisplayName.Equals(lineageArray[2]))
						{
							documentController.SelectDocument(doc.Key);
							break;
						}
					}
				}
				// If no document is selected at this point, the command reports success without
				// selecting anything.
				var document = documentController.SelectedDocument;
				if (document != null)
				{
					IExperimentSection experimentSection = null;
					// With two or more parts the experiment must exist by name; with one part the
					// selected experiment is used. Example: "Plate1@Exp1" looks for Plate1 in Exp1
					// of the selected document.
					if (lineageArray.Count() > 1)
					{
						// find experiment section in document
						foreach (var experimentObject in document.ExperimentList)
						{
							if (experimentObject.Name.Equals(lineageArray[1]))
							{
								experimentSection = experimentObject;
								break;
							}
						}
						if (experimentSection == null)
						{
							// almost certain that there is an experiment
							mCommandSuccessful = false;
							mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_CouldNotFindSection;
							mCommandObject.Resume(cTimeout);
                            Application.Current.MainWindow.IsEnabled = false;
							return;
						}
					}
					else
					{
						// use the current experiment
						experimentSection = document.SelectedExperiment;
					}
					// find section in experiment section
					foreach (var sectionObject in experimentSection.SectionList)
					{
						// Every section with the matching name is selected in list order, because
						// the loop does not stop at the first match. With no match, the not-found
						// error set above remains.
						var section = ((BaseSection) sectionObject);
						if (section.Name.Equals(lineageArray[0]))
						{
							section.SelectSection();
							mCommandSuccessful = true;
							mErrorString = "";
						} 
					}
				}
				else
				{
					// default result to succeeded
					mCommandSuccessful = true;
				}
				mCommandObject.Resume(cTimeout);
                Application.Current.MainWindow.IsEnabled = false;
			}
		}
		#endregion

		#region Select Section by Index
		/// <summary>
		/// Selects a section of the selected experiment by its 1-based position.
		/// </summary>
		private class SelectSectionIndexGUI : RunOnGUIThreadAndSuspend
		{
			public int mSectionIndex;

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				var experiment = documentController.SelectedDocument;
				if (experiment != null)
				{
					// Valid indexes run from 1 to the section count. With 4 sections, index 1
					// selects SectionList[0] and index 4 selects SectionList[3]; 0 or 5 fails with
					// a message that includes the count 4. With no document the command succeeds.
					if ((mSectionIndex > 0) && // not less than #1
					    (mSectionIndex <= experiment.SelectedExperiment.SectionList.Count))
					{
						// found one! select it
						documentController.SelectedDocument.SelectedExperiment.SectionList[mSectionIndex - 1].SelectSection();
					}
					else
					{
						mCommandSuccessful = false;
						mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_IndexExceds +
						               experiment.SelectedExperiment.SectionList.Count + SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_Currentexperiment;
					}
				}
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region GetInstrumentStatus
		/// <summary>
		/// Returns the instrument status text produced by GetCurrentInstrumentStatus.
		/// </summary>
		private class GetInstrumentStatusGUI : RunOnGUIThreadAndSuspend
		{
			public CommandQueue mQueue;

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				var statusString = GetCurrentInstrumentStatus();
				var instrumentData = new SMPInstrumentData { stringData = statusString };
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
			}
		}

		/// <summary>
		/// Converts the read controller's reader status into the automation status value and then
		/// into its text. It is static and is also called from StartRead on the requesting thread,
		/// outside the dispatcher.
		/// </summary>
		private static string GetCurrentInstrumentStatus()
		{
			return SMPInstrument.InstrumentStatusToString(
				AutomationService.ConvertReaderStatus(mDocumentController.ReadController.ReaderStatusEnum));
		}

		#endregion

		#region GetTemperature
		/// <summary>
		/// Returns the reader temperature as doubleData, parsed from the controller's text with the
		/// current culture.
		/// </summary>
		private class GetTemperatureGUI : RunOnGUIThreadAndSuspend
		{
			public CommandQueue mQueue;

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				var temperature = documentController.ReadController.ReaderTemperatureString;
				// Double.Parse throws for text that is not a number in the current culture.
				// RunCommand's catch then records the exception message as the error.
				var instrumentData = new SMPInstrumentData { doubleData = Double.Parse(temperature, CultureInfo.CurrentCulture) };
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion

		#region SetTemperature
		/// <summary>
		/// Sets the reader's target temperature after the login and instrument settings permission
		/// checks.
		/// </summary>
		private class SetTemperatureGUI : RunOnGUIThreadAndSuspend
		{
			public double mTemperature;

			#region Overrides of RunOnGUIThreadAndSuspend

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				if (!HasUserPermission(SMPAdminPermissions.UseInstSettingPermission.ToString()))
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
					mCommandObject.Resume(cTimeout);
					return;
				}
				var minimum = documentController.ReadController.Reader.MinimumTemperature;
				var maximum = documentController.ReadController.Reader.MaximumTemperature;
				// Zero is passed to the reader without a range check. Any other value must lie
				// within the reader's inclusive minimum and maximum. With a range of 25 to 45,
				// both 37 and 0 are sent, while 50 fails with a message naming both limits.
				if (mTemperature == 0 || (mTemperature >= minimum && mTemperature <= maximum))
				{
					mCommandSuccessful = true;
					documentController.ReadController.SetTemperature(mTemperature);
				}
				else
				{
					mCommandSuccessful = false;
                    mErrorString = String.Format(SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_TemperatureOutOfRange, minimum.ToString(), maximum.ToString());
				}
				mCommandObject.Resume(cTimeout);
			}

			#endregion
		}
		#endregion

		#region SetShake
		/// <summary>
		/// Starts or stops shaking; it refuses when the selected document is signed.
		/// </summary>
		private class SetShakeGUI : RunOnGUIThreadAndSuspend
		{
			public bool mShakeOn;
			#region Overrides of RunOnGUIThreadAndSuspend
			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
				mCommandSuccessful = true;
				if (mShakeOn)
				{
					documentController.ReadController.StartShake();
					// First shake requsts can be misssed
					// So for sonic firmware we need the delay
					Thread.Sleep(500);
				}
				else
				{
					documentController.ReadController.StopShake();
				}
				mCommandObject.Resume(cTimeout);
			}
			#endregion
		}
		#endregion

		#region GetVersion
		/// <summary>
		/// Returns the application version string from the constants class.
		/// </summary>
		private class GetVersionGUI : RunOnGUIThreadAndSuspend
		{
			public CommandQueue mQueue;

			protected override void Command()
			{
				if (!IsLoggedIn())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
					mCommandObject.Resume(cTimeout);
					return;
				}
				mCommandSuccessful = true;
				var instrumentData = new SMPInstrumentData { stringData = SMPConstants.GetVersionStringWithPoints };
				mQueue.ReturnData(instrumentData);
				mCommandObject.Resume(cTimeout);
			}
		}
		#endregion
		#endregion

		#region IpAuto commands

		/// <summary>
		/// Appends mSuffix to the name of the section the next read will use, made unique by
		/// UniqueName. There is no login check. A signed document or a locked section, which
		/// includes having no document, stops the command.
		/// </summary>
		private class AppendTitleOfNextDataSectionGUI : RunOnGUIThreadAndSuspend
		{
			public string mSuffix;

			protected override void Command()
			{
				mCommandSuccessful = true;
				if (IsDocumentSigned())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
					mCommandObject.Resume(cTimeout);
					return;
				}
                if (IsSectionLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                
				var dataSection = documentController.GetNextDataSection();
				// Nothing is renamed when there is no next data section or the suffix is empty.
				if (dataSection != null && mSuffix.Length > 0)
				{
					var currentTitle = dataSection.Name + mSuffix;
					dataSection.CommitRenamePreservingWhiteSpace(mCommandObject.UniqueName(currentTitle));
				}
				mCommandObject.Resume(cTimeout);
			}
		}

		/// <summary>
		/// Sets the name of the next data section. Unlike the append command, it first checks that
		/// a document is selected, and it also checks the document's edit state.
		/// </summary>
		private class SetTitleOfNextDataSectionGUI : RunOnGUIThreadAndSuspend
		{
			public string mTitle;

			protected override void Command()
			{
				mCommandSuccessful = true;
				if (!IsDocumentSelected())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_NoDocumentSelected;
					mCommandObject.Resume(cTimeout);
					return;
				}
				if (IsDocumentSigned())
				{
					mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
					mCommandObject.Resume(cTimeout);
					return;
				}
                if (IsDocumentLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentIsNotEditable;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                if (IsSectionLocked())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                 
				var dataSection = documentController.GetNextDataSection();
				if (dataSection != null && mTitle.Length > 0)
				{
					// Same rule as in SetTitleGUI: a title equal to the current name, ignoring
					// case, is left alone, so UniqueName does not add a counter.
					if (!dataSection.Name.Equals(mTitle, StringComparison.OrdinalIgnoreCase))
					{
						dataSection.CommitRenamePreservingWhiteSpace(mCommandObject.UniqueName(mTitle));
					}
				}
				mCommandObject.Resume(cTimeout);
			}
		}

		#endregion

		#region Sprx
		/// <summary>
		/// GxP mode counts as active when the loaded plug-in offers its GxP menu. IsLoggedIn uses
		/// the same test.
		/// </summary>
		public static bool IsGxP()
		{
			return CommonGxPClassForAutomation.NewInstance.Plugin.HasGxPMenu;
		}

		#region Supporting member functions
		/// <summary>
		/// Takes a permission name and parses it back into SMPAdminPermissions. Callers pass
		/// enum.ToString(), so the round trip always names a valid value; an unknown name would
		/// make Enum.Parse throw.
		/// </summary>
		public static bool HasUserPermission(string userPermission)
		{
            object userPermissionObj = Enum.Parse(typeof(SMPAdminPermissions), userPermission);
            return CommonGxPClassForAutomation.NewInstance.Plugin.HasUserPermission((SMPAdminPermissions)(userPermissionObj));
		}

		/// <summary>
		/// Returns false when no document is selected.
		/// </summary>
		public static bool IsDocumentSigned()
		{
			return mDocumentController.SelectedDocument != null && mDocumentController.SelectedDocument.IsDocumentSigned;
		}

		/// <summary>
		/// Returns true when no document is selected or the document state is not editable, so the
		/// commands that check it fail when there is no document.
		/// </summary>
		public static bool IsDocumentLocked()
		{
			return mDocumentController.SelectedDocument == null || !mDocumentController.SelectedDocument.DocumentState.IsEditable();
		}

		public static bool IsDocumentSelected()
		{
			return mDocumentController.SelectedDocument != null;
		}

		/// <summary>
		/// Also returns true whenever IsDocumentLocked does, including when no document is
		/// selected. Commands that check only this therefore still refuse when nothing is open.
		/// </summary>
		public static bool IsSectionLocked()
		{
			return mDocumentController.CommandController.IsSelectedSectionLocked || IsDocumentLocked();
		}

		public static bool IsLoggedIn()
		{
			//Always true in UXP
			if (!CommonGxPClassForAutomation.NewInstance.Plugin.HasGxPMenu)
			{
				return true;
			}

			//Check GxP login
			var sessionId = CommonGxPClassForAutomation.NewInstance.Plugin.GetSessionId();
			// A GxP session counts only when its id is not null, not empty and not the text of
			// Guid.Empty.
			return !String.IsNullOrEmpty(sessionId) && sessionId != Guid.Empty.ToString();
		}

		/// <summary>
		/// Turns a file path into a GxP database reference of the form
		/// project/folder/document/name. The current directory is removed, .sdax is added when
		/// there is no extension (Run1 becomes Run1.sdax), and the folder part is looked up as a
		/// database folder. The result is the PATH_DOES_NOT_EXIST sentinel when the folder is
		/// unknown, an empty string when saving over an existing document, and otherwise the
		/// reference.
		/// </summary>
		private static string GetGxPFilename(string fileName, bool saving)
		{
			fileName = fileName.Replace(Environment.CurrentDirectory, String.Empty);
			var fileInfo = new FileInfo(fileName);
			if (fileInfo.Extension == string.Empty)
			{
				fileInfo = new FileInfo(fileName + ".sdax");
			}
			SmpLogger.Debug(TraceEventId.DataPersistence, "[AutomationCommands::GetGxPFilename] FileName: " + fileInfo.Name);
			string path = fileInfo.DirectoryName.Replace(Environment.CurrentDirectory, String.Empty);
			// Leading backslashes are removed before the folder lookup; for example \Plates\Daily
			// becomes Plates\Daily.
			while (path.StartsWith("\\"))
			{
				path = path.Remove(0, 1);
			}
			Guid folderGuid = OpenSaveDialogHelper.DataPersistence.AutoSelect.GetFolderGuid(path);
			if (folderGuid == Guid.Empty)
			{
				// Every result is also kept in the static mFileForGxPDatabase before it is
				// returned.
				mFileForGxPDatabase = "PATH_DOES_NOT_EXIST";
				return mFileForGxPDatabase;
			}
			mFileForGxPDatabase = string.Empty;
			bool documentExists = OpenSaveDialogHelper.DataPersistence.AutoSelect.DocumentExistsInFolder(fileInfo.Name, folderGuid.ToString());
			SmpLogger.Debug(TraceEventId.DataPersistence, "[AutomationCommands::GetGxPFilename] FileExists: " + fileInfo.Name + " - " +
				documentExists.ToString());
			// Saving may not overwrite an existing document. SaveAsGUI turns this empty result
			// into the overwrite message.
			if (saving && documentExists)
			{
				SmpLogger.Debug(TraceEventId.DataPersistence, "[AutomationCommands::GetGxPFilename] SaveAndExists: " + mFileForGxPDatabase);
				return mFileForGxPDatabase;
			}

			// A new document gets a new Guid. An existing document reuses its stored Guid when the
			// persistence layer supports IOpenSaveData3 and returns a non-empty one.
			var documentGuid = Guid.NewGuid();
			if (documentExists)
			{
				var openSaveData3 = OpenSaveDialogHelper.DataPersistence.AutoSelect as IOpenSaveData3;
				var tempGuid = openSaveData3 != null ? openSaveData3.GetDocumentGuid(fileInfo.Name, folderGuid.ToString()) : Guid.Empty;
				if (tempGuid != Guid.Empty)
				{
					documentGuid = tempGuid;
					SmpLogger.Debug(TraceEventId.DataPersistence, @"[AutomationCommands::GetGxPFilename] Guid to load document: " + documentGuid);
				}
				else
				{
					SmpLogger.Debug(TraceEventId.DataPersistence, @"[AutomationCommands::GetGxPFilename] Metadata == null");
				}
			}
			// SaveAs later splits this reference on '/' and takes the third part as the item Guid,
			// so the reference must keep exactly these four parts.
			mFileForGxPDatabase = string.Format(@"{0}/{1}/{2}/{3}",
								OpenSaveDialogHelper.DataPersistence.AutoSelect.User.ProjectGuid,
								folderGuid,
								documentGuid,
								fileInfo.Name);
			SmpLogger.Debug(TraceEventId.DataPersistence, "[AutomationCommands::GetGxPFilename] FileForGxPDatabase: " + mFileForGxPDatabase);
			return mFileForGxPDatabase;
		}
        #endregion
        #endregion

        #region PollingThread members
        /// <summary>
        /// Polling interval that Initialize passes to Create.
        /// </summary>
        public static int cPollingSleep = 500;	// half second polling time
		/// <summary>
		/// Timeout value passed to every Suspend, Resume and Destroy call in this class.
		/// </summary>
		public static int cTimeout = 500;		// 500 millsec timeout

		#endregion

		#region STATIC Automation Execution members

		public const int cCommandNotQueuedID = -1;

		/// <summary>
		/// OpenDocumentController window from AppInstanceController
		/// </summary>
        private static SoftMaxPro.ViewController.DocumentController mDocumentController;

		/// <summary>
		/// Dispatcher of the GUI thread
		/// </summary>
		private readonly System.Windows.Threading.Dispatcher mDispatcher;

		/// <summary>
		/// Queue of automation commands
		/// </summary>
		private CommandQueue mQueue;

		/// <summary>
		/// Dialog that receives messages, may be null
		/// </summary>
		private AutomationDialog mDialog;

		/// <summary>
		/// Data persistence filepath 
		/// </summary>
        private static string mFileForGxPDatabase;

		// items below each have their associated asynchronous classes
		// NOT ALL READ ACTIVITY RETURNS A RESULT
		// IF THERE IS NO RESULT, ALL QUEUES MAINTAIN THEIR COUNTS
		private RunOnGUIThreadAndSuspend mLastCommand = null;
		#endregion

		#region Initialization and Shutdown

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="documentController"> or access to IApplicationService
		/// and any other information later.  Changed from simply passing
		/// IApplicationService to avoid overloading on two different
		/// non-inherited objects of the same type</param>
        public AutomationCommands(
			SoftMaxPro.ViewController.DocumentController documentController, System.Windows.Threading.Dispatcher dispatcher)
		{
			// keep these for later
			mDocumentController = documentController;
			// mDocumentController, assigned just above, is static and shared by every instance,
			// the nested commands and the static helpers. The controller of the most recently
			// constructed instance is therefore the one they all use.
			mDispatcher = dispatcher;
            // Starting in ReadyForNextCommand means that a first ReadyForNextCommand notification
            // does not resume anything; only a return from another state does.
            LastAppAutomationState = ApplicationAutomationState.ReadyForNextCommand;
		}


		/// <summary>
		/// Send an error command
		/// </summary>
		/// <param name="msg"></param>
		public new void ApplicationError(string msg)
		{
			// Forwards the message to the queue, so the client receives it through the same queue
			// as command results. The queue must already have been created by Initialize.
			mQueue.ApplicationError(msg);
		}

        /// <summary>
        /// Initialize and start the thread
        /// </summary>
        /// <param name="callback">IAutomationNotification object who gets ApplicationAutomationStateChange callbacks</param>
        /// <param name="dialog">AutomationDialog to spit messages to--null if one is not available</param>
        /// <returns></returns>
        public bool Initialize(IAutomationNotification callback, AutomationDialog dialog)
        {
            // The dialog may be null; RunCommand checks for that before appending messages.
            mDialog = dialog;
            mLastCommand = null;

            // create a new queue and pass it in
            //  remember that the thread is created but not started
            mQueue = new CommandQueue(this, callback);
            Create(mQueue, cPollingSleep);

            // make sure queue can "idle" -like a homeostasis
            Resume(cTimeout);

            return true;
        }
        /// <summary>
		/// shutdown the thread
		/// </summary>
		/// <returns></returns>
		public void Shutdown()
		{
			// Shutdown also works when Initialize never ran, because the queue is checked for
			// null. Afterwards the queue-based methods need a new Initialize.
			if (mQueue != null)
			{
				mQueue.Clear();
			}
			// now suspend the thread
			Destroy(cTimeout);
			mQueue = null;
		}

		#endregion
		#region Common member function implementations of IAutomationCommands

		/// <summary>
		/// Interface.  Add a command
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		public int AddCommand(SMPAutomationCommand command)
		{
			// Passes the command to the queue created by Initialize and returns the queue's
			// result.
			return mQueue.AddCommand(command);
		}

		/// <summary>
		/// Edit level callback. The method does some tricks in XP since
		/// the reader manager does not return back busy when executing a
		/// command.
		/// </summary>
		/// <param name="automationState"></param>
        public void ApplicationAutomationStateChange(ApplicationAutomationState automationState)
        {
            // if nextAppAutomationState is None or
            //  nextAppAutomationState is Reader and the new state is idle, resume automation
            if (automationState == ApplicationAutomationState.ReadyForNextCommand &&
                LastAppAutomationState != ApplicationAutomationState.ReadyForNextCommand)
            {
                // Resumes only on a transition into ReadyForNextCommand. Example: StartReadGUI's
                // PreCommand stores ProcessingCommand, so when the application later reports
                // ReadyForNextCommand the suspended caller is resumed once. A repeated
                // ReadyForNextCommand does nothing, because the stored state already matches.
                Resume(cTimeout);
            }

            // remember this state, if Reader, resume did not occur, if None
            // it did occur
            LastAppAutomationState = automationState;
        }

        /// <summary>
        /// Store nextAppAutomationState for ApplicationAutomationStateChange callback
        /// </summary>
        private SoftMaxPro.ViewController.ApplicationAutomationState LastAppAutomationState { get; set; }

        #endregion
		#region Common member function implementations of IExtendedAutomationCommands

		/// <summary>
		/// Query for error
		/// </summary>
		/// <returns></returns>
		public bool IsError()
		{
			// Returns true only when a command has run since Initialize or ClearError and that
			// command failed.
			return mLastCommand != null && !mLastCommand.mCommandSuccessful;
		}

		/// <summary>
		/// Clear the error
		/// </summary>
		public void ClearError()
		{
			// Clearing the error also clears the queue, and it forgets the last command.
			mQueue.Clear();
			mLastCommand = null;
		}

		public int Size()
		{
			return mQueue.Size();
		}

		/// <summary>
		/// Description of the error--is also in the queue data so
		/// it syncs up correctly
		/// </summary>
		/// <returns></returns>
		public string ErrorString()
		{
			// Reads the last command directly, so call it only after a command has run, typically
			// when IsError is true. mLastCommand is null after Initialize and after ClearError.
			return mLastCommand.mErrorString;
		}
		#endregion

		#region IAutomationCommands2

		#region Tasks
		#region Export / Import Tasks
		#region GetAllFolders
		/// <summary>
		/// Get Folders
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="type"></param>
		public void GetAllFolders(string folder, string type)
		{
            // Each public task method follows this pattern. It builds the command with the
            // dispatcher, the shared controller, this object and, when the command returns data,
            // the queue. It stores the command in mLastCommand for IsError and ErrorString, then
            // calls RunCommand, which posts the work and calls Suspend.
            mLastCommand = new GetAllFoldersGUI {
                dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue,
				mFolder = folder, mType = type
			};
			mLastCommand.RunCommand();
		}
		#endregion

		#region GetDocuments
		/// <summary>
		/// Get Documents
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="type"></param>
		public void GetDocuments(string folder, string type)
		{
            mLastCommand = new GetDocumentsGUI
            {
                dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue,
				mFolder = folder, mType = type
			};
			mLastCommand.RunCommand();
		}
		#endregion
		#region GetNumberPlateSections
		/// <summary>
		/// Return the number of plates
		/// </summary>
		public void GetNumberPlateSections()
		{
            mLastCommand = new GetNumberPlateSectionsGUI
            {
                dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue
			};
			mLastCommand.RunCommand();
		}
		#region SelectNextPlateSection
		/// <summary>
		/// Select the next plate in the selected experiment
		/// </summary>
		/// <returns></returns>
		public void SelectNextPlateSection()
		{
            mLastCommand = new SelectNextPlateSectionGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
            mLastCommand.RunCommand();
		}
		#endregion

		#endregion
		/// <summary>
		/// See if autosave is on or off
		/// </summary>
		public void GetAutoSaveState()
		{
            mLastCommand = new GetAutoSaveStateGUI
            {
                dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue
			};
			mLastCommand.RunCommand();
		}
		#region ExportAs
		/// <summary>
		/// Output the file to the "Derived Data" folder as a different file format
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="type"></param>
		public void ExportAs(string fileName, SMPFileType type)
		{
            mLastCommand = new ExportAsGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			((ExportAsGUI) mLastCommand).FileName = fileName;
			((ExportAsGUI) mLastCommand).FileType = type;
			mLastCommand.RunCommand();
		}
		#endregion

		#region SaveAs
		/// <summary>
		/// Save the selected document under the given name; with the GxP plug-in the name is
		/// resolved to its place in the database ("project/folder/document/name").
		/// </summary>
		/// <param name="fileName"></param>
		public void SaveAs(string fileName)
		{
			// The file type comes from the extension of the name as given, before any GxP
			// translation. An extension that is neither the document nor the protocol-and-data
			// extension gives None, which SaveAsGUI refuses.
			var fileSelection = new FileSelection
			{
				FileName = IsGxP() ? GetGxPFilename(fileName, true) : fileName,
				FileType = GetSMPFileType(Path.GetExtension(fileName).ToLower(CultureInfo.InvariantCulture))
			};
			var parts = fileSelection.FileName.Split('/');
			// A GxP reference has four '/'-separated parts, and its third part is the document
			// Guid. Otherwise the selected document's Guid is kept, or Guid.Empty when no document
			// is selected.
			fileSelection.ItemGuid = parts.Length == 4 ? new Guid(parts[2]) : mDocumentController.SelectedDocument?.DocumentGuid ?? Guid.Empty;
			mLastCommand = new SaveAsGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, saveAsFileSelection = fileSelection };
			mLastCommand.RunCommand();
		}
		#endregion

		#region ExportSectionAs
		/// <summary>
		/// Output the file to the "Derived Data" folder as a different file format
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="type"></param>
        /// <param name="appendToFile">Should we append to the end of the file or overwrite></param>
		public void ExportSectionAs(string fileName, SMPFileType type, bool appendToFile)
		{
            mLastCommand = new ExportSectionAsGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
            ((ExportSectionAsGUI)mLastCommand).FileName = fileName;
            ((ExportSectionAsGUI)mLastCommand).FileType = type;
            ((ExportSectionAsGUI)mLastCommand).AppendToFile = appendToFile;
            mLastCommand.RunCommand();
		}
		#endregion

		#region ImportPlateTemplate
		/// <summary>
		/// Imports plate template (for gating, color clusters and well grouping)
		/// There has to be a plate selected for this to succeed
		/// </summary>
		/// <param name="fileName"></param>
		public void ImportPlateTemplate(string fileName)
		{
            mLastCommand = new ImportPlateTemplateGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			((ImportPlateTemplateGUI) mLastCommand).FileName = fileName;
			mLastCommand.RunCommand();
		}
		#endregion

		#region ImportPlateType
		/// <summary>
		/// Imports a plate type into the reader model
		/// </summary>
		/// <param name="fileName"></param>
		public void ImportPlateType(string fileName)
		{
			mLastCommand = new ImportPlateTypeGUI {
                dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this,
				fileName = fileName
			};
			mLastCommand.RunCommand();
		}
		#endregion

        #region SetFormula
        /// <summary>
		/// Sets formula for SummaryContainerSection
		/// </summary>
		/// <param name="formulaName"></param>
		/// <param name="formulaText"></param>
		public void SetFormula(string formulaName, string formulaText)
        {
			var cmd = new SetFormulaGUI (formulaName, formulaText) { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand = cmd;
            mLastCommand.RunCommand();
        }
        #endregion

        /// <summary>
        /// Maps a lower-case extension that includes its dot to a file type, by comparing it with
        /// the extensions the controller reports for Document and ProtocolAndData. Anything else,
        /// and null, gives None.
        /// </summary>
        private static SMPFileType GetSMPFileType(string lowerCaseFileExtension)
        {
            if (lowerCaseFileExtension == null)
            {
                return SMPFileType.None;
            }
            if (lowerCaseFileExtension.Equals("." + DocumentController.GetExtensionForFileType(SMPFileType.Document).ToLower(CultureInfo.InvariantCulture)))
            {
                return SMPFileType.Document;
            }
            if (lowerCaseFileExtension.Equals("." + DocumentController.GetExtensionForFileType(SMPFileType.ProtocolAndData).ToLower(CultureInfo.InvariantCulture)))
            {
                return SMPFileType.ProtocolAndData;
            }
            return SMPFileType.None;
        }
		#endregion	// Export / Import Tasks
		#region Edit Tasks
		#region CopyToClient
		/// <summary>
		/// Copy to the caller as a tab delimited file
		/// </summary>
		public void CopyToClient()
		{
            mLastCommand = new CopyToClientGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue };
			mLastCommand.RunCommand();
		}
		#endregion

		#region GetGroupNameAssignments
		/// <summary>
		/// Copy the Group ID assignments to an array
		/// </summary>
		public void GetGroupNameAssignments()
		{
            mLastCommand = new GetGroupAssigmentsGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue };
			mLastCommand.RunCommand();
		}
		#endregion

        #region ImportData
        public void ImportData(string importType, string[] importParameters)
        {
            mLastCommand = new ImportDataCommand(importType, importParameters) { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
            mLastCommand.RunCommand();
        }
        #endregion

		#endregion
		#region IO Tasks

		#region CloseDrawer
		/// <summary>
		/// Close the drawer
		/// </summary>
		public void CloseDrawer()
		{
            mLastCommand = new CloseDrawerGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion

		#region OpenDrawer
		/// <summary>
		/// Open the drawer with specific eject position
		/// </summary>
		/// <param name="xPosition"></param>
		/// <param name="yPosition"></param>
		/// <param name="locked"></param>
		public void OpenDrawer(int xPosition, int yPosition, bool locked)
		{
			mLastCommand = new OpenDrawerGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mEjectXPosition = xPosition,
				mEjectYPosition = yPosition, mLocked = locked};
			mLastCommand.RunCommand();
		}

		/// <summary>
		/// Open the drawer
		/// </summary>
		/// <returns></returns>
		public void OpenDrawer()
		{
            mLastCommand = new OpenDrawerGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion

		#region GetDrawerStatus
		/// <summary>
		/// Query the Status of the drawer
		/// </summary>
		/// <returns></returns>
		public void GetDrawerStatus()
		{
            mLastCommand = new GetDrawerStatusGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue };
			mLastCommand.RunCommand();
		}
		#endregion

		#region Formulas

		#region GetFormulaResult

		/// <summary>
		/// Query the Result of the specified formula
		/// </summary>
		/// <returns></returns>
		public void GetFormulaResult(String formulaName)
		{
			mLastCommand = new GetFormulaResultGUI {
                dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue,
				mFormulaName = formulaName
			};
			mLastCommand.RunCommand();
		}

		#endregion

		#endregion

		#region CRUD
		#region NewExperiment
		/// <summary>
		/// Add a new experiment if availble based on the template and
		/// the current experiment
		/// </summary>
		public void NewExperiment()
		{
            mLastCommand = new NewExperimentGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion

		#region NewNotes
		/// <summary>
		/// Add a new note to the current experiment
		/// </summary>
		public void NewNotes(String text = null)
		{
			// text defaults to null, in which case NewNotesGUI creates the note section without
			// text.
			mLastCommand = new NewNotesGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, text = text};
			mLastCommand.RunCommand();
		}
		#endregion

		#region NewPlate
		/// <summary>
		/// Add a new plate to the current experiment
		/// </summary>
		public void NewPlate()
		{
            mLastCommand = new NewPlateGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion
		#region NewDocument
		/// <summary>
		/// New document
		/// </summary>
		public void NewDocument()
		{
            mLastCommand = new NewDocumentGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion

		#region SelectDocument
		/// <summary>
		/// Open/Save File dialog to specify document
		/// </summary>
		/// <param name="open"></param>
		/// <param name="protocol"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public void SelectDocument(bool open, bool protocol, bool data)
		{
            mLastCommand = new SelectDocumentGUI
            {
                dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue,
				Open = open, Protocol = protocol, Data = data
			};
			mLastCommand.RunCommand();
		}
		#endregion
		#region Close
		/// <summary>
		/// Save any files that need saving, close docs and quit
		/// </summary>
		public void Close()
		{
            mLastCommand = new CloseGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion
		#region OpenFile
		public void OpenFile(string fileName)
		{
			mLastCommand = new OpenFileGUI {
                dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this,
				mFilename = fileName
			};
			mLastCommand.RunCommand();
		}
		#endregion
		#region CloseDocument
		/// <summary>
		/// Close the current document
		/// </summary>
        public void CloseDocument()
		{
            mLastCommand = new CloseDocumentGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion
		#region CloseAllDocuments
		/// <summary>
		/// close all documents
		/// </summary>
		public void CloseAllDocuments()
		{
            mLastCommand = new CloseAllDocumentsGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion

		#endregion	// CRUD
		#region Section Tasks

		#region UniqueName
		/// <summary>
		/// Make sure the display name of the experiment does not appear twice in a single document
		/// </summary>
		/// <param name="name">The display name</param>
		/// <returns>A unique display name (based on the display name given)</returns>
		private string UniqueName(string name)
		{
			// Appends (1), (2) and so on until the name is free in the selected experiment. If
			// Plate1 and Plate1(1) exist, Plate1 becomes Plate1(2); a name that is already free is
			// returned unchanged.
			if (NameIsUnique(name))
			{
				return name;
			}

			int count = 1;
			string countedName;
			do
			{
				countedName = name + "(" + count.ToString(CultureInfo.InvariantCulture) + ")";
				count++;
			}
			while (!NameIsUnique(countedName));

			return countedName;
		}

		/// <summary>
		/// Compares, ignoring case, against every section of the selected experiment, including the
		/// section about to be renamed. With no document every name counts as unique.
		/// </summary>
		private bool NameIsUnique(string name)
		{
            // Must be unique within the document
            IDocument selectedDoc = mDocumentController.SelectedDocument;
            if (selectedDoc != null)
            {
                foreach (var experimentSection in selectedDoc.SelectedExperiment.SectionList)
                {
                    if (((BaseSection)experimentSection).Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
            }
            return true;
		}

		#endregion
		#region AppendTitle
		/// <summary>
		/// Append a new title to the end of the existing title
		/// </summary>
		public void AppendTitle(string appendTitle)
		{
            mLastCommand = new AppendTitleGUI { append = appendTitle, dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}
        #endregion

        #region SetTitle
        /// <summary>
        /// Set the new title to the selected section
        /// </summary>
        public void SetTitle(string appendTitle)
        {
            mLastCommand = new SetTitleGUI { title = appendTitle, dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
            mLastCommand.RunCommand();
        }
        #endregion

		#endregion	// Section Tasks
		#region Read Actions
		#region Timepoint

		#region StartRead
		/// <summary>
		/// Initiate a read. Waits for drawer open operations to be complete.
		/// </summary>
		/// <param name="isAppendRead">If true, start an append. Otherwise, start a normal read.</param>
		public void StartRead(bool isAppendRead)
		{
			// check for open drawer
			for (var i = 0;
				i < 10 &&
				(!GetCurrentInstrumentStatus().Equals(SoftMaxPro.AutomationExtensions.SMPInstrument.IDLE));
				i++)
			{
				// Waits up to 10 times 2 seconds (about 20 seconds) on the calling thread for the
				// instrument to report IDLE. It then builds the read command whether or not that
				// happened, and StartReadGUI rejects a reader that is still not Idle.
				Thread.Sleep(2000);
			}
			mLastCommand = new StartReadGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, IsAppendRead = isAppendRead};
			mLastCommand.RunCommand();
		}
        #endregion

        #region StopRead
        /// <summary>
		/// Terminate the current read. This command exits as soon as
		/// mOperationsQueue is empty in the serial port agent.
		/// </summary>
		public void StopRead()
		{
            mLastCommand = new StopReadGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}
		#endregion
		#region InterruptRead
		/// <summary>
		/// interrupt the current read and append the content to the stop read 
		/// </summary>
		public void InterruptRead()
		{
            mLastCommand = new InterruptReadGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}
		#endregion

		#endregion

		#region MicroWave Workflow

		#region StartWorkflow
		/// <summary>
		/// starts the plate Workflow - runs form the current Plate
		/// </summary>
		public void StartWorkflow()
		{
            mLastCommand = new StartWorkflowGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion
		#region PauseWorkflow
		/// <summary>
		/// Pause the Plate Worklow
		/// </summary>
		public void PauseWorkflow()
		{
            mLastCommand = new PauseWorkflowGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion
		#region ResumeWorkflow
		/// <summary>
		/// Resume the plate workflow
		/// </summary>
		public void ResumeWorkflow()
		{
            mLastCommand = new ResumeWorkflowGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}
		#endregion
		#region CancelWorkflow
		/// <summary>
		/// Cancel the plate workflow
		/// </summary>
		public void CancelWorkflow()
		{
            mLastCommand = new CancelWorkflowGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}
		#endregion
		#endregion

		#endregion	// Read
		#region Calculation Tasks
		#region SuspendCalculation
		/// <summary>
		/// Suspendds  the formula calculation. Doesn't always work right because
		/// calculation engine isn't compartmentalized at this point
		/// </summary>
		public void SuspendCalculation()
		{
            mLastCommand = new SuspendCalculationGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this};
			mLastCommand.RunCommand();
		}
		#endregion
		#region ResumeCalculation
		/// <summary>
		/// Resumes the formula calculation. 
		/// Completement calculations if they were suspended. Otherwise, has no effect.
		/// </summary>
		public void ResumeCalculation()
		{
            mLastCommand = new ResumeCalculationGUI {
                dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this
			};
			mLastCommand.RunCommand();
		}
		#endregion
		#endregion
		#region Reader Settings Tasks
		#region SetSimulation
		/// <summary>
		/// set or clear simulation if ther are stubs for this
		/// </summary>
		/// <param name="enable"></param>
		/// <returns></returns>
		public void SetSimulationMode(bool enable)
		{
            mLastCommand = new SetSimulationModeGUI { dispatcher = mDispatcher, documentController = mDocumentController, enable = enable, mCommandObject = this };
			mLastCommand.RunCommand();
		}
		#endregion
		#region SetReader
		/// <summary>
		/// change the serial port connecion
		/// </summary>
		/// <param name="port"></param>
		/// <param name="reader">name of the instrument</param>
		/// <returns></returns>
        public void SetReader(string port, string reader)
		{
            mLastCommand = new SetReaderGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, 
				mPort = port, mReader = reader};
			mLastCommand.RunCommand();
		}
		#endregion
		#region GetReader
		/// <summary>
		/// query the current reader name
		/// </summary>
		/// <returns></returns>
		public void GetReaderName()
		{
            mLastCommand = new GetReaderGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue };
			mLastCommand.RunCommand();
		}
		#endregion
		#region SelectSectionName
		/// <summary>
		/// Select a specific section in a specific experiment in a specific document
		/// </summary>
		/// <param name="sectionName"></param>
		public void SelectSection(string sectionName)
		{
            mLastCommand = new SelectSectionGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mSectionName = sectionName };
			mLastCommand.RunCommand();
		}
		#endregion

		#region SelectSectionIndex

		/// <summary>
		/// Select the section in the experiment by index
		/// </summary>
		/// <param name="sectionIndex"></param>
		/// <returns></returns>
		public void SelectSection(int sectionIndex)
		{
			mLastCommand = new SelectSectionIndexGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mSectionIndex = sectionIndex };
			mLastCommand.RunCommand();
		}
		#endregion
		#endregion	// Reader Settings Tasks
		#region Instrument Status Tasks
		#region GetInstrumentStatus

		/// <summary>
		/// Gets the reader statue (e.g., "read in progress", "new file",
		/// "loading", "unloading", "open/close drawer"
		/// "CLOSED" is not offered since applications depend on the drawer being
		/// closed for reads and drawer opens will close any file used in a read
		/// </summary>
		/// <returns></returns>
		public void GetInstrumentStatus()
		{
			mLastCommand = new GetInstrumentStatusGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue };
			mLastCommand.RunCommand();
		}
		#endregion

		#region GetTemperature

		/// <summary>
		/// Gets the actual bench temperature (measured) in the reader
		/// </summary>
		/// <returns></returns>
		public void GetTemperature()
		{
			mLastCommand = new GetTemperatureGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue };
			mLastCommand.RunCommand();
		}
		#endregion

		#region SetTemperature

		/// <summary>
		/// Change the target temperature
		/// </summary>
		/// <param name="temperature"></param>
		/// <returns></returns>
		public void SetTemperature(double temperature)
		{
			mLastCommand = new SetTemperatureGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mTemperature = temperature };
			mLastCommand.RunCommand();
		}
		#endregion

		#region SetShake
		/// <summary>
		/// Turn on or off shaking
		/// </summary>
		/// <returns></returns>
		public void SetShake(bool shakeOn)
		{
			mLastCommand = new SetShakeGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mShakeOn = shakeOn };
			mLastCommand.RunCommand();
		}
		#endregion

		#region GetVersion
		/// <summary>
		/// Gets the version of the application running on the system
		/// </summary>
		/// <returns></returns>
		public void GetVersion()
		{
			mLastCommand = new GetVersionGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue };
			mLastCommand.RunCommand();
		}
		#endregion
		#endregion	// Instrument Status Tasks

		#region IPAuto commands

		public void AppendTitleOfNextDataSection(string suffix)
		{
			mLastCommand = new AppendTitleOfNextDataSectionGUI { mSuffix = suffix, dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		public void SetTitleOfNextDataSection(string title)
		{
			mLastCommand = new SetTitleOfNextDataSectionGUI { mTitle = title, dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		public void SetProtocolFolder(string folderPath)
		{
			//No longer used and needed.
		}

		public void SetTrayLock(bool trayLockOn)
		{
			//No longer used and needed.
		}

		#endregion

		#endregion
		#endregion	// Tasks
		#endregion	// IAutomationCommands2
		#region IAutomationCommands3
		#region GxP Specific

		/// <summary>
		/// Lazily created holder of the loaded GxP plug-in. It opens plug-in dialogs by reflection
		/// and exposes a GUI accessor for their view models. Callers set DialogInitName,
		/// ViewModelName and optionally Parameters, then call InitDialog and use Accessor; the GxP
		/// commands reset Parameters to null and turn display suppression off when they finish.
		/// </summary>
		private class CommonGxPClassForAutomation
		{
			#region constants

			/// <summary>
			/// Namespace prefix that DoInit joins with ViewModelName to address a view model
			/// through GetGuiAccessor.
			/// </summary>
			private const string mViewModelNameSpace = @"GALRARIX.SoftMaxProGxP.ViewModel";

			#endregion

			/// <summary>
			/// Settable from outside but readable only inside this class, where DoInit uses it to
			/// pick the view model.
			/// </summary>
			public string ViewModelName
			{
				private get;
				
				set;
			}
			/// <summary>
			/// Name of the plug-in method that DoInit invokes by reflection to open a dialog.
			/// </summary>
			public string DialogInitName
			{
				private get;
				
				set;
			}
			public IGuiAccessor Accessor { get; private set; }

			public ISoftMaxProGxP Plugin { get; private set; }

			/// <summary>
			/// Arguments for the DialogInitName method; when null, the method is invoked without
			/// arguments.
			/// </summary>
			public string[] Parameters;

			private static CommonGxPClassForAutomation instance = null;

			private CommonGxPClassForAutomation()
			{
				Plugin = PluginManager.GetLoadedPlugin<ISoftMaxProGxP>(PluginManager.GxPPlugin);
			}

			/// <summary>
			/// Creates the single instance on first use; its constructor loads the plug-in through
			/// PluginManager. Later calls return the same object and plug-in.
			/// </summary>
			public static CommonGxPClassForAutomation NewInstance
			{
				get
				{
					if (instance == null)
					{
						instance = new CommonGxPClassForAutomation();
					}

					return instance;
				}
			}

			/// <summary>
			/// Invokes the plug-in method named DialogInitName, public or not, with Parameters when
			/// they are set. It then fetches the accessor for the named view model. The method name
			/// must exist on the plug-in type, otherwise InvokeMember throws.
			/// </summary>
			private void DoInit()
			{
				var type = Plugin.GetType();
				if (Parameters != null)
				{
					type.InvokeMember(DialogInitName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
									   null,
									   Plugin,
									   Parameters,
									   CultureInfo.InvariantCulture
						);
				}
				else
				{
					type.InvokeMember(DialogInitName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
									   null,
									   Plugin,
									   null,
									   CultureInfo.InvariantCulture
						);
				}
				Accessor = Plugin.GetGuiAccessor(mViewModelNameSpace + "." + ViewModelName);
			}

			public void InitDialog()
			{
				// DoInit runs on a new single-threaded-apartment thread, as WPF objects require.
				// Join blocks the caller until it finishes, so Accessor is ready when InitDialog
				// returns.
				var t = new Thread(DoInit);
				t.SetApartmentState(ApartmentState.STA);
				t.Start();
				t.Join();
			}
		}

		#region LogOn

        /// <summary>
        /// Logs on to the GxP database with a user, password and project by driving the plug-in's
        /// logon view model.
        /// </summary>
        private class LogOnGUI : RunOnGUIThreadAndSuspend
        {
			#region Members
            public string UserId = string.Empty;
            public string Password = string.Empty;
            public string Project = string.Empty;

            private bool mCanLogedIn = false;
			#endregion
            
            /// <summary>
            /// The constructor runs on the thread that builds the command, before RunCommand. It
            /// suppresses plug-in displays and prepares the logon dialog, opening it only when no
            /// session exists; mCanLogedIn records that result.
            /// </summary>
            public LogOnGUI()
            {
	           var temp = CommonGxPClassForAutomation.NewInstance;
		       temp.Plugin.SuppressDisplays(true);
               temp.DialogInitName = "LogOnAfterLogOff";
               temp.ViewModelName = "LogOnViewModel";
               var sessionId = temp.Plugin.GetSessionId();
               mCanLogedIn = sessionId == Guid.Empty.ToString() || String.IsNullOrEmpty(sessionId);
               if (mCanLogedIn)
               {
                   temp.InitDialog();
               }
            }

            /// <summary>
            /// Clears the view model's result properties, sets the credentials and runs LogOnOk. It
            /// then polls every 50 ms while the worker is busy, or while neither success nor an
            /// error message has been set, and waits for as long as the view model leaves them that
            /// way.
            /// </summary>
            private void LogOnWithUserIdAndPassword(IGuiAccessor accessor)
            {
                accessor.SetPropertyValue("Successful", false);
                accessor.SetPropertyValue<string>("SessionId", null);
                accessor.SetPropertyValue<string>("ErrorMessage", null);

                accessor.SetPropertyValue("UserId", UserId);
                accessor.SetPropertyValue("Password", Password);
                accessor.SetPropertyValue("SelectProject", Project);
                accessor.ExecuteCommand("LogOnOk");
                while (accessor.GetPropertyValue<bool>("IsWorkerBusy") || (!accessor.GetPropertyValue<bool>("Successful") && accessor.GetPropertyValue<string>("ErrorMessage") == null))
                {
                    Thread.Sleep(50);
                }
                var errorMessage = accessor.GetPropertyValue<string>("ErrorMessage");
                if (!String.IsNullOrEmpty(errorMessage))
                {
                    mCommandSuccessful = false;
                    mErrorString = errorMessage;
                }
            }

            /// <summary>
            /// Runs LogOnOk a second time for project selection and waits on IsProjectWorkerBusy in
            /// the same way. The error message read afterwards may be null, which the caller treats
            /// as success through IsNullOrEmpty.
            /// </summary>
            private void SelectProject(IGuiAccessor accessor)
            {
                accessor.ExecuteCommand("LogOnOk");
                while (accessor.GetPropertyValue<bool>("IsProjectWorkerBusy") || (!accessor.GetPropertyValue<bool>("Successful") && accessor.GetPropertyValue<string>("ErrorMessage") == null))
                {
                    Thread.Sleep(50);
                }
                mErrorString = accessor.GetPropertyValue<string>("ErrorMessage");
                if (!String.IsNullOrEmpty(mErrorString))
                {
                    mCommandSuccessful = false;
                }
            }

            /// <summary>
            /// Order matters: password logon, then project selection. Only when both leave no error
            /// is the session id copied to the plug-in, the controller marked logged in and the
            /// persistence user refreshed. The finally block always re-enables plug-in displays and
            /// clears Parameters.
            /// </summary>
            private bool LogOn()
            {
                var value = false;
                try
                {
                    //Check for availability else return error message
               	    if (!IsGxP())
               	    {
               		    mCommandSuccessful = false;
               		    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailable;
               		    return false;
               	    }
                    if(mCanLogedIn)
                    {
                        var accessor = CommonGxPClassForAutomation.NewInstance.Accessor;
                        LogOnWithUserIdAndPassword(accessor);
                        if (String.IsNullOrEmpty(mErrorString))
                        {
                            SelectProject(accessor);
                            if (String.IsNullOrEmpty(mErrorString))
                            {
                                value = true;
                                CommonGxPClassForAutomation.NewInstance.Plugin.SetSessionId(accessor.GetPropertyValue<string>("SessionId"));
                                mDocumentController.CommandController.IsUserLoggedIn = true;
                                OpenSaveDialogHelper.DataPersistence.AutoSelect.User = DocumentController.GetOpenSaveUser(null);
                            }
                        }
                    }
                    else
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserAlreadyLoggedIn;
                    }                   
                }
                catch(Exception e)
                {
                    mCommandSuccessful = false;
                    mErrorString = e.Message;
                }
                finally
                {
                    CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(false);
                    CommonGxPClassForAutomation.NewInstance.Parameters = null;
                }

                return value;
            }

            protected override void Command()
            {
                // LogOn's return value replaces the success flag, overriding its default of true.
                mCommandSuccessful = LogOn();
                mCommandObject.Resume(cTimeout);
            }
        }

		#endregion

		#region LogOff

        /// <summary>
        /// Logs off the GxP session. It saves and closes dirty documents, logs off through the
        /// plug-in, re-checks the default permissions, closes documents the user may no longer
        /// open, and then marks the controller as logged out.
        /// </summary>
        private class LogOffGUI : RunOnGUIThreadAndSuspend
        {
			#region Members

            private bool mCanLogedOff = false;
			#endregion

			protected override void Command()
            {
                mCommandSuccessful = LogOff();
                mCommandObject.Resume(cTimeout);
            }

            private bool result = false;
            private bool LogOff()
            {
                ISoftMaxProGxP plugin = null;
                try
                {
                    //Check for availability else return error message
                    if (!IsGxP())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailable;
                        return false;
                    }
                    plugin = CommonGxPClassForAutomation.NewInstance.Plugin;
                    var sessionId = plugin.GetSessionId();
                    mCanLogedOff = sessionId != Guid.Empty.ToString() || String.IsNullOrEmpty(sessionId);
                    if (mCanLogedOff)
                    {
                        mDocumentController.SaveDirtyDocumentsAndCloseDocuments();
                        // The plug-in reports whether its expiry window was shown, and that value
                        // is passed on to CheckUserDefaultPermission.
                        var expireWindowDisplayed = plugin.LogOff(sessionId, false);
                        mDocumentController.CommandController.CheckUserDefaultPermission(expireWindowDisplayed);
                        mDocumentController.OpenedDocuments.CloseDocumentsWhereUserHasNoPermission();
                        result = true;   
                        mDocumentController.CommandController.IsUserLoggedIn = false;
                       
                    }
                    else
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserAlreadyLoggedoff;
                    }
                }
                catch (Exception e)
                {
                    mCommandSuccessful = false;
                    mErrorString = e.Message;
                }
                finally
                {
                    if(plugin != null)
                    {
                        plugin.SuppressDisplays(false);
                    }
                    CommonGxPClassForAutomation.NewInstance.Parameters = null;
                }

                return result;

            }
        }

		#endregion

        /// <summary>
        /// Performs statement add, edit, delete, sign and signature removal through the statements
        /// view model of the GxP plug-in. Each constructor stores its arguments and opens the
        /// statements dialog. Statement indexes are 1-based and are converted to 0-based for the
        /// view model.
        /// </summary>
        private class StatementsOperations
        {
			#region Members

            private int mStatementIndex;
			private string mStatementTitle = String.Empty;
			private string mStatementContent = String.Empty;
            
			private string mSigningNote = String.Empty;

            private bool mIsRemoveSign;
			private string mRemoveSignNote = String.Empty;

			private string mPassword = String.Empty;
            
			private Object mSelectedStatement;
			
			private IGuiAccessor removeSignAccessor = null;

            public string Error
            {
                get;
                private set;
            } 
			#endregion

            public StatementsOperations()
            {
                Initialize();
            }

 
            /// <summary>
            /// statementIndex defaults to -1 when adding, which does not use an index.
            /// </summary>
            public StatementsOperations(string statementTitle, string statementContent, int statementIndex = -1)
            {
                mStatementIndex = statementIndex;
                mStatementTitle = statementTitle;
                mStatementContent = statementContent;
                Initialize();
            }

            public StatementsOperations(int statementIndex, string signingNote, string password, bool isRemoveSign)
            {
                mStatementIndex = statementIndex;
                mSigningNote = signingNote;
                mPassword = password;
                mIsRemoveSign = isRemoveSign;
                Initialize();
            }
            
            public StatementsOperations(string removeSignNote, string password, bool isRemoveSign)
            {
                mRemoveSignNote = removeSignNote;
                mPassword = password;
                mIsRemoveSign = isRemoveSign;
                Initialize();
            }

            /// <summary>
            /// Suppresses plug-in displays and opens the statements dialog through InitDialog, so
            /// Accessor refers to that view model for the methods below.
            /// </summary>
            private void Initialize()
            {
                CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(true);
               CommonGxPClassForAutomation.NewInstance.DialogInitName = "DisplayStatements";
               CommonGxPClassForAutomation.NewInstance.ViewModelName = "StatementsViewModel";
               CommonGxPClassForAutomation.NewInstance.InitDialog();
            }

            /// <summary>
            /// Index 1 selects the first statement (ElementAt(0)). The value is read back after it
            /// is set, so mSelectedStatement holds whatever the view model accepted.
            /// </summary>
            private void SelectStatement()
            {
                mSelectedStatement = CommonGxPClassForAutomation.NewInstance.Accessor.GetPropertyValue<IEnumerable>("Statements").Cast<object>().ElementAt(mStatementIndex - 1);
                CommonGxPClassForAutomation.NewInstance.Accessor.SetPropertyValue("SelectedStatement", mSelectedStatement);
                mSelectedStatement = CommonGxPClassForAutomation.NewInstance.Accessor.GetPropertyValue<object>("SelectedStatement");
            }

            /// <summary>
            /// Fills the sign dialog's view model with the selected statement's title and content
            /// and the signing note, runs its authentication command, and then clears the note.
            /// </summary>
            private void Ok()
            {
                var signStatementAuditAccessor = CommonGxPClassForAutomation.NewInstance.Plugin.GetGuiAccessor("GALRARIX.SoftMaxProGxP.ViewModel.SignStatementViewModel");
                signStatementAuditAccessor.SetPropertyValue("StatementTitle", mSelectedStatement.GetType().GetProperty("StatementTitle").GetValue(mSelectedStatement, null));
                signStatementAuditAccessor.SetPropertyValue("Content", mSelectedStatement.GetType().GetProperty("Content").GetValue(mSelectedStatement, null));
                signStatementAuditAccessor.SetPropertyValue("Note", mSigningNote);
                signStatementAuditAccessor.ExecuteCommand("OnAuthenticateUserForSigningCommand");
                mSigningNote = string.Empty;
            }

            /// <summary>
            /// Sends the password, the removal flag and the 0-based index to the verification view
            /// model and runs OnSign; an error message ends the method here. Otherwise the
            /// statement list is told the change is complete. A signing also reselects the
            /// statement and refreshes its data, and a removal prepared by RemoveOk writes its
            /// audit entry.
            /// </summary>
            private void Verify(out string errorMessage)
            {
                var verifyAccessor = CommonGxPClassForAutomation.NewInstance.Plugin.GetGuiAccessor("GALRARIX.SoftMaxProGxP.ViewModel.UserVerificationViewModel");
                verifyAccessor.SetPropertyValue("IsRemoveSign", mIsRemoveSign);
                verifyAccessor.SetPropertyValue("Password", mPassword);
                verifyAccessor.SetPropertyValue("StatementIndex", mStatementIndex - 1);
                verifyAccessor.ExecuteCommand("OnSign");
                errorMessage = verifyAccessor.GetPropertyValue<string>("ErrorMessage");
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    return;
                }
                CommonGxPClassForAutomation.NewInstance.Accessor.ExecuteCommand("AddStatementOnAddComplete");
                if(!mIsRemoveSign)
                {
                    SelectStatement();
                    CommonGxPClassForAutomation.NewInstance.Accessor.ExecuteCommand("UpdatingEditAndSignStatementData");
                }
                if (removeSignAccessor != null)
                {
                    removeSignAccessor.ExecuteCommand("AuditEntryForRemoveSignature");
                }
            }

            /// <summary>
            /// Keeps the removal view model in removeSignAccessor so that Verify can write the
            /// audit entry afterwards.
            /// </summary>
            private void RemoveOk()
            {
                removeSignAccessor = CommonGxPClassForAutomation.NewInstance.Plugin.GetGuiAccessor("GALRARIX.SoftMaxProGxP.ViewModel.RemoveStatementSignatureViewModel");
                removeSignAccessor.SetPropertyValue("SignatureRemovalComments", mRemoveSignNote);
                removeSignAccessor.ExecuteCommand("OnConfirmESignatureRemovalCommand");
            }

            /// <summary>
            /// When no first statement exists yet, the AddFirstStatement view model is filled by
            /// reflection and its AddCommand is run. Otherwise OnAdd opens a single-statement view
            /// model, which is filled and confirmed. An empty title or content leaves that field
            /// unset, and afterwards the regulated data is pushed for the selected document.
            /// </summary>
            public bool AddStatement()
            {
                var iGuiAccessor = CommonGxPClassForAutomation.NewInstance.Accessor;

                var isFirstStatementAvailable = iGuiAccessor.GetPropertyValue<bool>("IsFirstStatementAvailable");
                var addStatementViewModel = isFirstStatementAvailable
                                            ? iGuiAccessor.GetPropertyValue<object>("AddStatement")
                                            : iGuiAccessor.GetPropertyValue<object>("AddFirstStatement");

                if (!isFirstStatementAvailable)
                {
                    addStatementViewModel = iGuiAccessor.GetPropertyValue<object>("AddFirstStatement");
                    if (!string.IsNullOrEmpty(mStatementTitle))
                    {
                        addStatementViewModel.GetType().GetProperty("StatementTitle").SetValue(addStatementViewModel, mStatementTitle, null);
                    }
                    if (!string.IsNullOrEmpty(mStatementContent))
                    {
                        addStatementViewModel.GetType().GetProperty("Content").SetValue(addStatementViewModel, mStatementContent, null);
                    }
                    var command = (ICommand)addStatementViewModel.GetType().GetProperties().Single(x => x.Name == "AddCommand").GetValue(addStatementViewModel, null);
                    command.Execute(null);
                }
                else
                {
                    CommonGxPClassForAutomation.NewInstance.Accessor.ExecuteCommand("OnAdd");
                    var attachSignatureViewModel = CommonGxPClassForAutomation.NewInstance.Plugin.GetGuiAccessor("GALRARIX.SoftMaxProGxP.ViewModel.SingleStatementViewModel");
                    if (!string.IsNullOrEmpty(mStatementTitle))
                    {
                        attachSignatureViewModel.SetPropertyValue("StatementTitle", mStatementTitle);
                    }
                    if (!string.IsNullOrEmpty(mStatementContent))
                    {
                        attachSignatureViewModel.SetPropertyValue("Content", mStatementContent);
                    }
                    attachSignatureViewModel.ExecuteCommand("OnAdd");
                }
                mDocumentController.PushRegulatedData(mDocumentController.SelectedDocument.Key);
                mDocumentController.SelectedDocument.Notify();
                CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(false);
                return true;
            }

            /// <summary>
            /// Selects the statement at the 1-based index, writes the non-empty title and content
            /// into the selected statement object by reflection, and runs OnEdit.
            /// </summary>
            public bool EditStatement()
            {
                var selectedIndex = CommonGxPClassForAutomation.NewInstance.Accessor.GetPropertyValue<IEnumerable>("Statements").Cast<object>().ElementAt(mStatementIndex - 1);
                CommonGxPClassForAutomation.NewInstance.Accessor.SetPropertyValue("SelectedStatement", selectedIndex);
                var iGuiAccessor = CommonGxPClassForAutomation.NewInstance.Accessor;
                var editStatementViewModel = iGuiAccessor.GetPropertyValue<object>("SelectedStatement");
                if (!String.IsNullOrEmpty(mStatementTitle))
                {
                    editStatementViewModel.GetType().GetProperty("StatementTitle").SetValue(editStatementViewModel, mStatementTitle, null);
                }
                if (!String.IsNullOrEmpty(mStatementContent))
                {
                    editStatementViewModel.GetType().GetProperty("Content").SetValue(editStatementViewModel, mStatementContent, null);
                }
                iGuiAccessor.ExecuteCommand("OnEdit");
                return true;
            }

            /// <summary>
            /// Deletes every statement in one call and pushes the change for the selected document.
            /// </summary>
            public bool DeleteStatements()
            {
                CommonGxPClassForAutomation.NewInstance.Accessor.ExecuteCommand("OnDeleteAll");
                mDocumentController.PushRegulatedData(mDocumentController.SelectedDocument.Key);
                mDocumentController.SelectedDocument.Notify();
                return true;
            }

            /// <summary>
            /// Refuses a statement that is already signed. Otherwise it starts signing, fills the
            /// sign dialog, verifies the password and pushes the change; any failure text is left
            /// in Error for the calling command.
            /// </summary>
            public bool SignStatement()
            {
                SelectStatement();
                var isSigned = (bool)mSelectedStatement.GetType().GetProperty("IsSigned").GetValue(mSelectedStatement, null);
                if (isSigned)
                {
                    Error = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserSignDocumentSigned;
                    return false;
                }
                CommonGxPClassForAutomation.NewInstance.Accessor.ExecuteCommand("OnSign");
                Ok();
                var iGuiAccessor = string.Empty;
                Verify(out iGuiAccessor);
                if (!String.IsNullOrEmpty(iGuiAccessor))
                {
                    Error = iGuiAccessor;
                    return false;
                }
                mDocumentController.PushRegulatedData(mDocumentController.SelectedDocument.Key);
                mDocumentController.SelectedDocument.Notify();
                return true;
            }

            /// <summary>
            /// Needs at least one signed statement. It then starts the removal, confirms it with
            /// the note, verifies the password and pushes the change.
            /// </summary>
            public bool RemoveStatementSignature()
            {
                if (!IsAnyStatementSigned())
                {
                    Error = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoStatementSigned;
                    return false;
                }
                CommonGxPClassForAutomation.NewInstance.Accessor.ExecuteCommand("OnRemoveSign");
                RemoveOk();
                var iGuiAccessor = string.Empty;
                Verify(out iGuiAccessor);
                if (!String.IsNullOrEmpty(iGuiAccessor))
                {
                    Error = iGuiAccessor;
                    return false;
                }
                mDocumentController.PushRegulatedData(mDocumentController.SelectedDocument.Key);
                mDocumentController.SelectedDocument.Notify();
                return true;
            }

            /// <summary>
            /// Stops at the first signed statement; an empty list gives false.
            /// </summary>
            private static bool IsAnyStatementSigned()
            {
                var isSigned = false;
                foreach (var statement in CommonGxPClassForAutomation.NewInstance.Accessor.GetPropertyValue<IEnumerable>("Statements"))
                {
                    isSigned = (bool)statement.GetType().GetProperty("IsSigned").GetValue(statement, null);
                    if (isSigned)
                    {
                        break;
                    }
                }
                return isSigned;
            }

        }

		#region AddStatements

        /// <summary>
        /// Adds a statement to the selected document. The StatementsOperations object, and with it
        /// the statements dialog, is created in the constructor on the thread that builds the
        /// command. Command then checks GxP mode, login, statement permission, statement lock,
        /// signature and document selection before adding.
        /// </summary>
        private class AddStatementsGUI : RunOnGUIThreadAndSuspend
        {
            

            private StatementsOperations mAddstatement;

            protected override void Command()
            {
                mCommandSuccessful = AddStatement();
                mCommandObject.Resume(cTimeout);
            }


            public AddStatementsGUI(string statementTitle, string statementContent)
            {
                mAddstatement = new StatementsOperations(statementTitle, statementContent);
            }

            private bool AddStatement()
            {
                bool value = false;
                try
                {
                    //Check for availability else return error message
                    if (!IsGxP())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailable;
                        return false;
                    }
                    if (!IsLoggedIn())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                        return false;
                    }

                    if (!HasUserPermission(SMPAdminPermissions.ModifyEStatements.ToString()))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        return false;
                    }

                    if (CommonGxPClassForAutomation.NewInstance.Plugin.IsStatementLocked())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                        return false;
                    }
                    if (CommonGxPClassForAutomation.NewInstance.Plugin.IsDocumentSigned())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                        return false;
                    } 

                    if (mDocumentController.SelectedDocument == null)
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_NoDocumentSelected;
                        return false;
                    }

                    value = mAddstatement.AddStatement();
                        
                }
                 catch (Exception e)
                {
                    // Exceptions reach the client through ApplicationError rather than
                    // mErrorString, so ErrorString does not contain this text.
                    mCommandSuccessful = false;
                    mCommandObject.ApplicationError(e.Message);
                }
                finally
                {
                    //Needs to show all dialogs after user login
                    CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(false);
                    CommonGxPClassForAutomation.NewInstance.Parameters = null; 
                }
                return value;
            }
        }

		#endregion

		#region EditStatements

        /// <summary>
        /// Edits the statement at a 1-based index, giving it a new title and content; an index
        /// above the statement count is refused.
        /// </summary>
        private class EditStatementsGUI : RunOnGUIThreadAndSuspend
        {
            
            private int mSelectedStatementIndex = -1;

            StatementsOperations editStatementClass = null;

            protected override void Command()
            {
                mCommandSuccessful = EditStatement();
                mCommandObject.Resume(cTimeout);
            }


            public EditStatementsGUI(int statementIndex, string statementTitle, string statementContent)
            {
                mSelectedStatementIndex = statementIndex;
                editStatementClass = new StatementsOperations(statementTitle, statementContent, statementIndex);
            }

            private bool EditStatement()
            {
                bool value = false;
                try
                {
                    //Check for availability else return error message
                    if (!IsGxP())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailable;
                        return false;
                    }
                    if (!IsLoggedIn())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                        return false;
                    }
                    if (!HasUserPermission(SMPAdminPermissions.ModifyEStatements.ToString()))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        return false;
                    }

                    // Refused when the index exceeds the count: with 3 statements, index 4 fails
                    // and index 3 edits the last statement.
                    if (CommonGxPClassForAutomation.NewInstance.Accessor.GetPropertyValue<IEnumerable>("Statements").Cast<object>().Count() < mSelectedStatementIndex)
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserSelectStatement;
                        return false;
                    }
                    if (CommonGxPClassForAutomation.NewInstance.Plugin.IsDocumentSigned())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserEditDocumentSigned;
                        return false;
                    }
                    if (CommonGxPClassForAutomation.NewInstance.Plugin.IsStatementLocked())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                        return false;
                    }

                    value = editStatementClass.EditStatement();

                }
                catch (Exception e)
                {
                    mCommandSuccessful = false;
                    mCommandObject.ApplicationError(e.Message);
                }
                finally
                {
                    //Needs to show all dialogs after user login
                    CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(false);
                    CommonGxPClassForAutomation.NewInstance.Parameters = null; 
                }
                return value;
            }
        }

		#endregion

		#region DeleteStatements

        /// <summary>
        /// Deletes all statements of the selected document; it refuses when there are none.
        /// </summary>
        private class DeleteStatementsGUI : RunOnGUIThreadAndSuspend
        {
            
            private StatementsOperations mDeleteSatements;

            protected override void Command()
            {
                mCommandSuccessful = DeleteStatements();
                mCommandObject.Resume(cTimeout);
            }


            public DeleteStatementsGUI()
            {
                mDeleteSatements = new StatementsOperations();
            }

            private bool DeleteStatements()
            {
                bool value = false;
                try
                {
                    //Check for availability else return error message
                    if (!IsGxP())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailable;
                        return false;
                    }
                    if (!IsLoggedIn())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                        return false;
                    }
                    if (!HasUserPermission(SMPAdminPermissions.ModifyEStatements.ToString()))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        return false;
                    }
                    if (CommonGxPClassForAutomation.NewInstance.Accessor.GetPropertyValue<IEnumerable>("Statements").Cast<object>().Count() == 0)
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserSelectStatement;
                        return false;
                    }
                    if (CommonGxPClassForAutomation.NewInstance.Plugin.IsDocumentSigned())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserDeleteDocumentSigned;
                        return false;
                    }
                    if (CommonGxPClassForAutomation.NewInstance.Plugin.IsStatementLocked())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                        return false;
                    }
                    if (mDocumentController.SelectedDocument == null)
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_NoDocumentSelected;
                        return false;
                    }
                    value = mDeleteSatements.DeleteStatements();

                }
                catch (Exception e)
                {
                    mCommandSuccessful = false;
                    mCommandObject.ApplicationError(e.Message);
                }
                finally
                {
                    //Needs to show all dialogs after user login
                    CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(false);
                    CommonGxPClassForAutomation.NewInstance.Parameters = null; 
                }
                return value;
            }
        }

		#endregion

		#region SignStatements

        /// <summary>
        /// Signs the statement at a 1-based index with a note and password. It needs the
        /// e-signature permission and refuses an index above the statement count.
        /// </summary>
        private class SignStatementsGUI : RunOnGUIThreadAndSuspend
        {
            
            private int mSelectedStatementIndex = -1;
            private StatementsOperations mSignStatement;

            protected override void Command()
            {
                mCommandSuccessful = SignStatement();
                mCommandObject.Resume(cTimeout);
            }


            public SignStatementsGUI(int statementIndex, string note, string password)
            {
                mSelectedStatementIndex = statementIndex;

                mSignStatement = new StatementsOperations(statementIndex, note, password, false);
            }

            private bool SignStatement()
            {
                bool value = false;
                try
                {
                    //Check for availability else return error message
                    if (!IsGxP())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailable;
                        return false;
                    }
                    if (!IsLoggedIn())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                        return false;
                    }
                    if (!HasUserPermission(SMPAdminPermissions.ESignaturePermission.ToString()))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        return false;
                    }

                    if (CommonGxPClassForAutomation.NewInstance.Plugin.IsStatementLocked())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                        return false;
                    }
                    if (CommonGxPClassForAutomation.NewInstance.Accessor.GetPropertyValue<IEnumerable>("Statements").Cast<object>().Count() < mSelectedStatementIndex)
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserSelectStatement;
                        return false;
                    }
                    if (mDocumentController.SelectedDocument == null)
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_NoDocumentSelected;
                        return false;
                    }
                    // A false result carries its reason in StatementsOperations.Error, for example
                    // that the statement is already signed or that password verification failed.
                    if(!mSignStatement.SignStatement())
                    {
                        mCommandSuccessful = false;
                        mErrorString = mSignStatement.Error;
                        return false;
                    }
                    value = true;

                }
                catch (Exception e)
                {
                    mCommandSuccessful = false;
                    mCommandObject.ApplicationError(e.Message);
                }
                finally
                {
                    //Needs to show all dialogs after user login
                    CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(false);
                    CommonGxPClassForAutomation.NewInstance.Parameters = null;
                }
                return value;
            }
        }

		#endregion

		#region RemoveStatementsSignature

        /// <summary>
        /// Removes a statement signature using a note and password. It needs the remove e-signature
        /// permission and at least one signed statement.
        /// </summary>
        private class RemoveStatementsSignatureGUI : RunOnGUIThreadAndSuspend
        {
           
            private StatementsOperations mRemoveSignStatement;

            protected override void Command()
            {
                mCommandSuccessful = RemoveStatementSignature();
                mCommandObject.Resume(cTimeout);
            }



            public RemoveStatementsSignatureGUI(string note, string password)
            {
                mRemoveSignStatement = new StatementsOperations(note, password, true);
            }

            private bool RemoveStatementSignature()
            {
                bool value = false;
                try
                {
                    //Check for availability else return error message
                    if (!IsGxP())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailable;
                        return false;
                    }
                    if (!IsLoggedIn())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                        return false;
                    }
                    if (!HasUserPermission(SMPAdminPermissions.RemoveESignaturePermission.ToString()))
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNoPermission;
                        return false;
                    }
                    if (CommonGxPClassForAutomation.NewInstance.Plugin.IsStatementLocked())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPSectionLocked;
                        return false;
                    }
                    if (mDocumentController.SelectedDocument == null)
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.Automation_NoDocumentSelected;
                        return false;
                    }
                    value = mRemoveSignStatement.RemoveStatementSignature();
                    if (!value)
                    {
                        mCommandSuccessful = false;
                        mErrorString = mRemoveSignStatement.Error;
                        return false;
                    }
                }
                catch (Exception e)
                {
                    mCommandSuccessful = false;
                    mCommandObject.ApplicationError(e.Message);
                }
                finally
                {
                    //Needs to show all dialogs after user login
                    CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(false);
                    CommonGxPClassForAutomation.NewInstance.Parameters = null;
                }
                return value;
            }
        }

		#endregion

		#region SelectDatabaseFromFile

        /// <summary>
        /// Connects the GxP plug-in to a database file. The database dialog is opened in the
        /// constructor. Command fails when a session is already active, because the database can
        /// only be chosen while nobody is logged on.
        /// </summary>
        private class SelectDatabaseFromFileGUI : RunOnGUIThreadAndSuspend
        {
            
            private string mDatabaseFilePath;

            protected override void Command()
            {
                mCommandSuccessful = SelectDatabase();
                mCommandObject.Resume(cTimeout);
            }

            public SelectDatabaseFromFileGUI(string databaseFilePath)
            {
                mDatabaseFilePath = databaseFilePath;
               //Needs to allow to proceed with SelectDatabase function without any popup's
               CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(true);
               CommonGxPClassForAutomation.NewInstance.DialogInitName = "SelectDatabase";
               CommonGxPClassForAutomation.NewInstance.ViewModelName = "DatabaseSelectorViewModel";
               CommonGxPClassForAutomation.NewInstance.InitDialog();
            }

            private bool SelectDatabase()
            {
                var value = false;
                try
                {
                   	//Check for availability else return error message
                    if (!IsGxP())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailable;
                        return false;
                    }
                    var sessionId = CommonGxPClassForAutomation.NewInstance.Plugin.GetSessionId();
                    //Check for the login status
                    var canProceed = sessionId == Guid.Empty.ToString() || String.IsNullOrEmpty(sessionId);
                    if (!canProceed)
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserSelectDatabaseAlreadyLoggedIn;
                        return false;
                    }

					// The file path is set and the file flag turned on, with the TCP/IP flag
					// cleared, before ConnectToDatabase runs.
					var accessor = CommonGxPClassForAutomation.NewInstance.Accessor;
                    //Get the database file path
                    accessor.SetPropertyValue("DatabaseSourceName", mDatabaseFilePath);

                    //Set the corresponding flags
                    accessor.SetPropertyValue("IsFileTypeSelected", true);
                    accessor.SetPropertyValue("IsTCPIPSelected", false);

                    accessor.ExecuteCommand("ConnectToDatabase");

                    value = true;
                }
                catch (Exception e)
                {
                    mCommandSuccessful = false;
                    mCommandObject.ApplicationError(e.Message);
                }
                finally
                {
                    //Needs to show all dialogs after user login
                    CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(false);
                    CommonGxPClassForAutomation.NewInstance.Parameters = null; 
                }
                return value;

            }
        }

		#endregion

		#region SelectDatabaseFromTcpIP

        /// <summary>
        /// Connects the GxP plug-in to a database server by address and port. Unlike the file
        /// variant, it opens the dialog inside Command, after the GxP and session checks.
        /// </summary>
        private class SelectDatabaseFromTcpIpGUI : RunOnGUIThreadAndSuspend
        {
			#region Members

            private string mIpAddress;

            private string mPortNumber;
			#endregion

			protected override void Command()
            {
                mCommandSuccessful = SelectDatabase();
                mCommandObject.Resume(cTimeout);
            }

            public SelectDatabaseFromTcpIpGUI(string ipAddress, string portNumber)
            {
                mIpAddress = ipAddress;
                mPortNumber = portNumber;
               //Needs to allow to proceed with SelectDatabase function without any popup's
               CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(true);
               CommonGxPClassForAutomation.NewInstance.DialogInitName = "SelectDatabase";
               CommonGxPClassForAutomation.NewInstance.ViewModelName = "DatabaseSelectorViewModel";
            }

            private bool SelectDatabase()
            {
                var value = false;
                try
                {
                   	//Check for availability else return error message
                    if (!IsGxP())
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPNotAvailable;

                        return false;
                    }
                    var sessionId = CommonGxPClassForAutomation.NewInstance.Plugin.GetSessionId();
                    //Check for the login status
                    var canProceed = sessionId == Guid.Empty.ToString() || String.IsNullOrEmpty(sessionId);
                    if (!canProceed)
                    {
                        mCommandSuccessful = false;
                        mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserSelectDatabaseAlreadyLoggedIn;
                        return false;
                    }
                    CommonGxPClassForAutomation.NewInstance.InitDialog();
                    var accessor = CommonGxPClassForAutomation.NewInstance.Accessor;
                    //Get the IP Address and Port Number
                    accessor.SetPropertyValue("IPAddress", mIpAddress);
                    accessor.SetPropertyValue("PortNumber", mPortNumber);
                    //Set the corresponding flags
                    accessor.SetPropertyValue("IsFileTypeSelected", false);
                    accessor.SetPropertyValue("IsTCPIPSelected", true);

                    accessor.ExecuteCommand("ConnectToDatabase");
                    value = true;
                }
                catch (Exception e)
                {
                    mCommandSuccessful = false;
                    mCommandObject.ApplicationError(e.Message);
                }
                finally
                {
                    //Needs to show all dialogs after user login
                    CommonGxPClassForAutomation.NewInstance.Plugin.SuppressDisplays(false);
                    CommonGxPClassForAutomation.NewInstance.Parameters = null; 
                }
                return value;
            }
        }

		#endregion

		#region GxP commands

		/// <summary>
		/// Log on to the GxP database
		/// </summary>
		public void Logon(string userName, string password, string projectName)
		{
			mLastCommand = new LogOnGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, UserId = userName, Password = password, Project = projectName };
			mLastCommand.RunCommand();
		}

		/// <summary>
		/// Log on to the default project of the GxP database
		/// </summary>
		public void Logon(string userName, string password)
		{
			// Uses the project name "Project" when no project is given.
			Logon(userName, password, "Project");
		}

		/// <summary>
		/// Log off from the GxP database
		/// </summary>
		public void Logoff()
		{
			mLastCommand = new LogOffGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		public void AddStatement(string statementTitle, string statementContent)
		{
			mLastCommand = new AddStatementsGUI(statementTitle, statementContent) { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		public void EditStatement(int statementIndex, string statementTitle, string statementContent)
		{
			mLastCommand = new EditStatementsGUI(statementIndex, statementTitle, statementContent) { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		public void DeleteStatements()
		{
			mLastCommand = new DeleteStatementsGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		public void SignStatement(int statementIndex, string note, string password)
		{
			mLastCommand = new SignStatementsGUI(statementIndex, note, password) { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		public void RemoveStatementSignature(string note, string password)
		{
			mLastCommand = new RemoveStatementsSignatureGUI(note, password) { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		public void SelectDatabaseFromFile(string databaseFilePath)
		{
			mLastCommand = new SelectDatabaseFromFileGUI(databaseFilePath) { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		public void SelectDatabaseFromTcpIP(string portNumber, string ipAddress)
		{
			// The public signature takes the port first, while the constructor takes the address
			// first, so the arguments are swapped here to match.
			mLastCommand = new SelectDatabaseFromTcpIpGUI(ipAddress, portNumber) { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this };
			mLastCommand.RunCommand();
		}

		#endregion
		#endregion
		
		#region SetUserName
		/// <summary>
		/// API to set user name
		/// </summary>
		/// <param name="userName"></param>
		public void SetUserName(string userName)
		{
		}
		#endregion
		#endregion  // IAutomationCommands3

        #region Common member function implementations of  IHGAutomationCommands

		#region ClosenamedDrawer
        /// <summary>
        /// Base for commands on a named drawer. It checks the connection and credentials and starts
        /// the operation. It then polls IsCommandCompleted up to 11 times, 300 ms apart (about 3.3
        /// seconds), and waits 2 seconds before resuming.
        /// </summary>
        private abstract class BaseDrawerCommandGUI : RunOnGUIThreadAndSuspend
        {
            public string DrawerType
            {
                get;
                set;
            }
            #region ICommand Members
            protected override void Command()
            {
                // A failed credential check has already resumed the caller, so Command only has to
                // return.
                if (!CheckPreRunConditionsPass())
                {
                    return;
                }

                PerformCommand();

                // block until drawer operation is complete
                // drawer operation is asynchronous
                int count = 0;
                bool keepGoing = false;
                while (!keepGoing)
                {
                    keepGoing = IsCommandCompleted();

                    Thread.Sleep(300);

                    // time out but allow drawer to settle down a bit
                    if (++count > 10)
                    {
                        mCommandSuccessful = false;
                        break;
                    }
                }
                Thread.Sleep(2000); // settling
                mCommandObject.Resume(cTimeout);
            }
            #endregion

            /// <summary>
            /// Throws TargetException when the reader is offline, has a communication error or is
            /// downloading firmware. RunCommand's catch turns that into the error message and
            /// resumes the caller.
            /// </summary>
            private void CheckReaderIsConnected()
            {
                var readerStatusEnum = documentController.ReadController.ReaderStatusEnum;
                if (readerStatusEnum == ReaderStatus.Offline ||
                    readerStatusEnum == ReaderStatus.CommunicationError ||
                    readerStatusEnum == ReaderStatus.FirmwareDownload)
                {
                    throw new TargetException("The reader is not connected to execute the command.");
                }
            }

            protected virtual bool CheckPreRunConditionsPass()
            {
                CheckReaderIsConnected();

                if (!CheckGxPCredentialsPass())
                {
                    return false;
                }

                return true;
            }

            protected virtual bool CheckGxPCredentialsPass()
            {
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return false;
                }

                if (IsDocumentSigned())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPDocumentSigned;
                    mCommandObject.Resume(cTimeout);
                    return false;
                }
                mCommandSuccessful = true;
                return true;
            }

            protected abstract void PerformCommand();

            protected abstract bool IsCommandCompleted();
        }

        /// <summary>
        /// Closes the drawer named by DrawerType; completes when that drawer is Closed and the
        /// reader is not Running.
        /// </summary>
        private class CloseNamedDrawerGUI : BaseDrawerCommandGUI
        {
            protected override void PerformCommand()
            {
                documentController.ReadController.CloseDrawer(DrawerType);
            }

            protected override bool IsCommandCompleted()
            {
                return documentController.ReadController.GetDrawerStatus(DrawerType) == DrawerStatus.Closed &&
                       // drawer is closed
                       (documentController.ReadController.ReaderStatusEnum !=
                        ReaderStatus.Running); // not running
            }
        }
		#endregion

		#region OpenNamedDrawer

        /// <summary>
        /// Opens the drawer named by DrawerType; completes when that drawer is Open and the reader
        /// is not Running.
        /// </summary>
        private class OpenNamedDrawerGUI : BaseDrawerCommandGUI
        {
            protected override void PerformCommand()
            {
                documentController.ReadController.OpenDrawer(DrawerType);
            }

            protected override bool IsCommandCompleted()
            {
                return documentController.ReadController.GetDrawerStatus(DrawerType) == DrawerStatus.Open &&
                       // drawer is opened
                       (documentController.ReadController.ReaderStatusEnum !=
                        ReaderStatus.Running); // not running
            }

        }

		#endregion

		#region GetNamedDrawerStatus

        /// <summary>
        /// Reports the named drawer as 1 with "Opened" when it is Open, and 0 with "Closed"
        /// otherwise.
        /// </summary>
        private class GetNamedDrawerStatusGUI : RunOnGUIThreadAndSuspend
        {
            public CommandQueue mQueue;

            public string DrawerType
            {
                get;
                set;
            }
            #region Overrides of RunOnGUIThreadAndSuspend
            protected override void Command()
            {
                if (!IsLoggedIn())
                {
                    mCommandSuccessful = false;
                    mErrorString = SoftMaxPro.AutomationServer.Properties.Resources.GxPUserNotLoggedIn;
                    mCommandObject.Resume(cTimeout);
                    return;
                }
                mCommandSuccessful = true;
                DrawerStatus status = documentController.ReadController.GetDrawerStatus(DrawerType);
                var instrumentData = new SMPInstrumentData
                {
                    intData = status == DrawerStatus.Open ? 1 : 0,
                    stringData = status == DrawerStatus.Open ? "Opened" : "Closed"
                };
                mQueue.ReturnData(instrumentData);
                mCommandObject.Resume(cTimeout);
            }
            #endregion
        }
		#endregion

		#region CommandNotFound

        /// <summary>
        /// Answers an unknown command with a message followed by this assembly's version. The text
        /// is set both as the error and as string data, and the command is marked failed so that
        /// IsError reports it.
        /// </summary>
        private class CommandNotFoundGUI : RunOnGUIThreadAndSuspend
        {
            public CommandQueue mQueue;
            protected override void Command()
            {
                mCommandSuccessful = true;
                var assemblyName = Assembly.GetExecutingAssembly().GetName();
                var version = String.Format(SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_Commandnotfound + @"{0}", assemblyName.Version.ToString());
                mErrorString = version;
                mCommandSuccessful = false; //To add this message as an error.
                var instrumentData = new SMPInstrumentData { stringData = version };
                mQueue.ReturnData(instrumentData);
                mCommandObject.Resume(cTimeout);
            }
        }

		#endregion

		#region CommandDeprecated

        private class CommandDeprecatedGUI : RunOnGUIThreadAndSuspend
        {
            public CommandQueue mQueue;

            public string DeprecatedCommand
            {
                get;
                set;
            }
            protected override void Command()
            {
                mCommandSuccessful = true;
                var assemblyName = Assembly.GetExecutingAssembly().GetName();
                // The format puts the command name first: "{1}-" becomes the deprecated command,
                // followed by the resource text and then the assembly version.
                var version = String.Format("{1}-" + SoftMaxPro.AutomationServer.Properties.Resources.AutomationCommand_CommandDeprecated + @"{0}", assemblyName.Version.ToString(), DeprecatedCommand);
                mErrorString = version;
                mCommandSuccessful = false; //To add this message as an error.
                var instrumentData = new SMPInstrumentData { stringData = version };
                mQueue.ReturnData(instrumentData);
                mCommandObject.Resume(cTimeout);
            }
        }

		#endregion

		#region Named drawer commands

		/// <summary>
		/// Close the named drawer
		/// </summary>
		public void CloseDrawer(string drawerType)
		{
			mLastCommand = new CloseNamedDrawerGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, DrawerType = drawerType };
			mLastCommand.RunCommand();
		}

		/// <summary>
		/// Open the named drawer
		/// </summary>
		public void OpenDrawer(string drawerType)
		{
			mLastCommand = new OpenNamedDrawerGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, DrawerType = drawerType };
			mLastCommand.RunCommand();
		}

		/// <summary>
		/// Query the status of the named drawer
		/// </summary>
		public void GetDrawerStatus(string drawerType)
		{
			mLastCommand = new GetNamedDrawerStatusGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue, DrawerType = drawerType };
			mLastCommand.RunCommand();
		}

		public void CommandNotFound()
		{
			mLastCommand = new CommandNotFoundGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue };
			mLastCommand.RunCommand();
		}

		public void CommandDeprecated(string deprecatedCommand)
		{
			mLastCommand = new CommandDeprecatedGUI { dispatcher = mDispatcher, documentController = mDocumentController, mCommandObject = this, mQueue = mQueue, DeprecatedCommand = deprecatedCommand };
			mLastCommand.RunCommand();
		}

		#endregion

        #endregion
    } // end of class AutomationCommands
} // end of namespace SoftMaxPro.AutomationServer
