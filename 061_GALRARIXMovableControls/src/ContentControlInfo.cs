namespace GALRARIX.MovableControls
{
    /// <summary>
    /// Holds the data of a movable content control used during serialization and deserialization
    /// </summary>
    public struct ContentControlInfo
    {
        /// <summary>
        /// Holds the block type string written to the type attribute, not a display name.
        /// </summary>
        public string Name;
        public double Left;
        public double Top;
        public double Width;
        /// <summary>
        /// Not read from XML; ParseXmlString always passes 0.
        /// </summary>
        public double Height;
        public string Content;
        public string Formatting;
        public bool IsCustomWidthApplied;

        /// <summary>
        /// constructor
        /// </summary>
        public ContentControlInfo(string name, double left, double top, double width, double height, string content, bool isCustomWidthApplied)
        {
            Name = name;
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            Content = content;
            // Starts empty; only a non-empty formatting element from XML overwrites it.
            Formatting = string.Empty;
            IsCustomWidthApplied = isCustomWidthApplied;
        }
    }
}
