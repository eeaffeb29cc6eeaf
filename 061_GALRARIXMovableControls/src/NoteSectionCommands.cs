using System.Windows.Input;

namespace GALRARIX.MovableControls
{
    /// <summary>
    /// NoteSectionCommands routed commands
    /// </summary>
    public static class NoteSectionCommands
    {
        /// <summary>
        /// Routed command for adding a image
        /// </summary>
        public static readonly RoutedCommand AddImage = new RoutedCommand("AddImage", typeof(MovableObjectContainer));

        /// <summary>
        /// Routed command for aligning a object to bottom
        /// </summary>
        public static readonly RoutedCommand BottomAlign = new RoutedCommand("BottomAlign", typeof(MovableObjectContainer));

        /// <summary>
        /// Routed command for aligning a object to top
        /// </summary>
        public static readonly RoutedCommand TopAlign = new RoutedCommand("TopAlign", typeof(MovableObjectContainer));

        /// <summary>
        /// Routed command for aligning a object to left
        /// </summary>
        public static readonly RoutedCommand LeftAlign = new RoutedCommand("LeftAlign", typeof(MovableObjectContainer));

        /// <summary>
        /// Routed command for aligning a object to right
        /// </summary>
        public static readonly RoutedCommand RightAlign = new RoutedCommand("RightAlign", typeof(MovableObjectContainer));

        /// <summary>
        /// Routed command for deleting
        /// </summary>
        public static readonly RoutedCommand DeleteMovableControl = new RoutedCommand("DeleteControl", typeof(MovableObjectContainer));
    }
}
