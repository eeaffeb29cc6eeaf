/*
 * Defines shake movement types, setup timing and intensity, and the interface through which a
 * method exposes its shake settings.
 */
using System; 
using Apex.Extensibility.Device;
using Utilities;

namespace Apex.Extensibility.Interfaces
{
    [Flags]
    public enum ShakeTypes
    {
        Linear = 0x1,
        Orbital = 0x2,
        Squared = 0x4,
		LinearX = 0x8,
		LinearY = 0x10,
		DoubleOrbital = 0x20,
		Double = 0x40,
		Clockwise360 = 0x80,
		/// <summary>
		/// All is 0xFF, the first eight bits, so OrbitalContinuous (0x100) lies outside it: All
		/// &amp; OrbitalContinuous is 0.
		/// </summary>
		All = 0xFF,
        // Names the Paradigm plug-in (086) uses.
        OrbitalContinuous = 0x100
    }

    /// <summary>
    /// Shares its values with ShakeTypes, so a cast keeps the meaning:
    /// (ShakeTypes)ShakeTypesDTX.Squared is ShakeTypes.Squared (4).
    /// </summary>
    public enum ShakeTypesDTX
    {
        Linear = 0x1,
        Orbital = 0x2,
        Squared = 0x4,
    }

    /// <summary>
    /// Fluorotech-NG doesn't support squared
    /// </summary>
    public enum ShakeTypesFluoroNG
    {
        Linear = 0x1,
        Orbital = 0x2,
    }

    public enum ShakeSetup
    {
        Pre = 0,
        PreAndInterval = 1,
        Interval = 2,
    }

    public enum ShakeIntensity
    {
        Low = 0,
        Medium,
        High,
    }
    /// <summary>
    /// Description der Schnittstelle für IShake.
    /// </summary>
    public interface IShake
	{
		MethodParameter Duration { get; }
        MethodParameter Intensity { get; }
		MethodParameter Setup { get; }
        ShakeTypes Type { get; set; }
        ShakeTypes AllTypes { get; }
        MethodParameter Width { get; }
		bool ShakeOutside { get; set; }
		bool ContinuousShake { get; set; }
	}
}
