using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using GALRARIX.GuiAccessorInterface;

namespace GALRARIX.GuiAccessor
{
    public class GuiAccessor : IGuiAccessor
    {
        #region Fields

        public static bool SuppressDisplays
        {
            get;
            set;
        }

        public bool ViewDisplayRequested
        {
            get;
            set;
        }

        /// <summary>
        /// Setting this, to either value, also drops the accessor from the registry. GetGuiAccessor
        /// then returns null for this name.
        /// </summary>
        public bool ViewCloseRequested
        {
            get
            {
                return mViewCloseRequested;
            }
            set
            {
                mViewCloseRequested = value;
                RemoveViewModel(mName);
            }
        }

        private bool mViewCloseRequested;

        private static readonly Dictionary<string, IGuiAccessor> mGuiAccessors =
            new Dictionary<string, IGuiAccessor>();

        private static readonly Dictionary<string, AutoResetEvent> mBlockingGuiEvents =
            new Dictionary<string, AutoResetEvent>();

        public bool Blocking { get; set; }

        public AutoResetEvent ParentBlock { get; set; }

        private string mName;

        private object mViewModel;

        private AutoResetEvent mUnblockEvent = new AutoResetEvent(false);

        #endregion

        #region Constructors

        public static IGuiAccessor NewInstance(string name, object viewModel)
        {
            return new GuiAccessor(name, viewModel);
        }

        private GuiAccessor(string name, object viewModel)
        {
            mName = name;
            mViewModel = viewModel;
        }

        #endregion

        #region Other Methods

        #region Interface Methods

        /// <summary>
        /// Replaces any earlier accessor under the same name. If a block is pending for the name,
        /// the new accessor is marked Blocking and given that caller's event to signal.
        /// </summary>
        public static void AddViewModel(string name, object viewModel)
        {
            if (mGuiAccessors.ContainsKey(name))
            {
                mGuiAccessors.Remove(name);
            }
            IGuiAccessor newAccessor = NewInstance(name, viewModel);
            mGuiAccessors.Add(name, newAccessor);
            if (mBlockingGuiEvents.ContainsKey(name))
            {
                newAccessor.Blocking = true;
                newAccessor.ParentBlock = mBlockingGuiEvents[name];
            }
        }

        public static void BlockGui(string name, AutoResetEvent parentRelease)
        {
            if (mBlockingGuiEvents.ContainsKey(name))
            {
                return;
            }
            mBlockingGuiEvents.Add(name, parentRelease);
        }

        public static void RemoveViewModel(string name)
        {
            if (mGuiAccessors.ContainsKey(name))
            {
                mGuiAccessors.Remove(name);
            }
        }

        /// <summary>
        /// Returns null rather than throwing when no screen is registered under the name.
        /// </summary>
        public static IGuiAccessor GetGuiAccessor(string name)
        {
            try
            {
                return mGuiAccessors[name];
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Join makes the call synchronous, so a command that blocks on a dialog also blocks the
        /// caller. A command that fails is thrown here inside a TargetInvocationException.
        /// </summary>
        public void ExecuteCommand(string commandName)
        {
            RunCommandThread(() => ExecutingCommandThread(commandName), () => { }, commandThread => commandThread.Join());
        }

        /// <summary>
        /// Returns once the command has brought the named screen to SuppressDisplay, or once
        /// ReleaseDisplay signals the shared event. A command that fails ends the wait, and its
        /// exception is thrown here inside a TargetInvocationException. If none of these happens,
        /// this wait never ends.
        /// </summary>
        public void ExecuteBlockingCommand(string commandName, string blockingViewModelName)
        {
            AutoResetEvent blockedEvent = new AutoResetEvent(false);
            BlockGui(blockingViewModelName, blockedEvent);
            RunCommandThread(() => BlockingCommandThread(commandName),
                () =>
                {
                    if (mBlockingGuiEvents.ContainsKey(blockingViewModelName)
                        && mBlockingGuiEvents[blockingViewModelName] == blockedEvent)
                    {
                        mBlockingGuiEvents.Remove(blockingViewModelName);
                    }
                    blockedEvent.Set();
                },
                commandThread => blockedEvent.WaitOne());
        }

        /// <summary>
        /// Replaces ParentBlock with a fresh event before the command starts, so only a set made
        /// after this call ends the wait. A command that fails also ends the wait, and its
        /// exception is thrown here inside a TargetInvocationException.
        /// </summary>
        public void ExecuteReleasingCommand(string commandName)
        {
            ParentBlock = new AutoResetEvent(false);
            RunCommandThread(() => ReleasingCommandThread(commandName), () => ParentBlock.Set(), commandThread => ParentBlock.WaitOne());
        }

        /// <summary>
        /// Looks the property up by exact name on the screen model's runtime type.
        /// </summary>
        public void SetPropertyValue<T>(string name, T value)
        {
            PropertyInfo info = mViewModel.GetType().GetProperty(name);
            info.SetValue(mViewModel, value, null);
        }

        public T GetPropertyValue<T>(string name)
        {
            PropertyInfo info = mViewModel.GetType().GetProperty(name);
            return (T)info.GetValue(mViewModel, null);
        }

        public Type GetPropertyType(string name)
        {
            PropertyInfo info = mViewModel.GetType().GetProperty(name);
            return info.PropertyType;
        }

        /// <summary>
        /// Called by a screen before it shows. A non-blocking accessor returns at once. Otherwise
        /// it wakes the waiting caller and parks this thread until ReleaseDisplay runs.
        /// </summary>
        public void SuppressDisplay()
        {
            if (!Blocking)
            {
                return;
            }
            ParentBlock.Set();
            mUnblockEvent.WaitOne();
        }

        /// <summary>
        /// Clears the pending block so the next accessor added under this name is not blocked. It
        /// then wakes the parked display thread and, after a 10 ms pause, signals ParentBlock.
        /// </summary>
        public void ReleaseDisplay()
        {
            if (!Blocking)
            {
                return;
            }
            Blocking = false;
            mBlockingGuiEvents.Remove(mName);
            mUnblockEvent.Set();
            Thread.Sleep(10);
            ParentBlock.Set();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs the command on a background STA thread, since UI objects need a single-threaded
        /// apartment, and returns when wait does. A command that fails runs onFailure on its own
        /// thread, so the wait can end, and is then thrown here inside a
        /// TargetInvocationException.
        /// </summary>
        private void RunCommandThread(Action command, Action onFailure, Action<Thread> wait)
        {
            Exception commandError = null;
            Thread commandThread =
                new Thread(() =>
                {
                    try
                    {
                        command();
                    }
                    catch (Exception e)
                    {
                        commandError = e;
                        onFailure();
                    }
                });
            commandThread.IsBackground = true;
            commandThread.SetApartmentState(ApartmentState.STA);
            commandThread.Start();
            wait(commandThread);
            if (commandError != null)
            {
                throw new TargetInvocationException(commandError);
            }
        }

        private void ExecutingCommandThread(object commandName)
        {
            Type type = mViewModel.GetType();
            type.InvokeMember((String)commandName,
                BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public,
                null, mViewModel, null);
        }

        private void BlockingCommandThread(object commandName)
        {
            Type type = mViewModel.GetType();
            // Short delay before invoking the command.
            Thread.Sleep(10);
            type.InvokeMember((String)commandName,
                BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public,
                null, mViewModel, null);
        }

        private void ReleasingCommandThread(object commandName)
        {
            Type type = mViewModel.GetType();
            type.InvokeMember((String)commandName,
                BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public,
                null, mViewModel, null);
        }

        #endregion

        #endregion
    }
}
