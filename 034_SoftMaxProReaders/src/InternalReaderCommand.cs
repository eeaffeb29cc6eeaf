/*
 * Describes one button-style reader command: its caption, images, size, shortcut, tooltip, enabled
 * and visible state, plus command objects for execute, start and stop. The routed-event handlers
 * OnCommandExecute, OnCommandStart and OnCommandStop all pass into ExecuteCommand. ExecuteCommand
 * runs a command object only when it is a CommandExecutor. When a CommandTarget is set and a
 * response value comes back, it raises ExecuteResponse carrying the target and that value. Only
 * IsEnabled and IsVisible raise property-change notification; the other properties are stored
 * without it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Do not make classes ComVisible
    /// </summary>
    [SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible", Justification = "We don't want other users creating InternalReaderCommand")]
    public class InternalReaderCommand : InternalReaderCommandBase, IInternalReaderCommand
    {
        private bool mIsEnabled = true;
        private bool mIsVisible = true;
        /// <summary>
        /// Stored and returned only; nothing in this class consults it.
        /// </summary>
        private bool mSuppressSetAllIsEnabled;
        private string mShortcut = String.Empty;
        private double mWidth = 51d; // default
        private string mSmallImage = String.Empty;
        private string mLargeImage = String.Empty;
        private ButtonSize mButtonSize = ButtonSize.Large;
        private string mCaption;
        private object mCommandStop;
        private object mCommandStart;
        private object mCommandExecute;
        /// <summary>
        /// Result of the most recent execution; reset to null when the command object is not a
        /// CommandExecutor.
        /// </summary>
        private CommandResponse mCommandResponse;
        private string mCommandTarget;
        /// <summary>
        /// Sender of the execution in progress, used by OnCommandExecute to ignore a repeat from
        /// the same sender while that execution is still running.
        /// </summary>
        private object mSender;

        public InternalReaderCommand(string name, string caption)
        {
            Name = name;
            mCaption = caption;
        }

        #region IInternalReaderCommand Members

        public bool IsEnabled
        {
            get { return mIsEnabled; }
            set
            {
                mIsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public bool SuppressSetAllIsEnabled
        {
            get { return mSuppressSetAllIsEnabled; }
            set { mSuppressSetAllIsEnabled = value; }
        }

        public bool IsVisible
        {
            get { return mIsVisible; }
            set
            {
                mIsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        public string Shortcut
        {
            get { return mShortcut; }
            set { mShortcut = value; }
        }

        public CommandToolTip ToolTip { get; set; }

        public double Width
        {
            get { return mWidth; }
            set { mWidth = value; }
        }


        public string Caption
        {
            get { return mCaption; }
            set { mCaption = value; }
        }

        public string SmallImage
        {
            get { return mSmallImage; }
            set { mSmallImage = value; }
        }

        public string LargeImage
        {
            get { return mLargeImage; }
            set { mLargeImage = value; }
        }

        public ButtonSize ButtonSize
        {
            get { return mButtonSize; }
            set { mButtonSize = value; }
        }

        public object CommandExecute
        {
            get { return mCommandExecute; }
            set { mCommandExecute = value; }
        }

        public object CommandStop
        {
            get { return mCommandStop; }
            set { mCommandStop = value; }
        }

        public object CommandStart
        {
            get { return mCommandStart; }
            set { mCommandStart = value; }
        }

        public string CommandTarget
        {
            get { return mCommandTarget; }
            set { mCommandTarget = value; }
        }


        public event EventHandler ExecuteResponse;

        /// <summary>
        /// Calls Execute with a null argument and keeps the response. The response is forwarded
        /// only when a target name is set and the response carries a non-null Response value. A
        /// null command, or one that is not a CommandExecutor, only clears the stored response.
        /// </summary>
        private void ExecuteCommand(object command)
        {
            var commandExecutor = command as CommandExecutor;
            if (commandExecutor != null)
            {
                mCommandResponse = commandExecutor.Execute(null);
                if (!String.IsNullOrEmpty(mCommandTarget))
                {
                    if (mCommandResponse.Response != null)
                    {
                        OnExecuteResponse(mCommandTarget, mCommandResponse.Response);
                    }
                }
            }
            else
            {
                mCommandResponse = null;
            }
        }

        private void OnExecuteResponse(string target, object value)
        {
            if (ExecuteResponse != null)
            {
                var args = new ExecuteResponseEventArgs(target, value);
                ExecuteResponse(this, args);
            }
        }

        /// <summary>
        /// Guards against re-entry: if the same non-null sender triggers execution while its
        /// earlier call is still running, the nested call returns at once. A null sender is never
        /// blocked. mSender is cleared afterwards, so the next click from that sender runs
        /// normally.
        /// </summary>
        public void OnCommandExecute(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                if (mSender == sender)
                {
                    return;
                }
            }
            mSender = sender;
            ExecuteCommand(CommandExecute);
            mSender = null;
        }

        public void OnCommandStart(object sender, RoutedEventArgs e)
        {
            if (CommandStart != null)
            {
                ExecuteCommand(CommandStart);
            }
        }

        /// <summary>
        /// No null check is needed here, because ExecuteCommand treats a null CommandStop like any
        /// other non-executor and just clears the last response.
        /// </summary>
        public void OnCommandStop(object sender, RoutedEventArgs e)
        {
            ExecuteCommand(CommandStop);
        }

        #endregion
    }
}
