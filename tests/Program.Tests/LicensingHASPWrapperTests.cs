/*
 * Tests the licensing wrapper handed out by the licensing farm on a machine with no protection
 * key. Feature log-on, activation and fingerprinting must be refused with specific licence errors,
 * and a state query must record its error instead of throwing. The licence type, the feature XML
 * and the activation reply are parsed without a key. The constructor takes a licensing object from
 * the farm and Dispose gives it back before restoring the error folder; xUnit builds a new
 * instance for each test, so every test gets its own folder and licensing object.
 */
using System;
using System.IO;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.LicensingHASP;
using GALRARIX.LicensingHASP.ErrorHandling;
using GALRARIX.LicensingInterface;
using Xunit;

namespace Program.Tests
{
    public class LicensingHASPWrapperTests : IDisposable
    {
        // The farm writes the error file of its enums into the error folder on first use.
        private readonly TemporaryErrorFolder _errorFolder = new TemporaryErrorFolder("LicensingHASPWrapperTests_");
        private ILicensingWithErrorHandling _licensing;

        public LicensingHASPWrapperTests()
        {
            // Field initializers run before this body, so the temporary error folder is already in
            // place when the farm is first used.
            _licensing = LicensingFarm.GetLicensing();
        }

        public void Dispose()
        {
            // Release takes the field by ref. The folder is disposed only after the licensing
            // object is released, so the earlier error folder is restored last.
            LicensingFarm.Release(ref _licensing);
            _errorFolder.Dispose();
        }

        /// <summary>
        /// A new temporary folder made the error folder, where error files are written; disposing
        /// it gives back the error folder there was before and deletes the temporary one.
        /// </summary>
        internal sealed class TemporaryErrorFolder : IDisposable
        {
            private readonly string _oldErrorFolder;

            public TemporaryErrorFolder(string prefix)
            {
                // The "N" GUID format gives a unique name without separators, so parallel runs and
                // leftover folders cannot clash.
                Folder = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Folder);
                // The current folder is kept before it is replaced so that Dispose can put it
                // back; the recursive delete then removes any error files written during the test.
                _oldErrorFolder = ErrorRegistrations.ErrorFileFolder;
                ErrorRegistrations.ErrorFileFolder = Folder;
            }

            public string Folder { get; private set; }

            public void Dispose()
            {
                ErrorRegistrations.ErrorFileFolder = _oldErrorFolder;
                Directory.Delete(Folder, true);
            }
        }

        /// <summary>
        /// Checks that the action throws exactly ComponentException, that its last error carries
        /// the expected licence error id and the licensing errors component id, and returns it so
        /// callers can check the error arguments too.
        /// </summary>
        private static ComponentException Refused(Action action, LicenseError expected)
        {
            var refused = Assert.Throws<ComponentException>(action);
            Assert.Equal((int)expected, refused.GetLastError().ErrorID);
            Assert.Equal("GALRARIX.LicensingHASP.LicensingErrors", refused.GetLastError().ComponentID);
            return refused;
        }

        [Fact]
        public void FeatureLogOnIsRefusedWithTheDriverStatusAndTheStateStaysUnknown()
        {
            // With no key, log-on to feature 12 fails, and the error arguments carry the driver
            // status as text.
            var refused = Refused(() => _licensing.LogOn(12), LicenseError.ActivationGetLicenseFailed);
            Assert.Equal(new object[] { "HASP driver has reported error HaspNotFound." }, refused.GetLastError().ErrorArgs);
            Assert.True(_licensing.IsLicensingError(refused));

            // The state query only records its error.
            Assert.Equal(LicenseState.Unknown, _licensing.GetLicenseState(12));
            // GetLastError gives the recorded error id as an int, and LastError holds that error's
            // arguments.
            Assert.Equal((int)LicenseError.ActivateResponseStatus, _licensing.GetLastError());
            Assert.Equal(new object[] { "HASP driver has reported error ScopeResultsEmpty." }, _licensing.LastError.ErrorArgs);
        }

