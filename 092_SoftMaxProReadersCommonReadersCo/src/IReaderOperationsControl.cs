/*
 * Declares reader operations for shaking, temperature and aperture changes, each returning a
 * CommandResponse or a bool.
 */
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using System;

namespace SoftMaxPro.Readers.CommonReadersControls.Interface
{
    public interface IReaderOperationsControl
    {
        /// <summary>
        /// Returns all five shake settings through out parameters; the interface does not define
        /// what the bool result means.
        /// </summary>
        bool GetShakeSettings(out bool shakeWithDrawerClosed
                              , out AutomixType mixType
                              , out double duration
                              , out int diameter
                              , out int speed);
        /// <summary>
        /// Takes the same five values, in the same order, as GetShakeSettings returns.
        /// </summary>
        bool SetShakeSettings(bool shakeWithDrawerClosed
                              , AutomixType mixType
                              , double duration
                              , int diameter
                              , int speed );

        /// <summary>
        /// The parameters are an untyped Object, so each implementation decides which argument type
        /// it accepts.
        /// </summary>
        CommandResponse SetTemperature(Object parameters);
        CommandResponse GetTemperature(Object parameters);
        /// <summary>
        /// The order differs from the settings methods: the drawer flag comes second and is named
        /// for an open drawer.
        /// </summary>
        CommandResponse PerformShake(AutomixType mixType
                                    , bool shakeWithOpenDrawer
                                    , OperationCallback doneCallback
                                    , double duration
                                    , int diameter
                                    , int speed);
        CommandResponse StopShake();

        CommandResponse ChangeAperture(OperationCallback doneCallback);
    }
}
