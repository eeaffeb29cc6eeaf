/*
 * Exposes the excitation and emission ranges of a tunable-wavelength measurement as method
 * parameters. These come with increments, bandwidths, point arrays and instrument limits, plus a
 * switch for unfiltered emission.
 */
using Apex.Extensibility.Device;



namespace Apex.Extensibility.Interfaces
{
	/// <summary>
	/// Description der Schnittstelle für ITunableWL.
	/// </summary>
	public interface ITunableWL
	{
        MethodParameter StartExcitation { get; }
        MethodParameter EndExcitation { get; }
        MethodParameter StartEmission { get; }
        MethodParameter EndEmission { get; }
        /// <summary>
        /// The spread values and the Min/Max limits are plain ints with getters only, unlike the
        /// editable MethodParameter ranges.
        /// </summary>
        int             MinimumSpread { get; }
        int             OptimumSpread { get; }
        MethodParameter ExcitationIncrement { get; }
        MethodParameter EmissionIncrement { get; }
        int[]           ExcitationPoints { get; }
        int[]           EmissionPoints { get; }
        int             MinExcitation { get; }
        int             MaxExcitation { get; }
        int             MinEmission { get; }
        int             MaxEmission { get; }
        MethodParameter ExcitationBandwidth { get; }
        MethodParameter EmissionBandwidth { get; }

        bool            UnfilteredEmission { get; set; }

	}
}
