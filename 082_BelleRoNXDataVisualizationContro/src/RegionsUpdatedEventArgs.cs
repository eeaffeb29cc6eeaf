namespace BelleRo.NX.DataVisualizationControls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The regions updated event args.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here because of preexisting condition.")]
    public class RegionsUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets UpdateType.
        /// </summary>
        public RegionUpdatedType UpdateType { get; private set; }

        /// <summary>
        /// Gets AffectedRegions.
        /// </summary>
        public IEnumerable<RegionBase> AffectedRegions { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionsUpdatedEventArgs"/> class.
        /// </summary>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="affectedRegions">
        /// The affected regions.
        /// </param>
        internal RegionsUpdatedEventArgs(RegionUpdatedType type, params RegionBase[] affectedRegions)
        {
            // The params array is kept as given, so passing no regions gives an empty sequence
            // rather than null.
            this.AffectedRegions = affectedRegions;
            this.UpdateType = type;
        }
    }
}
