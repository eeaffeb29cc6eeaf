/*
 * Describes one entitlement slot on a key. It has a fixed identification, a product id and a
 * license type that can be set after construction, a replaceable license-type object that supplies
 * status and warning text, a usable flag and the license manager's address. Equality covers only
 * identification, product id and license type, while ordering compares only the license-type
 * objects.
 */
using System;
using GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes;

namespace GALRARIX.Licensing.Hasp.Utilities
{
    // Represents a slot availability on the key
    sealed class Entitlement : IEntitlement
    {
        const string LocalIpAddress = "127.0.0.1";

        readonly EntitlementIdentification _identification;
        bool _usable;

        public Entitlement(int id, string name, string licenseType = null)
        {
            // Starts with a null-object license type, so status and warning calls have something
            // to query before a real type is assigned.
            Type = new NullLicenseType();

            // A null license type becomes an empty string here, though the setter can still store
            // null; Equals and GetHashCode both accept null.
            _licenseType = licenseType ?? string.Empty;
            _identification = new EntitlementIdentification(id, name);
        }

        public ILicenseType Type { get; set; }
        
        public EntitlementIdentification GetIdentification()
        {
            return _identification;
        }

        public string GetStatus()
        {
            return Type.Status;
        }

        public bool IsInWarningState()
        {
            return Type.IsInWarning;
        }

        public string GetWarningMessage()
        {
            return Type.WarningMessage;
        }

        public void SetUsable(bool usable)
        {
            _usable = usable;
        }

        public bool IsUsable()
        {
            return _usable;
        }

        /// <inheritdoc />
        public int ProductId
        {
            set
            {
                _productId = value;
            }
        }

        public int GetProductId()
        {
            return _productId;
        }

        int _productId;

        /// <inheritdoc />
        public string LicenseType
        {
            set
            {
                _licenseType = value;
            }
        }

        public string GetLicenseType()
        {
            return _licenseType;
        }
        string _licenseType;

        /// <inheritdoc />
        public bool IsRemote()
        {
            return !String.IsNullOrEmpty(LicenseManagerIp) &&
                   !LicenseManagerIp.Equals(LocalIpAddress);
        }

        /// <inheritdoc />
        public string GetRemoteLocation()
        {
            return String.Format("HostIp={0}, HostName={1}", LicenseManagerIp, LicenseManagerHostName);
        }

        /// <inheritdoc />
        public string LicenseManagerIp { get; set; }
        /// <inheritdoc />
        public string LicenseManagerHostName { get; set; }

        public int CompareTo(IEntitlement other)
        {
            // A null or non-Entitlement argument returns 1, placing this instance after it;
            // otherwise the order follows the license-type objects alone.
            if ((object)other == null)
            {
                return 1;
            }

            var entitlement = other as Entitlement;
            return entitlement != null ? Type.CompareTo(entitlement.Type) : 1;
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as IEntitlement);
        }

        public override string ToString()
        {
            return String.Format("Id={0}, PId={1}, Type={2}, Status={3}",
                GetIdentification(),
                GetProductId(),
                GetLicenseType(),
                GetStatus());
        }

        #region Equality
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj is Entitlement && Equals((IEntitlement)obj);
        }

        public bool Equals(IEntitlement other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            var otherNative = other as Entitlement;
            // Status, usability and the manager address are left out, so the same slot read with a
            // changed status is still equal; HaspLicensing's before-and-after activation diff
            // depends on this.
            return otherNative != null
                   && Equals(GetIdentification(), other.GetIdentification())
                   && GetProductId() == otherNative.GetProductId()
                   && String.Equals(GetLicenseType(), other.GetLicenseType());
        }

        public override int GetHashCode()
        {
            // Uses the same three fields as Equals, so equal entitlements hash alike; unchecked
            // lets the multiply-by-397 steps wrap on overflow even in a checked build.
            unchecked
            {
                int hashCode = GetIdentification() != null ? GetIdentification().GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ GetProductId();
                hashCode = (hashCode * 397) ^ (GetLicenseType() != null ? GetLicenseType().GetHashCode() : 0);
                return hashCode;
            }
        }

        public static bool operator ==(Entitlement left, Entitlement right)
        {
            // Static object.Equals handles null on either side, then calls the override above.
            return Equals(left, right);
        }

        public static bool operator !=(Entitlement left, Entitlement right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
