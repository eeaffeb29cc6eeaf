using System; 

namespace Apex.Extensibility.Interfaces
{
	/// <summary>
	/// Description der Schnittstelle für ISupportTransportLocks.
	/// </summary>
	public interface ISupportTransportLocks
	{
		bool TransportLocked { get; }
		void PrepareForLocking();
		void LockTransport();
		/// <summary>
		/// Failure comes back through err rather than as a thrown exception.
		/// </summary>
		void UnlockTransport(out Exception err);
		/// <summary>
		/// Starts the unlock sequence without returning its outcome.
		/// </summary>
		void StartUnlockProcedure();
	}
}
