/*
 * Lists instrument versions numbered from 1, so zero matches no member.
 */
using System.Security.Permissions;


namespace Apex.Remoting
{
	public enum InstrumentVersion
	{
		V1 = 1,
		V2,
		V3,
		V4,
		V5,
		Evolution,
		Reader,
		Sapphire,
	}
}
