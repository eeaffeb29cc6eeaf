/*
 * Supplies a fixed table of instruments, each pairing a display name with an internal identifier.
 */
namespace SoftMaxPro.ViewController.Utilities
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A plain data holder with two string properties that GetAllReaderNames fills in.
    /// </summary>
    public class InstrumentClass
    {
        /// <summary>
        /// Display name of the instrument.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Identifier string for the instrument. It often differs from Name in case, spacing or
        /// wording, so the two must not be swapped.
        /// </summary>
        public string InternalName
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a new array of 17 fixed entries on each call, so callers may change the result
        /// without affecting later calls. Adding an entry means raising the array size and using
        /// the next index.
        /// </summary>
        public static InstrumentClass[] GetAllReaderNames()
        {
            InstrumentClass[] instruments = new InstrumentClass[17];
            instruments [0] = new InstrumentClass() { Name = "Emax", InternalName = "Emax" };
            instruments [1] = new InstrumentClass() { Name = "Vmax", InternalName = "Vmax" };
            instruments [2] = new InstrumentClass() { Name = "EMax Plus", InternalName = "EMax Plus" };
            instruments [3] = new InstrumentClass() { Name = "FlexStation 3", InternalName = "Flexstation III" };
            instruments [4] = new InstrumentClass() { Name = "Gemini EM", InternalName = "GEMINI EM" };
            instruments [5] = new InstrumentClass() { Name = "Gemini XPS", InternalName = "GEMINI XPS" };
            instruments [6] = new InstrumentClass() { Name = "SpectraMax 190", InternalName = "PLUS190PC" };
            instruments [7] = new InstrumentClass() { Name = "SpectraMax 340PC-384", InternalName = "340PC384" };
            instruments [8] = new InstrumentClass() { Name = "SpectraMax L", InternalName = "SPECTRAmax L" };
            instruments [9] = new InstrumentClass() { Name = "SpectraMax M2", InternalName = "SPECTRAmax M2" };
            instruments [10] = new InstrumentClass() { Name = "SpectraMax M2e", InternalName = "SPECTRAmax M2e" };
            instruments [11] = new InstrumentClass() { Name = "SpectraMax M3", InternalName = "SPECTRAmax M3" };
            instruments [12] = new InstrumentClass() { Name = "SpectraMax M4", InternalName = "SPECTRAmax M4" };
            instruments [13] = new InstrumentClass() { Name = "SpectraMax M5", InternalName = "SPECTRAmax M5" };
            instruments [14] = new InstrumentClass() { Name = "SpectraMax M5e", InternalName = "SPECTRAmax M5e" };
            instruments [15] = new InstrumentClass() { Name = "SpectraMax Plus384", InternalName = "PLUS384" };
            instruments [16] = new InstrumentClass() { Name = "VersaMax", InternalName = "VersaMaxPLUS" };

            return instruments;
        }
    }
}
