/*
 * Hands out resolution strategies from one process-wide instance, by integer key or by resolution
 * name. Each key maps to one shared object, so every caller of a scaling strategy shares its lock
 * and image manipulator. Key Low maps to ResolutionDuplicateHorizontalManipulation. Its name,
 * "Low", is also the default SelectedImageResolution of MembraneImageDisplayOptions.
 */
using System.Collections.Generic;

namespace SoftMaxPro.MembraneReadLibrary.ResolutionManipulation
{
    /// <summary>
    /// implementation of the factory pattern
    /// this class returns the required resolution manipulation strategy
    /// </summary>
    public class ResolutionManipulationFactory
    {
        public static readonly int None = 1;
        public static readonly int Medium = 2;
        public static readonly int High = 3;
        public static readonly int Low = 4;

        private static readonly ResolutionManipulationFactory INSTANCE = new ResolutionManipulationFactory();

        /// <summary>
        /// property returns singleton instance of this class
        /// </summary>
        public static ResolutionManipulationFactory Instance
        {
            get
            {
                return INSTANCE;
            }
        }

        private IDictionary<int, IResolutionManipulationStrategy> mStrategies = new Dictionary<int, IResolutionManipulationStrategy>()
                                                                {
                                                                    {None, new ResolutionNoneManipulation()},
                                                                    {Medium, new ResolutionMediumManipulation()},
                                                                    {High, new ResolutionHighManipulation()},
                                                                    {Low, new ResolutionDuplicateHorizontalManipulation()}
                                                                };

        private ResolutionManipulationFactory()
        {
        }

        public IResolutionManipulationStrategy CreateResolutionManipulationStrategy(int strategy)
        {
            if (this.mStrategies.ContainsKey(strategy))
            {
                return this.mStrategies[strategy];
            }

            // An unknown key, such as 0 or 5, throws with the message "Strategy not found."
            throw new ResolutionManipulationStrategyNoFoundException(string.Format( "Strategy not found.", strategy));
        }

        /// <summary>
        /// Compares names with ordinal, case-sensitive string equality against "None", "Medium",
        /// "High" and "Low". For example "high" or null matches nothing and throws. The names are
        /// unique, so dictionary order does not change the result.
        /// </summary>
        public IResolutionManipulationStrategy CreateResolutionManipulationStrategy(string strategyName)
        {
            foreach (var pair in mStrategies)
            {
                if (pair.Value.GetResolutionName == strategyName)
                {
                    return pair.Value;
                }
            }

            throw new ResolutionManipulationStrategyNoFoundException(string.Format("Strategy not found.", strategyName));
        }
    }
}
