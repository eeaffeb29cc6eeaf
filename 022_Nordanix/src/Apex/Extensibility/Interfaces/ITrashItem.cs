/*
 * Describes one deleted item in the trash: its type, deletion and creation times, its positions
 * and the user name.
 */
using System; 
using System.Windows.Forms;

namespace Apex.Extensibility.Interfaces
{
	/// <summary>
	/// Description der Erweiterungsschnittstelle für ITrashItem.
	/// </summary>
	public interface ITrashItem : ICollectionItem
	{
		string   Type { get; }
		string   TypeName { get; }
		DateTime Deleted { get; }
		DateTime Created { get; }
        int      Index { get; }
        int      ListIndex { get; }
        string   UserName { get; }
	}
}
