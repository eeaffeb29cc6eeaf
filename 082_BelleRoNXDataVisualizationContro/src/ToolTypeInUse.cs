namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Tool types in the data visualization controls.
    /// </summary>
    public enum RegionAction
    {
        /// <summary>
        /// Creates regions of rectangle shape
        /// </summary>
        CreateRectangleRegion,

        /// <summary>
        /// Creates regions of ellipse shape
        /// </summary>
        CreateEllipseRegion,

        /// <summary>
        /// Creates regions of polygon shape
        /// </summary>
        CreatePolygonRegion,

        /// <summary>
        /// Creates regions of linear shape
        /// </summary>
        CreateLineRegion,

        /// <summary>
        /// Creates regions of multiline shape
        /// </summary>
        CreateMultilineRegion,

        /// <summary>
        /// Creates regions of freehand shape
        /// </summary>
        CreateFreehandRegion,

        /// <summary>
        /// Creates regions of auto detect
        /// </summary>
        CreateAutoRegion,

        /// <summary>
        /// Creates join regions
        /// </summary>
        CreateJoinRegion,

        /// <summary>
        /// Create cut regions
        /// </summary>
        CreateCutRegion,

        /// <summary>
        /// Create erase regions.
        /// To erase wrong detected objects or unwanted objects.
        /// </summary>
        CreateEraseRegion,

        /// <summary>
        /// Creates join type 2 regions.
        /// This is good for nuclear kind of regions
        /// </summary>
        CreateJoinType2Region,

        /// <summary>
        /// Creates object and border regions.
        /// This is good for highlighting border type of regions.
        /// </summary>
        CreateObjectAndBorderRegion,

		/// <summary>
		/// Creates dark object regions.
		/// </summary>
		CreateAutoRegionForDarkObject,

        /// <summary>
        /// Object drawing action of the find segmentation: draws an object and its border, like
        /// CreateObjectAndBorderRegion, but is a value of its own because callers tell it apart
        /// from that one and from CreateAutoRegion.
        /// </summary>
        Find
    }


    /// <summary>
    /// Receives the grid item whose loading has finished. Members of RegionAction above take their
    /// numbers from position, so inserting one changes the value of every later member;
    /// Find is last.
    /// </summary>
    public delegate void LoadingCompleted(DVGridItem gridItem);

}
