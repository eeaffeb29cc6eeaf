/*
 * Checks that EntitlementIdentification behaves as a value, equal only when both id and name
 * match, and that the key exceptions derive from LicensingException and keep their message and
 * inner exception.
 */
using System;
using System.Collections.Generic;
using GALRARIX.Licensing;
using Xunit;

namespace Program.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void EntitlementIdentificationsCompareByIdAndName()
        {
            var core = new EntitlementIdentification(7, "Core");
            var pool = new List<EntitlementIdentification> { core };

            Assert.True(core == new EntitlementIdentification(7, "Core"));
            Assert.Contains(new EntitlementIdentification(7, "Core"), pool);
            // An empty name with the same id is a different entitlement, so the id alone does not
            // make two entitlements equal.
            Assert.DoesNotContain(new EntitlementIdentification(7, string.Empty), pool);
            Assert.True(core != new EntitlementIdentification(8, "Core"));
            // The == operator with null on one side gives false instead of throwing.
            Assert.False(core == null);
            Assert.Equal(core.GetHashCode(), new EntitlementIdentification(7, "Core").GetHashCode());
        }

        [Fact]
        public void KeyErrorsAreCaughtAsLicensingExceptions()
        {
            var inner = new InvalidOperationException("seats");
            LicensingException caught = Assert.ThrowsAny<LicensingException>(new Action(() => throw new ExhaustedKeyException("No seats left", inner)));

            Assert.Equal("No seats left", caught.Message);
            Assert.Same(inner, caught.InnerException);
            Assert.IsAssignableFrom<LicensingException>(new InvalidKeyException());
        }
    }
}
