/*
 * A collection that looks protocols up by name, optionally flagged as automated. It exposes the
 * current protocol and transaction info as a DataSet, and imports protocols and their steps.
 */
using System.Collections;
using System.Data;

namespace Apex.Extensibility.Interfaces
{
	/// <summary>
	/// Description der Schnittstelle für IProtocols.
	/// </summary>
	public interface IProtocols : ICollection
	{
		IProtocol     GetProtocol(string name, bool automated);
        IApplicationMgr AppMgr { get; }
        IProtocol     GetProtocolWithDetectionMethods(string name);
		IProtocol     CurrentProtocol { get; }
		IProtocol     GetProtocolType(string name, bool automated);
		DataSet       GetTransactionInfo(string transactionID, string resultname);
		bool          Import(string name, int applicationID);
        void          ImportSteps(string protName, string path);
    }
}
