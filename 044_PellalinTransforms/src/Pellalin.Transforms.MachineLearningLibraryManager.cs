/*
 * Process-wide holder for the machine learning operations object. It starts with a
 * MachineLearningOperations instance and can be replaced through the setter, and every reader
 * shares the one static field.
 */
using System;
using BelleRo.Primitives.MachineLearning;

namespace Pellalin.Transforms
{
    /// <summary>
    /// Used to get (or set) the machine learning library
    /// </summary>
    public static class MachineLearningLibraryManager
    {
        [CLSCompliant(false)]
        public static IMachineLearningOperations MachineLearningLibrary
        {
            get
            {
                return MachineLearningLibraryManager.s_machineLearningLibrary;
            }

            set
            {
                MachineLearningLibraryManager.s_machineLearningLibrary = value;
            }
        }

        private static IMachineLearningOperations s_machineLearningLibrary = new MachineLearningOperations();
    }
}
