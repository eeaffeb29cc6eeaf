/*
 * Method controller for simulated runs that satisfies IMethodController without driving hardware.
 * Start, Stop, Resume and FreeUnmanagedResources do nothing. The status and data properties return
 * the values set in Initialize: not completed, zero counts and times, and null data, method and
 * wait handle. DiagnosticModeEnabled throws NotSupportedException on both get and set.
 * GetPartialProcessingController returns one SimulatedPartialProcessingController created with the
 * controller.
 */
using System;
using Apex.Extensibility.Data;
using Apex.Extensibility.Interfaces;
using System.Threading;


namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class SimulatedImagingMethodController : IMethodController
    {
        private readonly SimulatedPartialProcessingController _simulatedPartialProcessingController = new SimulatedPartialProcessingController();
        private WaitHandle _asyncWaitHandle;
        private bool _isCompleted;
        private float _estimTime;
        private float _realEstimTime;
        private int _eventCount;
        private RawDataContainer _data;
        private float _sequenceAfterMethodTime;
        private IMethod _method;

        /// <summary>
        /// Initialize, run by the constructor, replaces these empty handlers with null.
        /// </summary>
        public event RunMethodEventHandler DataReceived = (a, e) => { };

        public event RunMethodErrorEventHandler Error = (a, e) => { };

        public event MethodPendingEventHandler MethodPending = (a, e) => { };

        internal SimulatedImagingMethodController()
        {
            Initialize();
        }

        /// <summary>
        /// Puts every field in its idle state; no other member changes these fields afterwards, so
        /// the getters always return these values.
        /// </summary>
        private void Initialize()
        {
            _isCompleted = false;
            _eventCount = 0;
            _data = null;
            _estimTime = 0.0f;
            _realEstimTime = 0.0f;
            _sequenceAfterMethodTime = 0.0f;
            _method = null;
            _asyncWaitHandle = null;

            DataReceived = null;
            Error = null;
            MethodPending = null;
        }

        #region IMethodController Members

        public void Start(ILabware lab, bool automated)
        {
        }

        public void Stop()
        {
        }

        public void Resume()
        {
        }

        public void FreeUnmanagedResources()
        {
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return _asyncWaitHandle; }
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
        }

        public float EstimTime
        {
            get { return _estimTime; }
        }

        public float RealEstimTime
        {
            get { return _realEstimTime; }
        }

        public int EventCount
        {
            get { return _eventCount; }
        }

        public RawDataContainer Data
        {
            get { return _data; }
        }

        public float SequenceAfterMethodTime
        {
            get { return _sequenceAfterMethodTime; }
        }

        public IMethod Method
        {
            get { return _method; }
        }

        public bool DiagnosticModeEnabled
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the same instance on every call; it is created together with the controller.
        /// </summary>
        public IPartialProcessing GetPartialProcessingController()
        {
            return _simulatedPartialProcessingController;
        }

        #endregion
    }
}
