/*
 * Controls one run of a protocol's methods. Start, Stop and Resume drive the run; CurrentMethod
 * and IsRunning report progress; raw data is read per method index. Events report data, errors,
 * pending waits and each method start.
 */
using Apex.Extensibility.Data;

namespace Apex.Extensibility.Interfaces
{
	/// <summary>
	/// Description der Schnittstelle für ProtocolController.
	/// </summary>
	public interface IProtocolController
	{
        float EstimTime { get; }
		int EventCount { get; }
		void Start();
		void Stop();
		void Resume();
        void Free();
        int CurrentMethod { get; }
        bool IsRunning { get; }

        IProtocol Protocol { get; }

        RawDataContainer CurrentRawdata { get; }
        RawDataContainer GetRawdata(int method); 

		event RunMethodEventHandler                DataReceived;
		event RunMethodErrorEventHandler           Error;
		event StartingNextMethodHandler            StartingMethod;
        event MethodPendingEventHandler            MethodPending;
    }
}
