/*
 * Tests the licensing engine and its parts with no protection key present: log-on and activation
 * refusals, the activation history file and its interrupted-save recovery, licence type parsing
 * and warning windows, entitlement ordering and equality, the activation reply parser and a failed
 * connection to the activation server. Each instance makes its own temporary folder in the
 * constructor and deletes it with all its contents in Dispose, and the history file lives in that
 * folder. Engines are built through NewLicensing with status polling off and the activation server
 * set to a local port from FreePort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Aladdin.HASP;
using GALRARIX.Licensing;
using GALRARIX.Licensing.Hasp;
using GALRARIX.Licensing.Hasp.Activation;
using GALRARIX.Licensing.Hasp.ActivationHistory;
using GALRARIX.Licensing.Hasp.Utilities;
using GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes;
using Xunit;

namespace Program.Tests
{
    public class LicensingHaspTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh folder with a
        /// unique name.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "LicensingHaspTests_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// These two identifications are the only entitlement ids the engine accepts; any other id
        /// is refused before the key is asked.
        /// </summary>
        private static readonly EntitlementIdentification[] Identifications =
        {
            new EntitlementIdentification(1, "Core"),
            new EntitlementIdentification(2, "GxP")
        };

        public LicensingHaspTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string HistoryFile
        {
            get { return Path.Combine(_folder, "Licenses.xml"); }
        }

        // The engine as 004 builds it, with no polling thread and the activation server pointed at
        // a closed port of this machine.
        private HaspLicensing NewLicensing()
        {
            // The history file is placed in this test's folder, so no test touches a history file
            // outside it.
            var metadata = new HaspLicenseCreateMetadata(Identifications)
            {
                ActivationHistoryFileLocation = HistoryFile,
                ActivationServerUrl = "127.0.0.1",
                ActivationServerPort = AutomationServerClientTests.FreePort(),
                StatusPollerFrequencyMs = 0
            };
            return new HaspLicensing(metadata);
        }

        /// <summary>
        /// Builds a license element for the type factory. time_start and total_time are added only
        /// when a start is given, and then always together.
        /// </summary>
        private static XElement License(string type, string timeStart = null, string totalTime = null)
        {
            var license = new XElement("license", new XElement("license_type", type));
            if (timeStart != null)
            {
                license.Add(new XElement("time_start", timeStart), new XElement("total_time", totalTime));
            }
            return license;
        }

        /// <summary>
        /// Gives the time `ago` before now in whole seconds since 1970 UTC, as text, the form
        /// time_start takes. The cast to long truncates, which moves the start slightly earlier.
        /// </summary>
        private static string SecondsSinceEpoch(TimeSpan ago)
        {
            return ((long)(DateTime.UtcNow - ago - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
        }

        private static string Days(int days)
        {
            // Gives a period in seconds as text; for example, 30 days gives 2592000.
            return ((long)TimeSpan.FromDays(days).TotalSeconds).ToString();
        }

        [Fact]
        public void FeatureLogOnIsRefusedWithTheKeyStatusAndRecordedAsAFailure()
        {
            using (var licensing = NewLicensing())
            {
                var failures = new List<LogonFailedEventArgs>();
                licensing.LogonFailed += (sender, args) => failures.Add(args);

                ILogonToken token;
                // TryToLogin reports the refusal as false with a null token, while Login below
                // throws with the key status and error code 7 in the message.
                Assert.False(licensing.TryToLogin(1, out token));
                Assert.Null(token);

                var refused = Assert.Throws<HaspLicensingException>(() => licensing.Login(1));
                Assert.Equal(HaspStatus.HaspNotFound, refused.Status);
                Assert.Equal("Installation Error.  Hasp has returned with error code 7 - HaspNotFound.", refused.Message);

                // An id that is not listed is refused before the key is asked.
                var unlisted = Assert.Throws<LicensingException>(() => licensing.Login(42));
                Assert.Equal("SoftwareEntitlementId: {0} is not in the list of valid entitlement identifications.", unlisted.Message);

                // LogonFailed is raised for every failed attempt, the TryToLogin one included, so
                // the events arrive in the order 1, 1, 42.
                Assert.Equal(new[] { 1, 1, 42 }, failures.Select(f => f.EntitlementId));
                Assert.Empty(licensing.GetLoggedOnTokens());
                // One failure is kept per id; an unlisted id gets an identification with no name.
                var issues = licensing.GetLogonFailures().ToList();
                Assert.Equal(new[] { new EntitlementIdentification(1, "Core"), new EntitlementIdentification(42, string.Empty) },
                             issues.Select(i => i.Identification));
                // The failure kept for id 1 holds the exception message.
                Assert.Equal(refused.Message, issues[0].LogonFailureMessage);
            }
        }

        [Fact]
        public void WithNoKeyNothingIsLicensedAndActivationIsRefused()
        {
            using (var licensing = NewLicensing())
            {
                // With no history file yet the engine reads the key's secure store, which needs a
                // key.
                Assert.Equal(HaspStatus.HaspNotFound,
                             Assert.Throws<HaspLicensingException>(() => licensing.GetAvailableEntitlements()).Status);

                // Once an empty history file exists, the secure store is not read, so nothing is
                // available but every configured identification is still listed.
                File.WriteAllText(HistoryFile, string.Empty);
                Assert.Empty(licensing.GetAvailableEntitlements());
                Assert.Equal(Identifications, licensing.GetAllEntitlements());

                // Online activation stops at the machine fingerprint, before any request is sent;
                // offline activation finds no key to apply the update to.
                Assert.Equal(HaspStatus.ScopeResultsEmpty,
                             Assert.Throws<HaspLicensingException>(() => licensing.GetFingerprint()).Status);
                Assert.Equal(HaspStatus.ScopeResultsEmpty,
                             Assert.Throws<HaspLicensingException>(() => licensing.Activate("KEY-1")).Status);
                Assert.Equal(HaspStatus.KeyIdNotFound,
                             Assert.Throws<HaspLicensingException>(() => licensing.ActivateOffline("KEY-1", "<hasp_info/>")).Status);
                // The refused activations leave the history file exactly as it was.
                Assert.Equal(string.Empty, File.ReadAllText(HistoryFile));
            }
        }

        [Fact]
        public void ADisposedEngineRefusesEveryRequest()
        {
            var licensing = NewLicensing();
            // After Dispose the engine throws LicensingException for log-on and for both kinds of
            // activation.
            licensing.Dispose();

            Assert.Equal("Licensing service disposed!", Assert.Throws<LicensingException>(() => licensing.Login(1)).Message);
            Assert.Throws<LicensingException>(() => licensing.Activate("KEY-1"));
            Assert.Throws<LicensingException>(() => licensing.ActivateOffline(string.Empty, string.Empty));
        }

        [Fact]
        public void ActivationHistoryIsKeptInXmlAndMatchedAgainstTheKeyEntitlements()
        {
            // The provider starts from an empty file. AddNewKey writes a Keys/Key element whose
            // value attribute is the key, with one Entitlement element for each entitlement.
            File.WriteAllText(HistoryFile, string.Empty);
            var writer = new XmlHistoryProvider(new HistoryFileIo(HistoryFile), Identifications, new NullLogger());
            var core = new Entitlement(1, "Core", "perpetual") { ProductId = 100 };
            var gxp = new Entitlement(2, "GxP", "trial") { ProductId = 100 };

            writer.AddNewKey("KEY-1", new IEntitlement[] { core, gxp });

            var key = XDocument.Load(HistoryFile).Root.Element("Keys").Element("Key");
            Assert.Equal("KEY-1", (string)key.Attribute("value"));
            // Joining id, name, pid and type with "|" compares all four attributes of each
            // entitlement in one assertion.
            Assert.Equal(new[] { "1|Core|100|perpetual", "2|GxP|100|trial" },
                         key.Element("Entitlements").Elements("Entitlement")
                            .Select(e => string.Join("|", (string)e.Attribute("id"), (string)e.Attribute("name"), (string)e.Attribute("pid"), (string)e.Attribute("type"))));

            // A second reader of the file: recorded entitlements are replaced by the key's live
            // ones, a known one the key no longer has is marked not found, and live ones without a
            // recorded key go to the unidentified group.
            var reader = new XmlHistoryProvider(new HistoryFileIo(HistoryFile), Identifications, new NullLogger());
            var liveCore = new Entitlement(1, "Core", "perpetual") { ProductId = 100 };
            var extra = new Entitlement(3, "Extra", "perpetual") { ProductId = 100 };

            // The sources come back as one per recorded key, followed by the unidentified group.
            var sources = reader.GetActivatedKeys(new IEntitlement[] { liveCore, extra }).ToList();

            Assert.Equal(new[] { "KEY-1", "Unidentified Category" }, sources.Select(s => s.GetSourceName()));
            Assert.NotNull(sources[0].GetActivatedDate());
            var recorded = sources[0].GetEntitlements().ToList();
            // The live Core object itself takes the place of the recorded one. GxP is not live, so
            // it comes back as an entitlement equal to the recorded one, with the status
            // "Disconnected Remote Key".
            Assert.Same(liveCore, recorded[0]);
            Assert.True(gxp.Equals(recorded[1]));
            Assert.Equal("Disconnected Remote Key", recorded[1].GetStatus());
            Assert.True(sources[1].IsUnidentifiedSource);
            Assert.Same(extra, sources[1].GetEntitlements().Single());

            // Removing every entitlement of a key removes the key from the file.
            reader.RemoveEntitlements(new IEntitlement[] { core, gxp });
            Assert.Empty(XDocument.Load(HistoryFile).Root.Element("Keys").Elements("Key"));
        }

        [Fact]
        public void AnInterruptedHistorySaveIsRecoveredFromTheTemporaryFile()
        {
            var fileIo = new HistoryFileIo(HistoryFile);
            // The temporary file sits beside the history file with a "~" prefix. If it still
            // exists, a save was interrupted after the new content was written, so a read takes
            // that content, moves it over the history file and removes the temporary file.
            string temp = Path.Combine(_folder, "~Licenses.xml");
            File.WriteAllText(HistoryFile, "old");
            File.WriteAllText(temp, "new");

            Assert.Equal("new", fileIo.GetHistoryFileContent());
            Assert.Equal("new", File.ReadAllText(HistoryFile));
            Assert.False(File.Exists(temp));

            // A normal save leaves no temporary file, and the engine's own save does not count as
            // an outside change.
            fileIo.SaveFile("saved");
            Assert.Equal("saved", File.ReadAllText(HistoryFile));
            Assert.False(File.Exists(temp));
            Assert.False(fileIo.HasFileChanged());
        }

        [Fact]
        public void TheLicenceTypeFollowsTheLicenceElement()
        {
            // 14 is the warning window in days.
            var factory = new LicenseTypeFactory(14);

            // A perpetual licence never warns, and a trial that has not started has unlimited time
            // remaining and does not warn.
            var perpetual = factory.GetLicenseState(License("perpetual"));
            Assert.IsType<PerpetualLicenseType>(perpetual);
            Assert.Equal("Perpetual", perpetual.Status);
            Assert.False(perpetual.IsInWarning);

            var notStarted = Assert.IsType<TimeBasedLicenseType>(factory.GetLicenseState(License("trial", "uninitialized", Days(30))));
            Assert.Equal("Not Started", notStarted.Status);
            Assert.Equal(TimeSpan.MaxValue, notStarted.TimeRemaining);
            Assert.False(notStarted.IsInWarning);

            // An unrecognised type becomes UnknownType, reports its raw type text as status and
            // always warns.
            var unknown = factory.GetLicenseState(License("subscription"));
            Assert.IsType<UnknownType>(unknown);
            Assert.Equal("subscription", unknown.Status);
            Assert.True(unknown.IsInWarning);
        }

        [Fact]
        public void ATimeBasedLicenceWarnsInsideTheWarningWindowAndReportsExpiry()
        {
            var factory = new LicenseTypeFactory(14);

            // 30 - 20 leaves 10 days, inside the 14-day window. The start is truncated to whole
            // seconds and a moment passes before the check, so slightly under 10 days remain,
            // shown as 9 days and about 23 hours.
            var tenDaysLeft = (TimeBasedLicenseType)factory.GetLicenseState(License("trial", SecondsSinceEpoch(TimeSpan.FromDays(20)), Days(30)));
            Assert.True(tenDaysLeft.IsInWarning);
            Assert.Equal("9 days [~23 hours] remaining", tenDaysLeft.WarningMessage);
            Assert.StartsWith("Expires. ", tenDaysLeft.Status);
            Assert.Equal(TimeSpan.FromDays(30), tenDaysLeft.TrialPeriod);

            // 30 - 5 leaves 25 days, outside the window, so there is no warning and no message.
            var twentyFiveDaysLeft = (TimeBasedLicenseType)factory.GetLicenseState(License("trial", SecondsSinceEpoch(TimeSpan.FromDays(5)), Days(30)));
            Assert.False(twentyFiveDaysLeft.IsInWarning);
            Assert.Null(twentyFiveDaysLeft.WarningMessage);

            // An expired licence gets a message but no warning flag.
            var expired = (TimeBasedLicenseType)factory.GetLicenseState(License("trial", SecondsSinceEpoch(TimeSpan.FromDays(40)), Days(30)));
            Assert.False(expired.IsInWarning);
            // The trial ran out 40 - 30 = 10 days ago.
            Assert.Equal("Expired 10 days ago.", expired.WarningMessage);
            Assert.StartsWith("Expired ", expired.Status);

            // A threshold of zero turns the warning off.
            var noWindow = (TimeBasedLicenseType)new LicenseTypeFactory(0).GetLicenseState(License("trial", SecondsSinceEpoch(TimeSpan.FromDays(29)), Days(30)));
            Assert.False(noWindow.IsInWarning);
            Assert.Null(noWindow.WarningMessage);
        }

        [Fact]
        public void EntitlementsRankByLicenceTypeAndCompareByIdentityProductAndType()
        {
            // All five entitlements share id and name and differ only in licence type, so the sort
            // below depends on the type alone.
            Func<ILicenseType, Entitlement> withType = type => new Entitlement(1, "Core") { Type = type };
            var factory = new LicenseTypeFactory(14);
            var ranked = new[]
            {
                withType(new EntitlementNotFoundType()),
                withType(new UnknownType("x")),
                withType(factory.GetLicenseState(License("trial", SecondsSinceEpoch(TimeSpan.FromDays(20)), Days(30)))),
                withType(factory.GetLicenseState(License("trial", SecondsSinceEpoch(TimeSpan.FromDays(1)), Days(30)))),
                withType(new PerpetualLicenseType())
            };
            var types = ranked.Select(e => e.Type).ToList();
            // The array is listed from lowest to highest rank: not found, unknown, trial with 10
            // days, trial with 29 days, perpetual. Reversing it and sorting by the entitlement's
            // own ordering must restore that order, which the type indexes 0 to 4 confirm.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Enumerable.Reverse(ranked).OrderBy(e => e).Select(e => types.IndexOf(e.Type)));

            var local = new Entitlement(1, "Core", "perpetual") { ProductId = 100, LicenseManagerIp = "127.0.0.1" };
            var remote = new Entitlement(1, "Core", "perpetual") { ProductId = 100, LicenseManagerIp = "10.0.0.5", Type = new PerpetualLicenseType() };
            Assert.False(local.IsRemote());
            Assert.False(new Entitlement(1, "Core").IsRemote());
            Assert.True(remote.IsRemote());
            // Type, usability and location do not take part in equality; product and licence type do.
            Assert.True(local.Equals(remote));
            Assert.False(local.Equals(new Entitlement(1, "Core", "perpetual") { ProductId = 101 }));
            Assert.False(local.Equals(new Entitlement(1, "Core", "trial") { ProductId = 100 }));
        }

        [Fact]
        public void TheActivationReplyGivesTheV2COrTheServerError()
        {
            Func<string, string> reply = body =>
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                "<ActivateResponse xmlns=\"http://www.aladdin.com/webservices/hasp/HaspActivation\">" + body +
                "</ActivateResponse></soap:Body></soap:Envelope>";
            var processor = new V2CResponseProcessor();

            // Status 0 returns the unescaped V2C. 179 and 5014 have their own exception types,
            // while any other status throws LicensingException with the code and the IDLError
            // text.
            Assert.Equal("<hasp_info/>", processor.ExtractV2C(reply("<Status>0</Status><V2C>&lt;hasp_info/&gt;</V2C>")));
            Assert.Throws<ExhaustedKeyException>(() => processor.ExtractV2C(reply("<Status>179</Status>")));
            Assert.Throws<InvalidKeyException>(() => processor.ExtractV2C(reply("<Status>5014</Status>")));
            Assert.Equal("Activation failed with error code 7 - No seat",
                         Assert.Throws<LicensingException>(() => processor.ExtractV2C(reply("<Status>7</Status><ErrorHash><IDLError>No seat</IDLError></ErrorHash>"))).Message);
            // Status 0 without a V2C node is a schema error, and empty input throws as well.
            Assert.StartsWith("Invalid schema detected.  Expected V2C node is missing.",
                              Assert.Throws<LicensingException>(() => processor.ExtractV2C(reply("<Status>0</Status>"))).Message);
            Assert.Throws<LicensingException>(() => processor.ExtractV2C(string.Empty));
        }

        [Fact]
        public void AnUnreachableActivationServerIsReportedAsALicensingError()
        {
            // The request factory is pointed at a local port from FreePort. The send fails with a
            // WebException, which is wrapped in a LicensingException naming the host.
            var communication = new ActivationCommunication(new HaspWebActivationRequestFactory("127.0.0.1", AutomationServerClientTests.FreePort()));

            var error = Assert.Throws<LicensingException>(() => communication.SendActivationRequest("<soap:Envelope/>"));

            Assert.Equal("Failed to communicate with activation site 127.0.0.1", error.Message);
            Assert.IsType<WebException>(error.InnerException);
        }
    }
}
