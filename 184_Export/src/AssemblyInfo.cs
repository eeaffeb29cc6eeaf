using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyVersion("1.0.0.1")]

// Only Windows deployments are CLS-Compliant.
// These attributes can be removed, have no meaning on other platforms
[assembly: CLSCompliant(true)]
[assembly: AllowPartiallyTrustedCallers]
