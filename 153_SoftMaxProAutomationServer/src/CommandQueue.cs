/*
 * Queues automation commands from a client and feeds them one at a time to an IAutomationCommands
 * target, reporting results and errors through the client callback. AddCommand either runs an
 * immediate command at once and reports it with ID -1, or queues it and returns its position. Each
 * Poll call, under mLock, reports any pending error, then the completion of the command sent on
 * the previous Poll, then pops the next command, which it sends after releasing the lock. The
 * counters mQueued and mSent keep queue positions and completion IDs in step, while
 * ApplicationError and ReturnData bring errors and result data in.
 */
using System.Linq;

namespace SoftMaxPro.AutomationServer
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.ServiceModel;
    using AutomationExtensions;
    using Enums;
    using SoftMaxPro.AutomationInterface;
    using global::SoftMaxPro.Logger;
    using GALRARIX.CommonComponents.Logging;

    /// <summary>
    /// Of the PollingClient hooks, only Poll is overridden.
    /// </summary>
    public class CommandQueue : PollingClient
    {
        /// <summary>
        /// Target that carries out each command; it may also implement IAutomationCommands2 for the
        /// folder and document queries.
        /// </summary>
        private IAutomationCommands mCommands;

        /// <summary>
        /// Position handed to the next queued command. It goes up by one per add and down by the
        /// number of commands Clear drops, so it stays in line with mSent.
        /// </summary>
        private int mQueued = 0;

        /// <summary>
        /// Number of commands Poll has sent; mSent - 1 is the ID of the most recent one, or -1
        /// before any is sent.
        /// </summary>
        private int mSent = 0;

        private IAutomationNotification mClientCallback;

        /// <summary>
        /// Result data for the current command, set through ReturnData and cleared after Poll
        /// reports each completion.
        /// </summary>
        private SMPInstrumentData mInstrumentData;

        /// <summary>
        /// Command sent on the last Poll, reported together with its completion on the next one.
        /// </summary>
        private Command mPreviousCommand;
        private Collection<SMPAutomationCommand> mQueue = new Collection<SMPAutomationCommand>();
        /// <summary>
        /// Guards the queue, both counters, mExpectResult, mPreviousCommand and mErrorFromEvent.
        /// </summary>
        private object mLock = new object();
        /// <summary>
        /// Set after a command is sent, so that the next Poll reports its completion.
        /// </summary>
        private bool mExpectResult = false;
        /// <summary>
        /// Pending error raised through ApplicationError; it holds mNullErrorInfo when none is
        /// pending.
        /// </summary>
        private SMPErrorInfo mErrorFromEvent;
        /// <summary>
        /// Sentinel that Poll compares by reference, not by content, to tell whether an event error
        /// is pending.
        /// </summary>
        private SMPErrorInfo mNullErrorInfo;

        public CommandQueue(IAutomationCommands commands, IAutomationNotification clientCallback)
        {
            this.mQueued = 0;
            this.mSent = 0;
            this.mCommands = commands;
            this.mClientCallback = clientCallback;
            this.mNullErrorInfo = new SMPErrorInfo();
            this.mNullErrorInfo.CommandID = -9876;
            this.mNullErrorInfo.ErrorMessage = "No error, nothing to see, move along";
            this.mErrorFromEvent = this.mNullErrorInfo;
        }

        public int AddCommand(SMPAutomationCommand command)
        {
            // Immediate commands skip the queue and the counters and run on the calling thread.
            // Their completion is sent with ID -1, which no queued position can match, since
            // positions start at 0 and never go negative.
            if (command.executeImmediately)
            {
                LoggerFactory.Logger.Debug(string.Format(CultureInfo.InvariantCulture, "CommandQueue : " +
                                 "Executing immediate command={0}", command.Command));

                this.SendCommand(command);
                SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Command Result CommandQueue.AddCommand",
                            string.Format("Command {0} :{1}---{2}---{3}",
                            Enum.GetName(typeof(Command), command.Command),
                            (this.mInstrumentData != null ? this.mInstrumentData.stringData : string.Empty),
                            (this.mInstrumentData != null ? this.mInstrumentData.intData : -1),
                            (this.mInstrumentData != null ? this.mInstrumentData.doubleData : -1d)));
                // The data reported is whatever mInstrumentData holds once SendCommand returns,
                // and the last flag shows whether the queue is empty at this moment.
                this.mClientCallback.CommandComplete(-1, this.Size() == 0, command.Command, this.mInstrumentData);

                return -1;
            }

            LoggerFactory.Logger.Debug(string.Format(CultureInfo.InvariantCulture, "CommandQueue : " +
                             "Beginning to add command={0} to queue",
                             command.Command));
            int queuePos;
            lock (this.mLock)
            {
                this.mQueue.Add(command);
                // Post-increment returns the position before counting. Example: on a fresh queue,
                // three adds return 0, 1 and 2, the IDs later reported as mSent - 1 when each
                // command completes.
                queuePos = this.mQueued++;

                LoggerFactory.Logger.Debug(string.Format(CultureInfo.InvariantCulture, "CommandQueue : " +
                             "Command={0} added to queue", command.Command));
            }
            return queuePos;
        }

        public int Size()
        {
            int length;
            // Poll calls Size while already holding mLock; this works because a C# lock can be
            // re-entered by the thread that holds it.
            lock (this.mLock)
            {
                length = this.mQueue.Count;
            }

            return length;
        }

        public void Clear()
        {
            lock (this.mLock)
            {
                // Lowering mQueued by the number of dropped commands keeps the next position equal
                // to the next value of mSent. Example: after adding 0, 1 and 2 and sending 0,
                // Clear drops two, mQueued goes from 3 to 1, and the next command added gets 1,
                // which matches mSent when that command is sent.
                this.mQueued -= this.mQueue.Count;
                this.mQueue.Clear();

                LoggerFactory.Logger.Debug("CommandQueue : Queue cleared");
            }
        }

        public void ReturnData(SMPInstrumentData instrumentData)
        {
            // Stored without taking mLock; the next completion report picks it up and Poll then
            // clears it.
            this.mInstrumentData = instrumentData;
        }

        public override void Poll()
        {
            // For queued commands, sending and reporting happen on separate Poll calls. Example:
            // after A and B are queued, the first Poll sends A and moves mSent from 0 to 1; the
            // second reports ID 0 and sends B; the third reports ID 1 with the empty-queue flag
            // true.
            SMPAutomationCommand command = null;

            try
            {
                lock (this.mLock)
                {
                    // If there is an error, send the first error to the client as they occur, until all
                    // errors are notified to the SMP application.
                    if (this.mCommands.IsError() || (this.mErrorFromEvent != this.mNullErrorInfo))
                    {
                        SMPErrorInfo info;

                        // An error from ApplicationError takes precedence over the target's error
                        // string and is consumed here by resetting to the sentinel. ClearError
                        // still runs afterwards, so when both are pending only the event message
                        // reaches the client.
                        if (this.mErrorFromEvent == this.mNullErrorInfo)
                        {
                            info = new SMPErrorInfo();
                            info.ErrorMessage = this.mCommands.ErrorString();
                        }
                        else
                        {
                            info = this.mErrorFromEvent;
                            this.mErrorFromEvent = this.mNullErrorInfo;
                        }

                        if (!string.IsNullOrEmpty(info.ErrorMessage))
                        {
                            info.ErrorMessage = info.ErrorMessage.Trim();
                        }
                        // Errors are tied to the last command sent; before any command has been
                        // sent this is -1.
                        info.CommandID = this.mSent - 1;
                        try
                        {
                            this.mClientCallback.ApplicationError(info);

                        }
                        catch (CommunicationObjectAbortedException ex)
                        {
                            // Client could be disconnected in this case, since client posted read and disconnected before the callback was returned.
                            // Client received the read data, and disconnected. Ignore this error.
                            SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Error CommandQueue.Poll", ex.Message);
                        }
                        catch (CommunicationException ex)
                        {
                            SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Error CommandQueue.Poll", ex.Message);
                        }

                        this.mCommands.ClearError();
                    }

                    // If we sent a command on the previous cycle, check to see if 
                    // the instrument has returned a result.
                    if (this.mExpectResult)
                    {
                        // Cleared before the callback, so a report that fails is not retried on
                        // the next Poll.
                        this.mExpectResult = false;

                        try
                        {
                            // This return value specified whether the client should attempt to upload
                            // data from the instrument straight away, or wait until the last command 
                            // is complete.
                            this.mClientCallback.CommandComplete(
                            this.mSent - 1,
                            this.Size() == 0,
                            (int)this.mPreviousCommand,
                            this.mInstrumentData);
                        }
                        catch (CommunicationObjectAbortedException ex)
                        {
                            // Client could be disconnected in this case, since client posted read and disconnected before the callback was returned.
                            // Client received the read data, and disconnected. Ignore this error.
                            SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Error CommandQueue.Poll", ex.Message);
                        }
                        catch (CommunicationException ex)
                        {
                            SmpLogger.Trace(TraceEventId.Automation, "Automation Server - Error CommandQueue.Poll", ex.Message);
                        }

                        // Cleared so that this command's data does not show up in the next
                        // command's completion.
                        this.mInstrumentData = null;
                    }

                    // If there are commands in the queue, remove one and process it.
                    if (this.mQueue.Count > 0) 
                    {
                        // The oldest command goes first; it leaves the queue here, before it is
                        // sent.
                        command = this.mQueue.First();

                        this.mQueue.RemoveAt(0);

                        SmpLogger.Trace(TraceEventId.Automation, "Automation Server - CommandQueue.Poll", "Command=" + command.Command + " popped from queue");
                    }
                }

                // Force command to be sent while we are not 
                // holding a lock to the queue - we do not 
                // hold the lock over long durations, to avoid 
                // potential deadlocks.
                if (null != command)
                {
                    // If SendCommand throws, the command has already left the queue while mSent,
                    // mExpectResult and mPreviousCommand stay unchanged, so no completion is
                    // reported for it.
                    this.SendCommand(command);

                    lock (this.mLock)
                    {
                        this.mPreviousCommand = (Command)command.Command;
                        this.mExpectResult = true;

                        // Incremented only after the send returns, so mSent - 1 names this command
                        // when its completion is reported on the next Poll.
                        this.mSent++;
                    }
                }
            }
            catch (Exception ex)
            {
                SmpLogger.Trace(TraceEventId.Automation, "Automation Server - error CommandQueue.Poll", ex.ToString());
                // Rethrown after logging, so whatever calls Poll sees the failure.
                throw;
            }
            finally
            {
            }
        }

        public void SendCommand(
            SMPAutomationCommand command)
        {
            // Turns the integer command code into one call on the target, taking arguments from
            // the command's string, int, double and bool fields. Nothing is read back from these
            // calls; result data reaches this class only through ReturnData.
            SmpLogger.Trace(TraceEventId.Automation, "Automation Server - SendCommand", Enum.GetName(typeof(Command), command.Command));
            try
            {
                // Null when the target does not implement IAutomationCommands2; GetAllFolders and
                // GetDocuments then do nothing.
                IAutomationCommands2 commands2 = this.mCommands as IAutomationCommands2;

                switch (command.Command)
                {
                    case (int)Command.GetAllFolders:
                        {
                            if (commands2 != null)
                            {
                                commands2.GetAllFolders(command.string1, command.string2);
                            }
                        }
                        break;

                    case (int)Command.GetDocuments:
                        {
                            if (commands2 != null)
                            {
                                commands2.GetDocuments(command.string1, command.string2);
                            }
                        }
                        break;
                    case (int)Command.Read:
                        this.mCommands.StartRead(command.bool1);
                        break;

                    case (int)Command.SetSimulation:
                        this.mCommands.SetSimulationMode(command.bool1);
                        break;

                    case (int)Command.SetReader:
                        this.mCommands.SetReader(command.string1, command.string2);
                        break;

                    case (int)Command.GetReaderName:
                        this.mCommands.GetReaderName();
                        break;

                    case (int)Command.SelectSection:
                        this.mCommands.SelectSection(command.string1);
                        break;
                    case (int)Command.AppendTitle:
                        this.mCommands.AppendTitle(command.string1);
                        break;

                    case (int)Command.CloseDocument:
                        this.mCommands.CloseDocument();
                        break;
                    case (int)Command.CloseAllDocuments:
                        this.mCommands.CloseAllDocuments();
                        break;

                    case (int)Command.CloseDrawer:
                        // A non-empty string1 picks the overload that takes a name; otherwise the
                        // form with no arguments runs.
                        if (!string.IsNullOrEmpty(command.string1))
                        {
                            this.mCommands.CloseDrawer(command.string1);
                        }
                        else
                        {
                            this.mCommands.CloseDrawer();
                        }
                        break;

                    case (int)Command.OpenDrawer:
                        // The positional overload is used only when both int1 and int2 are
                        // positive; failing that a non-empty string1 is used, and failing both the
                        // form with no arguments. Example: int1 3, int2 0 and an empty string1 run
                        // OpenDrawer().
                        if(command.int1 > 0 && command.int2 > 0)
                        {
                            this.mCommands.OpenDrawer(command.int1, command.int2, command.bool1);
                        } 
                        else if (!string.IsNullOrEmpty(command.string1))
                        {
                            this.mCommands.OpenDrawer(command.string1);
                        }
                        else
                        {
                            this.mCommands.OpenDrawer();
                        }
                        break;

                    case (int)Command.CopyToClient:
                        this.mCommands.CopyToClient();
                        break;

                    case (int)Command.ExportAs:
                        {
                            SMPFileType fileType = SMPFileType.Xml;
                            // int1 picks the file type: 0 gives Xml, 1 PlateFormat, 2 or 3
                            // TimeFormat, and any other value keeps the Xml default. Example: int1
                            // 7 exports as Xml.
                            switch (command.int1)
                            {
                                case 0: fileType = SMPFileType.Xml; break;
                                case 1: fileType = SMPFileType.PlateFormat; break;
                                case 2: case 3: fileType = SMPFileType.TimeFormat; break;
                            }
                            this.mCommands.ExportAs(command.string1, fileType);
                        }
                        break;

                    case (int)Command.ExportSectionAs:
                        {
                            SMPFileType fileType = SMPFileType.Xml;
                            // Same mapping as ExportAs; bool1 is passed on as the third argument.
                            switch (command.int1)
                            {
                                case 0: fileType = SMPFileType.Xml; break;
                                case 1: fileType = SMPFileType.PlateFormat; break;
                                case 2: case 3: fileType = SMPFileType.TimeFormat; break;
                            }
                            this.mCommands.ExportSectionAs(command.string1, fileType, command.bool1);
                        }
                        break;

                    case (int)Command.ImportPlateType:
                        this.mCommands.ImportPlateType(command.string1);
                        break;

                    case (int)Command.ImportPlateTemplate:
                        this.mCommands.ImportPlateTemplate(command.string1);
                        break;

                    case (int)Command.GetAutoSaveState:
                        this.mCommands.GetAutoSaveState();
                        break;

                    case (int)Command.GetNumPlateSections:
                        this.mCommands.GetNumberPlateSections();
                        break;

                    case (int)Command.SetTitle:
                        this.mCommands.SetTitle(command.string1);
                        break;

                    case (int)Command.GetDrawerStatus:
                        // Same overload choice as CloseDrawer.
                        if (!string.IsNullOrEmpty(command.string1))
                        {
                            this.mCommands.GetDrawerStatus(command.string1);
                        }
                        else
                        {
                            this.mCommands.GetDrawerStatus();
                        }
                        break;

                    case (int)Command.NewDocument:
                        this.mCommands.NewDocument();
                        break;

                    case (int)Command.NewExperiment:
                        this.mCommands.NewExperiment();
                        break;

                    case (int)Command.NewNotes:
                        this.mCommands.NewNotes(command.string1);
                        break;

                    case (int)Command.NewPlate:
                        this.mCommands.NewPlate();
                        break;

                    case (int)Command.OpenFile:
                        this.mCommands.OpenFile(command.string1);
                        break;

                    case (int)Command.Close:
                        this.mCommands.Close();
                        break;

                    case (int)Command.GetFormulaResult:
                        this.mCommands.GetFormulaResult(command.string1);
                        break;

                    case (int)Command.SetFormula:
                        this.mCommands.SetFormula(command.string1, command.string2);
                        break;

                    case (int)Command.SaveAs:
                        this.mCommands.SaveAs(command.string1);
                        break;

                    case (int)Command.SelectNextPlateSection:
                        this.mCommands.SelectNextPlateSection();
                        break;

                    case (int)Command.SelectSectionIndex:
                        // Calls the integer overload of SelectSection with int1, while
                        // SelectSection passes string1.
                        this.mCommands.SelectSection(command.int1);
                        break;

                    case (int)Command.GetInstrumentStatus:
                        this.mCommands.GetInstrumentStatus();
                        break;

                    case (int)Command.GetGroupNameAssignments:
                        this.mCommands.GetGroupNameAssignments();
                        break;

                    case (int)Command.GetTemperature:
                        this.mCommands.GetTemperature();
                        break;

                    case (int)Command.SetTemperature:
                        this.mCommands.SetTemperature(command.double1);
                        break;

                    case (int)Command.SetShake:
                        this.mCommands.SetShake(command.bool1);
                        break;

                    case (int)Command.StopRead:
                        this.mCommands.StopRead();
                        break;

                    case (int)Command.GetVersion:
                        this.mCommands.GetVersion();
                        break;

                    case (int)Command.Logon:
                        this.mCommands.Logon(command.string1, command.string2, command.string3);
                        break;

                    case (int)Command.Logoff:
                        this.mCommands.Logoff();
                        break;

                    case (int)Command.AddStatement:
                        this.mCommands.AddStatement(command.string1, command.string2);
                        break;

                    case (int)Command.EditStatement:
                        this.mCommands.EditStatement(command.int1, command.string1, command.string2);
                        break;

                    case (int)Command.DeleteStatements:
                        this.mCommands.DeleteStatements();
                        break;

                    // StartReadAsync and BlockingStartRead, the retired commands, have no value in the
                    // extensions' Command enum any more, so no client can send them.

                    case (int)Command.SelectDatabaseFromFile:
                        this.mCommands.SelectDatabaseFromFile(command.string1);
                        break;

                    case (int)Command.SelectDatabaseFromTcpIP:
                        this.mCommands.SelectDatabaseFromTcpIP(command.string1, command.string2);
                        break;

                    case (int)Command.SetUserName:
                        this.mCommands.SetUserName(command.string1);
                        break;

                    case (int)Command.AppendTitleOfNextDataSection:
                        this.mCommands.AppendTitleOfNextDataSection(command.string1);
                        break;

                    case (int)Command.SetTitleOfNextDataSection:
                        this.mCommands.SetTitleOfNextDataSection(command.string1);
                        break;

                    case (int)Command.SuspendCalculation:
                        this.mCommands.SuspendCalculation();
                        break;

                    case (int)Command.ResumeCalculation:
                        this.mCommands.ResumeCalculation();
                        break;

                    case (int)Command.ImportData:
                        this.mCommands.ImportData(command.string1, command.Arguments);
                        break;

                    case (int)Command.InterruptRead:
                        this.mCommands.InterruptRead();
                        break;

                    case (int)Command.StartWorkflow:
                        this.mCommands.StartWorkflow();
                        break;

                    case (int)Command.PauseWorkflow:
                        this.mCommands.PauseWorkflow();
                        break;

                    case (int)Command.ResumeWorkflow:
                        this.mCommands.ResumeWorkflow();
                        break;

                    case (int)Command.CancelWorkflow:
                        this.mCommands.CancelWorkflow();
                        break;
                    case (int)Command.SelectDocument:
                        this.mCommands.SelectDocument(command.bool1, command.bool2, command.bool3);
                        break;
                    default:
                        // Any code without a case, including values outside the enum, ends up
                        // here.
                        this.mCommands.CommandNotFound();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logged and rethrown: an immediate command that fails never reaches
                // CommandComplete, and for a queued command Poll's own handler logs it again.
                SmpLogger.Trace(TraceEventId.Automation, "Automation Server - SendCommand Error", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Records an error for the next Poll to report. A second call before that Poll replaces
        /// the first, so only the latest message is sent.
        /// </summary>
        public void ApplicationError(string msg)
        {
            lock (this.mLock)
            {
                // A new object is made on each call, so it never equals the sentinel by reference.
                this.mErrorFromEvent = new SMPErrorInfo();
                this.mErrorFromEvent.ErrorMessage = msg;
            }
        }
    }
}
