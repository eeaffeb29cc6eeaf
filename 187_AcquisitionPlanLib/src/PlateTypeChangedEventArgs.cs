using System;

namespace AcquisitionPlanLib
{
    /// <summary>
    /// Event args to provide information when a plate is chagend.
    /// </summary>
    public class PlateTypeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlateTypeChangedEventArgs"  /> class.
        /// </summary>
        /// <param name="plate">
        /// The plate type.
        /// </param>
        /// <param name="deletePlan">
        /// The delete plan.
        /// </param>
        public PlateTypeChangedEventArgs(IPlateType plate, bool deletePlan)
        {
            // Plate is stored unchecked and may be null.
            Plate = plate;
            DeletePlan = deletePlan;
        }

        /// <summary>
        /// Gets the plate type.
        /// </summary>
        public IPlateType Plate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a plan should delete.
        /// </summary>
        public bool DeletePlan { get; private set; }
    }
}
