using System.Collections;
using System.Windows.Forms;

namespace Apex.Extensibility.Interfaces
{
	/// <summary>
	/// Description der Erweiterungsschnittstelle für ITrash.
	/// </summary>
	public interface ITrash : ICollection
	{
		/// <summary>
		/// Items are restored by a string number, not by index.
		/// </summary>
		void               Restore(string number); 
        /// <summary>
        /// The key arguments are passed in so the implementation can react to modifier keys.
        /// </summary>
        void               DeleteAll(KeyEventArgs keys); 
        ITrashItem         SelectedItem { get; }
	}
}
