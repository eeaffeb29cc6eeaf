namespace GALRARIX.Licensing.Hasp.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Aladdin.HASP;

    using EntitlementTypes;

    internal sealed class EntitlementProvider : IEntitlementProvider
    {
        #region Setup/Teardown

        public EntitlementProvider(IEnumerable<EntitlementIdentification> entitlementIdentifications, double timeBasedDaysRemaining = 0)
        {
            _entitlementIdentifications = entitlementIdentifications;
            SetTimeBasedDaysRemaining(timeBasedDaysRemaining);
        }
        #endregion

        #region IEntitlementProvider Members
        /// <summary>
        /// Requests one feature with its licence element, product, key id and licence manager;
        /// FromXml reads these nodes and fails when they are absent.
        /// </summary>
        const string SessionInfoFormat =
            @"<?xml version=""1.0"" encoding=""UTF-8"" ?>" +
            @"<haspformat root=""hasp_info"">" +
            @"    <feature>" +
            @"       <attribute name=""id"" />" +
            @"       <attribute name=""name"" />" +
            @"       <attribute name=""locked"" />" +
            @"       <attribute name=""expired"" />" +
            @"       <attribute name=""disabled"" />" +
            @"       <attribute name=""usable"" />" +
            @"       <element name=""license"" />" +
            @"       <product>" +
            @"          <attribute name=""id"" />" +
            @"          <attribute name=""name"" />" +
            @"      </product>" +
            @"      <hasp>" +
            @"          <attribute name=""id"" />" +
            @"      </hasp>" +
            @"      <license_manager>" +
            @"          <attribute name=""ip"" />" +
            @"          <attribute name=""hostname"" />" +
            @"      </license_manager>" +
            @"    </feature>" +
            @"</haspformat>";

        private const string VendorCode = "VENDOR_CODE_PLACEHOLDER";

        private readonly IEnumerable<EntitlementIdentification> _entitlementIdentifications;
        private LicenseTypeFactory _licenseTypeFactory;

        /// <summary>
        /// Gets entitlement information from a logged in session
        /// that has been passed in.
        /// </summary>
        /// <param name="hasp">
        /// Hasp instance for which logon has already occurred.
        /// Once this is called will update the status of a passed in Entitlement.
        /// </param>
        /// <param name="entitlement">
        /// Entitlement whose status should be updated if
        /// one is passed in.  If one is not passed in
        /// will initialize with a status.
        /// </param>
        /// <returns>returns the current status of an individual entitlement</returns>
        public Entitlement GetEntitlementFromLoggedInSession(IHaspInstanceWrapper hasp, Entitlement entitlement = null)
        {
            if (!hasp.IsLoggedIn)
            {
                throw new InvalidOperationException("Hasp instance needs to be logged in before retrieving its entitlement.");
            }

            string info;
            hasp.GetSessionInfo(SessionInfoFormat, out info).Validate();
            var entitlementNode = XDocument.Parse(info).Element("hasp_info").Element("feature");
            // The explicit cast throws if the id attribute is missing, rather than yielding zero.
            var id = (int)entitlementNode.Attribute("id");
            if (entitlement == null)
            {
                // A name from the configured identifications takes precedence over the name
                // reported by the key.
                var name = !_entitlementIdentifications.All(entitlementIdentification => entitlementIdentification.Id != id) ? _entitlementIdentifications.First(entitlementIdentification => entitlementIdentification.Id == id).Name : (string)entitlementNode.Attribute("name");
                entitlement = new Entitlement(id, name);
            }
            else if (id != entitlement.GetIdentification().Id)
            {
                // Guards against updating a caller's entitlement with data for a different
                // feature.
                throw new InvalidOperationException("Entitlement status update failed.  Entitlement status response was for a wrong entitlement");
            }

            return FromXml(entitlement, entitlementNode);
        }

        public IEnumerable<Entitlement> GetAllEntitlement(IStaticHaspWrapper staticHaspWrapper, bool filterOnScope)
        {
            string cellId;
            // The scope selects every feature with id 1 or above on HASP-SL keys.
            var status = staticHaspWrapper.GetInfo(
                @"<?xml version=""1.0"" encoding=""UTF-8"" ?>" +
                @"<haspscope>" +
                @"   <feature id=""1"" cmp=""ge"" >" +
                @"       <hasp type=""HASP-SL"" />" +
                @"   </feature>" +
                @"</haspscope>",
                SessionInfoFormat, VendorCode, out cellId);

            // An empty scope is a normal result and gives an empty list instead of an exception.
            if (status == HaspStatus.ScopeResultsEmpty)
            {
                return new List<Entitlement>();
            }

            status.Validate();

            return XDocument.Parse(cellId)
                .Element("hasp_info")
                .Elements("feature")
                .Select(f => new { f, id = (int)f.Attribute("id") })
                .Select(e => new { e.f, e.id, documentedEntitlement = _entitlementIdentifications.FirstOrDefault(entitlement => entitlement.Id == e.id) })
                .Where(e => !filterOnScope || e.documentedEntitlement != null)
                .Select(e => new { e.f, e.id, name = e.documentedEntitlement == null ? (string)e.f.Attribute("name") : e.documentedEntitlement.Name })
                .OrderBy(e => e.id)
                .Select(e => new { e.f, entitlement = new Entitlement(e.id, e.name) })
                .Select(e => FromXml(e.entitlement, e.f))
                .ToList();
        }

        public void SetTimeBasedDaysRemaining(double days)
        {
            // Zero is allowed; negative day counts are rejected before the factory is replaced.
            if (days < 0)
            {
                throw new ArgumentOutOfRangeException("days");
            }

            _licenseTypeFactory = new LicenseTypeFactory(days);
        }

        public double GetTimeBasedDaysRemaining()
        {
            return _licenseTypeFactory.TimeBasedLicenseTypeDaysWarning;
        }

        #endregion

        private Entitlement FromXml(Entitlement entitlement, XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (entitlement == null)
            {
                throw new ArgumentNullException("entitlement");
            }

            try
            {
                // Call 'GetLicenseState' first - as it, overall, involves calculating dates.  If there are problems
                // with calculating dates, then this call raises an index out of range exception. If we haven't yet
                // set the product, then by raising this exception first, we don't cause the version number to be
                // updated.  This is a defect in the legacy code, this could be better by re-organizing the
                // LicenseTypeFactory to raise an exception when there is a problem, instead of returning an 'Unknown'
                // license type.  But that would require totally refactoring the licensing (no that is not worth it).
                // Keep this order, and any exceptions thrown will leave the entitlement unchanged.
                entitlement.Type = _licenseTypeFactory.GetLicenseState(element.Element("license"));
                entitlement.ProductId = (int)element.Element("product").Attribute("id");
                entitlement.LicenseType = (string)element.Element("license").Element("license_type");
                entitlement.SetUsable((bool)element.Attribute("usable"));
                entitlement.LicenseManagerIp = (string)element.Element("license_manager").Attribute("ip");
                entitlement.LicenseManagerHostName = (string)element.Element("license_manager").Attribute("hostname");
            }
            catch (NullReferenceException x)
            {
                throw new LicensingException("Failed to get licensed entitlement information.  Hasp response has invalid schema.", x);
            }

            return entitlement;
        }
    }
}
