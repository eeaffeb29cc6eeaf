#region Using

using System.Collections.Generic;

#endregion

namespace DalsaDex.Common.Akka.Interfaces
{
	/// <summary>
	/// Registry of the actors of one actor system: creates, registers and finds actors by name,
	/// locally or on a remote system, and shuts the system down.
	/// </summary>
	public interface IActorService
	{
		/// <summary>
		/// Gets the actor named after the type
		/// </summary>
		IActor Get<TActor>() where TActor : class;

		/// <summary>
		/// Gets the actor by name, at the remote path its deployment configuration gives if any
		/// </summary>
		IActor Get(string name);

		/// <summary>
		/// Gets the actor by name on the actor system at the given path
		/// </summary>
		IActor Get(string name, string path);

		/// <summary>
		/// Registers the actor type in the container
		/// </summary>
		void Register<TActor>() where TActor : class;

		/// <summary>
		/// Creates a top-level actor with the given name
		/// </summary>
		IActor Create<TActor>(string name) where TActor : class;

		/// <summary>
		/// Terminates the actor system and waits for it
		/// </summary>
		void ShutDown();

		/// <summary>
		/// All distinct remote addresses named in the deployment configuration
		/// </summary>
		IEnumerable<string> GetAllRemoteAddresses();
	}
}
