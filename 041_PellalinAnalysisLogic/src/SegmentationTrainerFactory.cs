using System.Configuration;
using Pellalin.Transforms;

namespace Pellalin.Analysis.Logic
{
    /// <summary>
    /// Chooses a local or an external segmentation trainer. The app setting is read once and cached
    /// for the life of the process.
    /// </summary>
    internal static class SegmentationTrainerFactory
    {
        private const bool _DefaultUseExternalSegmentationTrainer = true;
        private static bool? s_useExternalTrainer;

        /// <summary>
        /// Creates an instance of the segmentation trainer class according to the given parameters
        /// <para>If a parameter object of type <see cref="SegmentationTrainingParameters"/> is passed, then the <see cref="ExternalSegmentationTrainerClient"/> class is used if all other parameters allow for external execution</para>
        /// </summary>
        /// <param name="segmentationConfiguration">A segmentation configuration object</param>
        /// <returns>An instance of type <see cref="ISegmentationTrainer"/></returns>
        public static ISegmentationTrainer Create(SegmentationConfigurationBase segmentationConfiguration)
        {
            // Only training parameters may run externally. Any other configuration type always
            // gets the local trainer.
            return _Create(segmentationConfiguration is SegmentationTrainingParameters);
        }

        /// <summary>
        /// Creates an instance of the segmentation trainer class according to the given parameters
        /// <para>This method creates an instance of the <see cref="ExternalSegmentationTrainerClient"/> class is used if all other parameters allow for external execution</para>
        /// </summary>
        /// <returns>An instance of type <see cref="ISegmentationTrainer"/></returns>
        public static ISegmentationTrainer Create()
        {
            return _Create(true);
        }

        private static ISegmentationTrainer _Create(bool canRunExternally)
        {
            // The setting is read lazily on first use. Two threads arriving at once would both
            // read the same value, so that race does no harm.
            if (s_useExternalTrainer == null)
            {
                _InitializeConfiguration();
            }
            // The local trainer is used whenever the setting or the caller forbids external
            // execution.
            if (!s_useExternalTrainer.Value || !canRunExternally)
            {
                ISegmentationTrainer trainer = new LocalSegmentationTrainer();
                return trainer;
            }
            return new ExternalSegmentationTrainerClient();
        }

        private static void _InitializeConfiguration()
        {
            // A missing or unparsable setting such as "yes" falls back to the external trainer.
            // Only "true" or "false" in any case is accepted.
            s_useExternalTrainer = _DefaultUseExternalSegmentationTrainer;
            bool useExternalTrainer;
            if (bool.TryParse(ConfigurationManager.AppSettings["UseExternalSegmentationTrainerApplication"], out useExternalTrainer))
            {
                s_useExternalTrainer = useExternalTrainer;
            }
        }
    }
}
