/*
 * Disposable per-entitlement HASP session: login variants, logout, session info and login state.
 */
using System;
using Aladdin.HASP;

namespace GALRARIX.Licensing.Hasp.Utilities
{
	internal interface IHaspInstanceWrapper : IDisposable
	{
		HaspStatus Login(string vendorCode);
		HaspStatus Logout();
		HaspStatus GetSessionInfo(string sessionInfo, out string info);

		bool IsLoggedIn { get; }
		HaspStatus Login(string vendorCode, int productId);
	}
}
