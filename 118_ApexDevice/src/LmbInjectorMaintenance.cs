using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.Logging;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Apex.Device
{
	/// <summary>
	/// Reader LMB class for the injector cleaning/maintenance feature.
	/// </summary>
	internal class LmbInjectorMaintenance : IInjectorMaintenance
    {
        #region Commands / Parameters

        /// <summary>
        /// The injector number is appended to these prefixes, so the parameter for injector 2 is
        /// "TimeStampPump2".
        /// </summary>
        internal const string InjectorTimeStampParam = "TimeStampPump";
        
        private const string InjectorWarnLimitParam = "TimeLimitWarning";
        private const string InjectorErrorLimitParam = "TimeLimitError";

        internal const string TubingCounterParam = "InjectorVolumeCounts";
        private const string TubingWarnLimitParam = "VolLimitWarning";
        private const string TubingErrorLimitParam = "VolLimitError";

        #endregion

        /// <summary>
        /// Holds the instrument.
        /// </summary>
        private readonly IInstrument mInstrument;

        #region Start up

        /// <summary>
        /// Generates an instance of the injection maintenance object for the reader.
        /// </summary>
        /// <param name="injectorCartridge">The injector cartridge.</param>
        /// <param name="instrument">The instrument.</param>
        internal static IInjectorMaintenance Generate(Cartridges.ICartridge injectorCartridge, IInstrument instrument)
        {
            if (injectorCartridge == null)
            {
                throw new ArgumentNullException("injectorCartridge");
            }

            return new LmbInjectorMaintenance(injectorCartridge, instrument);
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="LmbInjectorMaintenance"/> class from being created.
        /// </summary>
        /// <param name="injectorCartridge">The injector cartridge.</param>
        /// <param name="instrument">The instrument.</param>
        protected LmbInjectorMaintenance(Cartridges.ICartridge injectorCartridge, IInstrument instrument)
        {
            mInstrument = instrument;
            Injector = injectorCartridge;
        }

        #endregion

        #region Injector

        /// <inheritdoc />
        public long GetInjectorTimeStamp(int injector)
        {
            // A missing parameter reads as timestamp 0, the same as an injector that was never
            // marked dirty.
            MethodParameter param = Injector.GetCustomParameter(InjectorTimeStampParam + injector);
            if (param == null) { return 0; }
            return (long)param.Value;
        }

        /// <inheritdoc />
        public int GetTubingVolumeCounter(int injector)
        {
            MethodParameter param = Injector.GetCustomParameter(TubingCounterParam + injector);
            if (param == null) { return 0; }
            // This converts the parameter itself rather than its Value, unlike the timestamp and
            // limit getters.
            return (int)param;
        }

        /// <inheritdoc />
        public int InjectorDirtyWarnLimit { get { return GetValueFromParameterOrMaxInt(InjectorWarnLimitParam); } }

        /// <inheritdoc />
        public int InjectorDirtyErrorLimit { get { return GetValueFromParameterOrMaxInt(InjectorErrorLimitParam); } }

        /// <inheritdoc />
        public int TubingReplacementWarnLimit { get { return GetValueFromParameterOrMaxInt(TubingWarnLimitParam); } }

        /// <inheritdoc />
        public int TubingReplacementErrorLimit { get { return GetValueFromParameterOrMaxInt(TubingErrorLimitParam); } }

        /// <inheritdoc />
        public void SetInjectorsDirty(bool injector1, bool injector2)
        {
            // Without a connected instrument or a cartridge there is nowhere to send the command,
            // so the call does nothing.
            if (mInstrument == null || !mInstrument.Connected || Injector == null) { return; }
            // When neither injector is marked, nothing is sent and the stored timestamps stay as
            // they are.
            if (!injector1 && !injector2) { return; }
            // The command always carries both timestamps, so an injector that is not being marked
            // resends its stored value to keep it unchanged.
            long timestampPump1 = injector1 ? DateTime.Now.Ticks : GetInjectorTimeStamp(1);
            long timestampPump2 = injector2 ? DateTime.Now.Ticks : GetInjectorTimeStamp(2);
            try
            {
                // Sends, for example, "TIMEST 638000000000000000 0" when only injector 1 is marked
                // and injector 2 has no stored timestamp.
                mInstrument.SendSimpleCmd(string.Format("TIMEST {0} {1}", timestampPump1, timestampPump2), 5, 5);
            }
            catch (Exception exc)
            {
                // Failures are logged and swallowed, so callers cannot tell whether the timestamps
                // reached the instrument.
                LoggerFactory.Logger.Error("SetInjectorsDirty failed:  ", exc);
            }
        }

        /// <summary>
        /// Gets the injector cartridge.
        /// </summary>
        /// <value>
        /// The injector.
        /// </value>
        /// <remarks>Visible for testing.</remarks>
        [SuppressMessage("Microsoft.Performance", "S1144:RemoveUnusedPrivateMembers",
            Justification = "Public in Apex, but not yet in Synergy.")]
        public Cartridges.ICartridge Injector { get; private set; }

        #endregion



        #region private

        public InjectorState GetInjectorState()
        {
            try
            {
                // The reader counts as being in injector mode only when its STAT reply contains
                // the text "(Injector Mode)".
                string result = mInstrument.SendSimpleCmd("STAT", 3, 3);
                return result.Contains("(Injector Mode)") ? InjectorState.WashMode : InjectorState.Ready;
            }
            catch (Exception exc)
            {
                LoggerFactory.Logger.Error("SetInjectorsDirty failed:  ", exc);
                // Undefined means the status query itself failed, which is different from No.
                return InjectorState.Undefined;
            }
        }

        /// <summary>
        /// Gets the value from the given limit parameter and returns int.MaxValue,
        /// if the limit parameter is not present.
        /// </summary>
        /// <param name="limitParam">The limit parameter.</param>
        /// <returns>
        /// Returns the limit from the lmb parameter or Int.MaxValue, if the limit parameter is not available.
        /// </returns>
        private int GetValueFromParameterOrMaxInt(string limitParam)
        {
            MethodParameter param = Injector.GetCustomParameter(limitParam);
            // A missing limit becomes int.MaxValue, so no count or volume can ever reach it and no
            // warning or error is raised.
            if (param == null) { return int.MaxValue; }
            return (int)param.Value;
        }

        #endregion
    }
}
