namespace SoftMaxPro
{
    /// <summary>
    /// A document tag as the document store keeps it. Two tags are the same when their names are.
    /// The system tags mark the program, the document kind and the GxP mode.
    /// </summary>
    public class tagItem : ITagItem
    {
        public static readonly tagItem Tag_Software = new tagItem { name = "Software", system = true };
        public static readonly tagItem Tag_Data = new tagItem { name = "Data", system = true };
        public static readonly tagItem Tag_Protocol = new tagItem { name = "Protocol", system = true };
        public static readonly tagItem Tag_GxP = new tagItem { name = "GxP", system = true };
        public static readonly tagItem Tag_NonGxP = new tagItem { name = "NonGxP", system = true };

        public string name { get; set; }

        public bool system { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as tagItem;
            return other != null && string.Equals(name, other.name);
        }

        public override int GetHashCode()
        {
            return name == null ? 0 : name.GetHashCode();
        }
    }
}
