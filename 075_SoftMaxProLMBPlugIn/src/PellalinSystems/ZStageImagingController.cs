/*
 * Extends the imaging device controller with a Z-stage subsystem that performs the plate read.
 * RunExperiment attaches handlers, lets the base controller start the experiment, resets a done
 * signal and asks the Z stage to start reading. InvokeZStageReadRequest starts a stage read
 * without the base step. The stage's done event sets the signal. When the base reports done, the
 * override waits briefly for that signal before passing the event on. Errors from the stage, or
 * from starting a read, are recorded through SetLastError and make the start methods return false.
 */
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.Readers.SettingsModel;
using System;
using System.Threading;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal class ZStageImagingController : ImagingDeviceController
    {
        /// <summary>
        /// Set by the stage's done handler and reset before each stage read starts; OnDoneEvent
        /// waits on it.
        /// </summary>
        private readonly ManualResetEventSlim _operationDone=new ManualResetEventSlim(false);
        /// <summary>
        /// May be null; stopping and disconnecting check for that, and the start methods report it
        /// as an error.
        /// </summary>
        protected readonly IZStageSystem ZStageSystem;

        protected ZStageImagingController(IImagingDevice imagingDevice, IZStageSystem zStageSystem) :
            base(imagingDevice)
        {
            ZStageSystem = zStageSystem;
            // Assigns the inherited logger that the handlers below use.
            _logger = LoggerFactory.Logger;            
        }

        protected override void UnhookSubsystemEvents()
        {
            ZStageSystem.OnError -= _zStageSystem_OnError;
            ZStageSystem.OnDone -=_zStageSystem_OnDone;            
        }

        private void _zStageSystem_OnError(object sender, IComponentError error)
        {
            SetLastError(error);
        }

        private void _zStageSystem_OnDone()
        {
            _logger.Debug("_zStageSystem_OnDone");
            // Releases the wait in OnDoneEvent.
            _operationDone.Set();
        }

        protected override void HookUpSubsystemEvents()
        {
            ZStageSystem.OnError += _zStageSystem_OnError;
            ZStageSystem.OnDone +=_zStageSystem_OnDone;
        }

        protected override void DisconnectSubsystem()
        {
            if (ZStageSystem != null)
            {
                // The stage is stopped before it is disconnected.
                ZStageSystem.Stop();
                ZStageSystem.Disconnect();
            }            
        }

        public override void StopRead()
        {
            if (ZStageSystem != null)
            {
                // The stage is stopped before the base controller stops its own read.
                ZStageSystem.Stop();
            }
            base.StopRead();
        }

        protected override void OnDoneEvent()
        {
            // Waits up to 2000 ms for the stage. On timeout only a warning is logged, and the base
            // done event is still raised.
            if (!_operationDone.Wait(2000))
            {
                _logger.Warning("Got all images but timed out waiting for SMM to finish its operation.");
            }
            base.OnDoneEvent();
        }

        protected bool RunExperiment(IDataReady dataReady, IExperimentParams experimentParams, IZPlateReadSettings settings)
        {
            try
            {
                // Handlers are attached before the base experiment starts.
                HookEvents();

                if (!base.RunExperiment(dataReady, experimentParams))
                {
                    return false;
                }
                // The reset comes after the base start succeeds but before the stage read starts.
                // A done signal from an earlier read is cleared, and a done raised by this read
                // cannot be lost to a later reset.
                _operationDone.Reset();
                return StartReadOnPellalin(settings);
            }
            catch (Exception ex)
            {
                SetLastError(AcquisitionErrors.PellalinPlateReadFailed, ex, false);
                return false;
            }
        }

        /// <summary>
        /// Returns false and records ZStageSubsystemNotInitialized when no stage exists; exceptions
        /// from starting the read are recorded as a plate read failure.
        /// </summary>
        private bool StartReadOnPellalin(IZPlateReadSettings settings)
        {
            try
            {
                if (ZStageSystem == null)
                {
                    SetLastError(AcquisitionErrors.ZStageSubsystemNotInitialized, false);
                    return false;
                }             
                return ZStageSystem.StartPlateRead(settings);
            }
            catch (Exception ex)
            {
                SetLastError(AcquisitionErrors.PellalinPlateReadFailed, ex, false);
                return false;
            }            
        }

        /// <summary>
        /// Starts only the stage read, with no base experiment start. The null check comes before
        /// the handlers are attached, so a missing stage leaves nothing hooked.
        /// </summary>
        protected bool InvokeZStageReadRequest(IZPlateReadSettings settings)
        {
            try
            {
                if (ZStageSystem == null)
                {
                    SetLastError(AcquisitionErrors.ZStageSubsystemNotInitialized, false);
                    return false;
                }
                HookEvents();

                _operationDone.Reset();
                return ZStageSystem.StartPlateRead(settings);
            }
            catch (Exception ex)
            {
                SetLastError(AcquisitionErrors.PellalinPlateReadFailed, ex, false);
                return false;
            }            
        }             
    }
}