        [Fact]
        public void ActivationAndTheFingerprintAreRefusedWithoutAKey()
        {
            // An empty key is refused as an invalid product.
            Refused(() => _licensing.Activate(string.Empty), LicenseError.ActivateOnlineInvalidProduct);

            // Online activation stops at the fingerprint, before any request is sent.
            var online = Refused(() => _licensing.Activate("KEY-1"), LicenseError.DeviceActivationFailed);
            Assert.Equal(new object[] { "HASP driver has reported error ScopeResultsEmpty." }, online.GetLastError().ErrorArgs);

            // Offline activation fails on the key lookup, reported as KeyIdNotFound.
            var offline = Refused(() => _licensing.ActivateOffline("KEY-1", "<hasp_info/>"), LicenseError.DeviceActivationFailed);
            Assert.Equal(new object[] { "HASP driver has reported error KeyIdNotFound." }, offline.GetLastError().ErrorArgs);

            Refused(() => _licensing.GetFingerprint(), LicenseError.GettingCustomerToVendorKeyFailed);
        }

        [Fact]
        public void TheLicenceTypeGivesTheDaysLeft()
        {
            // The trial start is given in seconds since 1970 measured from local time 12 days
            // back, and the period is 30 days, so 30 - 12 = 18 days are left.
            string started12DaysAgo = ((long)(DateTime.Now.AddDays(-12) - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            string thirtyDays = ((long)TimeSpan.FromDays(30).TotalSeconds).ToString();

            var perpetual = new LicenseType("perpetual", null, null);
            Assert.True(perpetual.IsPerpetual);
            Assert.Equal(int.MaxValue, perpetual.DaysLeft);

            // A start of "uninitialized" means the trial has not begun, so the full 30 days are
            // left.
            var notStarted = new LicenseType("trial", "uninitialized", thirtyDays);
            Assert.True(notStarted.IsTrial);
            Assert.Equal(30, notStarted.DaysLeft);

            Assert.Equal(18, new LicenseType("trial", started12DaysAgo, thirtyDays).DaysLeft);
            // Days left are kept within 0 and the trial period.
            Assert.Equal(0, new LicenseType("trial", "0", thirtyDays).DaysLeft);
        }

        [Fact]
        public void OnlyAUsableFeatureWithDaysLeftIsActive()
        {
            // {0} fills the expired attribute and {1} fills usable.
            const string Format = "<hasp_info><feature locked=\"true\" disabled=\"false\" expired=\"{0}\" usable=\"{1}\">" +
                                  "<license><license_type>perpetual</license_type></license></feature></hasp_info>";

            var active = LicenseActivationUtility.ProcessLicenseElementXml(string.Format(Format, "false", "true"));
            Assert.True(active.IsActive);
            Assert.True(active.Type.IsPerpetual);

            // An expired feature is parsed but not active, while an unusable one gives no feature
            // at all (null).
            Assert.False(LicenseActivationUtility.ProcessLicenseElementXml(string.Format(Format, "true", "true")).IsActive);
            Assert.Null(LicenseActivationUtility.ProcessLicenseElementXml(string.Format(Format, "false", "false")));
            // A trial with no days left is not active either.
            Assert.False(new Feature(true, false, false, true, new LicenseType("trial", "0", "2592000")).IsActive);
        }

        [Fact]
        public void TheActivationReplyGivesTheV2COrTheServerError()
        {
            // Wraps a body in the SOAP envelope and the activate-response element that the
            // processor reads.
            Func<string, string> reply = body =>
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                "<ActivateResponse xmlns=\"http://www.aladdin.com/webservices/hasp/HaspActivation\">" + body +
                "</ActivateResponse></soap:Body></soap:Envelope>";
            var processor = new V2CResponseProcessor();

            // Status 0 counts as OK, and the escaped V2C text comes back unescaped by the XML
            // parser.
            Assert.True(processor.Process(reply("<Status>0</Status><V2C>&lt;hasp_info/&gt;</V2C>")).IsOk);
            Assert.Equal("<hasp_info/>", processor.V2C);

            // Status 5014 still counts as OK but sets InvalidProductKey.
            Assert.True(processor.Process(reply("<Status>5014</Status>")).IsOk);
            Assert.True(processor.InvalidProductKey);

            // Any other status is an error whose message comes from IDLError, and StatusValue
            // keeps the status number.
            var error = processor.Process(reply("<Status>7</Status><ErrorHash><IDLError>No seat</IDLError></ErrorHash>"));
            Assert.False(error.IsOk);
            Assert.Equal("No seat", error.ErrorMessage);
            Assert.Equal(7, processor.StatusValue);

            Assert.Equal("Invalid schema detected.  Expected Status node is missing.", processor.Process("<Envelope/>").ErrorMessage);
            // Empty input cannot be parsed, so it is reported as not OK.
            Assert.False(processor.Process(string.Empty).IsOk);
        }
    }
}
