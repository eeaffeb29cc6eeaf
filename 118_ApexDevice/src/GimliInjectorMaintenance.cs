/*
 * Adapts the LMB injector maintenance to this reader by wrapping the injector cartridge in
 * GimliDummyCartridgeImpl. The wrapper forwards every ICartridge member to the wrapped cartridge,
 * except custom parameters for injector volume counts and pump time stamps. For those names it
 * sends GETCOUNT or GETTIMEST to the instrument and picks the token for injector 1 or 2 from the
 * reply.
 */
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using GALRARIX.CommonComponents.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ApexCommunication = Apex.Device.Communication;

namespace Apex.Device
{

    internal class GimliInjectorMaintenance : LmbInjectorMaintenance, IInjectorMaintenance
    {
        /// <summary>
        /// The base gets the wrapper instead of mainCartridge, so its parameter lookups pass
        /// through GimliDummyCartridgeImpl.
        /// </summary>
        private GimliInjectorMaintenance(ICartridge mainCartridge, IInstrument instrument)
            : base(GimliDummyCartridgeImpl.Generate(mainCartridge, instrument), instrument)
        {
            
        }

        internal static IInjectorMaintenance Generate(ICartridge injectorCartridge, IInstrument instrument)
        {
            return new GimliInjectorMaintenance(injectorCartridge, instrument);
        }

        /// <summary>
        /// Always Ready; because the class re-lists IInjectorMaintenance, interface calls reach
        /// this method rather than the base's STAT query.
        /// </summary>
        public InjectorState GetInjectorState()
        {
            return InjectorState.Ready;
        }
    }

    internal class GimliDummyCartridgeImpl : ICartridge
    {
        private readonly ICartridge mMainCartridge;
        private readonly IInstrument mInstrument;
        /// <summary>
        /// Used in place of the wrapped cartridge for names starting with InjectorVolumeCounts or
        /// TimeStampPump, the names LmbInjectorMaintenance builds by appending the injector number.
        /// </summary>
        private const string GetVolumeCounterCommand = "GETCOUNT";
        private const string GetTimeStampCommand = "GETTIMEST";

        public static ICartridge Generate(ICartridge mainCartridge, IInstrument instrument)
        {
            return new GimliDummyCartridgeImpl(mainCartridge, instrument);
        }

        private GimliDummyCartridgeImpl(ICartridge mainCartridge, IInstrument instrument)
        {
            mMainCartridge = mainCartridge;
            mInstrument = instrument;
        }

        public bool IsCompatibleWith(InstrumentIdentity instrumentIdentity)
        {
            return mMainCartridge.IsCompatibleWith(instrumentIdentity);
        }

        public bool IsCompatibleWith(InstrumentFamily family, InstrumentVersion version)
        {
            return mMainCartridge.IsCompatibleWith(family, version);
        }

        public FilterSet[] FilterSets
        {
            get { return mMainCartridge.FilterSets; }
        }

        public FilterSet GetFilterSet(string name)
        {
            return mMainCartridge.GetFilterSet(name);
        }

        public void InitCartridge(string config)
        {
            mMainCartridge.InitCartridge(config);
        }

        public string LongCodedName
        {
            get { return mMainCartridge.LongCodedName; }
        }

        public string ShortCodedName
        {
            get { return mMainCartridge.ShortCodedName; }
        }

        public int NrOfChannels
        {
            get { return mMainCartridge.NrOfChannels; }
        }

        public PlateFormats PlateFormats
        {
            get { return mMainCartridge.PlateFormats; }
        }

        public MethodParameter GetCustomParameter(string paramName)
        {
            // Prefix match, so the names for injector 1 and injector 2 both land here; limit
            // parameters and all other names go to the wrapped cartridge.
            if (paramName.StartsWith("InjectorVolumeCounts"))
            {
                return GetParamWithCommand(paramName, GetVolumeCounterCommand);
            }

            if (paramName.StartsWith("TimeStampPump"))
            {
                return GetParamWithCommand(paramName, GetTimeStampCommand);
            }

            return mMainCartridge.GetCustomParameter(paramName);
        }

        private MethodParameter GetParamWithCommand(string paramName, string command)
        {
            try
            {
                // The reply is split on spaces and '|' with empty pieces dropped; a name ending in
                // 1 takes the first token, anything else the second. Example: reply "120 | 345"
                // with InjectorVolumeCounts2 yields 345.
                var line = mInstrument.SendSimpleCmd(command, 3, 3).Split(
                    new[] { ' ', '|' }, StringSplitOptions.RemoveEmptyEntries);

                return CreateMethodParameter(line, paramName.EndsWith("1") ? 1 : 2);
            }
            catch (Exception exc)
            {
                // Send errors are logged and turned into an all-zero parameter.
                LoggerFactory.Logger.Error($" {paramName} failed:  ", exc);
            }
            return new MethodParameter("", "", 0, 0.0, 0.0, 0.0);
        }
        private static MethodParameter CreateMethodParameter(IReadOnlyList<string> args, int i)
        {
            // Too few tokens, or a token that is not an invariant-culture integer, also yields the
            // all-zero parameter.
            if (args.Count < i)
            {
                return new MethodParameter("", "", 0, 0.0, 0.0, 0.0);
            }

            long value;
            if (Int64.TryParse(args[i - 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return new MethodParameter("", "", value, 0.0, Int64.MaxValue, 1);
            }

            return new MethodParameter("", "", 0, 0.0, 0.0, 0.0);
        }

        public double GetCustomParameterMaximum(string paramName, double defaultValue)
        {
            return mMainCartridge.GetCustomParameterMaximum(paramName, defaultValue);
        }
    }
}
