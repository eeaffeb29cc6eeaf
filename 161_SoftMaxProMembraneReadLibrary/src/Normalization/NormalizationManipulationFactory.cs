using System.Collections.Generic;

namespace SoftMaxPro.MembraneReadLibrary.Normalization
{
    /// <summary>
    /// Implementation of the factory pattern.
    /// This class returns the required normalization manipulation strategy, i.e. the strategy that scales the 
    /// values of the image.
    /// </summary>
    public class NormalizationManipulationFactory
    {
        /// <summary>
        /// pixel values stay as they are
        /// </summary>
        public static readonly int NoOp = 1;
        /// <summary>
        /// the values are normalized according to the given maximum and minimum value
        /// </summary>
        public static readonly int Normalize = 2;

        /// <summary>
        /// A singleton; its strategies hold no state, so sharing them between callers is harmless.
        /// </summary>
        private static readonly NormalizationManipulationFactory INSTANCE = new NormalizationManipulationFactory();

        /// <summary>
        /// Property returns singleton instance of this class.
        /// </summary>
        public static NormalizationManipulationFactory Instance
        {
            get
            {
                return INSTANCE;
            }
        }

        /// <summary>
        /// The keys are the NoOp and Normalize constants; any other key throws.
        /// </summary>
        private IDictionary<int, INormalizationManipulationStrategy> mStrategies = new Dictionary<int, INormalizationManipulationStrategy>()
                                                                {
                                                                    {NoOp, new NormalizationManipulationNoOp()},
                                                                    {Normalize, new NormalizationManipulation()}
                                                                };

        private NormalizationManipulationFactory()
        {
        }

        /// <summary>
        /// Use <code>NoOp</code> or <code>Normalize</code> to get the desried normalization manipulation strategy.
        /// </summary>
        public INormalizationManipulationStrategy CreateNormalizationManipulationStrategy(int strategy)
        {
            if (this.mStrategies.ContainsKey(strategy))
            {
                return this.mStrategies[strategy];
            }

            // The format string has no placeholder, so the key does not appear in the message.
            throw new NormalizationManipulationStrategyNoFoundException(string.Format("Strategy not found.", strategy));
        }
    }
}
