using System.Data;
using BelleRo.Utilities.BaseTypes;

namespace BelleRo.Controls
{
    /// <summary>
    /// provides a common interface for displaying measured objects.
    /// </summary>
    public interface IMeasuredObjectDisplay
    {
        /// <summary>
        /// Displays the plane.
        /// </summary>
        /// <param name="location">The location.</param>
        void DisplayPlane(PlaneLocation location);

        /// <summary>
        /// Displays the segmentation.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="objectId">The object id.</param>
        void DisplaySegmentation(PlaneLocation location, int objectId);

        /// <summary>
        /// Brings the object into view.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        void BringObjectIntoView(DataRow dataRow);
    }
}
