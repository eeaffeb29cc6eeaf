/*
 * License state: status text, warning flag and message, and a comparable ordering.
 */
using System;

namespace GALRARIX.Licensing.Hasp.Utilities.EntitlementTypes
{
	internal interface ILicenseType : IComparable<ILicenseType>
	{
		string Status { get; }
		bool IsInWarning { get; }
		string WarningMessage { get; }
	}
}
