/*
 * Hands out HASP driver objects: one shared object for operations that need no feature session,
 * and one driver per feature id, kept in a static dictionary so repeated requests for the same id
 * get the same instance.
 */
#region Using Directives

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace GALRARIX.LicensingHASP
{
    internal class HASPDriverActivator : IDriverObjectActivator
    {
        private static readonly IDriverObjectStatic s_staticHASP = new HASPDriverObjectStatic();

        private static readonly Dictionary<int, IDriverObject> s_registeredFeatures = new Dictionary
            <int, IDriverObject>();

        public IDriverObjectStatic GetDriverObjectStatic()
        {
            return s_staticHASP;
        }

        public IDriverObject GetDriverObject(int feature)
        {
            IDriverObject driver;

            // The cache is static, so all activator instances share it; a second call with the
            // same id returns the first driver without opening another Hasp handle.
            if (s_registeredFeatures.TryGetValue(feature, out driver) == false)
            {
                driver = new HASPDriverObject(feature);
                s_registeredFeatures.Add(feature, driver);
                return driver;
            }

            return driver;
        }
    }
}
