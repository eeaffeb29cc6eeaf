namespace BelleRo.NX.DataVisualizationControls
{
    using System.Linq;
    using System.Collections.Generic;

    /// <summary>
    ///     This class holds a region which can be edited by user using mouse.
    /// </summary>
    internal class EditingVertices
    {
        /// <summary>
        ///     This list of vertices to be displayed are the movable little round nodes to edit.
        /// </summary>
        private readonly List<VertexDisplay> _displayVertices;

        /// <summary>
        ///     Used for getting access to the list of regions.
        /// </summary>
        private readonly RegionManager _regionManager;

        /// <summary>
        ///     Initializes a new instance of the <see cref="EditingVertices"/> class.
        /// </summary>
        public EditingVertices(RegionManager regionManager, RegionBase sourceRegion)
        {
            // Do not create the editable region if it can't be edited.
            // Example: outlines.
            if (sourceRegion == null || !sourceRegion.IsEditable)
            {
                // If this early return is taken, both fields stay null, so Delete must not be
                // called on an instance built for a non-editable region.
                return;
            }

            this._regionManager = regionManager;

            // Get the list of vertexes from the region
            var points = sourceRegion.GetEditVertexes();

            // Add the vertexes to the editable region
            this._displayVertices = new List<VertexDisplay>(this._regionManager.CreateVertexes(points, sourceRegion));
        }

        /// <summary>
        ///     Deletes all the vertexes in this editable region from the regions formed.
        /// </summary>
        internal void Delete()
        {
            // Each handle index is looked up just before its own deletion, because removing one
            // handle shifts the indexes of the handles after it.
            foreach (int index in from displayVertex in this._displayVertices let index = this._regionManager.RegionList.IndexOf(displayVertex) select index)
            {
                this._regionManager.DeleteRegionByIndex(index);
            }
        }
    }
}
