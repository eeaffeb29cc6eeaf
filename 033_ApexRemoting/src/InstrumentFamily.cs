using System.Security.Permissions;

namespace Apex.Remoting
{
	/// <summary>
	/// Instrument families start at 1, so zero means no family. Gimli is pinned to 11, which the
	/// implicit count after LmbX also yields.
	/// </summary>
	public enum InstrumentFamily
	{
		A20x = 1,
		AMR,
		Lucy,
		Fluoro,
		Scorpion,
		MS3Laser,
		LLDUnit,
		Paradigm,
		Lmb,
		LmbX,
        Gimli   = 11,
        EMax,
        EMaxPlus,
        FluoroskanAscent,
        PlateReader,
        Unknown = 0,
	    // Names the Paradigm plug-in (086) uses.
	    POLARStar = 18,
	    POLARStar2 = 19,
	    POLARStar3 = 20,
	    // Names the LMB plug-in (075) uses.
	    MiniMax = 21
	}
}
