/*
 * Drives the licence controller through initialization, add-on tracking and warning checks against
 * in-memory implementations of the licensing interfaces. Each fact decides exactly which
 * entitlements exist, and every callback the controller makes is recorded. Start wires a
 * controller to the shared callback and plug-in access and runs Initialize. The facts then inspect
 * the recorded calls, the current core key and the metadata. One fact uses the real engine factory
 * with no key present, and another writes a temporary entry executable so the plug-in manager can
 * list the plug-ins beside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using GALRARIX.CommonComponents.Logging;
using GALRARIX.Licensing;
using GALRARIX.PluginManager;
using SoftMaxPro.ApplicationController.Licensing;
using SoftMaxPro.ApplicationController.Licensing.Access;
using SoftMaxPro.ApplicationController.Licensing.CoreLicense;
using SoftMaxPro.ViewController.ViewModel.Licensing;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The application controller's licence controller (004): the engine built by its factory
    /// (the HASP engine of 065), the GxP-aware choice of the core licence processor, the 7.x and
    /// maintenance rules, the add-on features and the warning check. Everything but the first
    /// test runs against a licensing service that grants the entitlements each test names.
    /// </summary>
    public class ApplicationControllerTests
    {
        #region Fakes

        /// <summary>
        /// An entitlement's identity is its numeric ID alone: equality and ordering compare IDs,
        /// and the warning flag only changes IsInWarningState and the message.
        /// </summary>
        private class Entitlement : IEntitlement
        {
            private readonly int _id;
            private readonly bool _warning;

            public Entitlement(int id, bool warning = false)
            {
                _id = id;
                _warning = warning;
            }

            public EntitlementIdentification GetIdentification() { return new EntitlementIdentification(_id, "Feature " + _id); }
            public string GetStatus() { return "OK"; }
            public bool IsInWarningState() { return _warning; }
            public string GetWarningMessage() { return _warning ? "Expires soon" : string.Empty; }
            public bool IsUsable() { return true; }
            public int GetProductId() { return 1; }
            public string GetLicenseType() { return "Perpetual"; }
            public bool IsRemote() { return false; }
            public string GetRemoteLocation() { return string.Empty; }
            public bool Equals(IEntitlement other) { return other != null && other.GetIdentification().Id == _id; }
            public int CompareTo(object obj) { return CompareTo(obj as IEntitlement); }
            public int CompareTo(IEntitlement other) { return _id.CompareTo(other.GetIdentification().Id); }
        }

        /// <summary>
        /// A named key holding a fixed set of entitlements.
        /// </summary>
        private class Source : IEntitlementSource
        {
            private readonly string _name;
            private readonly IEntitlement[] _entitlements;

            public Source(string name, params IEntitlement[] entitlements)
            {
                _name = name;
                _entitlements = entitlements;
            }

            public string GetSourceName() { return _name; }
            public DateTime? GetActivatedDate() { return null; }
            public IEnumerable<IEntitlement> GetEntitlements() { return _entitlements; }
        }

        /// <summary>
        /// Starts logged in; LogOff clears that state and then raises LoggedOff.
        /// </summary>
        private class Token : ILogonToken
        {
            private readonly IEntitlement _entitlement;
            private bool _loggedIn = true;

            public Token(int id) { _entitlement = new Entitlement(id); }

            public event EventHandler LoggedOff;
            public bool IsLoggedIn() { return _loggedIn; }
            public IEntitlement GetEntitlement() { return _entitlement; }

            public void LogOff()
            {
                _loggedIn = false;
                LoggedOff?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Grants a log-in to exactly the entitlements it holds, from one key "KEY-1".</summary>
        private class Licensing : ILicensing
        {
            /// <summary>
            /// The IDs that TryToLogin accepts, and the entitlements the default key lists.
            /// </summary>
            public readonly List<int> Granted = new List<int>();
            /// <summary>
            /// When set, replaces the default single KEY-1 source, so a fact can present several
            /// keys or warning entitlements without changing which logins succeed.
            /// </summary>
            public IEntitlementSource[] Sources;
            
            public Licensing(params int[] granted) { Granted.AddRange(granted); }

            public event EventHandler<EntitlementStatusEventArgs> LoggedOn;
            public event EventHandler<EntitlementStatusEventArgs> LoggedOff;
            public event EventHandler<LogonFailedEventArgs> LogonFailed;
            public event EventHandler AvailableEntitlementsChanged;

            /// <summary>
            /// Lets a fact trigger the controller's reaction to a change in available entitlements.
            /// </summary>
            public void RaiseEntitlementsChanged() { AvailableEntitlementsChanged?.Invoke(this, EventArgs.Empty); }

            /// <summary>
            /// Succeeds only for granted IDs and hands back a new, logged-in token each time.
            /// </summary>
            public bool TryToLogin(int entitlementId, out ILogonToken token)
            {
                token = Granted.Contains(entitlementId) ? new Token(entitlementId) : null;
                return token != null;
            }

            public IEnumerable<IEntitlementSource> GetAvailableEntitlements()
            {
                // The default source is rebuilt from Granted on every call, so later additions to
                // Granted show up.
                return Sources ?? new IEntitlementSource[] { new Source("KEY-1", Granted.Select(id => (IEntitlement)new Entitlement(id)).ToArray()) };
            }

            public IEnumerable<LogonIssue> GetLogonFailures() { return new LogonIssue[0]; }
            public ILogonToken Login(int entitlementId) { throw new NotSupportedException(); }
            public IEnumerable<ILogonToken> GetLoggedOnTokens() { return new ILogonToken[0]; }
            public IEnumerable<EntitlementIdentification> GetAllEntitlements() { return new EntitlementIdentification[0]; }
            public IEnumerable<IEntitlement> Activate(string productKey) { throw new NotSupportedException(); }
            public IEnumerable<IEntitlement> ActivateOffline(string productKey, string activationString) { throw new NotSupportedException(); }
            public string GetFingerprint() { return string.Empty; }
            public void Dispose() { }
        }

        /// <summary>
        /// Build ignores its arguments and returns the given licensing, so the controller runs
        /// against it.
        /// </summary>
        private class EngineFactory : ILicenseEngineFactory
        {
            private readonly ILicensing _licensing;

            public EngineFactory(ILicensing licensing) { _licensing = licensing; }

            public ILicensing Build(EntitlementIdentification[] coreEntitlementIdentifications, ISoftwareLog logger = null) { return _licensing; }
            public void AddLicenseMetadataToEngine(IEnumerable<EntitlementIdentification> identifications) { }
        }

        /// <summary>
        /// Plugins maps plug-in keys to display names. The default plug-in loads only when the
        /// "GxPDefault" key is present, the database-based one when DatabaseBasedLoads is set, and
        /// every selection is recorded.
        /// </summary>
        private class GxpAccess : IGxpPluginAccess
        {
            public readonly Dictionary<string, string> Plugins = new Dictionary<string, string>();
            public bool DatabaseBasedLoads;
            public readonly List<string> Selected = new List<string>();

            public Dictionary<string, string> GetAvailableGxPPlugins() { return Plugins; }
            public bool TryToLoadGxPDatabaseBasedPlugin() { return DatabaseBasedLoads; }
            public bool TryToLoadDefaultGxPPlugin() { return Plugins.ContainsKey("GxPDefault"); }
            public bool SelectDatabaseBasedPlugin() { Selected.Add("GxPDatabaseBased"); return true; }
            public bool SelectDefaultPlugin() { Selected.Add("GxPDefault"); return true; }
        }

        /// <summary>
        /// Records each notification by name, in order. The decision method stores the offered
        /// names and returns Choice, which the facts set to null to cancel.
        /// </summary>
        private class CallBack : ILicensingCallBack
        {
            public readonly List<string> Calls = new List<string>();
            public string Choice;
            public string[] Offered;

            public string ConfigurableLicenseDecision(IEnumerable<string> choices)
            {
                Offered = choices.ToArray();
                return Choice;
            }

            public void GxPPluginNotLoaded() { Calls.Add("GxPPluginNotLoaded"); }
            public void CoreSessionLoggedOff() { Calls.Add("CoreSessionLoggedOff"); }
            public void OnCoreFeatureMissing(ILicensing licensing, ILicenseLogProvider licenseLog, IEnumerable<SmpLicensingMetadata> metadata) { Calls.Add("OnCoreFeatureMissing"); }
            public void OnLicensingSystemError() { Calls.Add("OnLicensingSystemError"); }
            public void ExitApplication() { Calls.Add("ExitApplication"); }
            public void LicenseWarningDetected(ILicensing licensing, ILicenseLogProvider licenseLog, IEnumerable<SmpLicensingMetadata> metadata) { Calls.Add("LicenseWarningDetected"); }
        }

        #endregion

        /// <summary>
        /// Both fields are created anew for each fact, since xUnit makes a new class instance per
        /// fact, so recorded calls and plug-ins never carry over.
        /// </summary>
        private readonly CallBack _callback = new CallBack();
        private readonly GxpAccess _gxp = new GxpAccess();

        /// <summary>
        /// Licensing works with integer IDs, so the feature enum is cast to its numeric value.
        /// </summary>
        private static int Id(EnumSoftMaxProLicensedFeature feature) { return (int)feature; }

        /// <summary>
        /// Initialize runs straight away, so asserts made right after Start see the outcome of
        /// choosing the core licence.
        /// </summary>
        private LicenseController Start(Licensing licensing)
        {
            var controller = new LicenseController(_callback, new EngineFactory(licensing), _gxp);
            controller.Initialize();
            return controller;
        }

        /// <summary>
        /// Registering the "GxPDefault" key is what lets TryToLoadDefaultGxPPlugin succeed.
        /// </summary>
        private void WithDefaultPluginOnly()
        {
            _gxp.Plugins["GxPDefault"] = "SoftMax Pro Standard";
        }

        [Fact]
        public void WithoutAKeyTheHaspEngineRefusesTheCoreLicenceAndTheApplicationExits()
        {
            WithDefaultPluginOnly();
            // Uses the real engine factory, so no entitlements are supplied by this test.
            var controller = new LicenseController(_callback, new LicenseEngineFactory(), _gxp);
            try
            {
                controller.Initialize();

                // The HASP runtime stand-in finds no key: the licensing system reports an error,
                // the core licence is missing, and each time the application is told to exit.
                Assert.Equal(new[] { "OnLicensingSystemError", "ExitApplication", "OnCoreFeatureMissing", "ExitApplication" }, _callback.Calls);
                // With no core licence the current key is an empty string, and logging in to the
                // core feature fails as well.
                Assert.Equal(string.Empty, controller.GetCurrentCoreLicenseKey());
                ILogonToken token;
                Assert.False(controller.GetLicensingService().TryToLogin(Id(EnumSoftMaxProLicensedFeature.Core7X), out token));
            }
            finally
            {
                // Disconnect runs in finally, so the controller is shut down even when an assert
                // fails.
                controller.Disconnect();
            }
        }

        [Fact]
        public void StandardCoreLicenceLogsInAndAddOnFeaturesFollowTheAvailableEntitlements()
        {
            WithDefaultPluginOnly();
            var licensing = new Licensing(Id(EnumSoftMaxProLicensedFeature.Core7X), Id(EnumSoftMaxProLicensedFeature.SmpExportXml));

            var controller = Start(licensing);

            Assert.Empty(_callback.Calls);
            Assert.Equal("KEY-1", controller.GetCurrentCoreLicenseKey());
            // Right after Initialize the add-on is not logged in yet; it is picked up only once
            // the available entitlements change.
            Assert.False(controller.IsFeatureLoggedIn(Id(EnumSoftMaxProLicensedFeature.SmpExportXml)));

            licensing.RaiseEntitlementsChanged();

            Assert.True(controller.IsFeatureLoggedIn(Id(EnumSoftMaxProLicensedFeature.SmpExportXml)));
            // The core login belongs to the core controller and is not tracked as an add-on.
            Assert.False(controller.IsFeatureLoggedIn(Id(EnumSoftMaxProLicensedFeature.Core7X)));
        }

        [Fact]
        public void DatabaseBasedGxPPluginSelectsTheGxPCoreAndHidesTheStandardEntries()
        {
            WithDefaultPluginOnly();
            // The database-based plug-in loads, and only the GxP-only entitlement is granted, so
            // the controller settles on that core without any callback.
            _gxp.DatabaseBasedLoads = true;

            var controller = Start(new Licensing(Id(EnumSoftMaxProLicensedFeature.SmpGxPOnly)));

            Assert.Empty(_callback.Calls);
            Assert.Equal("KEY-1", controller.GetCurrentCoreLicenseKey());
            // With the GxP core chosen, the standard 7.x entry stays in the metadata but is marked
            // invisible.
            Assert.False(controller.GetMetadata().Single(m => m.DisplayName == "SoftMax Pro 7.x Standard").IsVisible);
        }

        [Fact]
        public void OlderCoreKeyCountsOnlyTogetherWithMaintenanceOrSupport()
        {
            // Only the database-based plug-in is registered, so the default plug-in cannot load
            // here.
            _gxp.Plugins["GxPDatabaseBased"] = "SoftMax Pro GxP";
            _gxp.DatabaseBasedLoads = true;

            // The older GxP 7.x key is accepted because the maintenance and priority support
            // entitlement is granted beside it.
            var withSupport = Start(new Licensing(Id(EnumSoftMaxProLicensedFeature.SmpGxPOnly7X), Id(EnumSoftMaxProLicensedFeature.GXPMaintenancePrioritySupport)));
            Assert.Empty(_callback.Calls);
            Assert.Equal("KEY-1", withSupport.GetCurrentCoreLicenseKey());

            // Reuses the same callback. The first controller recorded nothing, so the list holds
            // only this second controller's calls.
            var alone = Start(new Licensing(Id(EnumSoftMaxProLicensedFeature.SmpGxPOnly7X)));
            Assert.Equal(new[] { "OnCoreFeatureMissing", "ExitApplication" }, _callback.Calls);
            Assert.Equal(string.Empty, alone.GetCurrentCoreLicenseKey());
        }

        [Fact]
        public void ConfigurableLicenceLetsTheUserChooseThePluginAndExitsOnCancel()
        {
            _gxp.Plugins["GxPDatabaseBased"] = "SoftMax Pro GxP";
            _gxp.Plugins["GxPDefault"] = "SoftMax Pro Standard";
            var grants = new[] { Id(EnumSoftMaxProLicensedFeature.SmpGxPConfigurable), Id(EnumSoftMaxProLicensedFeature.SmpGxPOnly), Id(EnumSoftMaxProLicensedFeature.Core7X) };
            // The name returned from the decision callback picks the plug-in; this one is the
            // default plug-in's display name.
            _callback.Choice = "SoftMax Pro Standard";

            var chosen = Start(new Licensing(grants));

            // Both plug-in display names are offered. They are sorted here because the test does
            // not rely on the order they come in.
            Assert.Equal(new[] { "SoftMax Pro GxP", "SoftMax Pro Standard" }, _callback.Offered.OrderBy(name => name));
            // Choosing the default plug-in's display name calls SelectDefaultPlugin and nothing
            // else.
            Assert.Equal(new[] { "GxPDefault" }, _gxp.Selected);
            Assert.Empty(_callback.Calls);
            Assert.Equal("KEY-1", chosen.GetCurrentCoreLicenseKey());

            // A null choice acts as a cancel: the first recorded call is ExitApplication and no
            // core key is set.
            _callback.Choice = null;
            var cancelled = Start(new Licensing(grants));

            Assert.Equal("ExitApplication", _callback.Calls.First());
            Assert.Equal(string.Empty, cancelled.GetCurrentCoreLicenseKey());
        }

        [Fact]
        public void WithoutAGxPPluginNoCoreLicenceIsChosen()
        {
            // No plug-in is registered, so the controller reports the missing plug-in, then the
            // missing core licence, then asks to exit.
            Start(new Licensing(Id(EnumSoftMaxProLicensedFeature.Core7X)));

            Assert.Equal(new[] { "GxPPluginNotLoaded", "OnCoreFeatureMissing", "ExitApplication" }, _callback.Calls);
        }

        /// <summary>
        /// The plug-in manager lists the plug-ins of Plugins beside the entry assembly, so the
        /// program's folder gets an empty entry executable for the run (SoftMaxProApp.exe's WPF start
        /// does not run here). The database-based plug-in (073) holds WPF types that Mono cannot
        /// load, so only the default one (164) is listed here.
        /// </summary>
        [Fact]
        public void TheGxPPluginsOfTheProgramsPluginsFolderAreOfferedUnderTheirKeys()
        {
            var entry = Path.Combine(PluginManagerTests.ProgramFolder, "ApplicationControllerTests.Entry.exe");
            // Defines an assembly that can only be saved, with the program folder as its save
            // directory.
            var builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("ApplicationControllerTests.Entry"), AssemblyBuilderAccess.Save, PluginManagerTests.ProgramFolder);
            // An abstract sealed type cannot be instantiated, which gives Main a static holder.
            var type = builder.DefineDynamicModule("ApplicationControllerTests.Entry", Path.GetFileName(entry)).DefineType("Entry", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            // Main only returns; the file just has to exist as an entry executable.
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            // Setting the entry point makes the saved file an executable rather than a library.
            builder.SetEntryPoint(main);
            builder.Save(Path.GetFileName(entry));
            try
            {
                // ProgramDomain.Run is given the new executable; the plug-ins are listed inside
                // the lambda, and its dictionary of keys to display names is returned here.
                var plugins = ProgramDomain.Run<Dictionary<string, string>>(AppDomain.CurrentDomain.BaseDirectory, null, entry,
                    argument => new PluginManagerGxpPluginAccess().GetAvailableGxPPlugins(), null);

                // The default plug-in is keyed by the enum member's name, GxPDefault.
                Assert.Equal("PluginName", plugins[SoftMaxPlugin.GxPDefault.ToString()]);
            }
            finally
            {
                // Removes the generated executable even when the assert fails.
                File.Delete(entry);
            }
        }

        [Fact]
        public void LicenceWarningIsRaisedOnlyWhenEveryUsableKeyOfAFeatureWarnsAndNotWhenSkipped()
        {
            WithDefaultPluginOnly();
            var core = Id(EnumSoftMaxProLicensedFeature.Core7X);
            var licensing = new Licensing(core);
            var controller = Start(licensing);

            // KEY-1 warns for the core feature but KEY-2 holds a usable core entitlement without a
            // warning, so no warning is reported.
            licensing.Sources = new IEntitlementSource[] { new Source("KEY-1", new Entitlement(core, true)), new Source("KEY-2", new Entitlement(core)) };
            controller.ValidateLicenses();
            Assert.Empty(_callback.Calls);

            licensing.Sources = new IEntitlementSource[] { new Source("KEY-1", new Entitlement(core, true)) };
            // Passing true skips the warning check, so even a warning-only key produces no call.
            controller.ValidateLicenses(true);
            Assert.Empty(_callback.Calls);
            // Now the only core key warns, so the check reports LicenseWarningDetected exactly
            // once.
            controller.ValidateLicenses();
            Assert.Equal(new[] { "LicenseWarningDetected" }, _callback.Calls);
        }
    }
}
