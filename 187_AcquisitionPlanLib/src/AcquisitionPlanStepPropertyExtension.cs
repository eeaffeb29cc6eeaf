using System;
using System.Collections.Generic;
using System.Globalization;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// Contains extension methods for the interface <see name="IAcquisitionPlanStepProperty" />.
    /// </summary>
    public static class AcquisitionPlanStepPropertyExtension
    {
        /// <summary>
        /// Looks for the step property with the given name.
        /// </summary>
        /// <param name="propertyList">
        /// The list of the step properties which will be search for the specific property.
        /// </param>
        /// <param name="name">
        /// The name to search for as string.
        /// </param>
        /// <returns>
        /// Return th step property for the name, or an empty property if no step property with the specified name is found.
        /// </returns>
        public static IAcquisitionPlanStepProperty GetPropertyByName(this IEnumerable<IAcquisitionPlanStepProperty> propertyList, string name)
        {
            foreach (IAcquisitionPlanStepProperty property in propertyList)
            {
                if (property.Name == name)
                {
                    return property;
                }
            }

            // Never returns null; a missing name yields a fresh placeholder with an empty value,
            // which converts to NaN, 0 or false.
            return new AcquisitionPlanStepProperty("empty", "System.String", string.Empty);
        }

        /// <summary>
        /// Converts an IAcquisitionPlanStepProperty to a double precision floating point number.
        /// </summary>
        /// <param name="property">
        /// The option must possess the method ToString for the double parameter.
        /// </param>
        /// <returns>
        /// A double precision floating point number.
        /// </returns>
        public static double ToDouble(this IAcquisitionPlanStepProperty property)
        {
            double result;
            // Parses with the current culture, so "1.5" becomes 15 or fails under a comma-decimal
            // culture; text that does not parse gives NaN instead of throwing.
            return !double.TryParse(property.ToString(), NumberStyles.Number, CultureInfo.CurrentCulture, out result)
                       ? double.NaN
                       : result;
        }


        /// <summary>
        /// Converts an IAcquisitionPlanStepProperty to a single precision floating point number.
        /// </summary>
        /// <param name="property">
        /// The option must possess the method ToString for the float parameter.
        /// </param>
        /// <returns>
        /// A single precision floating point number.
        /// </returns>
        public static float ToFloat(this IAcquisitionPlanStepProperty property)
        {
            float result;
            return !float.TryParse(property.ToString(), NumberStyles.Number, CultureInfo.CurrentCulture, out result)
                       ? float.NaN
                       : result;
        }

        /// <summary>
        /// Converts an IAcquisitionPlanStepProperty to an integer number.
        /// </summary>
        /// <param name="property">
        /// The option must possess the method ToString for the integer parameter.
        /// </param>
        /// <returns>
        /// An integer number.
        /// </returns>
        public static int ToInteger(this IAcquisitionPlanStepProperty property)
        {
            int result;
            // NumberStyles.Number allows thousands separators but "1.0" does not parse, since
            // TryParse only succeeds for values with no fractional part; text that does not parse
            // gives 0.
            return !int.TryParse(property.ToString(), NumberStyles.Number, CultureInfo.CurrentCulture, out result) ? 0 : result;
        }

        /// <summary>
        /// Converts an IAcquisitionPlanStepProperty to a boolean value.
        /// </summary>
        /// <param name="property">
        /// The option must possess the method ToString for the bool parameter.
        /// </param>
        /// <returns>
        /// A boolean value.
        /// </returns>
        public static bool ToBool(this IAcquisitionPlanStepProperty property)
        {
            bool result;
            // Accepts only "True" or "False" in any letter case; anything else, including "1",
            // yields false.
            return bool.TryParse(property.ToString(), out result) && result;
        }
    }
}
