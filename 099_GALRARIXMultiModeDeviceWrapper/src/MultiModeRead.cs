/*
 * Tracks one read run on a method controller and reports its outcome. StartRead stores the data
 * handler, marks the run as active and starts the controller. After that, the controller's data
 * and error events drive the rest: each data batch goes to the handler, the last batch raises
 * ReadCompleted, and an error raises ReadFailed. Either ending clears the running flag, so
 * StartRead can be called again.
 */
using System;
using GALRARIX.MultiModeDeviceWrapper.DataHandling;
using Apex.Extensibility.Interfaces;

namespace GALRARIX.MultiModeDeviceWrapper
{
    // This class is to store the status/event of reader read
    internal sealed class MultiModeRead : IMultiModeRead
    {
        private readonly IMethodController mController;
        private bool mIsRunning;
        private IReadDataHandler mReadDataHandler;

        internal MultiModeRead(IMethodController controller)
        {
            mController = controller;
            mController.DataReceived += ControllerOnDataReceived;
            mController.Error += ControllerOnError;
        }

        public void StartRead(IReadDataHandler readDataHandler)
        {
            mReadDataHandler = readDataHandler;
            if (mIsRunning) throw new InvalidOperationException();
            mIsRunning = true;
            try
            {
                // If Start throws, mIsRunning is reset so later StartRead calls can proceed.
                mController.Start(null, true);
            }
            catch (ArgumentException e)
            {
                // An ArgumentException from Start is rewrapped with a resource message; any other
                // exception is rethrown as it is.
                mIsRunning = false;
                throw new ArgumentException(Properties.Resources.ReadFailedToStart, e);
            }
            catch
            {
                mIsRunning = false;
                throw;
            }
        }

        public void StopRead()
        {
            // Stopping does not clear mIsRunning here; the flag changes only through the
            // controller's events or a failed start.
            mController.Stop();
        }

        public bool IsRunning
        {
            get { return mIsRunning; }
        }

        public event EventHandler ReadCompleted;
        public event EventHandler<RunErrorEventArgs> ReadFailed;

        private void ControllerOnError(object sender, RunMethodErrorEventArgs runMethodErrorEventArgs)
        {
            // This is a case-sensitive match on the error text, and a match is reported as
            // DeviceDisconnectedException with the same message.
            if (runMethodErrorEventArgs.Error.Message.Contains(@"instrument is not connected"))
            {
               OnReadFailed(new DeviceDisconnectedException(runMethodErrorEventArgs.Error.Message));
            }
            else
            {
                //Pass the exception through
                OnReadFailed(runMethodErrorEventArgs.Error);
            }


            mIsRunning = false;
        }

        private void ControllerOnDataReceived(object sender, RunMethodEventArgs args)
        {
            // Completion is detected when the event number equals the controller's event count,
            // for example event 3 of 3; ReadCompleted fires before the flag clears, so its
            // handlers still see IsRunning as true.
            mReadDataHandler.Process(args, mController.Data);
            //when all data is received reset running state and fire acquisition completed
            if (args.EventNr == mController.EventCount)
            {
                OnReadCompleted();
                mIsRunning = false;
            }
        }

        private void OnReadCompleted()
        {
            if(ReadCompleted != null)
            {
                ReadCompleted(this, EventArgs.Empty);
            }
        }

        private void OnReadFailed(Exception error)
        {
            if(ReadFailed != null)
            {
                ReadFailed(this, new RunErrorEventArgs(error));
            }
        }
    }
}
