using System;

namespace GALRARIX.Licensing
{
#if !NORAAILOGIN
    /// <summary>
    /// Identifies an entitlement by its id and display name. Two identifications are equal when
    /// both the id and the name are equal.
    /// </summary>
    public sealed class EntitlementIdentification : IEquatable<EntitlementIdentification>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntitlementIdentification"/> class.
        /// </summary>
        /// <param name="id">The entitlement identifier.</param>
        /// <param name="name">The entitlement name.</param>
        public EntitlementIdentification(int id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gets the entitlement identifier.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Gets the entitlement name.
        /// </summary>
        public string Name { get; private set; }

        public bool Equals(EntitlementIdentification other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Id == other.Id && string.Equals(Name, other.Name);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EntitlementIdentification);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Id * 397) ^ (Name != null ? Name.GetHashCode() : 0);
            }
        }

        public static bool operator ==(EntitlementIdentification left, EntitlementIdentification right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(EntitlementIdentification left, EntitlementIdentification right)
        {
            return !Equals(left, right);
        }
    }
#endif
}
