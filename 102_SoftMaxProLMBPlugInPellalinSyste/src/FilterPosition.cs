/*
 * Provides a fixed set of filter wheel positions, "None" and "1" to "6", as shared instances. It
 * maps position text to them and checks whether text names one of them.
 */
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.ProgramData
{
    public sealed class FilterPosition
    {
        public static readonly FilterPosition None = new FilterPosition("None");
        /// <summary>
        /// Position1 is exposed as a property over a private field, while the other positions are
        /// public fields; both kinds return the same shared instance every time.
        /// </summary>
        public static FilterPosition Position1 { get { return _Position1; } }
        private static readonly FilterPosition _Position1 = new FilterPosition("1");
        public static readonly FilterPosition Position2 = new FilterPosition("2");
        public static readonly FilterPosition Position3 = new FilterPosition("3");
        public static readonly FilterPosition Position4 = new FilterPosition("4");
        public static readonly FilterPosition Position5 = new FilterPosition("5");
        public static readonly FilterPosition Position6 = new FilterPosition("6");

        /// <summary>
        /// Static initializers run in the order written, so this array must stay below the position
        /// fields; placed above them, it would be filled with nulls.
        /// </summary>
        private static readonly FilterPosition[] _positions =
            {
                None,
                Position1,
                Position2,
                Position3,
                Position4,
                Position5,
                Position6
            };

        public string Value { get; private set; }

        /// <summary>
        /// The match is exact and case sensitive, so " 1", "01" and "None" itself all give None.
        /// The result is always one of the shared instances.
        /// </summary>
        internal static FilterPosition GetPosition(string channel)
        {
            if (channel.Equals(Position1.Value))
            {
                return Position1;
            }
            if (channel.Equals(Position2.Value))
            {
                return Position2;
            }
            if (channel.Equals(Position3.Value))
            {
                return Position3;
            }
            if (channel.Equals(Position4.Value))
            {
                return Position4;
            }
            if (channel.Equals(Position5.Value))
            {
                return Position5;
            }
            if (channel.Equals(Position6.Value))
            {
                return Position6;
            }
            return None;
        }

        /// <summary>
        /// Unlike GetPosition, this accepts "None" as valid because None is in the array; null
        /// gives false.
        /// </summary>
        public static bool IsValid(string position)
        {
            if (position == null)
            {
                return false;
            }

            foreach (FilterPosition t in _positions)
            {
                if (position.Equals(t.Value))
                {
                    return true;
                }
            }
            return false;
        }

        private FilterPosition()
        {
        }

        private FilterPosition(string value)
        {
            Value = value;
        }
    }
}
