/*
 * Maps the settings of up to two injectors onto named accessor parameters. The values are either
 * written as properties on a plate or cuvette accessor or added to a dictionary. Both public entry
 * points do nothing for null, unsupported or unused fluidics. Names carry the injector number, 1
 * or 2.
 */
using System.Collections.Generic;
using System.Linq;
using DocumentModelInterface;

namespace SoftMaxPro.ParadigmPlugIn.Fluidics
{
    internal class FluidicAccessors
    {
        /// <summary>
        /// Settings must hold at least one entry, since ElementAt(0) is read without a count check.
        /// </summary>
        public static bool IsBaselineUsed(IFluidicsSettings fluidics)
        {
            if (fluidics == null || !fluidics.IsSupported || !fluidics.IsUsed) return false;
            // True if the first injector has baseline reads, or if a second injector exists and
            // has them.
            return fluidics.Settings.ElementAt(0).NumberOfBaselineReads > 0 || (fluidics.Settings.Count() > 1 && fluidics.Settings.ElementAt(1).NumberOfBaselineReads > 0);
        }

        public static void UpdateCustomerParameters(IFluidicsSettings fluidics, IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess)
        {
            // The first injector is always accessed; the second one only when Settings holds a
            // second entry.
            if (fluidics == null || !fluidics.IsSupported || !fluidics.IsUsed || plateOrCuvetteDataAccess == null) return;
            UpdateCustomerParameter(fluidics.Settings.ElementAt(0), plateOrCuvetteDataAccess, 1);
            if (fluidics.Settings.Count() > 1)
                UpdateCustomerParameter(fluidics.Settings.ElementAt(1), plateOrCuvetteDataAccess, 2);
        }

        /// <summary>
        /// Volume, baseline reads and delay are written only for a used injector, while integration
        /// time is written whenever it is positive, even for an unused injector.
        /// </summary>
        internal static void UpdateCustomerParameter(IFluidicSettings fluidic, IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, int number)
        {
            if (fluidic.IsUsed)
            {
                plateOrCuvetteDataAccess.SetProperty(GetInjectorVolumeName(number), fluidic.InjectVolume);
                plateOrCuvetteDataAccess.SetProperty(GetBaselineReadsName(number), fluidic.NumberOfBaselineReads);
                plateOrCuvetteDataAccess.SetProperty(GetDelayName(number), fluidic.DelayTime);
            }

            // Comparing against double.Epsilon treats zero and negative times as unset.
            if (fluidic.IntegrationTime > double.Epsilon)
                plateOrCuvetteDataAccess.SetProperty(GetIntTimeName(number), fluidic.IntegrationTime);

        }

        /// <summary>
        /// With a standard Dictionary, Add throws when a name is already present, so the list must
        /// not already hold these parameter names.
        /// </summary>
        public static void GetReaderAccessorParameters(IFluidicsSettings fluidics, IDictionary<string, object> list)
        {
            if (fluidics == null || !fluidics.IsSupported || !fluidics.IsUsed || list == null) return;
            GetReaderAccessorParameter(fluidics.Settings.ElementAt(0), list, 1);
            if (fluidics.Settings.Count() > 1)
                GetReaderAccessorParameter(fluidics.Settings.ElementAt(1), list, 2);
        }

        /// <summary>
        /// Applies the same rules as UpdateCustomerParameter but adds entries to the dictionary
        /// instead of setting properties.
        /// </summary>
        internal static void GetReaderAccessorParameter(IFluidicSettings fluidic, IDictionary<string, object> list, int number)
        {
            if (fluidic.IsUsed)
            {
                list.Add(GetInjectorVolumeName(number), fluidic.InjectVolume);
                list.Add(GetBaselineReadsName(number), fluidic.NumberOfBaselineReads);
                list.Add(GetDelayName(number), fluidic.DelayTime);
            }

            if (fluidic.IntegrationTime > double.Epsilon)
                list.Add(GetIntTimeName(number), fluidic.IntegrationTime);
        }

        /* AccessorNames */

        private static string GetInjectorVolumeName(int number)
        {
            // Example: number 2 gives "!Injector2Volume".
            return string.Format("!Injector{0}Volume", number);
        }

        private static string GetBaselineReadsName(int number)
        {
            return string.Format("!NumBaselineReads{0}", number);
        }

        private static string GetDelayName(int number)
        {
            return string.Format("!DelayTime{0}", number);
        }

        private static string GetIntTimeName(int number)
        {
            // The number sits mid-name: number 1 gives "!IntTime1Sequence".
            return string.Format("!IntTime{0}Sequence", number);
        }

    }
}
