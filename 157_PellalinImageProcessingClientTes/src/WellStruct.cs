using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;


namespace Pellalin.ImageProcessingClientTestApp
{
	/// <summary>
	/// Represents a well
	/// </summary>
    /// <remarks>
    /// Suppress stylecop and fxcop (check) warnings that are not enforced for this application
    /// </remarks>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    internal struct WellStruct
    {
        /// <summary>
        /// Being a struct, a WellStruct is copied on assignment, so changing a field on a copy
        /// leaves the original unchanged; default value has both positions zero and WellName null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public int WellX;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public int WellY;
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
		public string WellName;

    }
}
