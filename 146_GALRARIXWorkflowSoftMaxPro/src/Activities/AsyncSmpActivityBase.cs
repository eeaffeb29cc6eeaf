/*
 * Base for asynchronous workflow activities that drive the instrument. Each run fetches document
 * and application services from the workflow extensions and stores them in fields, which derived
 * activities then read through the protected properties. It also supplies the polling wait that
 * derived activities use to block until the instrument reports idle, and raises PropertyChanged
 * for bound designers.
 */
using System;
using System.Activities;
using System.Activities.Presentation.Annotations;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using GALRARIX.Workflow.Presentation.Activities;
using SoftMaxPro;
using SoftMaxPro.Services;

namespace GALRARIX.Workflow.SoftMaxPro.Activities
{
    public abstract class AsyncSmpActivityBase<T> : TaskActivityBase<T>, INotifyPropertyChanged, IDocumentContainer
    {
        private const int DefaultWaitForInstrumentPollFrequency = 1000;
        private const int DefaultInstrumentWaitTimeOut = 10000;

        private IDocumentServices _documentServices;
        private IApplicationServiceProvider _applicationServiceProvider;

        public event PropertyChangedEventHandler PropertyChanged;

        protected internal IDocumentServices DocumentServices => _documentServices;

        public virtual void SetDocumentServices(IDocumentServices value)
        {
            _documentServices = value;
        }

        protected internal IApplicationServiceProvider ApplicationServiceProvider => _applicationServiceProvider;

        public virtual void SetApplicationServiceProvider(IApplicationServiceProvider value)
        {
            _applicationServiceProvider = value;
        }

        protected override IAsyncResult BeginExecute(AsyncCodeActivityContext context, AsyncCallback callback, object state)
        {
            // Both fields are refreshed on every execution before the base call, so values set
            // earlier through the public setters are replaced by the current workflow's
            // extensions.
            SetDocumentServices(context.GetExtension<IDocumentServices>());
            SetApplicationServiceProvider(context.GetExtension<IApplicationServiceProvider>());

            return base.BeginExecute(context, callback, state);
        }

        protected override void CacheMetadata(CodeActivityMetadata metadata)
        {
            base.CacheMetadata(metadata);
            // Declaring both extensions as required makes the workflow runtime reject a host that
            // does not provide them, so the fields are not left empty at run time.
            metadata.RequireExtension<IDocumentServices>();
            metadata.RequireExtension<IApplicationServiceProvider>();
        }

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns true once the instrument reports idle and false on timeout or cancellation; the
        /// first check always comes after a one-second sleep.
        /// </summary>
        protected bool WaitForInstrumentIdleState(CancellationToken cancellationToken, int? timeout = null)
        {
            var timeoutValue = timeout ?? DefaultInstrumentWaitTimeOut;

            var instrument = ApplicationServiceProvider.Instrument;
            var timer = new Stopwatch();
            timer.Start();

            // Sleep is needed between isIdle calls when using GetStatusAll
            Thread.Sleep(DefaultWaitForInstrumentPollFrequency);

            while (!instrument.IsIdle)
            {
                // Timeout and cancellation are checked only while the instrument is busy, once per
                // second, so the call can overrun the limit by up to one poll; with the default
                // 10000 ms, an instrument that stays busy makes the call return false about ten to
                // eleven seconds after it started.
                if (timer.ElapsedMilliseconds > timeoutValue)
                {
                    return false;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }

                Thread.Sleep(DefaultWaitForInstrumentPollFrequency);
            }
            return true;
        }
    }
}
