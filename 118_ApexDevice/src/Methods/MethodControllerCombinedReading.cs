using System;
using System.Collections.Generic;

using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Implementation of IMethodController for the case of multiple reads in combination operation, e.g. FI/AL combined reads
    /// </summary>
    public class MethodControllerCombinedReading : MethodControllerBase
    {
        private readonly ICombinedReadingSetup mSetup;
        private readonly List<IMethodController> mAllReads;
        private readonly List<RunMethodEventArgs> mStoredEvents;
        /// <summary>
        /// -1 means no read yet; the constructor loads index 0.
        /// </summary>
        private int mCurrentReadIndex = -1;
        private RawDataContainer mDataContainer;
        private int mEventCount;

        private ILabware mLabware;

        public MethodControllerCombinedReading(ICombinedReadingSetup setup)
        {
            mSetup = setup;
            mAllReads = new List<IMethodController>(setup.MaximumNrOfReads);
            mStoredEvents = new List<RunMethodEventArgs>();
        
            // Get the first read so that we have an EventCount
            SetNextReadForProcessing();
            if (CurrentRead != null)
            {
                mEventCount = CurrentRead.EventCount;
            }
        }

        protected IMethodController CurrentRead
        {
            get
            {
                if (mCurrentReadIndex != -1)
                {
                    return mAllReads[mCurrentReadIndex];
                }
                return null;
            }
        }

        /// <summary>
        /// Execute the method
        /// </summary>
        /// <param name="lab">Labware on which apply the method</param>
        /// <param name="automated">Indicates whether this method is run automatically</param>
        public override void Start(ILabware lab, bool automated)
        {
            mLabware = lab;
            if (State != ControllerState.Ready)
            {
                return;
            }

            // Start the first measurement
            CurrentRead.Start(lab, automated);
            base.Start(lab, automated);
        }

        private void SetNextReadForProcessing()
        {
            // Unhook current events
            UnhookEvents();

            // Add the next Read-Controller to our collection
            mAllReads.Add(mSetup.GetNextRead(++mCurrentReadIndex));

            // Hook events
            HookEvents();
        }

        private void HookEvents()
        {
            // We might not have an controller to hook
            if (CurrentRead == null)
            {
                return;
            }
            CurrentRead.DataReceived += CurrentReadOnDataReceived;
            CurrentRead.Error += CurrentReadOnError;
        }

        private void UnhookEvents()
        {
            // We might not have an controller to unhook
            if (CurrentRead == null)
            {
                return;
            }
            CurrentRead.DataReceived -= CurrentReadOnDataReceived;
            CurrentRead.Error -= CurrentReadOnError;
        }

        private void CurrentReadOnError(object sender, RunMethodErrorEventArgs args)
        {
            OnError(args);
        }

        private void CurrentReadOnDataReceived(object sender, RunMethodEventArgs args)
        {
            // Store the Events from the first read (so that we are able to fire the events when the other reads
            // have been completed)
            if (mCurrentReadIndex == 0)
            {
                mStoredEvents.Add(args);
            }

            // Are we completed with the current sequence? and should we combine?
            if (CurrentRead.EventCount == args.EventNr)
            {
                // Each finished read's data is merged by the setup and replaces the combined
                // container.
                mDataContainer = mSetup.CombineResults(CurrentRead.Data, mCurrentReadIndex);
                CheckIfThereAreMoreReadsAndFireEvents();
            }
        }

        private void CheckIfThereAreMoreReadsAndFireEvents()
        {
            // Stops starting reads once MaximumNrOfReads is reached or the setup returns null.
            if (mCurrentReadIndex < (mSetup.MaximumNrOfReads - 1))
            {
                SetNextReadForProcessing();
                if (CurrentRead != null)
                {
                    CurrentRead.Start(mLabware, true);
                    return;
                }
            }

            // Fire the events stored from the first read
            FireStoredEvents();
        }

        private void FireStoredEvents()
        {
            foreach (var eventArgse in mStoredEvents)
            {
                OnDataReceived(eventArgse);
            }
        }

        /// <summary>
        /// Getter for the datacontainer with the results of the method
        /// </summary>
        public override RawDataContainer Data
        {
            get { return mDataContainer; }
        }

        /// <summary>
        /// Gets the time (in seconds) used by the instrument to execute the taskspecified at the end of the method
        /// </summary>
        public override float SequenceAfterMethodTime
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Getter for the method.
        /// </summary>
        public override IMethod Method
        {
            get { return mAllReads[0].Method; }
        }

        /// <summary>
        /// Calculated total time for method completion
        /// </summary>
        public override float EstimTime
        {
            // Assumes every read takes as long as the first.
            get { return ((mAllReads[0].EstimTime)*mSetup.MaximumNrOfReads); }
        }

        /// <summary>
        /// REAL calculated total time for method completion (NOT supported by the ICS Main-Version) 
        /// </summary>
        public override float RealEstimTime
        {
            get { return ((mAllReads[0].EstimTime)*mSetup.MaximumNrOfReads); }
        }

        /// <summary>
        /// Calculated total number of events in the method (wavelengths * welles * cycles) 
        /// </summary>
        public override int EventCount
        {
            get { return mEventCount; }
        }

        /// <summary>
        /// stop the method
        /// </summary>
        public override void Stop()
        {
            if (State != ControllerState.Running)
            {
                return;
            }

            if (CurrentRead != null)
            {
                CurrentRead.Stop();
            }

            base.Stop();
        }
    }
}
